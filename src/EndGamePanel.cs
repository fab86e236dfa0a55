/*
 * Shows the end-of-game panel. Start hides it with every element at zero scale. Show fills in the
 * scores, decides whether the extra-gems offer appears, and pops the elements in one after
 * another. While the panel is enabled, a screen touch during game over restarts the game, and the
 * tap-to-restart label keeps pulsing.
 */
using GarnoNo;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EndGamePanel : RGMonoBehaviour
{
    [SerializeField] private TextMeshProUGUI tapToRestart;
    [SerializeField] private TextMeshProUGUI currentScoreText;
    [SerializeField] private TextMeshProUGUI percentageText;
    [SerializeField] private TextMeshProUGUI highScoreText;
    [SerializeField] private GameObject crownGroup;
    [SerializeField] public UnityEngine.Events.UnityAction OnContinueDeclined;
    public UnityEngine.Events.UnityAction OnContinueCompleted;
    [SerializeField] private List<Transform> uiElements;
    [SerializeField] private GameObject extraGemsVisual;

    private void OnEnable()
    {
        // Pulses the label's alpha between 1 and 0.4, taking 0.7 s each way, for as long as the
        // tween runs.
        TapToRestartMovement();
    }

    void Start()
    {
        foreach(Transform element in uiElements)
        {
            element.localScale = Vector3.zero;
        }
        gameObject.SetActive(false);
    }

    public void Show(int highscore, int currentScore, int percentage, float delay = 0.2f)
    {
        // Shows the offer when the coming game count is a multiple of the setting. For example,
        // with a setting of 5 and GameCount 4, (4 + 1) % 5 is 0, so the offer is shown.
        if ((GameManager.Instance.GameCount + 1) % GameManager.Instance.Settings.GameCountBeforeExtraGems == 0)
        {
            extraGemsVisual.SetActive(true);
        }
        else
        {
            extraGemsVisual.SetActive(false);
        }

        gameObject.SetActive(true);
        highScoreText.text = highscore.ToString();
        currentScoreText.text = currentScore.ToString();
        percentageText.text = string.Format("%{0} Completed", percentage);
        CanvasOpening(delay);
    }

    public void TapToRestartMovement()
    {
        iTween.ValueTo(tapToRestart.gameObject, iTween.Hash("name", "TaptoRestartIncrease", "from", 1f, "to", 0.4f, "onupdate", "OnTapToRestartUpdate", "onupdatetarget", gameObject, "time", 0.7f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
    }

    private void OnTapToRestartUpdate(float value)
    {
        tapToRestart.alpha = value;
    }

    private void CanvasOpening(float delay)
    {
        GetComponent<CanvasGroup>().alpha = 1;
        // Each element starts 0.05 s after the previous one: with the default delay they start at
        // 0.2 s, 0.25 s, 0.3 s, and so on.
        float timeBetweenObjectUiPop = 0.05f;
        float time = 0.1f;
        foreach (Transform trans in uiElements)
        {
            PopElementIn(trans.gameObject, time, delay);
            delay += timeBetweenObjectUiPop;
        }
    }

    private void PopElementIn(GameObject element, float time, float delay)
    {
        iTween.ScaleTo(element, iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", iTween.EaseType.easeOutBack, "time", time, "onstarttarget", gameObject, "onstart", "PopSound", "delay", delay));
    }

    private void Update()
    {
        if(InputManager.ScreenTouchDown && GameManager.Instance.IsGameOver)
        {
            GameManager.Instance.RestartGame();
        }
    }
}
