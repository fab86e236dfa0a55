/*
 * Drives the game scene through SceneTest's Do command script and checks the market, mostly by
 * flattening each "show" dump with Rows into one string of row states. The single test runs as one
 * ordered story: each purchase, selection, ad count and gem total feeds the expected strings that
 * follow. It ends with a reset and reload that must reproduce the saved state.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Xunit;

public class ShopTests : SceneTest
{
    // The shown rows' states in list order, with their prices and video counts.
    static string Rows(string shown)
    {
        // With multiline anchors, only lines holding nothing but a state word, a follow row, a
        // price, a video count or the skins line match; group 1 loses its labels and quotes, so
        // Price: "250" becomes 250.
        return string.Join(" ", Regex.Matches(shown, @"(?m)^ *(Selected|Unlocked|Buy|CannotAfford|Watch|Follow\w+|Price: ""\d+""|VideoAmount: ""x\d""|skins .*)$")
            .Select(m => m.Groups[1].Value.Replace("Price: ", "").Replace("VideoAmount: ", "").Replace("\"", "")));
    }

    [Fact]
    public void TheShopSellsSelectsAndUnlocksBallsAndRoads()
    {
        Do("wait 1", "send MarketButton OnPointerClick", "wait 0.3");
        var shown = Do("send CannotAfford OnPointerClick", "wait 0.1", "show");
        Assert.Contains("sound MenuError", shown);
        // The press on an unaffordable row must leave at least one ball row turned on z.
        Assert.Contains(Object.FindObjectsOfType<BallMarketItem>(), r => r.transform.localEulerAngles.z != 0);
        Assert.Equal("Selected FollowBelvotec FollowRuby CannotAfford 100 CannotAfford 250 CannotAfford 500 Watch x3 Watch x5 skins ball Ball0 road Road0", Rows(shown));
        // Pressing P brings the gems to 500, so the rows read Buy once the market is reopened.
        Assert.Contains("Gems: \"500\"", Do("key P", "show"));

        var rows = Object.FindObjectsOfType<BallMarketItem>();
        Assert.DoesNotContain("BallItem", Do("send CloseButton OnPointerClick", "wait 0.3", "show"));
        // Closing the market must move every row under the pooler, and reopening must show the
        // same eight objects again.
        Assert.All(rows, r => Assert.Same(Find<GarnoNo.ObjectPooler>().transform, r.transform.parent));
        shown = Do("send MarketButton OnPointerClick", "wait 0.3", "show");
        Assert.Equal(8, rows.Count(r => r.gameObject.activeInHierarchy));
        Assert.Equal("Selected FollowBelvotec FollowRuby Buy 100 Buy 250 Buy 500 Watch x3 Watch x5 skins ball Ball0 road Road0", Rows(shown));

        // Buy#2 is the second Buy row, so the popup quotes 250.
        Assert.Contains("ConfirmationPopup(Clone)\n    Icon\n    Price: \"250\"", Do("send Buy#2 OnPointerClick", "show"));
        shown = Do("send ConfirmButton OnPointerClick", "wait 0.3", "show");
        Assert.Contains("Gems: \"250\"", shown);
        // The gems go from 500 to 250, the bought ball becomes Selected, the old choice turns
        // Unlocked, and 500 is now unaffordable.
        Assert.Equal("Unlocked FollowBelvotec FollowRuby Buy 100 Selected CannotAfford 500 Watch x3 Watch x5 skins ball Ball1 road Road0", Rows(shown));
        // Pressing the Unlocked row selects Ball0 again.
        Assert.EndsWith("skins ball Ball0 road Road0", Rows(Do("send Unlocked OnPointerClick", "show")));

        // One watched ad lowers the first counter from x3 to x2.
        Assert.Contains("Watch x2 Watch x5", Rows(Do("send Watch OnPointerClick", "wait 1", "show")));
        shown = Do("send FollowBelvotec OnPointerClick", "wait 0.1", "show");
        Assert.Contains("open-url instagram://user?username=belvotecgames", shown);
        Assert.StartsWith("Selected FollowBelvotec", Rows(shown));
        // After 0.15 more seconds, the follow reward must be unlocked and selected.
        Assert.StartsWith("Unlocked Selected FollowRuby", Rows(Do("wait 0.15", "show")));

        shown = Do("send RoadsTab OnPointerClick", "show");
        Assert.Contains("RoadsTabSelected", shown);
        // The road list has its own prices and ad counter, while the ball skin stays at the follow
        // reward, Ball6.
        Assert.Equal("Selected FollowBelvotec FollowRuby Buy 150 CannotAfford 300 Watch x3 skins ball Ball6 road Road0", Rows(shown));
        Assert.StartsWith("Unlocked FollowBelvotec Selected", Rows(Do("send FollowRuby OnPointerClick", "wait 0.3", "show")));
        Assert.Contains("BallsTabSelected", Do("send BallsTab OnPointerClick", "show"));
        Assert.Contains("haptic Selection", Do("send BallsMarket ScrollBy 300", "wait 0.1"));

        Engine.Reset();
        SceneManager.LoadScene("GameScene");
        shown = Do("wait 1", "send MarketButton OnPointerClick", "wait 0.3", "show");
        Assert.Contains("Gems: \"250\"", shown);
        // The reloaded scene must still show 250 gems, the x2 counter, Ball6 and the road picked
        // on the roads tab.
        Assert.Equal("Unlocked Selected FollowRuby Buy 100 Unlocked CannotAfford 500 Watch x2 Watch x5 skins ball Ball6 road Road7", Rows(shown));
    }
}
