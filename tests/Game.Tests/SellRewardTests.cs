/*
 * Drives the game from its start through the sell panel, red envelopes, the withdraw panel,
 * offline gold and the tutorial, checking panel texts, saved PlayerPrefs and gold. Each test seeds
 * prefs through Prefs or a GameRun callback, starts the run, then clicks UI paths and waits out
 * game time. PlayHouse plays a whole house round up to the win panel, and Shown and Step read the
 * live scene. Tests that set prefs or touch resources by hand call Start only after that setup.
 * Every assertion on the sell panel builds its path from the Win prefix.
 */
using System;
using System.IO;
using System.Linq;
using braneLia;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Selling, red envelopes, withdraw, offline gold and the tutorial, from the start.
public class SellRewardTests
{
    // Buys the house of slot 1 and scrubs its ground to the end (both stages); then waits the win
    // sequence out.
    static void PlayHouse(GameRun g, Action inHouse = null)
    {
        // Buys the slot-1 house. inHouse runs right after the purchase, before the point is picked
        // and scrubbing starts, so keys it holds act inside the house.
        g.Click("Middle/Customs1/Button");
        if (inHouse != null)
        {
            inHouse();
        }
        g.Click("GameSelectPoint(Clone)/Button");
        g.Wait(0.5f);
        // Two passes, one per stage. Each pass sweeps the ground with the same stroke, presses
        // complete, then waits 2.5 s before the next pass.
        for (int stage = 0; stage < 2; stage++)
        {
            g.Sweep(288, 1008, 384, 1024, 11, 1.5f);
            g.Click("PanelProgress(Clone)/BtnComplete");
            g.Wait(2.5f);
        }
        // The final 6 s let the win sequence finish, so callers find the sell panel, or an
        // envelope shown ahead of it, already up.
        g.Wait(6);
    }

    /// <summary>
    /// Seeds PlayerPrefs from comma-separated key=value lists, with ints parsed by int.Parse, and
    /// returns the run unstarted. Empty lists add nothing because of RemoveEmptyEntries. Only the
    /// text before the first '=' and the text between it and any second '=' are used, so values
    /// cannot hold '=' or ','. "Beginner=true" skips the tutorial, since runs without it open on
    /// step 1.
    /// </summary>
    static GameRun Prefs(string ints, string strings = "")
    {
        return new GameRun(d =>
        {
            foreach (string kv in ints.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                PlayerPrefs.SetInt(kv.Split('=')[0], int.Parse(kv.Split('=')[1]));
            }
            foreach (string kv in strings.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                PlayerPrefs.SetString(kv.Split('=')[0], kv.Split('=')[1]);
            }
        });
    }

    /// <summary>
    /// True when any active object's full path ends with path, so a short suffix such as
    /// moneyBtn1/Mark matches wherever that object sits.
    /// </summary>
    static bool Shown(GameRun g, string path)
    {
        return Player.SceneObjects().Any(o => o.activeInHierarchy && Program.PathOf(o.transform).EndsWith(path));
    }

    /// <summary>
    /// The name of the first active direct child of the tutorial panel, which is the step on show.
    /// Returns null when that panel has no active child or is absent.
    /// </summary>
    static string Step()
    {
        GameObject step = Player.SceneObjects().FirstOrDefault(o => o.activeInHierarchy && o.transform.parent != null && o.transform.parent.name == "PanelBeginner(Clone)");
        return step == null ? null : step.name;
    }

    /// <summary>
    /// Prefix of the buyer section on the win panel.
    /// </summary>
    const string Win = "PanelWin(Clone)/SelectBuyer/";

