/*
 * Wires three buttons to two web views assigned in the Inspector. The first two buttons each load
 * a page into their own view, and the view is shown only after its load succeeds, which also
 * reveals the close button's parent panel. The third button hides whichever view was requested
 * last and unsubscribes its load handler. isBtn1 records which view CloseUrl acts on.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenURL : MonoBehaviour
{
	private void Start()
	{
		this.btn1.onClick.AddListener(this.OpenUrl1);
		this.btn2.onClick.AddListener(this.OpenUrl2);
		this.btn3.onClick.AddListener(this.CloseUrl);
		// The close panel starts hidden and appears only once a load succeeds.
		if (this.btn3.transform.parent.gameObject.activeSelf)
		{
			this.btn3.transform.parent.gameObject.SetActive(false);
		}
	}

	public void OpenUrl1()
	{
		this.isBtn1 = true;
		if (this._view1 != null)
		{
			this._view1.CleanCache();
		}
		this._view1.OnLoadComplete += this.View_OnLoadComplete;
		this._view1.Load("http://www.gamestudio.example/agree/user_agreement.html");
	}

	/// <summary>
	/// Both views share this handler, and the view it shows comes from the callback argument rather
	/// than from isBtn1.
	/// </summary>
	private void View_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
	{
		if (success)
		{
			webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
			this.btn3.transform.parent.gameObject.SetActive(true);
		}
		else
		{
			Debug.LogError("Something wrong in webview loading: " + errorMessage);
		}
	}

	public void OpenUrl2()
	{
		this.isBtn1 = false;
		if (this._view2 != null)
		{
			this._view2.CleanCache();
		}
		this._view2.OnLoadComplete += this.View_OnLoadComplete;
		this._view2.Load("https://oss.gamestudio.example/game/privacy.html");
	}

	private void CloseUrl()
	{
		if (this.isBtn1)
		{
			this._view1.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			this._view1.OnLoadComplete -= this.View_OnLoadComplete;
		}
		else
		{
			this._view2.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
			this._view2.OnLoadComplete -= this.View_OnLoadComplete;
		}
		this.btn3.transform.parent.gameObject.SetActive(false);
	}

	public UniWebView _view1;

	public UniWebView _view2;

	public Button btn1;

	public Button btn2;

	public Button btn3;

	private bool isBtn1 = true;
}
