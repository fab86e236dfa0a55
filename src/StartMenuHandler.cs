using System.Collections;
using TMPro;
using UnityEngine;

// The start menu: high score and road number; fades out when the game starts. The CanvasGroup it
// fades is on its own object, which is deactivated once the fade ends.
public class StartMenuHandler : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI highScoreText;

    [SerializeField] private TextMeshProUGUI roadText;

    [SerializeField] private float fadeTime = 0.3f;

    private CanvasGroup _canvasGroup;

    private CanvasGroup canvasGroup
    {
        get { return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>()); }
    }

    public string HighScoreText
    {
        get { return highScoreText.text; }
        set { highScoreText.text = value; }
    }

    // Takes the zero-based road level and shows it one-based, e.g. 0 shows "Road 1".
    public void UpdateRoadText(int level)
    {
        roadText.text = string.Format("Road {0}", level + 1);
    }

    public void CanvasClosing()
    {
        if (!gameObject.activeInHierarchy)
        {
            canvasGroup.alpha = 0f;
            return;
        }

        StopAllCoroutines();
        StartCoroutine(FadeOutRoutine());
    }

    private IEnumerator FadeOutRoutine()
    {
        var start = canvasGroup.alpha;
        var timer = 0f;
        while (timer < fadeTime)
        {
            // Unscaled, so the fade keeps its pace while the game slows time.
            timer += Time.unscaledDeltaTime;
            canvasGroup.alpha = Mathf.Lerp(start, 0f, timer / fadeTime);
            yield return null;
        }

        canvasGroup.alpha = 0f;
        gameObject.SetActive(false);
    }
}
