using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// The in-game top bar: score, the current and next road with the progress bar between them, the
// "Perfect" text with the points of the last perfect, and the tutorial bar shown after a continue.
// The CanvasGroup it fades is on its own object, which is deactivated once a closing fade ends.
public class TopBarHandler : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI scoreText;

    [SerializeField] private TextMeshProUGUI currentRoadText;
    [SerializeField] private TextMeshProUGUI nextRoadText;

    [SerializeField] private Image currentRoadImage;
    [SerializeField] private Image nextRoadImage;

    [SerializeField] private Image barFill;

    [SerializeField] private TextMeshProUGUI perfectText;
    [SerializeField] private TextMeshProUGUI pointsText;
    [SerializeField] private ParticleSystem perfectParticle;

    [SerializeField] private GameObject tutorialsBar;

    // Words for the perfect streak: the first for one perfect in a row, the next for two, and the
    // last for every longer streak.
    [SerializeField] private string[] perfectWords = { "Perfect!", "Great!", "Amazing!" };

    [SerializeField] private float fadeTime = 0.3f;

    // How long the perfect text and points stay before they fade out.
    [SerializeField] private float perfectShowTime = 0.6f;

    private CanvasGroup _canvasGroup;

    private CanvasGroup canvasGroup
    {
        get { return _canvasGroup ?? (_canvasGroup = GetComponent<CanvasGroup>()); }
    }

    private Coroutine canvasRoutine;
    private Coroutine perfectTextRoutine;
    private Coroutine pointsRoutine;

    // The progress is the fill of the bar (kept within 0..1 by the image).
    public float BarT
    {
        get { return barFill.fillAmount; }
        set { barFill.fillAmount = value; }
    }

    public void SetScore(int score)
    {
        scoreText.text = score.ToString();
    }

    public void UpdateScore(int score)
    {
        SetScore(score);
    }

    // Takes the one-based road number; the next road shows one more.
    public void UpdateRoad(int road)
    {
        currentRoadText.text = road.ToString();
        nextRoadText.text = (road + 1).ToString();
    }

    public void UpdatePerfectScore(int points)
    {
        pointsText.text = "+" + points;
    }

    public void PerfectTextParticlePlay()
    {
        perfectParticle.Play();
    }

    public void PerfectTextChange()
    {
        var streak = GameManager.Instance.perfectPoints;
        var index = Mathf.Clamp(streak - 1, 0, perfectWords.Length - 1);
        perfectText.text = perfectWords[index];
    }

    public void PerfectTextAppear()
    {
        if (perfectTextRoutine != null)
        {
            StopCoroutine(perfectTextRoutine);
        }

        perfectTextRoutine = StartCoroutine(AppearRoutine(perfectText));
    }

    public void PointsAppear()
    {
        if (pointsRoutine != null)
        {
            StopCoroutine(pointsRoutine);
        }

        pointsRoutine = StartCoroutine(AppearRoutine(pointsText));
    }

    // The current road's circle takes the from colour and the next road's the to colour.
    public void ChangeTopMenuColor(Color from, Color to)
    {
        currentRoadImage.color = from;
        nextRoadImage.color = to;
    }

    public void ChangeTopMenuBallColor(Color color)
    {
        barFill.color = color;
    }

    public void HideTutorialsBar()
    {
        tutorialsBar.SetActive(false);
    }

    public void CanvasClosing()
    {
        if (!gameObject.activeInHierarchy)
        {
            canvasGroup.alpha = 0f;
            return;
        }

        if (canvasRoutine != null)
        {
            StopCoroutine(canvasRoutine);
        }

        canvasRoutine = StartCoroutine(FadeRoutine(0f));
    }

    // Shows the bar again (after a continue); with showTutorial the tutorial bar is shown until
    // HideTutorialsBar.
    public void CanvasOpening(bool showTutorial)
    {
        gameObject.SetActive(true);
        perfectText.gameObject.SetActive(false);
        pointsText.gameObject.SetActive(false);
        tutorialsBar.SetActive(showTutorial);

        if (canvasRoutine != null)
        {
            StopCoroutine(canvasRoutine);
        }

        canvasRoutine = StartCoroutine(FadeRoutine(1f));
    }

    private IEnumerator FadeRoutine(float to)
    {
        var from = canvasGroup.alpha;
        var timer = 0f;
        while (timer < fadeTime)
        {
            // Unscaled, so fades keep their pace while the game slows time.
            timer += Time.unscaledDeltaTime;
            canvasGroup.alpha = Mathf.Lerp(from, to, timer / fadeTime);
            yield return null;
        }

        canvasGroup.alpha = to;
        canvasRoutine = null;

        if (to <= 0f)
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator AppearRoutine(TextMeshProUGUI text)
    {
        text.gameObject.SetActive(true);
        text.alpha = 1f;

        var timer = 0f;
        while (timer < perfectShowTime)
        {
            timer += Time.unscaledDeltaTime;
            yield return null;
        }

        timer = 0f;
        while (timer < fadeTime)
        {
            timer += Time.unscaledDeltaTime;
            text.alpha = Mathf.Lerp(1f, 0f, timer / fadeTime);
            yield return null;
        }

        text.alpha = 0f;
        text.gameObject.SetActive(false);
    }
}
