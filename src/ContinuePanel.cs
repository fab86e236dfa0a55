/*
 * Offers the player a timed chance to continue a run by watching a rewarded ad. Show pops the
 * panel in and starts a five-second countdown coroutine. ContinueButtonPressed either shows a
 * ready ad or waits up to three seconds for one to load. The ad callbacks are subscribed only
 * while the panel is enabled, and they set the willContinue and isAdInProgress flags that the
 * countdown and AdChecker read. The panel ends through AdFinished, which raises
 * OnContinueCompleted, or through a decline, which raises OnContinueDeclined; both deactivate the
 * object, and that also stops its coroutines.
 */
using GarnoNo;
using GarnoNo.Popup;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ContinuePanel : MonoBehaviour
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private TextMeshProUGUI percentageText;
    [SerializeField] private TextMeshProUGUI noThanksButton;
    [SerializeField] private GameObject continueButton;
    [SerializeField] private Image countdownRing;
    /// <summary>
    /// Each entry pairs a Transform with its own pop-in Delay, so each element can start growing at
    /// its own time.
    /// </summary>
    [SerializeField] private List<AnimatedTransformDetails> uiElements;

    /// <summary>
    /// Set when the ad reports a reward. Show clears it, so a reward from an earlier offer cannot
    /// carry over.
    /// </summary>
    private bool willContinue;
    /// <summary>
    /// True from a Continue press until the ad fails, closes, or no ad loads in time. While it is
    /// true the countdown and its ticking are frozen.
    /// </summary>
    private bool isAdInProgress;
    private bool isCountdownEnded = false;
    /// <summary>
    /// Set by OnRewardedLoaded once a late-loading ad is shown, which lets WaitToShowAds stop
    /// waiting.
    /// </summary>
    private bool didShowAd = false;

    [SerializeField] private PopupLoading loadingPopupTemplate;
    private PopupLoading loadingPopup;

    public UnityEngine.Events.UnityAction OnContinueDeclined;
    public UnityEngine.Events.UnityAction OnContinueCompleted;

    /// <summary>
    /// Puts every element at zero scale so Show can grow it, makes the No Thanks label transparent
    /// so it can fade in, and keeps the panel hidden until Show.
    /// </summary>
    private void Start()
    {
        countdownRing.fillAmount = 1;
        foreach(AnimatedTransformDetails detail in uiElements)
        {
            detail.Transform.localScale = Vector3.zero;
        }
        noThanksButton.color = noThanksButton.color.ChangeAlpha(0);
        gameObject.SetActive(false);
    }

    public void Show(int percentage)
    {
        gameObject.SetActive(true);
        // Each offer starts unrewarded, with a countdown that can run out.
        willContinue = isCountdownEnded = false;
        // A percentage of 42 reads "%42 Completed".
        percentageText.text = string.Format("%{0} Completed", percentage);
        canvasGroup.alpha = 1;
        float popDuration = 0.1f;
        foreach (AnimatedTransformDetails detail in uiElements)
        {
            PopElementIn(detail.Transform.gameObject, popDuration, detail.Delay);
        }
        NoThanksButtonFade();
        StartCoroutine(BeginCountdown(0.7f));
    }

    private void ContinueButtonMovement()
    {
        // Loops without end, scaling the button between its current size and 1.05 times, 0.5 s
        // each way.
        iTween.ScaleTo(continueButton, iTween.Hash("scale", Vector3.one * 1.05f, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.pingPong));
    }

    private void NoThanksButtonFade()
    {
        // Waits 2 s, then drives the label's alpha from 0 to 1 over 0.5 s through
        // OnNoThanksButtonUpdate.
        iTween.ValueTo(noThanksButton.gameObject, iTween.Hash("name", "TaptoRestartIncrease", "from", 0f, "to", 1f, "delay", 2f, "onupdate", "OnNoThanksButtonUpdate", "onupdatetarget", gameObject, "time", 0.5f, "easetype", iTween.EaseType.easeInOutSine));
    }

    private void OnNoThanksButtonUpdate(float value)
    {
        noThanksButton.alpha = value;
    }

    private void PopElementIn(GameObject element, float time, float delay)
    {
        iTween.ScaleTo(element, iTween.Hash("scale", new Vector3(1, 1, 1), "easetype", iTween.EaseType.easeOutBack, "time", time, "onstarttarget", gameObject, "onstart", "PopSound", "delay", delay));
    }

    private IEnumerator BeginCountdown(float delay)
    {
        yield return new WaitForSeconds(delay);
        ContinueButtonMovement();
        float timer = 0f;
        float tickTockTimer = 0.38f;
        // The accumulator starts at 0.38 against a 0.61 s period, so the first tick sounds after
        // 0.23 s of unpaused time and each later one 0.61 s after the last.
        float tickTockRate = 0.388f + 0.222f;
        bool tick = true;
        // Frames during an ad still run but add nothing, so neither the timer nor the ticks
        // advance.
        while (timer < 5)
        {
            if(!isAdInProgress)
            {
                timer += TimeManager.DeltaTime;
                tickTockTimer += TimeManager.DeltaTime;
            }

            if(tickTockTimer >= tickTockRate)
            {
                tickTockTimer -= tickTockRate;
                if(tick)
                {
                    SoundManager.PlaySound(AudioTypes.ClockTick, 2);
                }
                else
                {
                    SoundManager.PlaySound(AudioTypes.ClockTick, 1.5f);
                }
                tick = !tick;
            }
            // At 2.5 s of counted time the fill is 1 - 2.5 / 5 = 0.5, and at 5 s it is 0.
            countdownRing.fillAmount = 1 - (timer / 5);
            if(isCountdownEnded)
            {
                break;
            }
            yield return null;
        }
        // Whether time ran out or isCountdownEnded broke the loop, the offer is reported as
        // declined.
        isCountdownEnded = false;
        OnContinueDeclined?.Invoke();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// OnDisable removes these same three handlers, so each show adds exactly one set.
    /// </summary>
    public void OnEnable()
    {
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += OnRewardedVideoFailedToPlayEvent;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnRewardedVideoClosedEvent;
    }

    private void OnRewardedVideoFailedToPlayEvent(string adUnitId, int error)
    {
        isAdInProgress = false;
    }

    private void OnRewardedVideoReceivedRewardEvent(string adUnitId, MaxSdkBase.Reward reward)
    {
        Debug.Log("ALEX Reward RECEIVED");
        willContinue = true;
    }

    /// <summary>
    /// The reward callback can arrive after the ad is hidden, so without a reward the panel gives
    /// AdChecker two seconds to see one. Meanwhile the countdown resumes.
    /// </summary>
    private void OnRewardedVideoClosedEvent(string adUnitId)
    {
        Debug.Log("ALEX OnRewardedVideoClosedEvent");
        isAdInProgress = false;
        if (willContinue)
        {
            AdFinished();
        }
        else
        {
            ShowLoadingPopup();
            StartCoroutine(AdChecker());
        }
    }

    /// <summary>
    /// If no ad was shown within three seconds, the method drops the loaded handler, unfreezes the
    /// countdown and declines the offer.
    /// </summary>
    private IEnumerator WaitToShowAds()
    {
        float timer = 0f;
        while(timer < 3)
        {
            timer += TimeManager.DeltaTime;
            if (didShowAd)
            {
                break;
            }
            yield return null;
        }
        HideLoadingPopup();

        if (!didShowAd)
        {
            MaxSdkCallbacks.OnRewardedAdLoadedEvent -= OnRewardedLoaded;
            isAdInProgress = false;
            NoThanksButtonPressed();
        }
    }

    private IEnumerator AdChecker()
    {
        float timer = 0f;
        while (timer < 2)
        {
            timer += TimeManager.DeltaTime;
            if (willContinue)
            {
                break;
            }
            yield return null;
        }
        HideLoadingPopup();

        // Without a reward the method only hides the popup, and the running countdown decides the
        // outcome.
        if (willContinue)
        {
            AdFinished();
        }
    }

    public void ContinueButtonPressed()
    {
        isAdInProgress = true;
        if (AdsManager.Instance.CanShowRewarded())
        {
            AdsManager.Instance.ShowRewarded();
        }
        else
        {
            ShowLoadingPopup();
            // This is cleared before the coroutine starts, because its first check runs inside
            // StartCoroutine and would otherwise see a value left over from an earlier attempt.
            didShowAd = false;
            StartCoroutine(WaitToShowAds());
            MaxSdkCallbacks.OnRewardedAdLoadedEvent += OnRewardedLoaded;
        }
    }

    private void OnRewardedLoaded(string adUnitId)
    {
        AdsManager.Instance.ShowRewarded();

        // Unsubscribing after the first load keeps later loads from showing another ad.
        MaxSdkCallbacks.OnRewardedAdLoadedEvent -= OnRewardedLoaded;
        didShowAd = true;
    }

    public void NoThanksButtonPressed()
    {
        OnContinueDeclined?.Invoke();
        gameObject.SetActive(false);
    }

    public void AdFinished()
    {
        willContinue = true;
        isCountdownEnded = true;

        OnContinueCompleted?.Invoke();
        gameObject.SetActive(false);
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    private void RemoveEvents()
    {
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent -= OnRewardedVideoFailedToPlayEvent;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent -= OnRewardedVideoClosedEvent;
    }

    private void ShowLoadingPopup()
    {
        // Unity's object bool check is false for null or destroyed objects, so at most one live
        // popup exists.
        if(loadingPopup)
        {
            return;
        }
        loadingPopup = Instantiate(loadingPopupTemplate);
        PopupManager.Instance.Show(loadingPopup, 0f, false);
    }

    private void HideLoadingPopup()
    {
        if(!loadingPopup)
        {
            return;
        }
        loadingPopup.Close(0f);
        loadingPopup = null;
    }
}
