/*
 * Tests the developer panel by sending player commands. Four presses of the developer button open
 * the panel, a run of commands edits its colour, level and background-image overrides, and the
 * apply click closes it. The scene text printed a second later is then read. The tests check that
 * overrides take effect and switch off again, and that a background image URL is fetched on apply
 * and again on a fresh load, while an unreachable URL leaves the override off.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DeveloperTests : SceneTest
{
    const string Press = "send DevButton OnPointerClick";

    string Apply(bool open, params string[] commands)
    {
        Do(Enumerable.Repeat(Press, open ? 4 : 0).Concat(commands).Append("send ApplyButton OnPointerClick").ToArray());
        WWW.WaitAll();
        return Do("wait 1", "show");
    }

    /// <summary>
    /// Builds the four steps that save one part's colour: enable its override toggle, open its
    /// picker, pick hex, save. The part is a prefix of the control names, so "BG" gives
    /// BGColorToggle and BGColorButton.
    /// </summary>
    static string[] Pick(string part, string hex)
    {
        return new[] { $"send {part}ColorToggle OnPointerClick", $"send {part}ColorButton OnPointerClick", "send ColorPicker PickColor " + hex, "send SaveColorButton OnPointerClick" };
    }

    [Fact]
    public void FourPressesOpenThePanelWhoseOverridesApplyAfterTheReloadAndSwitchOff()
    {
        // After the first second, three presses leave the panel closed and the fourth opens it.
        Assert.DoesNotContain("DeveloperPanel", Do("wait 1", Press, Press, Press, "show"));
        Assert.Contains("DeveloperPanel", Do(Press, "show"));
        Assert.Contains("ads: banner destroyed", Log);
        Assert.Equal(2500f, SJUserDataManager.Instance.Currency);

        // The ball's colour is saved without a move and the background's second pick is cancelled.
        var shown = Apply(false, new[] { "send BallColorToggle OnPointerClick", "send BallColorButton OnPointerClick", "send SaveColorButton OnPointerClick" }
            .Concat(Pick("BG", "#FF8000")).Concat(Pick("Road", "#0000FF"))
            .Concat(new[] { "send BGColorButton OnPointerClick", "send ColorPicker PickColor #123456", "send CancelColorButton OnPointerClick",
                "send LevelOverrideToggle OnPointerClick", "send LevelOverride EndEdit 3" }).ToArray());
        // The level override of 3 shows as Road 3, and the panel is gone after applying.
        Assert.Contains("RoadText: \"Road 3\"", shown);
        Assert.Contains("colours bg #FF8000 ball #FFFFFF road #0000FF", shown);
        Assert.DoesNotContain("DeveloperPanel", shown);

        // Clicking each toggle again switches every override off: the colours fall back to the
        // values asserted next, and the level override returns to -1.
        shown = Apply(true, "send BGColorToggle OnPointerClick", "send BallColorToggle OnPointerClick", "send RoadColorToggle OnPointerClick", "send LevelOverrideToggle OnPointerClick");
        Assert.Contains("colours bg #EBFFE6 ball #53E62E road #CF73E6", shown);
        Assert.False(SJUserDataManager.Instance.IsLevelOverride);
        Assert.Equal(-1, SJUserDataManager.Instance.LevelOverride);
    }

    [Fact]
    public void TheBackgroundImageIsDownloadedOnApplyAndAtStartAndAFailedDownloadChangesNothing()
    {
        // A uniquely named temporary PNG, so the file URL built from it cannot clash between runs.
        var png = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg=="));
        Do("wait 1");
        // Nothing exists behind this file URL, so the download fails: no Background object
        // appears, the background colour stays unchanged and the override flag stays false.
        var shown = Apply(true, "send BGTextureToggle OnPointerClick", "send BGTextureURL EndEdit file:///nothing/here.png");
        Assert.DoesNotContain("Background", shown);
        Assert.Contains("colours bg #E6F7FF", shown);
        Assert.False(SJUserDataManager.Instance.IsBGTextureOverride);

        Assert.Contains("\n  Background\n", Apply(true, "send BGTextureToggle OnPointerClick", "send BGTextureURL EndEdit " + new Uri(png).AbsoluteUri));
        // A later apply that changes only a colour still keeps the saved URL.
        Apply(true, Pick("BG", "#FF8000"));
        Assert.Equal(new Uri(png).AbsoluteUri, SJUserDataManager.Instance.BGTextureOverride);
        // Resetting the engine and loading the scene again acts as a fresh start. The first short
        // wait lets start-up request the image, and WaitAll finishes that download before the
        // check.
        Engine.Reset();
        SceneManager.LoadScene("GameScene");
        Do("wait 0.1");
        WWW.WaitAll();
        Assert.Contains("\n  Background\n", Do("wait 0.1", "show"));
        Assert.Equal(1, SJUserDataManager.Instance.DownloadedBGSprite.texture.width);
        File.Delete(png);
    }
}