    [Fact]
    public void SellingBooksTheOfferAndTripleReturnsToTheMenu()
    {
        using (GameRun g = Prefs("", "Beginner=true").Start())
        {
            PlayHouse(g);
            // Price of slot 1, read after buying; the sell panel shows it as the spend.
            int spend = NumericalValue.Instance.GetCustoms(1);
            Assert.Equal("买家1/3", g.Text(Win + "Middle/Text"));
            Assert.Equal("花费:" + UIManager.Instance.CountStringGold(spend), g.Text(Win + "Bottom/Expenditure"));
            // Two presses of Button2 walk from buyer 1 to buyer 3, after which Button2 is hidden.
            g.Click(Win + "Bottom/Button2");
            g.Click(Win + "Bottom/Button2");
            Assert.Equal("买家3/3", g.Text(Win + "Middle/Text"));
            Assert.False(Shown(g, Win + "Bottom/Button2"));
            // Button3 plays the rewarded ad and raises the offer to the perfect result.
            g.Click(Win + "Bottom/Button3");
            Assert.True(g.Logged("Rewarded ad"));
            int perfect = NumericalValue.Instance.GetPerfectResult();
            Assert.Equal(UIManager.Instance.CountStringGold(perfect), g.Text(Win + "Bottom/Sale"));
            int gold = UIManager.Instance.GetGold();
            // Selling pays the whole offer, so gold grows by perfect, while the sale text switches
            // to the profit, perfect - spend.
            g.Click(Win + "Bottom/Button1");
            Assert.Equal(gold + perfect, UIManager.Instance.GetGold());
            Assert.Equal(UIManager.Instance.CountStringGold(perfect - spend), g.Text(Win + "Bottom/Sale"));
            Assert.Equal("已出售", g.Text(Win + "Middle/Text"));
            Assert.Equal("100000", PlayerPrefs.GetString("SaleLevel0"));
            // Selling also writes Win.jpg into the run's data folder.
            Assert.True(File.Exists(Path.Combine(g.DataPath, "Win.jpg")));
            // Right after selling, Button6 (protect) is hidden because the round made a profit,
            // and Button5 only appears 2 s later.
            Assert.False(Shown(g, Win + "Bottom/Button6"));
            Assert.False(Shown(g, Win + "Bottom/Button5"));
            g.Wait(2);
            Assert.True(Shown(g, Win + "Bottom/Button5"));
            // Button4 triples the profit by adding 2 × (perfect - spend). With perfect 10000 and
            // spend 4000, gold ends 10000 + 12000 above its pre-sale value.
            g.Click(Win + "Bottom/Button4");
            Assert.Equal(gold + perfect + 2 * (perfect - spend), UIManager.Instance.GetGold());
            // Afterwards the win panel is gone and slot 1 shows its Sale mark with a disabled buy
            // button. Game progress is back to 0 and the house instance is destroyed.
            Assert.Null(g.Find<Button>("PanelWin(Clone)/SelectBuyer/Bottom/Button1"));
            Assert.True(Shown(g, "Middle/Customs1/Sale"));
            Assert.False(g.Find<Button>("Middle/Customs1/Button").enabled);
            Assert.Equal(0f, UIManager.Instance.GameProgress);
            Assert.DoesNotContain(Player.SceneObjects(), o => o.name == "House1(Clone)");
        }
    }

    // The envelope on the menu, then after a win; each closes once its close button shows.
    [Fact]
    public void EnvelopesPayFromTheirTableAndCloseBackIntoTheFlow()
    {
        // isOpen turns envelopes on, and isXinRen marks the new-player envelope as due.
        using (GameRun g = Prefs("HongBao_isOpen=1,HongBao_isXinRen=1", "Beginner=true").Start())
        {
            g.Wait(2);
            const string Env = "PanelRedEnvelope(Clone)/bg/";
            g.Click(Env + "openBtn");
            // The new-player envelope pays 3.08 onto an empty balance and clears isXinRen, so it
            // is paid only once.
            Assert.Equal("3.08", g.Text(Env + "openUI/count"));
            Assert.Equal(3.08f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 3);
            Assert.Equal(0, PlayerPrefs.GetInt("HongBao_isXinRen"));
            // The close button stays hidden until 2 s after opening.
            Assert.False(Shown(g, Env + "closeBtn"));
            g.Wait(2);
            g.Click(Env + "closeBtn");
            Assert.False(Shown(g, "PanelRedEnvelope(Clone)"));
            Assert.False(Shown(g, "PanelWin(Clone)"));

            // After a round, the envelope comes before the win panel. It pays 1, taking the
            // balance from 3.08 to 4.08, and closing it reveals the sell panel at buyer 1.
            PlayHouse(g);
            Assert.False(Shown(g, "PanelWin(Clone)"));
            g.Click(Env + "openBtn");
            Assert.Equal("1", g.Text(Env + "openUI/count"));
            Assert.Equal(4.08f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 3);
            g.Wait(2);
            g.Click(Env + "closeBtn");
            Assert.Equal("买家1/3", g.Text(Win + "Middle/Text"));
        }
    }

