using UnityEngine;
using UnityEngine.UI;

// Token: 0x02000073 RID: 115
public class OpenURL : MonoBehaviour
{
	// Token: 0x06000EDC RID: 3804 RVA: 0x0005C3DC File Offset: 0x0005A5DC
	private void Start()
	{
		this.btn1.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenUrl1));
		this.btn2.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OpenUrl2));
		this.btn3.onClick.AddListener(new UnityEngine.Events.UnityAction(this.CloseUrl));
		// The panel holding the close button starts hidden and is shown only after a page loads
		// successfully.
		bool activeSelf = this.btn3.transform.parent.gameObject.activeSelf;
		if (activeSelf)
		{
			this.btn3.transform.parent.gameObject.SetActive(false);
		}
	}

	// Token: 0x06000EDD RID: 3805 RVA: 0x0005C474 File Offset: 0x0005A674
	public void OpenUrl1()
	{
		// Records which view CloseUrl must hide and unsubscribe from.
		this.isBtn1 = true;
		bool flag = this._view1 != null;
		if (flag)
		{
			this._view1.CleanCache();
		}
		this._view1.OnLoadComplete += new UniWebView.LoadCompleteDelegate(this.View_OnLoadComplete);
		this._view1.Load("http://www.gamestudio.example/agree/user_agreement.html");
	}

	// Token: 0x06000EDE RID: 3806 RVA: 0x0005C4D8 File Offset: 0x0005A6D8
	private void View_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		// On failure the error is only logged, and the close panel stays hidden.
		bool flag = success;
		if (flag)
		{
			// Shown without fade or slide; 0.4 is the transition duration in seconds.
			webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			this.btn3.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogError("Something wrong in webview loading: " + errorMessage);
		}
	}

	// Token: 0x06000EDF RID: 3807 RVA: 0x0005C530 File Offset: 0x0005A730
	public void OpenUrl2()
	{
		this.isBtn1 = false;
		bool flag = this._view2 != null;
		if (flag)
		{
			this._view2.CleanCache();
		}
		this._view2.OnLoadComplete += new UniWebView.LoadCompleteDelegate(this.View_OnLoadComplete);
		this._view2.Load("https://oss.gamestudio.example/game/privacy.html");
	}

	// Token: 0x06000EE0 RID: 3808 RVA: 0x0005C594 File Offset: 0x0005A794
	private void CloseUrl()
	{
		// Acts on whichever view was opened last, as recorded by isBtn1.
		bool flag = this.isBtn1;
		if (flag)
		{
			this._view1.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			// Removes the handler added in OpenUrl1, so the next open subscribes it once again.
			this._view1.OnLoadComplete -= new UniWebView.LoadCompleteDelegate(this.View_OnLoadComplete);
		}
		else
		{
			this._view2.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			this._view2.OnLoadComplete -= new UniWebView.LoadCompleteDelegate(this.View_OnLoadComplete);
		}
		this.btn3.transform.parent.gameObject.SetActive(false);
	}

	// Token: 0x0400077B RID: 1915
	public UniWebView _view1;

	// Token: 0x0400077C RID: 1916
	public UniWebView _view2;

	// Token: 0x0400077D RID: 1917
	public Button btn1;

	// Token: 0x0400077E RID: 1918
	public Button btn2;

	// Token: 0x0400077F RID: 1919
	public Button btn3;

	// Token: 0x04000780 RID: 1920
	private bool isBtn1 = true;
}
