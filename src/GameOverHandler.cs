/*
 * Shows the game-over screen and reports the player's choice through OnContinue and OnDecline.
 * Show either opens the continue panel, wiring its declined and completed callbacks, or goes
 * straight to the end panel. It then splashes and fades in a dim background. Background alpha
 * changes run through iTween tweens that call BackgroundTweenUpdate.
 */
using UnityEngine;
using UnityEngine.UI;
using GameAnalyticsSDK;
using GarnoNo;

public class GameOverHandler : RGMonoBehaviour
{
    [SerializeField] private EndGamePanel endGamePanel;
    [SerializeField] private ContinuePanel continuePanel;

    [SerializeField] private GameOverScreenSplash gameOverScreenSplash;

    [SerializeField] private Image background;

    public UnityEngine.Events.UnityAction OnContinue;
    public UnityEngine.Events.UnityAction OnDecline;

    private void Start()
    {
        // The screen starts hidden; Show reactivates it.
        gameObject.SetActive(false);
    }

    public void Show(int highscore, int currentScore, int percentage, bool showContinue)
    {
        gameObject.SetActive(true);
        if (showContinue)
        {
            // The lambdas capture this call's scores, so the end panel shown after a decline uses
            // them; each listener is null-checked before it is invoked.
            continuePanel.OnContinueDeclined += () =>
            {
                endGamePanel.Show(highscore, currentScore, percentage, 0);
                if (OnDecline != null)
                {
                    OnDecline();
                }
            };
            continuePanel.OnContinueCompleted += () =>
            {
                if (OnContinue != null)
                    OnContinue();
                BackgroundFade();
                gameOverScreenSplash.Revive();
            };
            continuePanel.Show(percentage);
        }
        else
        {
            endGamePanel.Show(highscore, currentScore, percentage, 0);
        }

        gameOverScreenSplash.Splash();
        CanvasOpening();
    }

    private void CanvasOpening()
    {
        // Alpha is reset to 0, so the tween fades the background in to 0.25 over 0.7 seconds after
        // a 0.4 second delay.
        background.color = background.color.ChangeAlpha(0);
        GetComponent<CanvasGroup>().alpha = 1;
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "BackgroundTween",
            "from", background.color.a,
            "to", 0.25f,
            "time", 0.7f,
            "delay", 0.4f,
            "onupdate", "BackgroundTweenUpdate"));
    }

    private void BackgroundFade()
    {
        // Uses the same tween name as CanvasOpening and fades from the current alpha to fully
        // clear.
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", "BackgroundTween",
            "from", background.color.a,
            "to", 0,
            "time", 0.7f,
            "onupdate", "BackgroundTweenUpdate"));
    }

    private void BackgroundTweenUpdate(float newAlpha)
    {
        background.color = background.color.ChangeAlpha(newAlpha);
    }
}
