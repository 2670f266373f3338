/*
 * Drives the main menu through GameRun and checks gold, page labels, PlayerPrefs saves and spawned
 * objects after clicks and key holds. A run can seed PlayerPrefs in the lambda passed to its
 * constructor, which sets gold, the last page or sale flags before Start. Restart shows what
 * survives a reload. The numbers start from 5000 gold: buying house 1 leaves 5000 − GetCustoms(1),
 * and each frame of W adds 500.
 */
using System.Linq;
using braneLia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The menu's pages, debug keys and promotions, and the rules of buying.
public class MenuTests
{
    /// <summary>
    /// Main panel path for run.Text, run.Click and run.Find; plain GameObject.Find calls prepend
    /// "Canvas/" to it.
    /// </summary>
    const string Menu = "Normal/PanelMain(Clone)/";

    [Fact]
    public void UnlockingAPageTakesItsPriceAndPagesMoveBetweenUnlockedOnes()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Price of moving from page 01 to page 02; the Next label is formatted from this same
            // number.
            int price = NumericalValue.Instance.GetUnlockCustoms(0);
            Assert.Equal(UIManager.Instance.CountStringGold(price), run.Text(Menu + "Bottom/Next/Text"));
            // The starting gold is below the price, so the click is refused: the shortage tip and
            // the PanelTimeGold offer appear and the page stays at 01.
            run.Click(Menu + "Bottom/Next");
            Assert.Equal("金币不足", run.Text("Tips/PanelTips(Clone)/Group/Text"));
            Assert.NotNull(GameObject.Find("Canvas/Normal/PanelTimeGold(Clone)"));
            Assert.Equal("01", run.Text(Menu + "Top/Page/Level"));

