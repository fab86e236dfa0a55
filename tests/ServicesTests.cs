/*
 * Tests the services around play: interstitial pacing, the rating popup, the rewarded extra-gems
 * offer, settings, the remove-ads popup, consent, the leaderboard, returning from the background,
 * and the continue offer when rewarded ads fail. Game plays one losing run and returns only what
 * that run printed, and Restart taps into the next run. WaitFor polls until a background answer
 * appears in the log. Relaunch resets the engine and reloads the scene, and the tests expect saved
 * settings and answers to carry over.
 */
using System;
using Firebase.RemoteConfig;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ServicesTests : SceneTest
{
    /// <summary>
    /// The given number of perfects are played before a ring is hit on purpose, so the run always
    /// ends.
    /// </summary>
    string Game(int perfects = 0)
    {
        var start = Log.Length;
        Do("tap");
        PassRings(perfects, 0);
        PassRings(1, 2.5f);
        Do("wait 1");
        return Log.Substring(start);
    }

    void Restart() => Do("tap", "wait 1");

    /// <summary>
    /// Each try sleeps 10 ms of real time before a 0.05 s game wait, giving work on other threads
    /// time to print. It gives up silently after 500 tries, about five seconds, so the assertion
    /// that follows reports the failure. The from argument skips older log text.
    /// </summary>
    void WaitFor(string text, int from = 0)
    {
        for (var i = 0; i < 500 && Log.IndexOf(text, from) < 0; i++)
        {
            System.Threading.Thread.Sleep(10);
            Do("wait 0.05");
        }
    }

    void Relaunch()
    {
        Engine.Reset();
        SceneManager.LoadScene("GameScene");
    }

    [Fact]
    public void AfterAGameAnInterstitialShowsByItsPacing()
    {
        // Consent is accepted first. A game with eight perfects shows an interstitial and the next
        // game does not.
        Do("wait 1", "send AcceptButton OnPointerClick");
        Assert.Contains("ads: interstitial shown", Game(8));
        Restart();
        Assert.DoesNotContain("interstitial shown", Game());
        Relaunch();
        // The server value is set before the relaunched game fetches it. Waiting for activation
        // makes the four games run under it, and they are expected to alternate without and with
        // an interstitial.
        FirebaseRemoteConfig.ServerValues["int_ad_delay"] = "7";
        WaitFor("remote-config: activated 1");
        var shown = new bool[4];
        // The increment restarts after every game, including the last.
        for (var i = 0; i < 4; i++, Restart())
        {
            shown[i] = Game().Contains("ads: interstitial shown");
        }
        Assert.Equal(new[] { false, true, false, true }, shown);
    }

    [Fact]
    public void WithoutAnInterstitialTheRatingPopupShowsAtItsCountsAndRateOpensTheLink()
    {
        // With the saved count preset to 4, the next game ends on the rating popup, and Rate opens
        // the store page and closes it. After that, a game with an interstitial and a later game
        // show none, until the count is set to 14.
        PlayerPrefs.SetInt("ReviewManagerCallCount", 4);
        Do("wait 1", "send AcceptButton OnPointerClick");
        Game();
        Assert.Contains("RatingPopup", Do("show"));
        Assert.Contains("open-url https://itunes.apple.com/app/id0000000000", Do("send RateButton OnPointerClick"));
        Assert.DoesNotContain("RatingPopup", Do("show"));
        Restart();
        Assert.Contains("interstitial shown", Game());
        Assert.DoesNotContain("RatingPopup", Do("show"));
        Restart();
        Game();
        Assert.DoesNotContain("RatingPopup", Do("show"));
        PlayerPrefs.SetInt("ReviewManagerCallCount", 14);
        Restart();
        Game();
        Assert.Contains("RatingPopup", Do("show"));
    }

    [Fact]
    public void TheEndPanelOfEveryFourthGameOffersAVideoFor100Gems()
    {
        Do("wait 1", "send AcceptButton OnPointerClick");
        // Three games offer no extra gems and the fourth does. A rewarded ad closed early pays
        // nothing, and a full one pays 100 with a sound and a +100 label.
        for (var i = 0; i < 3; i++)
        {
            Game();
            Assert.DoesNotContain("ExtraGems", Do("show"));
            Restart();
        }
        Game();
        Assert.Contains("Watch video: +100 gems", Do("show"));
        MaxSdk.CloseRewardedEarly = true;
        Do("send ExtraGems OnPointerClick", "wait 3");
        Assert.Equal(0, SJUserDataManager.Instance.Currency);
        MaxSdk.CloseRewardedEarly = false;
        var shown = Do("send ExtraGems OnPointerClick", "wait 0.2", "show");
        Assert.Contains("ads: reward paid", shown);
        Assert.Contains("sound RubyGained", shown);
        Assert.Contains("PlusHundredText: \"+100\"", shown);
        Assert.Equal(100, SJUserDataManager.Instance.Currency);
    }

    [Fact]
    public void SettingsToggleSoundAndHapticsRestoreAndOfferConsentWhileItApplies()
    {
        // Right at start the settings lack ConsentButton, but a second later it is there to click.
        // Declining sets consent false, opts out and starts no fabric SDK, and the button is gone
        // afterwards.
        Assert.DoesNotContain("ConsentButton", Do("send SettingsButton OnPointerClick", "show"));
        Do("send CloseButton OnPointerClick", "wait 1", "send SettingsButton OnPointerClick");
        Assert.Contains("Not supported on this platform", Do("send RestoreButton OnPointerClick"));
        Do("send SoundButton OnPointerClick", "send HapticButton OnPointerClick");
        Assert.Contains("CloseButton", Do("send ConsentButton OnPointerClick", "show"));
        var declined = Do("send DeclineButton OnPointerClick");
        Assert.Contains("ads: user consent false", declined);
        Assert.Contains("tenjin: opt-out", declined);
        Assert.DoesNotContain("fabric", declined);
        Do("send CloseButton OnPointerClick", "send SettingsButton OnPointerClick");
        Assert.DoesNotContain("ConsentButton", Do("show"));
        // Sound and haptics switched off stay off after a relaunch until they are toggled back on.
        Relaunch();
        var played = Do("wait 1") + Game();
        Assert.DoesNotContain("sound ", played);
        Assert.DoesNotContain("haptic ", played);
        Restart();
        Do("send SettingsButton OnPointerClick", "send SoundButton OnPointerClick", "send HapticButton OnPointerClick");
        played = Do("send CloseButton OnPointerClick") + Game();
        Assert.Contains("sound ", played);
        Assert.Contains("haptic ", played);
    }

    [Fact]
    public void RemoveAdsOpensTheLoadingPopupWhichTheUnpaidAnswerCloses()
    {
        Do("wait 1");
        // The click goes straight to the Button under StartMenuHandler, with no pointer event
        // data.
        Find<StartMenuHandler>().transform.Find("RemoveAdsButton").GetComponent<Button>().OnPointerClick(null);
        Assert.Contains("LoadingPopup(Clone)", Do("show"));
        Assert.Contains("not paid", Do("wait 0.1"));
        Assert.DoesNotContain("LoadingPopup", Do("show"));
    }

    [Fact]
    public void TheConsentAnswerSetsTheSdksStartsAnalyticsOnceAndIsRemembered()
    {
        Do("wait 1");
        Game();
        Restart();
        var start = Log.Length;
        // Accepting consent after a finished game sets the SDKs and fetches remote config. IndexOf
        // equalling LastIndexOf proves each of the two analytics services starts exactly once.
        Do("send AcceptButton OnPointerClick");
        WaitFor("remote-config: activated", start);
        var answered = Log.Substring(start);
        Assert.Contains("ads: user consent true", answered);
        Assert.Contains("tenjin: opt-in", answered);
        Assert.Contains("remote-config: fetched", answered);
        foreach (var started in new[] { "fabric: initialized", "analytics: initialized" })
        {
            Assert.Contains(started, answered);
            Assert.Equal(answered.IndexOf(started), answered.LastIndexOf(started));
        }
        // After a relaunch the dialog is not shown again and the saved answer is applied at start.
        Relaunch();
        var later = Do("wait 1");
        Assert.DoesNotContain("consent dialog shown", later);
        Assert.Contains("ads: user consent true", later);
        Assert.Contains("fabric: initialized", later);
    }

    [Fact]
    public void TheLeaderboardShowsTheBestPostedScore()
    {
        Do("wait 1");
        // The three-perfect game's score is the best, so the leaderboard reports it after a worse
        // game.
        Assert.Contains("social: score", Game(3));
        var best = GameManager.Instance.Score;
        Restart();
        Game();
        Restart();
        Assert.Contains("best " + best, Do("send LeaderboardButton OnPointerClick"));
    }

    [Fact]
    public void BackAfterMoreThanAMinuteAnInterstitialShows()
    {
        Do("wait 3", "send AcceptButton OnPointerClick");
        Engine.ApplicationPause(true);
        // The off-game timestamp is backdated two minutes as a FILETIME string, so resuming shows
        // an interstitial. An immediate pause and resume show none.
        PlayerPrefs.SetString("OffGameTimestamp", DateTime.UtcNow.AddMinutes(-2).ToFileTimeUtc().ToString());
        Engine.ApplicationPause(false);
        Assert.Contains("ads: interstitial shown", Do("wait 1"));
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        Assert.DoesNotContain("interstitial shown", Do("wait 1"));
    }

    [Fact]
    public void WithNoRewardedAdTheContinueWaits3SecondsEvenAfterALateAdClosedEarlyAndFailedLoadsBackOff()
    {
        // With ad loads failing, the loop waits out the bonus stage, up to 60 s of game time, so
        // the later death offers a continue with no rewarded ad loaded.
        MaxSdk.FailLoads = true;
        Do("wait 1", "send AcceptButton OnPointerClick");
        PlayRoadFourToItsBonusStage();
        for (var i = 0; i < 300 && GameManager.Instance.IsBonusInProgress; i++)
        {
            Run(0.2f);
        }
        PassRings(1, 2.5f);
        MaxSdk.FailLoads = false;
        // The first continue uses an ad that closes early. Then loads fail again, so the second
        // continue shows the loading popup and a load failure, and after three seconds the end
        // panel.
        MaxSdk.CloseRewardedEarly = true;
        Do("wait 1", "send ContinueButton OnPointerClick");
        MaxSdk.FailLoads = true;
        Assert.Contains("ads: rewarded hidden", Do("wait 2.5"));
        var shown = Do("send ContinueButton OnPointerClick", "show");
        Assert.Contains("LoadingPopup", shown);
        Assert.Contains("ads: rewarded load failed", shown);
        Assert.Contains("EndPanel", Do("wait 3", "show"));
        // Failed loads back off with doubling delays: 2 s then 4 s for rewarded ads, and 8 s for
        // interstitials.
        Assert.Contains("backoff RewardedAd: retry in 2s", Log);
        Assert.Contains("backoff RewardedAd: retry in 4s", Log);
        Assert.Contains("backoff InterstitialAd: retry in 8s", Log);
    }
}
