/*
 * Exercises the upgrade component in its example scene: the tabs and detail text, buying only when
 * affordable, notification pulses on other tabs, the saved last tab and the free ad upgrade. Each
 * test starts from the constructor's freshly loaded scene.
 */
using System.Linq;
using GarnoNo.Upgrade;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// GarnoNo.Upgrade through its example scene: Speed 100/250/2500, Magnet 200, Gold 1500/3000 (free by ad), 150 gems.
public class UpgradeTests : SceneTest
{
    public UpgradeTests() : base("UpgradeExample")
    {
        Do("wait 0.1");
    }

    private string Tab(int n)
    {
        // n is the 1-based clone index in the dump.
        return Do($"send Tab(Clone)#{n} OnPointerClick", "show");
    }

    private bool[] Notes()
    {
        // Each piece after a split marker is one tab's subtree, so index i is true when tab i+1
        // shows its notification.
        return Do("show").Split("Tab(Clone)").Skip(1).Select(s => s.Contains("Notification")).ToArray();
    }

    [Fact]
    public void TabsFollowTheManagerAndShowTheDetails()
    {
        Assert.Equal(3, Do("show").Split("Tab(Clone)").Length - 1);
        Assert.Contains("Name: \"Speed\"\n      Description: \"Speed +0%\"\n      Price: \"100\"\n      Level: \"Level 1\"", Do("show"));
        Assert.Contains("Name: \"Magnet\"", Tab(2));
        var gold = Tab(3);
        Assert.Contains("Name: \"Gold\"", gold);
        // A price of 1500 is shown in short form.
        Assert.Contains("Price: \"1.5K\"", gold);
    }

    [Fact]
    public void UpgradeOnlyWhenAffordableThenMax()
    {
        Tab(2);
        // With 150 gems, the 200 Magnet price is out of reach, so no upgrade is reported.
        Assert.DoesNotContain("OnUpgrade", Do("send UpgradeButton OnPointerClick"));
        var shown = Do("send Upgrades AddGems 500", "send UpgradeButton OnPointerClick", "show");
        // The gems go from 150 + 500 = 650 to 450, and Magnet's single level goes straight to MAX.
        Assert.Contains("OnUpgrade id 20 paid", shown);
        Assert.Contains("Description: \"Magnet range +10%\"\n      Price: \"-\"\n      Level: \"MAX\"", shown);
        Assert.Contains("Gems: \"450 gems\"", shown);
        Assert.DoesNotContain("OnUpgrade", Do("send UpgradeButton OnPointerClick"));
    }

    [Fact]
    public void OtherAffordableTabsPulseWithTheirNotification()
    {
        Assert.Equal(new[] { false, false, false }, Notes());
        Do("send Upgrades AddGems 100");
        // At 250 gems, only the Magnet tab lights up; the selected Speed tab gets no notification.
        Assert.Equal(new[] { false, true, false }, Notes());
        var magnet = Find<UpgradeHandler>().transform.Find("Tabs").Cast<Transform>().ElementAt(1).GetComponent<Image>();
        var before = magnet.color;
        Do("wait 0.1");
        Assert.NotEqual(before, magnet.color);
        Tab(2);
        // Once Magnet is selected, Speed at 100 becomes the other affordable tab.
        Assert.Equal(new[] { true, false, false }, Notes());

        var upgrades = Find<UpgradeShop>();
        upgrades.gameObject.SetActive(false);
        // The shop is inactive while 250 drops to 50, and after reactivation no tab may notify.
        upgrades.AddGems(-200);
        upgrades.gameObject.SetActive(true);
        Assert.Equal(new[] { false, false, false }, Notes());
    }

    [Fact]
    public void TheLastTabIsSavedAndRestored()
    {
        Tab(3);
        // The key stores a 0-based index, so the third tab saves 2.
        Assert.Equal(2, PlayerPrefs.GetInt("LastTabIndexKey", 0));
        SceneManager.LoadScene("UpgradeExample");
        Assert.Contains("Name: \"Gold\"", Do("wait 0.1", "show"));
    }

    [Fact]
    public void TheFreeUpgradeShowsOnItsOwnTabAndIsReportedFree()
    {
        Assert.DoesNotContain("FreeUpgradeButton", Tab(2));
        var gold = Tab(3);
        Assert.Contains("FreeUpgradeButton", gold);
        // The Gold tab offers only the free button.
        Assert.DoesNotContain("UpgradeButton\n", gold.Replace("FreeUpgradeButton", ""));
        var shown = Do("send FreeUpgradeButton OnPointerClick", "show");
        Assert.Contains("rewarded ad watched\nOnUpgrade id 30 free", shown);
        Assert.Contains("Level: \"Level 2\"", shown);
        // The free upgrade leaves the gems at 150.
        Assert.Contains("Gems: \"150 gems\"", shown);
    }
}
