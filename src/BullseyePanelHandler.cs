/*
 * Shows one of three score banners. Each trigger writes a bonus equal to the settings' base score
 * times a multiplier of 3, 2 or 1, times the level number plus one. It then fades and scales the
 * matching canvas group in, holds it, and fades it out.
 */
using System.Collections;
using GarnoNo;
using TMPro;
using UnityEngine;

public class BullseyePanelHandler : RGMonoBehaviour
{
    [SerializeField] private CanvasGroup bullseye;
    [SerializeField] private CanvasGroup great;
    [SerializeField] private CanvasGroup good;

    [SerializeField] private TextMeshProUGUI x3Text;
    [SerializeField] private TextMeshProUGUI x2Text;
    [SerializeField] private TextMeshProUGUI x1Text;

    private float levelFinishScoreBase
    {
        get { return MonoSingleton<GameManager>.Instance.Settings.LevelFinishScoreBase; }
    }

    public void TriggerBullseye()
    {
        // Example: base 10 at CurrentLevelNumber 4 displays +150 (10 × 3 × 5).
        x3Text.text = "+" + (levelFinishScoreBase * 3 * (MonoSingleton<GameManager>.Instance.CurrentLevelNumber + 1));
        StartCoroutine(TextAppearRoutine(bullseye));
    }

    public void TriggerGreat()
    {
        x2Text.text = "+" + (levelFinishScoreBase * 2 * (MonoSingleton<GameManager>.Instance.CurrentLevelNumber + 1));
        StartCoroutine(TextAppearRoutine(great));
    }

    public void TriggerGood()
    {
        x1Text.text = "+" + (1 * (levelFinishScoreBase * (MonoSingleton<GameManager>.Instance.CurrentLevelNumber + 1)));
        StartCoroutine(TextAppearRoutine(good));
    }

    /// <summary>
    /// Over 0.5 seconds the group fades in and shrinks from triple size to normal. It then plays
    /// the end sound and snaps to alpha 1 and scale 1, so frame timing cannot leave it part-way.
    /// Finally it holds for 0.5 seconds and fades out linearly over another 0.5 seconds.
    /// </summary>
    private IEnumerator TextAppearRoutine(CanvasGroup cg)
    {
        cg.alpha = 0;
        cg.transform.localScale = Vector3.one * 3;
        
        float timer = 0;
        float animTime = 0.5f;

        while (timer < animTime)
        {
            timer += TimeManager.DeltaTime;
            float t = timer / animTime;
            cg.alpha = Ease.EaseInExpo(0, 1, t);
            cg.transform.localScale = Vector3.one * Ease.EaseInSine(3, 1, t);
            yield return null;
        }

        SoundManager.PlaySound(AudioTypes.GameEnd);
        cg.alpha = 1;
        cg.transform.localScale = Vector3.one;

        yield return new WaitForSeconds(0.5f);

        timer = 0;
        while (timer < animTime)
        {
            timer += TimeManager.DeltaTime;
            float t = timer / animTime;
            cg.alpha = Ease.Linear(1, 0, t);
            yield return null;
        }

        cg.alpha = 0;
    }
}
