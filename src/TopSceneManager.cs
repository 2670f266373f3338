using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000075 RID: 117
public class TopSceneManager : MonoBehaviour
{
	// Token: 0x06000EE7 RID: 3815 RVA: 0x0005C6F1 File Offset: 0x0005A8F1
	private void Start()
	{
		// Show runs first after 1 s, then once every second.
		base.InvokeRepeating("Show", 1f, 1f);
	}

	// Token: 0x06000EE8 RID: 3816 RVA: 0x0005C70C File Offset: 0x0005A90C
	private void Show()
	{
		// The count drops before display, so the text starts at 9 and the web view appears after
		// 10 s.
		this.countDown--;
		this.countDownText.text = "Show web view in " + this.countDown + "s";
		bool flag = this.countDown == 0;
		if (flag)
		{
			this.webview.SetActive(true);
			base.CancelInvoke();
		}
	}

	// Token: 0x04000787 RID: 1927
	public GameObject webview;

	// Token: 0x04000788 RID: 1928
	public Text countDownText;

	// Token: 0x04000789 RID: 1929
	private int countDown = 10;
}
