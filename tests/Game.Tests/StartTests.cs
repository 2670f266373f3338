/*
 * Checks the game's first start and restarts: the menu's level, house prices and pictures,
 * starting gold, the tip popup and when the withdraw button goes. Each test starts a fresh
 * GameRun, sometimes seeding prefs by callback, and reads texts under Menu or the gold held by
 * UIManager.
 */
using System.IO;
using braneLia;
using UnityEngine;
using Xunit;

// The start and its menu, the tips, and the rules of the start.
public class StartTests
{
    const string Menu = "Normal/PanelMain(Clone)/";

    [Fact]
    public void FirstStartOpensTheMenuAndARestartKeepsTheGold()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Slot i's price label matches its formatted price, and its picture House(i-1).jpg
            // begins with the JPEG start marker FF D8.
            Assert.Equal("01", run.Text(Menu + "Top/Page/Level"));
            for (int i = 1; i <= 6; i++)
            {
                Assert.Equal(UIManager.Instance.CountStringGold(NumericalValue.Instance.GetCustoms(i)), run.Text(Menu + "Middle/Customs" + i + "/Button/Text"));
                byte[] picture = File.ReadAllBytes(Path.Combine(run.DataPath, "House" + (i - 1) + ".jpg"));
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, picture[..2]);
            }
            // 5000 gold shows as 5.0K.
            Assert.Equal(5000, UIManager.Instance.GetGold());
            Assert.Equal("5.0K", run.Text(Menu + "Top/Money/Text"));
            Assert.True(run.Logged("Play BGM_lobby"));
            Assert.True(GameObject.Find("Canvas/Normal/PanelBeginner(Clone)/Beginner1").activeSelf);

            // CheckIsOpenHB hides the withdraw buttons 1.5 s after the start, the envelope being off.
            Assert.NotNull(run.Find<UnityEngine.UI.Button>(Menu + "tixianBtn"));
            run.Wait(1.4f);
            Assert.NotNull(run.Find<UnityEngine.UI.Button>(Menu + "tixianBtn"));
            run.Wait(0.2f);
            Assert.Null(run.Find<UnityEngine.UI.Button>(Menu + "tixianBtn"));

            // Button2 adds 1000 (5.0K → 6.0K), and a restart keeps the new total.
            run.Click(Menu + "Button2");
            Assert.Equal("6.0K", run.Text(Menu + "Top/Money/Text"));
            run.Restart();
            Assert.Equal("6.0K", run.Text(Menu + "Top/Money/Text"));
        }
    }

    [Fact]
    public void ATipShowsUnderTipsAndGoesAfterThreeSeconds()
    {
        using (GameRun run = new GameRun().Start())
        {
            // Pressing slot 6 at start shows a tip and opens the offline-gold panel. The tip is
            // still there at 2.8 s and gone by 3.1 s.
            run.Click(Menu + "Middle/Customs6/Button");
            Assert.Equal("金币不足", run.Text("Tips/PanelTips(Clone)/Group/Text"));
            Assert.NotNull(GameObject.Find("Canvas/Normal/PanelTimeGold(Clone)"));
            run.Wait(2.8f);
            Assert.NotNull(run.Text("Tips/PanelTips(Clone)/Group/Text"));
            run.Wait(0.3f);
            Assert.Null(run.Text("Tips/PanelTips(Clone)/Group/Text"));
        }
    }

    [Fact]
    public void StoredGoldOfZeroReadsAs5000AndGameExpIsPaidBackOnce()
    {
        // A stored gold of 0 reads as 5000, and GameExp 700 is added to give 5700, then zeroed, so
        // a restart pays nothing more.
        using (GameRun run = new GameRun(data => { PlayerPrefs.SetInt("MyMoney", 0); PlayerPrefs.SetInt("GameExp", 700); }).Start())
        {
            Assert.Equal(5700, UIManager.Instance.GetGold());
            Assert.Equal(0, PlayerPrefs.GetInt("GameExp"));
            run.Restart();
            Assert.Equal(5700, UIManager.Instance.GetGold());
        }
    }
}
