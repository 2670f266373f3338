/*
 * Checks the game rules on their own: house and unlock prices from NumericalValue, the gold
 * strings from GoldHandle, the house drawn for pages past 36 by InfiniteLevel, and the parsing of
 * UniWebViewMessage URLs. A GameRun is opened only where PlayerPrefs or the log are needed.
 */
using System.Linq;
using braneLia;
using UnityEngine;
using Xunit;

// The rules that need no scene: prices, gold strings, the houses of a page, web view messages.
public class RulesTests
{
    [Fact]
    public void PricesFollowTheLevel()
    {
        NumericalValue nv = NumericalValue.Instance;
        Assert.Equal(2914, nv.GetCustoms(1));
        Assert.Equal(25738, nv.GetCustoms(12));
        Assert.True(nv.GetTileNum(2) > nv.GetTileNum(1));
        // An unlock costs 1.2 times the expected revenue of the six houses of the next group.
        for (int page = 0; page < 2; page++)
        {
            // Page 0 covers levels 1–6 and page 1 covers levels 7–12, each house counted as
            // GetTileNum/50.
            double revenue = Enumerable.Range(1 + page * 6, 6).Sum(guan => nv.GetTileNum(guan) / 50.0);
            // The upper bound adds 6 × 1200 / 50 = 144, one rounding step of 24 for each of the
            // six houses.
            Assert.InRange(nv.GetUnlockCustoms(page), revenue * 1200 - 1, revenue * 1200 + 6 * 1200 / 50.0);
        }
    }

    [Fact]
    public void GoldStringsTruncateToTheirUnit()
    {
        GoldHandle gold = new GoldHandle();
        // 1000 stays whole. 1999 becomes 1.9K, cut rather than rounded, and 2399999 becomes 2.3M.
        Assert.Equal("1000", gold.CountStringGold(1000));
        Assert.Equal("1.9K", gold.CountStringGold(1999));
        Assert.Equal("499.9K", gold.CountStringGold(499999));
        Assert.Equal("2.3M", gold.CountStringGold(2399999));
    }

    [Fact]
    public void HousesAbove36ComeFromTheUnlockedPage()
    {
        using (new GameRun())
        {
            InfiniteLevel level = new InfiniteLevel();
            // Up to 36 a level is its own house; before any draw, 43 gives 1.
            Assert.Equal(36, level.GetHouse(36));
            Assert.Equal(1, level.GetHouse(43));
            // Unlocking page index 5 stores no draw, while index 7 stores six houses from 1 to 35.
            level.UnlockCustoms(5);
            Assert.Equal("", PlayerPrefs.GetString("InfiniteLevel5"));
            level.UnlockCustoms(7);
            int[] drawn = PlayerPrefs.GetString("InfiniteLevel7").Split(',').Select(int.Parse).ToArray();
            Assert.Equal(6, drawn.Length);
            Assert.All(drawn, h => Assert.InRange(h, 1, 35));
            level.SwitchCustoms(7);
            // With page 7 switched in, 43 % 6 = 1 picks drawn[1] and 48 % 6 = 0 picks drawn[0].
            Assert.Equal(drawn[1], level.GetHouse(43));
            Assert.Equal(drawn[0], level.GetHouse(48));
        }
    }

    [Fact]
    public void WebViewMessagesParseIntoSchemePathAndArgs()
    {
        // The trailing slash is dropped from the path and %20 is decoded. "flag" has no '=' and is
        // skipped, and "id2=x=y" keeps only "x".
        UniWebViewMessage m = new UniWebViewMessage("uniwebview://game/close/?id=7&name=a%20b&flag&id2=x=y");
        Assert.Equal("uniwebview", m.scheme);
        Assert.Equal("game/close", m.path);
        Assert.Equal("7", m.args["id"]);
        Assert.Equal("a b", m.args["name"]);
        Assert.Equal("x", m.args["id2"]);
        Assert.False(m.args.ContainsKey("flag"));
        using (new GameRun())
        {
            // With no scheme, both scheme and args stay null and the error is logged.
            UniWebViewMessage bad = new UniWebViewMessage("no scheme here");
            Assert.Null(bad.scheme);
            Assert.Null(bad.args);
            Assert.Contains(Player.Log, l => l.Contains("Bad url scheme"));
        }
    }
}
