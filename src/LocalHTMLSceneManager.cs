/*
 * Shows a UniWebView either from a StreamingAssets file named by fileName or from the inline
 * htmlText, with both paths taking their view from CreateWebView.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalHTMLSceneManager : MonoBehaviour
{
	public void LoadFromFile()
	{
		UniWebView uniWebView = this.CreateWebView();
		uniWebView.url = UniWebViewHelper.streamingAssetURLForPath(this.fileName);
		uniWebView.Load();
		uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	public void LoadFromText()
	{
		UniWebView uniWebView = this.CreateWebView();
		uniWebView.LoadHTMLString(this.htmlText, null);
		uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	private UniWebView CreateWebView()
	{
		GameObject gameObject = GameObject.Find("WebView");
		if (gameObject == null)
		{
			gameObject = new GameObject("WebView");
		}
		// A GameObject named WebView is reused if found, but a new UniWebView component is added
		// to it on every call.
		UniWebView uniWebView = gameObject.AddComponent<UniWebView>();
		uniWebView.toolBarShow = true;
		return uniWebView;
	}

	public string fileName;

	[TextArea(1, 10)]
	public string htmlText;
}
