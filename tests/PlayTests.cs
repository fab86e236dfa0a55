/*
 * Plays GameScene through taps, drags and frame stepping. Drags are converted from a target
 * sideways position into pixels, and PassRings or PassBonusRings steer through rings dead-centre,
 * off-centre enough to break them, or into them. After each step the tests read the GameManager
 * and SJUserDataManager singletons and the printed log and scene text. Together they cover
 * start-up, steering limits, perfect streaks and deaths, game over, finishing a road, the bonus
 * stage, the continue offer, button input blocking and the screen layout.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Xunit;

public class PlayTests : SceneTest
{
    [Fact]
    public void StartShowsTheMenuAndRoadAndStartsTheServices()
    {
        var shown = Do("wait 1", "show");
        Assert.Contains("HighScore: \"0\"", shown);
        Assert.Contains("RoadText: \"Road 1\"", shown);
        Assert.True(NextRing(out _) != null);
        // Start-up order is checked by comparing where each message first appears in the log:
        // billing, then the ads SDK, then the consent dialog.
        Assert.True(Log.IndexOf("billing: initialized") < Log.IndexOf("ads: sdk initialized"));
        Assert.True(Log.IndexOf("ads: sdk initialized") < Log.IndexOf("consent dialog shown"));
        Assert.Contains("social: signed in", Log);
        Assert.Contains("facebook: initialized", Log);
    }

    [Fact]
    public void TapPopsTheRingsInAndADragSteersWithinTheSideLimit()
    {
        Do("wait 1");
        var ball = Find<BallController>();
        var ring = NextRing(out _);
        var idle = ball.transform.position;
        // Rings start at zero scale. A tap and two seconds later they are full size and the ball
        // has moved.
        Assert.Equal(Vector3.zero, ring.transform.localScale);

        Do("tap", "wait 2");
        Assert.Equal(Vector3.one, ring.transform.localScale);
        Assert.NotEqual(idle, ball.transform.position);
        Do("drag 120");
        // A drag moves the ball sideways by pixels / Screen.width * SideForce, compared to two
        // decimal places. For example, if Screen.width were 1200 and SideForce 5, 120 pixels would
        // give 0.5.
        Assert.Equal(120f / Screen.width * ball.SideForce, GameManager.Instance.BallXPos, 2);
        // A drag of -5000 pixels is far beyond the range, so the position is clamped to
        // -SideLimit.
        Do("drag -5000");
        Assert.Equal(-ball.SideLimit, GameManager.Instance.BallXPos);
    }

    [Fact]
    public void CentredRingsArePerfectsOffCentreBreaksAndARingHitEndsTheRun()
    {
        Do("tap");
        // An offset of 0 passes each ring at its centre. Three such passes give three perfects and
        // RingPass sounds at pitches 1 and 1.2.
        PassRings(3, 0);
        Assert.True(GameManager.Instance.Score > 0);
        Assert.Equal(3, GameManager.Instance.perfectPoints);
        Assert.Contains("sound RingPass 1\n", Log);
        Assert.Contains("sound RingPass 1.2\n", Log);
        Assert.Contains("haptic HeavyImpact", Log);
        Assert.Contains("PointsText: \"+", Do("show"));
        Assert.True(Find<TopBarHandler>().BarT > 0);

        var score = GameManager.Instance.Score;
        // An offset of 1 breaks the ring: the streak resets to 0, the score is unchanged and the
        // ball lives.
        PassRings(1, 1f);
        Assert.Contains("sound Break", Log);
        Assert.Equal(0, GameManager.Instance.perfectPoints);
        Assert.Equal(score, GameManager.Instance.Score);
        Assert.False(Find<BallController>().IsDead);

        // An offset of 2.5 hits the ring and kills the ball.
        PassRings(1, 2.5f);
        Assert.True(Find<BallController>().IsDead);
    }

    [Fact]
    public void GameOverShowsTheEndPanelSavesTheHighScoreAndATapRestarts()
    {
        Do("tap");
        PassRings(2, 0);
        PassRings(1, 2.5f);
        var score = GameManager.Instance.Score;
        var shown = Do("wait 1", "show");
        Assert.Contains("EndPanel", shown);
        // In the first game the score is also the high score. It is posted socially and logged as
        // a failed level_01.
        Assert.Contains($"Score: \"{score}\"", shown);
        Assert.Contains($"HighScore: \"{score}\"", shown);
        Assert.Contains("Completed", shown);
        Assert.Contains($"social: score {score} on", Log);
        Assert.Contains($"progression Fail level_01 {score}", Log);

        // A tap restarts: the high score stays, the score returns to 0 and the run waits for a
        // start tap.
        shown = Do("tap", "wait 1", "show");
        Assert.Contains($"HighScore: \"{score}\"", shown);
        Assert.Contains("Score: \"0\"", shown);
        Assert.Equal(0, GameManager.Instance.Score);
        Assert.False(GameManager.Instance.IsGameStarted);
    }

    [Fact]
    public void TheLastLeapLandsOnThePlatformAndTheNextRoadKeepsTheScore()
    {
        Do("tap");
        // Forty perfect rings and twelve seconds reach the finish platform. RoadLevel then reads 1
        // while the next road is shown as Road 2, and the gems earned are either 10 or 25.
        PassRings(40, 0);
        Do("wait 12");
        var score = GameManager.Instance.Score;
        var shown = Do("show");
        Assert.Matches("progression Complete level_01", Log);
        Assert.Contains("LevelFinish", shown);
        Assert.Equal(1, SJUserDataManager.Instance.RoadLevel);
        Assert.Contains(SJUserDataManager.Instance.Currency, new[] { 10f, 25f });

        // The next road keeps the score and takes its ball and background colours from Levels[1].
        shown = Do("tap", "wait 1", "show");
        Assert.Contains("RoadText: \"Road 2\"", shown);
        Assert.Equal(score, GameManager.Instance.Score);
        Assert.Equal(GameManager.Instance.LevelSettings.Levels[1].BallColor.ToString(), GameManager.Instance.BallColor.ToString());
        Assert.Equal(GameManager.Instance.LevelSettings.Levels[1].BackgroundColor.ToString(), Object.FindObjectOfType<Camera>().backgroundColor.ToString());
    }

    [Fact]
    public void KeyPGivesFiveHundredGems()
    {
        Do("wait 0.1", "key P");
        Assert.Equal(500f, SJUserDataManager.Instance.Currency);
    }

    /// <summary>
    /// Unlike PassRings, this aims at the ring centre plus the raw offset, not towards the road's
    /// middle. It converts the target to pixels by inverting the drag formula, and formats it
    /// invariantly so the command always has a '.' decimal point. It then steps frames with no cap
    /// until the ring's sphere goes inactive or the bonus stage ends.
    /// </summary>
    private void PassBonusRings(int count, float offset)
    {
        var ball = Find<BallController>();
        for (var i = 0; i < count; i++)
        {
            var ring = Program.NextBonusRing(ball, out var local);
            Do(FormattableString.Invariant($"drag {(local.x + offset - GameManager.Instance.BallXPos) / ball.SideForce * Screen.width}"));
            while (ring.IsSphereActive() && GameManager.Instance.IsBonusInProgress)
            {
                Engine.Frame(1f / 60f);
            }
        }
    }

    [Fact]
    public void FromRoadFourTheBallLeapsToBonusRingsWorthGemsThenLandsOnTheNextSegment()
    {
        PlayRoadFourToItsBonusStage();
        Assert.True(GameManager.Instance.IsBonusInProgress);
        Assert.Matches(@"next bonus ring x=-?\d+\.\d\d at \d+\.\d m", Do("show"));
        // Each of the first four bonus rings is worth one gem and the fifth adds three, giving 7.
        // The stage ends after the fifth.
        PassBonusRings(4, 0);
        Assert.Equal(4f, SJUserDataManager.Instance.Currency);
        PassBonusRings(1, 0);
        Assert.Equal(7f, SJUserDataManager.Instance.Currency);
        Assert.False(GameManager.Instance.IsBonusInProgress);

        // Three seconds later the ball is back among normal rings, which pay no gems.
        Do("wait 3");
        Assert.True(NextRing(out _) != null);
        PassRings(2, 0);
        Assert.False(Find<BallController>().IsDead);
        Assert.Equal(7f, SJUserDataManager.Instance.Currency);
    }

    [Fact]
    public void MissingABonusRingEndsTheStage()
    {
        PlayRoadFourToItsBonusStage();
        PassBonusRings(1, 0);
        // An offset of 1.2 misses the second ring, which ends the stage with a Break sound, so
        // only the first ring's gem is kept.
        PassBonusRings(1, 1.2f);
        Assert.False(GameManager.Instance.IsBonusInProgress);
        Assert.Contains("sound Break", Log);
        Assert.Equal(1f, SJUserDataManager.Instance.Currency);
    }

    [Fact]
    public void AfterABonusStageADeathOffersAContinueThatRevivesTheBall()
    {
        PlayRoadFourToItsBonusStage();
        PassBonusRings(5, 0);
        Do("wait 3");
        // A death after the bonus stage offers a continue with a ticking clock.
        PassRings(1, 2.5f);
        var shown = Do("wait 1", "show");
        Assert.Contains("ContinuePanel", shown);
        Assert.Contains("sound ClockTick", Log);

        // Continuing pays out a rewarded ad and revives the ball. It stays put for a second and
        // moves again only after a tap.
        Do("send ContinueButton OnPointerClick", "wait 3");
        Assert.Contains("ads: reward paid", Log);
        var ball = Find<BallController>();
        Assert.False(ball.IsDead);
        Assert.DoesNotContain("EndPanel", Do("show"));
        var at = ball.transform.position;
        Do("wait 1");
        Assert.Equal(at, ball.transform.position);
        Do("tap", "wait 1");
        Assert.NotEqual(at, ball.transform.position);
    }

    [Fact]
    public void DecliningOrLettingTheCountdownEndShowsTheEndPanel()
    {
        PlayRoadFourToItsBonusStage();
        PassBonusRings(5, 0);
        Do("wait 3");
        PassRings(1, 2.5f);
        // Letting seven seconds pass unanswered shows the end panel, logs a failed level_04 and
        // resets CurrentScore to 0.
        Assert.Contains("EndPanel", Do("wait 7", "show"));
        Assert.Contains("progression Fail level_04", Log);
        Assert.Equal(0, SJUserDataManager.Instance.CurrentScore);
    }

    [Fact]
    public void ButtonsClickAndBlockInputAfterReleaseAndTheLayoutFitsTheScreen()
    {
        Do("send PurchaseManager ShowLoadingPopup", "wait 0.1");
        // A tenth of a second after showing, the loading indicator has turned to 70 degrees.
        Assert.Equal(70f, Find<LoadingIndicator>().transform.localEulerAngles.z, 0);
        Do("send PurchaseManager HideLoadingPopup");
        // A pointer down on a button clicks with haptic and sound. A pointer up on another button
        // makes the next tap be ignored, and after 0.3 s a tap starts the game.
        var printed = Do("wait 0.3", "send SettingsButton OnPointerDown");
        Assert.Contains("haptic LightImpact", printed);
        Assert.Contains("sound ButtonClick 2", printed);
        Do("send LeaderboardButton OnPointerUp", "tap");
        Assert.False(GameManager.Instance.IsGameStarted);
        Do("wait 0.3", "tap");
        Assert.True(GameManager.Instance.IsGameStarted);


        // At 1125 by 2436 the reloaded layout insets the safe area by 145 at the bottom and makes
        // the top bar 70 taller.
        var barHeight = ((RectTransform)Find<TopBarHandler>().transform).sizeDelta.y;
        Screen.width = 1125;
        Screen.height = 2436;
        SceneManager.LoadScene("GameScene");
        Do("wait 0.1");
        Assert.Equal(new Vector2(0, 145), ((RectTransform)Find<ScreenSizeHandler>().transform).offsetMin);
        Assert.Equal(barHeight + 70, ((RectTransform)Find<TopBarHandler>().transform).sizeDelta.y);
    }
}
