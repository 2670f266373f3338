/*
 * Exercises the settings and feedback panels and the web-view helpers, partly through the running
 * game and partly through components built by hand with Make. The settings checks read
 * PlayerPrefs, the background audio source and UniWebView log lines. Hand-built scenes set their
 * public fields first, then run one frame so the components start with those fields in place.
 * Count tallies log lines containing a text, so repeated shows and loads can be checked by number.
 */
using System.IO;
using System.Linq;
using braneLia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Settings, feedback and the web-view screens and the rules they rest on.
public class SettingsWebTests
{
    /// <summary>
    /// Page addresses the settings panel opens; log lines are matched against them.
    /// </summary>
    const string Agreement = "http://www.studio.example/agree/agreement.html";
    const string Privacy = "https://oss.studio.example/privacy/policy.html";

    // A scene object with component T, as a scene built by hand holds it.
    static T Make<T>(string name, Transform parent = null) where T : Component
    {
        // The object is parented only when a parent is given. Otherwise it sits at the scene root,
        // where the tests find it by its bare name.
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go.AddComponent<T>();
    }

    static int Count(string part)
    {
        // Counts every log line containing part, not just the last one.
        return Player.Log.Count(l => l.Contains(part));
    }

    [Fact]
    public void SettingsSwitchSoundKeepTogglesAndOpenPages()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Background audio plays at start, and both toggles start on.
            Assert.True(run.Com.m_auBG.isPlaying);
            run.Click("Top/GoSetting");
            Toggle back = run.Find<Toggle>("Page/Toggle1"), music = run.Find<Toggle>("Page/Toggle2");
            Assert.True(back.isOn && music.isOn);

            // Turning a toggle off moves its knob to x -144 and saves "false"; for Toggle1 it also
            // stops background audio. Turning it on puts the knob back at zero and resumes the
            // audio.
            Assert.True(back.Set(false));
            Assert.Equal(new Vector3(-144, 0, 0), back.transform.Find("Image").localPosition);
            Assert.Equal("false", PlayerPrefs.GetString("BackSwitch"));
            Assert.False(run.Com.m_auBG.isPlaying);
            Assert.True(back.Set(true));
            Assert.True(run.Com.m_auBG.isPlaying);
            Assert.Equal(Vector3.zero, back.transform.Find("Image").localPosition);
            Assert.True(music.Set(false));
            Assert.Equal(new Vector3(-144, 0, 0), music.transform.Find("Image").localPosition);
            Assert.Equal("false", PlayerPrefs.GetString("MusicSwitch"));

            // The close button exists only while a page is open.
            Assert.Null(run.Find<Button>("closeBtn/Button"));
            run.Click("Page/btnProtocol");
            Assert.True(run.Logged("UniWebView show: " + Agreement));
            run.Click("closeBtn/Button");
            Assert.True(run.Logged("UniWebView hide: " + Agreement));
            Assert.Null(run.Find<Button>("closeBtn/Button"));
            run.Click("Page/btnPrivacy");
            Assert.True(run.Logged("UniWebView show: " + Privacy));
            Assert.NotNull(run.Find<Button>("closeBtn/Button"));
            // The agreement opened over the privacy page: one close leaves neither shown.
            run.Click("Page/btnProtocol");
            run.Click("closeBtn/Button");
            Assert.EndsWith("hide: " + Privacy, Player.Log.Last(l => l.Contains(Privacy)));
            Assert.EndsWith("hide: " + Agreement, Player.Log.Last(l => l.Contains(Agreement)));
            // Exit removes the panel. After a restart Toggle1 is on and Toggle2 stays off with its
            // knob at -144, read back from the saved prefs.
            run.Click("Page/Exit");
            Assert.Null(run.Find<Toggle>("Page/Toggle1"));