    // The withdraw prefab is furnished with a selection mark as each amount's first child.
    [Fact]
    public void WithdrawShowsTheBalanceAndToastsWhenItIsShort()
    {
        // The run is started only after the balance is stored.
        using (GameRun g = Prefs("HongBao_isOpen=1", "Beginner=true"))
        {
            PlayerPrefs.SetFloat("HongBao_currentMoney", 25.5f);
            GameObject prefab = Resources.Load("Panel/PanelTiXian") as GameObject;
            for (int i = 1; i <= 4; i++)
            {
                prefab.transform.Find("bg/btns/moneyBtn" + i + "/Mark");
            }
            g.Start();
            g.Wait(2);
            g.Click("PanelMain(Clone)/tixianBtn");
            const string Tx = "PanelTiXian(Clone)/bg/";
            // A balance of 25.5 shows with two decimals.
            Assert.Equal("25.50元", g.Text(Tx + "tip2/countTxt"));
            Assert.Equal(new[] { "20元", "30元", "50元", "80元" }, Enumerable.Range(1, 4).Select(i => g.Text(Tx + "btns/moneyBtn" + i + "/count")));
            // The first amount starts selected; choosing the second moves the mark to it.
            Assert.True(Shown(g, "moneyBtn1/Mark"));
            g.Click(Tx + "btns/moneyBtn2");
            Assert.True(Shown(g, "moneyBtn2/Mark"));
            Assert.False(Shown(g, "moneyBtn1/Mark"));
            // Withdrawing 30 from 25.50 logs the toast once. Selecting 20, which the balance
            // covers, and withdrawing adds no second toast.
            g.Click(Tx + "tixianBtn");
            Assert.Single(Player.Log, l => l.Contains("当前可提现金额不足"));
            g.Click(Tx + "btns/moneyBtn1");
            g.Click(Tx + "tixianBtn");
            Assert.Single(Player.Log, l => l.Contains("当前可提现金额不足"));
            g.Click(Tx + "backBtn");
            Assert.False(Shown(g, "PanelTiXian(Clone)"));

            // The help panel's withdraw button closes help and opens the withdraw panel showing
            // the same balance; its close button just closes help.
            g.Click("PanelMain(Clone)/shuomingBtn");
            g.Click("PanelShuoMing(Clone)/bg/tixianBtn");
            Assert.False(Shown(g, "PanelShuoMing(Clone)"));
            Assert.Equal("25.50元", g.Text(Tx + "tip2/countTxt"));
            g.Click(Tx + "backBtn");
            g.Click("PanelMain(Clone)/shuomingBtn");
            g.Click("PanelShuoMing(Clone)/bg/closeBtn");
            Assert.False(Shown(g, "PanelShuoMing(Clone)"));
        }
    }

