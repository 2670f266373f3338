/*
 * Ticks once a second after a one-second delay, updating the countdown label. When the count
 * reaches zero on the tenth tick, it activates webview and stops repeating.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopSceneManager : MonoBehaviour
{
	private void Start()
	{
		base.InvokeRepeating("Show", 1f, 1f);
	}

	private void Show()
	{
		this.countDown--;
		this.countDownText.text = "Show web view in " + this.countDown + "s";
		if (this.countDown == 0)
		{
			this.webview.SetActive(true);
			base.CancelInvoke();
		}
	}

	public GameObject webview;

	public Text countDownText;

	private int countDown = 10;
}