            run.Restart();
            run.Click("Top/GoSetting");
            Assert.True(run.Find<Toggle>("Page/Toggle1").isOn);
            Assert.False(run.Find<Toggle>("Page/Toggle2").isOn);
            Assert.Equal(new Vector3(-144, 0, 0), run.Find<Toggle>("Page/Toggle2").transform.Find("Image").localPosition);
        }
    }

    [Fact]
    public void FeedbackSubmitsWithAToastAndCloses()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Submitting logs the toast, and closing removes the feedback panel.
            run.Click("Bottom/feedBackBtn");
            run.Click("bg/submitBtn");
            Assert.True(run.Logged("Toast: 提交成功"));
            run.Click("bg/closeBtn");
            Assert.Null(run.Find<Button>("bg/submitBtn"));
        }
    }

    [Fact]
    public void OpenUrlShowsEachPageAndClosesTheLastOpened()
    {
        using (GameRun run = new GameRun())
        {
            // The OpenURL fields are filled before the frame, so its Start sees every button.
            // Close sits under ClosePanel, which has no button to find until a page opens.
            OpenURL open = Make<OpenURL>("OpenURL");
            open._view1 = Make<UniWebView>("View1");
            open._view2 = Make<UniWebView>("View2");
            open.btn1 = Make<Button>("Btn1");
            open.btn2 = Make<Button>("Btn2");
            open.btn3 = Make<Button>("Close", new GameObject("ClosePanel").transform);
            run.Frames(1);
            Assert.Null(run.Find<Button>("ClosePanel/Close"));

            run.Click("Btn1");
            Assert.True(run.Logged("UniWebView show: http://www.gamestudio.example/agree/user_agreement.html"));
            Assert.NotNull(run.Find<Button>("ClosePanel/Close"));
            // Two pages open, then one close hides only the last one, privacy; no hide line for
            // the agreement page follows.
            run.Click("Btn2");
            Assert.True(run.Logged("UniWebView show: https://oss.gamestudio.example/game/privacy.html"));
            run.Click("ClosePanel/Close");
            Assert.True(run.Logged("UniWebView hide: https://oss.gamestudio.example/game/privacy.html"));
            Assert.False(run.Logged("UniWebView hide: http://www.gamestudio.example"));
            Assert.Null(run.Find<Button>("ClosePanel/Close"));
        }
    }

    [Fact]
    public void LocalHtmlLoadsAFileOrTextIntoTheWebViewObject()
    {
        // streamingAssetsPath is pointed at a folder under the run's data path that holds
        // index.html, and is put back in finally.
        string saved = UniWebViewHelper.streamingAssetsPath;
        using (GameRun run = new GameRun())
        {
            try
            {
                UniWebViewHelper.streamingAssetsPath = Path.Combine(run.DataPath, "StreamingAssets");
                Directory.CreateDirectory(UniWebViewHelper.streamingAssetsPath);
                File.WriteAllText(Path.Combine(UniWebViewHelper.streamingAssetsPath, "index.html"), "<p>local</p>");
                LocalHTMLSceneManager local = Make<LocalHTMLSceneManager>("Manager");
                local.fileName = "index.html";
                local.htmlText = "<p>text</p>";
                run.Frames(1);

                // A file load, a text load and a missing-file load give three results in total,
                // the last a not-found failure with the full path. All three UniWebView components
                // sit on one WebView object with the toolbar shown.
                local.LoadFromFile();
                Assert.True(run.Logged("UniWebView load complete: file://" + Path.Combine(UniWebViewHelper.streamingAssetsPath, "index.html")));
                local.LoadFromText();
                local.fileName = "missing.html";
                local.LoadFromFile();
                Assert.True(run.Logged("UniWebView load failed: File not found: " + Path.Combine(UniWebViewHelper.streamingAssetsPath, "missing.html")));
                Assert.Equal(3, Count("UniWebView load complete") + Count("UniWebView load failed"));
                GameObject view = Player.SceneObjects().Single(o => o.name == "WebView");
                UniWebView[] views = Player.SceneComponents<UniWebView>().ToArray();
                Assert.Equal(3, views.Length);
                Assert.All(views, v => Assert.True(v.gameObject == view && v.toolBarShow));
            }
            finally
            {
                UniWebViewHelper.streamingAssetsPath = saved;
            }
        }
    }

    [Fact]
    public void CountdownShowsTheWebViewAfterTenSeconds()
    {
        using (GameRun run = new GameRun())
        {
            // The web view starts inactive, and the text reads 10 minus whole seconds elapsed: 9
            // at 1.5 s and 1 at 9.5 s. The view turns on by 10.5 s, and at 12.5 s the text holds
            // at 0 instead of going below.
            TopSceneManager top = Make<TopSceneManager>("TopSceneManager");
            top.webview = new GameObject("WebView");
            top.webview.SetActive(false);
            top.countDownText = Make<Text>("CountDown");
            run.Frames(1);
            run.Wait(1.5f);
            Assert.Equal("Show web view in 9s", top.countDownText.text);
            run.Wait(8);
            Assert.Equal("Show web view in 1s", top.countDownText.text);
            Assert.False(top.webview.activeSelf);
            run.Wait(1);
            Assert.True(top.webview.activeSelf);
            run.Wait(2);
            Assert.Equal("Show web view in 0s", top.countDownText.text);
        }
    }

    [Fact]
    public void NavigatorLoadsTheSceneOfItsIndex()
    {
        using (GameRun run = new GameRun())
        {
            Navigator nav = Make<Navigator>("Navigator");
            // NavigateTo(2) is wired to a hand-built button, so the click logs a load of scene 2.
            Make<Button>("Next").onClick.AddListener(() => nav.NavigateTo(2));
            run.Frames(1);
            run.Click("Next");
            Assert.True(run.Logged("LoadScene 2"));
        }
    }

    // Closing unsubscribes, so the next open shows its page once; a page that fails to load keeps
    // the close button hidden.
    [Fact]
    public void SettingsPagesSubscribeOncePerOpenAndHideCloseOnFailure()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Open, close and reopen log two shows, not three, since the closed page's handler no
            // longer fires.
            run.Click("Top/GoSetting");
            run.Click("Page/btnProtocol");
            run.Click("closeBtn/Button");
            run.Click("Page/btnProtocol");
            Assert.Equal(2, Count("UniWebView show: " + Agreement));
            run.Click("closeBtn/Button");

            // The UniWebView on btnProtocol's first child is set offline. The error is logged
            // once, no show is added and the close button stays hidden.
            run.Find<Button>("Page/btnProtocol").transform.GetChild(0).GetComponent<UniWebView>().offline = true;
            run.Click("Page/btnProtocol");
            Assert.Equal(1, Count("Something wrong in webview loading: Offline: " + Agreement));
            Assert.Equal(2, Count("UniWebView show: " + Agreement));
            Assert.Null(run.Find<Button>("closeBtn/Button"));
        }
    }

    // Only the exact string "false" switches a setting off.
    [Fact]
    public void PrefsOtherThanFalseCountAsOn()
    {
        using (GameRun run = new GameRun().Start())
        {
            // "False" and "0" both read as on. Opening settings writes "true" back to BackSwitch,
            // and the background audio keeps playing.
            PlayerPrefs.SetString("BackSwitch", "False");
            PlayerPrefs.SetString("MusicSwitch", "0");
            run.Click("Top/GoSetting");
            Assert.True(run.Find<Toggle>("Page/Toggle1").isOn);
            Assert.True(run.Find<Toggle>("Page/Toggle2").isOn);
            Assert.Equal("true", PlayerPrefs.GetString("BackSwitch"));
            Assert.True(run.Com.m_auBG.isPlaying);
        }
    }
}