    // Offline gold: 10 coins a second, times 1.5 with one unlocked page; take, then triple after the ad.
    [Fact]
    public void OfflineGoldPaysForTheTimeSinceTheLastClaim()
    {
        // LastCustoms=1 gives the one unlocked page behind the 1.5 rate. The claim time is set 100
        // s back before the run starts.
        using (GameRun g = Prefs("LastCustoms=1", "Beginner=true"))
        {
            // DateTime.ToString writes the time in the current culture's format.
            PlayerPrefs.SetString("GetTimeMoney", DateTime.Now.AddSeconds(-100).ToString());
            g.Start();
            g.Wait(2);
            // With envelopes off, the withdraw button is gone 2 s after start.
            Assert.False(Shown(g, "PanelMain(Clone)/tixianBtn"));
            g.Click("Bottom/GetTimeMoney");
            // 100 s × 10 coins × 1.5 = 1500, shown as 1.5K.
            Assert.Equal("1.5K", g.Text("PanelTimeGold(Clone)/Page/Money"));
            g.Click("PanelTimeGold(Clone)/Page/Button2");
            // 5000 start gold + 1500 = 6500; the upper bound allows a few extra seconds at 15
            // coins each. Taking the gold also resets the claim time to now and closes the panel.
            Assert.InRange(UIManager.Instance.GetGold(), 6500, 6590);
            Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("GetTimeMoney"))).TotalSeconds, 0, 5);
            Assert.False(Shown(g, "PanelTimeGold(Clone)"));

            // 200 s back gives 200 × 15 = 3000, tripled after the ad to 9000, with room for drift
            // up to 9300.
            PlayerPrefs.SetString("GetTimeMoney", DateTime.Now.AddSeconds(-200).ToString());
            int gold = UIManager.Instance.GetGold();
            g.Click("Bottom/GetTimeMoney");
            g.Click("PanelTimeGold(Clone)/Page/Button1");
            Assert.True(g.Logged("Rewarded ad"));
            Assert.InRange(UIManager.Instance.GetGold() - gold, 9000, 9300);
            Assert.InRange((DateTime.Now - DateTime.Parse(PlayerPrefs.GetString("GetTimeMoney"))).TotalSeconds, 0, 5);
        }
    }

    // The claim time saved under one culture is read under another.
    [Fact]
    public void OfflineGoldReadsAClaimTimeSavedUnderAnotherCulture()
    {
        // The thread's culture is saved and restored in finally, so later tests keep their own.
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        try
        {
            using (GameRun g = Prefs("", "Beginner=true"))
            {
                // The run starts under de-DE and the claim is opened under en-US. A money text
                // that int.Parse accepts and that lies within 0–100 shows the elapsed time came
                // out as a few seconds rather than a misread date.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                g.Start();
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                g.Click("Bottom/GetTimeMoney");
                Assert.InRange(int.Parse(g.Text("PanelTimeGold(Clone)/Page/Money")), 0, 100);
            }
        }
        finally
        {
            System.Globalization.CultureInfo.CurrentCulture = culture;
        }
    }

    // A house with a furniture slot besides the ground leads through all nine steps.
    [Fact]
    public void TheTutorialRunsItsStepsInOrderAndIsKept()
    {
        // No prefs are seeded, so Beginner is unset and the tutorial starts at step 1.
        using (GameRun g = new GameRun())
        {
            GameObject house = Resources.Load("House/House1") as GameObject;
            house.transform.Find("PlaceObj/Slot1");
            g.Start();
            Assert.Equal("Beginner1", Step());
            g.Click("Middle/Customs1/Button");
            Assert.Equal("Beginner2", Step());
            g.Click("GameSelectPoint(Clone)/Button");
            Assert.Equal("Beginner3", Step());
            g.Wait(0.5f);
            // Step 3 waits for a touch: pressing clears it, and the first sweep then brings step
            // 4.
            Player.PressPointer(0);
            g.Frames(1);
            Assert.Null(Step());
            g.Sweep(288, 1008, 384, 1024, 11, 1.5f);
            Assert.Equal("Beginner4", Step());
            g.Click("PanelProgress(Clone)/BtnComplete");
            g.Wait(2.5f);
            // The second stage runs with no step shown, and completing it leads to step 5.
            g.Sweep(288, 1008, 384, 1024, 11, 1.5f);
            Assert.Null(Step());
            g.Click("PanelProgress(Clone)/BtnComplete");
            g.Wait(2);
            Assert.Equal("Beginner5", Step());
            g.Click("GameSelectPoint(Clone)/Button");
            Assert.Equal("Beginner6", Step());
            // Button3 of the game-select panel fills Slot1, whose tag becomes Finish; 7 s later
            // the win panel shows step 7.
            g.Click("PanelGameSelect(Clone)/Bottom/Button3");
            Assert.Equal("Finish", Player.SceneObjects().First(o => o.name == "Slot1").tag);
            g.Wait(7);
            Assert.Equal("Beginner7", Step());
            // Steps 7 and 8 guide the next-buyer and raise presses. In the tutorial the raise
            // still sets the perfect result, but no rewarded ad is logged, as checked below.
            g.Click(Win + "Bottom/Button2");
            Assert.Equal("Beginner8", Step());
            g.Click(Win + "Bottom/Button3");
            Assert.Null(Step());
            Assert.Equal(UIManager.Instance.CountStringGold(NumericalValue.Instance.GetPerfectResult()), g.Text(Win + "Bottom/Sale"));
            // Selling brings step 9, and tripling ends the tutorial by saving Beginner as "true",
            // so a restart shows no step.
            g.Click(Win + "Bottom/Button1");
            Assert.Equal("Beginner9", Step());
            g.Click(Win + "Bottom/Button4");
            Assert.Null(Step());
            Assert.False(g.Logged("Rewarded ad"));
            Assert.Equal("true", PlayerPrefs.GetString("Beginner"));
            g.Restart();
            Assert.Null(Step());
        }
    }

    [Fact]
    public void TheEnvelopeTableAdvancesPerPaidEntryAndPaysACentFrom18()
    {
        // isGame selects the envelope table indexed by HongBao_indexByGame.
        using (GameRun g = Prefs("HongBao_isOpen=1,HongBao_isGame=1", "Beginner=true").Start())
        {
            const string Env = "PanelRedEnvelope(Clone)/bg/";
            // Two presses on openBtn leave the balance at 1.65, with the last entry showing 0.65,
            // and move the index to 2, one step per paid entry.
            UIManager.Instance.ShowPanel<PanelRedEnvelope>();
            g.Click(Env + "openBtn");
            g.Click(Env + "openBtn");
            Assert.Equal("0.65", g.Text(Env + "openUI/count"));
            Assert.Equal(1.65f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 3);
            Assert.Equal(2, PlayerPrefs.GetInt("HongBao_indexByGame"));
            // Hiding the panel and running one frame clear it before the next ShowPanel.
            UIManager.Instance.HidePanel<PanelRedEnvelope>();
            g.Frames(1);

            // At a balance of 18 the payout is 0.01 (18 → 18.01), and the index stays at 2.
            PlayerPrefs.SetFloat("HongBao_currentMoney", 18f);
            UIManager.Instance.ShowPanel<PanelRedEnvelope>();
            g.Click(Env + "openBtn");
            Assert.Equal("0.01", g.Text(Env + "openUI/count"));
            Assert.Equal(18.01f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 3);
            Assert.Equal(2, PlayerPrefs.GetInt("HongBao_indexByGame"));
            UIManager.Instance.HidePanel<PanelRedEnvelope>();
            g.Frames(1);

            PlayerPrefs.SetFloat("HongBao_currentMoney", 5f);
            // An index of 1000 still pays, taking 5 to 5.05, and the index stays at 1000.
            PlayerPrefs.SetInt("HongBao_indexByGame", 1000);
            UIManager.Instance.ShowPanel<PanelRedEnvelope>();
            g.Click(Env + "openBtn");
            Assert.Equal(5.05f, PlayerPrefs.GetFloat("HongBao_currentMoney"), 3);
            Assert.Equal(1000, PlayerPrefs.GetInt("HongBao_indexByGame"));
        }
    }

    // A loss offers protect, which pays the loss back and ends the round (the profit case is in
    // SellingBooksTheOfferAndTripleReturnsToTheMenu). The spend is raised in the house with the
    // debug key R.
    [Fact]
    public void ALossOffersProtectWhichPaysItBack()
    {
        using (GameRun g = Prefs("", "Beginner=true").Start())
        {
            PlayHouse(g, () =>
            {
                // Holding W for 20 and R for 10 inside the house raises the spend until it shows
                // 7.9K.
                g.HoldKey(KeyCode.W, 20);
                g.HoldKey(KeyCode.R, 10);
            });
            Assert.Equal("花费:7.9K", g.Text(Win + "Bottom/Expenditure"));
            // Selling at that spend leaves a negative sale text. Button6 (protect) pays back
            // -loss, so a sale of -2000 raises gold by 2000, and it returns to the main menu.
            g.Click(Win + "Bottom/Button1");
            int gold = UIManager.Instance.GetGold();
            int loss = int.Parse(g.Text(Win + "Bottom/Sale"));
            Assert.True(loss < 0);
            g.Click(Win + "Bottom/Button6");
            Assert.Equal(gold - loss, UIManager.Instance.GetGold());
            Assert.True(Shown(g, "PanelMain(Clone)"));
        }
    }

    [Fact]
    public void ATutorialStepShownOutOfOrderIsSkipped()
    {
        using (GameRun g = new GameRun().Start())
        {
            Assert.Equal("Beginner1", Step());
            // Calls for a step ahead of or behind the one shown leave it in place, checked at step
            // 1 and again at step 2.
            MainManager.Instance.CheckBeginner(3);
            MainManager.Instance.CheckBeginner(0);
            Assert.Equal("Beginner1", Step());
            g.Click("Middle/Customs1/Button");
            Assert.Equal("Beginner2", Step());
            MainManager.Instance.CheckBeginner(3);
            MainManager.Instance.CheckBeginner(1);
            Assert.Equal("Beginner2", Step());
        }
    }
}
