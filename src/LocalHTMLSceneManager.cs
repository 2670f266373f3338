using UnityEngine;
using UnityEngine.UI;

// Token: 0x0200006F RID: 111
public class LocalHTMLSceneManager : MonoBehaviour
{
	// Token: 0x06000EC6 RID: 3782 RVA: 0x0005BF28 File Offset: 0x0005A128
	public void LoadFromFile()
	{
		UniWebView uniWebView = this.CreateWebView();
		uniWebView.url = UniWebViewHelper.streamingAssetURLForPath(this.fileName);
		uniWebView.Load();
		uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	// Token: 0x06000EC7 RID: 3783 RVA: 0x0005BF64 File Offset: 0x0005A164
	public void LoadFromText()
	{
		UniWebView uniWebView = this.CreateWebView();
		uniWebView.LoadHTMLString(this.htmlText, null);
		uniWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
	}

	// Token: 0x06000EC8 RID: 3784 RVA: 0x0005BF8C File Offset: 0x0005A18C
	private UniWebView CreateWebView()
	{
		// Reuses an existing object named "WebView", or creates one when none is found.
		GameObject gameObject = GameObject.Find("WebView");
		bool flag = gameObject == null;
		if (flag)
		{
			gameObject = new GameObject("WebView");
		}
		// Every call adds another UniWebView component, even when the object is reused.
		UniWebView uniWebView = gameObject.AddComponent<UniWebView>();
		// The toolbar is turned on for every view this method creates, whether loaded from a file
		// or from text.
		uniWebView.toolBarShow = true;
		return uniWebView;
	}

	// Token: 0x0400076D RID: 1901
	public string fileName;

	// Token: 0x0400076E RID: 1902
	[TextArea(1, 10)]
	public string htmlText;
}
