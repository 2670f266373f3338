/*
 * Settings panel with two persisted on/off toggles and buttons that open two web pages in
 * UniWebView instances. __Init wires the handlers, hides the close-button group and replays the
 * saved toggle states. Each open button hides the other view, loads its page and waits for
 * View_OnLoadComplete. That handler shows the view and the close-button group. __CloseWeb uses
 * isBtn1 to choose which view to hide.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace braneLia
{
    public class PanelSetting : BasePanel
    {
        Toggle m_togBack;
        Toggle m_togMusic;
        Transform m_tranBall1;
        Transform m_tranBall2;
        Button m_btnExit;
        Button m_btnProtocol;
        Button m_btnPrivacy;
        Button m_btnClose;
        UniWebView m_view1;
        UniWebView m_view2;

        public PanelSetting()
        {
            ABpath("Panel/PanelSetting");
        }

        protected override void __Init()
        {
            m_togBack = m_myGo.transform.Find("Page/Toggle1").GetComponent<Toggle>();
            m_togMusic = m_myGo.transform.Find("Page/Toggle2").GetComponent<Toggle>();
            m_tranBall1 = m_myGo.transform.Find("Page/Toggle1/Image").transform;
            m_tranBall2 = m_myGo.transform.Find("Page/Toggle2/Image").transform;
            m_btnExit = m_myGo.transform.Find("Page/Exit").GetComponent<Button>();
            m_btnProtocol = m_myGo.transform.Find("Page/btnProtocol").GetComponent<Button>();
            m_btnPrivacy = m_myGo.transform.Find("Page/btnPrivacy").GetComponent<Button>();
            // Each web view is the first child of its button, so reordering children under those
            // buttons changes which component is found.
            m_view1 = m_myGo.transform.Find("Page/btnProtocol").GetChild(0).GetComponent<UniWebView>();
            m_view2 = m_myGo.transform.Find("Page/btnPrivacy").GetChild(0).GetComponent<UniWebView>();
            m_btnClose = m_myGo.transform.Find("closeBtn/Button").GetComponent<Button>();

            // 事件
            m_togBack.onValueChanged.AddListener(__OnBackChange);
            m_togMusic.onValueChanged.AddListener(__OnMusicChange);
            m_btnExit.onClick.AddListener(__OnExit);
            m_btnProtocol.onClick.AddListener(__OpenUserProtocol);
            m_btnPrivacy.onClick.AddListener(__OpenPrivacyPolicy);
            m_btnClose.onClick.AddListener(__CloseWeb);

            // The close-button group stays hidden until a page finishes loading.
            if (m_btnClose.transform.parent.gameObject.activeSelf)
            {
                m_btnClose.transform.parent.gameObject.SetActive(false);
            }

            __OriginalSetting();
        }

        /// <summary>
        /// 初始化设置
        /// </summary>
        private void __OriginalSetting()
        {
            // Values are stored as the strings "true"/"false". Anything other than "false",
            // including an unset key, counts as on.
            bool bBackSwitch = (PlayerPrefs.GetString("BackSwitch") != "false"); // 后台开关: 默认开启
            bool bMusicSwitch = (PlayerPrefs.GetString("MusicSwitch") != "false");

            // Setting isOn raises onValueChanged only when the value actually changes. The handler
            // is called directly as well, so the knob position and audio state are applied even
            // when the toggle already held that value.
            m_togBack.isOn = bBackSwitch;
            __OnBackChange(bBackSwitch);
            m_togMusic.isOn = bMusicSwitch;
            __OnMusicChange(bMusicSwitch);
        }
        /// <summary>
        /// 转换记录 后台开关
        /// </summary>
        /// <param name="bo"></param>
        private void __OnBackChange(bool bo)
        {
            // Moves the knob: x 0 when on, x -144 when off. The same offsets are used for the
            // music toggle.
            m_tranBall1.localPosition = bo ? new Vector3(0, 0, 0) : new Vector3(-144, 0, 0);
            PlayerPrefs.SetString("BackSwitch", bo ? "true" : "false");
            // This toggle drives both background audio and the other audio through MainManager, as
            // well as saving the preference.
            MainManager.Instance.SwitchBgAudio(bo);
            MainManager.Instance.SwitchAudio(bo);
        }
        /// <summary>
        /// 转换记录 背景音乐
        /// </summary>
        /// <param name="bo"></param>
        private void __OnMusicChange(bool bo)
        {
            m_tranBall2.localPosition = bo ? new Vector3(0, 0, 0) : new Vector3(-144, 0, 0);
            // This handler only moves the knob and saves MusicSwitch.
            PlayerPrefs.SetString("MusicSwitch", bo ? "true" : "false");
        }

        private void __OnExit()
        {
            UIManager.Instance.HidePanel<PanelSetting>();
        }

        protected override void __RemoveAtAll()
        {

        }

        /// <summary>
        /// Records which web view is open, so __CloseWeb hides that one. The last button pressed
        /// wins: opening one view hides the other.
        /// </summary>
        bool isBtn1 = false;
        /// <summary>
        /// 点击打开用户协议的按钮
        /// </summary>
        private void __OpenUserProtocol()
        {
            // Set before loading, so a close after this load hides m_view1.
            isBtn1 = true;
            if (m_view1 != null)
            {
                m_view1.CleanCache();
            }
            // Hides the other view first, so that only one page is visible at a time.
            m_view2.Hide();
            // Removed first, so clicking again before closing still adds the handler once.
            m_view1.OnLoadComplete -= View_OnLoadComplete;
            m_view1.OnLoadComplete += View_OnLoadComplete;
            // The view is shown only from View_OnLoadComplete, after loading succeeds.
            m_view1.Load("http://www.studio.example/agree/agreement.html");
        }

        /// <summary>
        /// 点击打开隐私政策的按钮
        /// </summary>
        private void __OpenPrivacyPolicy()
        {
            isBtn1 = false;
            if (m_view2 != null)
            {
                m_view2.CleanCache();
            }
            m_view1.Hide();
            // Same remove-then-add step as for m_view1, so repeated clicks keep a single handler.
            m_view2.OnLoadComplete -= View_OnLoadComplete;
            m_view2.OnLoadComplete += View_OnLoadComplete;
            m_view2.Load("https://oss.studio.example/privacy/policy.html");
        }

        private void __CloseWeb()
        {
            if (isBtn1)
            {
                m_view1.Hide();
                // Unsubscribing here means a late load-complete event on a closed view no longer
                // shows it or reveals the close button.
                m_view1.OnLoadComplete -= View_OnLoadComplete;
            }
            else
            {
                m_view2.Hide();
                m_view2.OnLoadComplete -= View_OnLoadComplete;
            }
            
            // Hides the close-button group together with the view, so it is shown again only by a
            // later successful load.
            m_btnClose.transform.parent.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shared by both web views. The webView argument tells which view finished, so the right
        /// one is shown.
        /// </summary>
        private void View_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
        {
            if (success)
            {
                webView.Show();
                m_btnClose.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                // On failure the view and the close-button group stay hidden, and only the error
                // is logged.
                Debug.LogError("Something wrong in webview loading: " + errorMessage);
            }
        }
    }
}