            run.HoldKey(KeyCode.W, 60);
            run.Click(Menu + "Bottom/Next");
            // 5000 + 60 × 500 = 35000 before the unlock is paid.
            Assert.Equal(35000 - price, UIManager.Instance.GetGold());
            Assert.Equal("02", run.Text(Menu + "Top/Page/Level"));
            // Pages are saved zero-based, so label 02 is LastCustoms 1.
            Assert.Equal(1, PlayerPrefs.GetInt("LastCustoms"));
            // On the newest page Next is gone. Back on page 01, Last and the unlock button are
            // gone because page 02 is already bought.
            Assert.Null(run.Find<Button>(Menu + "Top/Page/Next"));
            run.Click(Menu + "Top/Page/Last");
            Assert.Equal("01", run.Text(Menu + "Top/Page/Level"));
            Assert.Null(run.Find<Button>(Menu + "Top/Page/Last"));
            Assert.Null(run.Find<Button>(Menu + "Bottom/Next"));
            run.Click(Menu + "Top/Page/Next");
            Assert.Equal("02", run.Text(Menu + "Top/Page/Level"));
            run.Restart();
            Assert.Equal("02", run.Text(Menu + "Top/Page/Level"));
            Assert.Equal(35000 - price, UIManager.Instance.GetGold());
        }
    }

    [Fact]
    public void PagesFromSevenOnUseTheHousesDrawnWhenUnlocked()
    {
        // Page index 5 shows as label 06, and the large gold covers the unlock of label 07.
        using (GameRun run = new GameRun(data => { PlayerPrefs.SetInt("LastCustoms", 5); PlayerPrefs.SetInt("MyMoney", 9000000); }).Start())
        {
            Assert.Equal("06", run.Text(Menu + "Top/Page/Level"));
            run.Click(Menu + "Bottom/Next");
            Assert.Equal("07", run.Text(Menu + "Top/Page/Level"));
            // The draw for label 07 is stored under the zero-based key InfiniteLevel6 as six
            // comma-separated house numbers.
            int[] drawn = PlayerPrefs.GetString("InfiniteLevel6").Split(',').Select(int.Parse).ToArray();
            run.Restart();
            Assert.Equal("07", run.Text(Menu + "Top/Page/Level"));
            // Level 37 takes the house drawn for slot 37 % 6 = 1.
            run.Click(Menu + "Middle/Customs1/Button");
            Assert.NotNull(GameObject.Find("House" + drawn[1] + "(Clone)"));
        }
    }

    [Fact]
    public void BuyingAHouseEntersItAndABoughtOneIsEnteredForFree()
    {
        using (GameRun run = new GameRun().Start())
        {
            run.Click(Menu + "Middle/Customs1/Button");
            // The first press buys house 1 and enters it: the menu closes, one game point appears
            // and the first beginner hint stays hidden.
            Assert.Equal(5000 - NumericalValue.Instance.GetCustoms(1), UIManager.Instance.GetGold());
            Assert.NotNull(GameObject.Find("House1(Clone)"));
            Assert.Null(GameObject.Find("Canvas/Normal/PanelMain(Clone)"));
            Assert.Single(UIManager.Instance.GetGamePointList());
            Assert.True(run.Logged("Play BGM_game"));
            Assert.False(GameObject.Find("Canvas/Normal/PanelBeginner(Clone)").transform.Find("Beginner1").gameObject.activeSelf);

            // Break, Page/Button1 and its confirm lead back to the menu, where the slot reads as
            // bought.
            run.Click("PanelGameSelect(Clone)/Break");
            run.Click("PanelBreak(Clone)/Page/Button1");
            run.Click("PanelBreak(Clone)/Comfirm/Button1");
            Assert.Equal("已购买", run.Text(Menu + "Middle/Customs1/Button/Text"));
            int gold = UIManager.Instance.GetGold();
            run.Click(Menu + "Middle/Customs1/Button");
            Assert.Equal(gold, UIManager.Instance.GetGold());
            Assert.NotNull(GameObject.Find("House1(Clone)"));
        }
    }

    [Fact]
    public void APurchaseNeedsMoreGoldThanThePrice()
    {
        // Gold exactly equal to house 1's price of 2914 is refused: no gold is taken and the
        // time-gold panel opens.
        using (GameRun run = new GameRun(data => PlayerPrefs.SetInt("MyMoney", 2914)).Start())
        {
            run.Click(Menu + "Middle/Customs1/Button");
            Assert.Equal(2914, UIManager.Instance.GetGold());
            Assert.Null(GameObject.Find("House1(Clone)"));
            Assert.NotNull(GameObject.Find("Canvas/Normal/PanelTimeGold(Clone)"));
        }
    }

    [Fact]
    public void SaleFlagsAreReadBackPerSlot()
    {
        // Each SaleLevel string holds one character per slot of its page. "210000" marks slot 1 as
        // bought, gives slot 2 a Sale badge and a button that does not respond, and leaves slot 3
        // without a badge.
        using (GameRun run = new GameRun(data => { PlayerPrefs.SetString("SaleLevel0", "210000"); PlayerPrefs.SetString("SaleLevel1", "2222222"); PlayerPrefs.SetInt("LastCustoms", 1); }).Start())
        {
            run.Click(Menu + "Top/Page/Last");
            Assert.Equal("已购买", run.Text(Menu + "Middle/Customs1/Button/Text"));
            Assert.NotNull(GameObject.Find("Canvas/" + Menu + "Middle/Customs2/Sale"));
            Assert.False(GameObject.Find("Canvas/" + Menu + "Middle/Customs2/Button").GetComponent<Button>().Click());
            Assert.Null(GameObject.Find("Canvas/" + Menu + "Middle/Customs3/Sale"));
            // Page 02's first slot is level 7 (6 × 1 + 1). It still shows its GetCustoms(7) price.
            run.Click(Menu + "Top/Page/Next");
            Assert.Equal(UIManager.Instance.CountStringGold(NumericalValue.Instance.GetCustoms(7)), run.Text(Menu + "Middle/Customs1/Button/Text"));
        }
    }

    [Fact]
    public void DebugKeysAndTestButtonsChangeTheGoldAndTheSaves()
    {
        using (GameRun run = new GameRun().Start())
        {
            // 5000 + 2 × 500 shows as 6.0K. R takes 500, Button2 adds 1000 and Button3 takes it
            // back.
            run.HoldKey(KeyCode.W, 2);
            Assert.Equal("6.0K", run.Text(Menu + "Top/Money/Text"));
            run.HoldKey(KeyCode.R, 1);
            Assert.Equal("5.5K", run.Text(Menu + "Top/Money/Text"));
            run.Click(Menu + "Button2");
            Assert.Equal("6.5K", run.Text(Menu + "Top/Money/Text"));
            run.Click(Menu + "Button3");
            Assert.Equal("5.5K", run.Text(Menu + "Top/Money/Text"));

            // From 5500, house 1 costs 2914 and one W frame adds 500, giving 6000 − 2914.
            run.Click(Menu + "Middle/Customs1/Button");
            run.HoldKey(KeyCode.W, 1);
            Assert.Equal(UIManager.Instance.GetStrGold(), run.Text("PanelGameSelect(Clone)/Gold/Text"));
            Assert.Equal(6000 - 2914, UIManager.Instance.GetGold());

            // Pointer id 2 wipes the saves within a frame: zero sale flags, 0 gold and Beginner
            // "true".
            Player.PressPointer(2);
            run.Frames(1);
            Assert.Equal("000000", PlayerPrefs.GetString("SaleLevel0"));
            Assert.Equal(0, PlayerPrefs.GetInt("MyMoney"));
            Assert.Equal("true", PlayerPrefs.GetString("Beginner"));
            // Menu Button1 sets the saved page back to 0 even after it was set to 3.
            PlayerPrefs.SetInt("LastCustoms", 3);
            run.Click("PanelGameSelect(Clone)/Break");
            run.Click("PanelBreak(Clone)/Page/Button1");
            run.Click("PanelBreak(Clone)/Comfirm/Button1");
            run.Click(Menu + "Button1");
            Assert.Equal(0, PlayerPrefs.GetInt("LastCustoms"));
            Assert.Equal("000000", PlayerPrefs.GetString("SaleLevel0"));
        }
    }

    [Fact]
    public void PromotionButtonsShowTheirIconAndOpenTheirApp()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Two frames let both icons load, and each button is sized to its 8-pixel texture.
            run.Frames(2);
            foreach (string name in new[] { "promoBtn1", "promoBtn2" })
            {
                Image icon = GameObject.Find("Canvas/" + Menu + name).GetComponent<Image>();
                Assert.Equal(8, icon.sprite.texture.width);
                Assert.Equal(8f, ((RectTransform)icon.transform).sizeDelta.x);
            }
            run.Click(Menu + "promoBtn2");
            Assert.True(run.Logged("Open promoted app 2"));
            Assert.NotNull(run.Find<Button>(Menu + "promoBtn2"));
            // An icon that can't be loaded leaves its button off and without a sprite.
            Button broken = new GameObject("promoBroken").AddComponent<Button>();
            broken.gameObject.AddComponent<Image>();
            broken.gameObject.SetActive(false);
            // The file URL cannot be loaded; two frames later the button is still off.
            MainManager.Instance.StartSDKCoroutine(broken, "file:///no/such/icon.png");
            run.Frames(2);
            Assert.False(broken.gameObject.activeSelf);
            Assert.Null(broken.GetComponent<Image>().sprite);
        }
    }
}
