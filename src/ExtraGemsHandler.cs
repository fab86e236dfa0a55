/*
 * Grants 100 currency for a watched rewarded ad. The pressed handler attaches its reward and
 * hidden listeners only while its own ad is pending, and hasListenersAttached both blocks repeat
 * presses and makes RemoveEvents safe to call twice. If the ad closes before the reward arrives,
 * AdChecker waits two seconds for a late reward before giving up. GiveReward detaches the
 * listeners, adds the currency and plays the collect animation.
 */
using GarnoNo;
using GarnoNo.Popup;
using System.Collections;
using UnityEngine;

public class ExtraGemsHandler : RGMonoBehaviour
{
    [SerializeField] private GameObject extraGemsVisual;
    [SerializeField] private GameObject plusHundredVisual;

    [SerializeField] private ParticleSystem rubyParticles;
    [SerializeField] private ParticleSystem rubySparkles;
    [SerializeField] private PopupLoading loadingPopupTemplate;
    private PopupLoading loadingPopup;

    private bool watched;
    private bool hasListenersAttached;

    public void OnExtraGemsButtonPressed()
    {
        // The button does nothing when no ad is ready or when one from this handler is already
        // pending.
        if(!AdsManager.Instance.CanShowRewarded() || hasListenersAttached)
        {
            return;
        }

        AdsManager.Instance.ShowRewarded();

        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnRewardedVideoClosedEvent;
        hasListenersAttached = true;
    }

    private void OnRewardedVideoReceivedRewardEvent(string adUnitId, MaxSdkBase.Reward reward)
    {
        watched = true;
    }

    private void OnRewardedVideoClosedEvent(string adUnitId)
    {
        if(watched)
        {
            GiveReward();
        }
        else
        {
            // The reward can arrive after the hidden event, so a short wait behind a loading popup
            // gives it the chance to arrive.
            ShowLoadingPopup();
            StartCoroutine(AdChecker());
        }
    }

    private IEnumerator AdChecker()
    {
        float timer = 0f;
        while (timer < 2)
        {
            timer += TimeManager.DeltaTime;
            if (watched)
            {
                break;
            }
            yield return null;
        }
        HideLoadingPopup();

        if (watched)
        {
            GiveReward();
        }
        else
        {
            RemoveEvents();
        }
    }

    private void OnDisable()
    {
        RemoveEvents();
    }

    private void RemoveEvents()
    {
        if(!hasListenersAttached)
        {
            return;
        }
        Debug.Log("EVENTS REMOVED");
        hasListenersAttached = false;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent -= OnRewardedVideoClosedEvent;
    }

    public void GiveReward()
    {
        // Detaching first means a duplicate event cannot pay the reward twice.
        RemoveEvents();

        SJUserDataManager.Instance.Currency += 100;

        StartCoroutine(PlayCollectGemsAnimation());
    }

    private IEnumerator PlayCollectGemsAnimation()
    {
        rubyParticles.Play();
        rubySparkles.Stop();
        SoundManager.PlaySound(AudioTypes.RubyGained, 1f);
        iTween.ScaleTo(extraGemsVisual, iTween.Hash("scale", Vector3.zero, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));

        plusHundredVisual.SetActive(true);
        iTween.ScaleFrom(plusHundredVisual, iTween.Hash("scale", Vector3.zero, "time", 0.3f));

        var plusHundredCanvasGroup = plusHundredVisual.GetComponent<CanvasGroup>();
        float plusHundredAnimTime = 1.5f;
        float ascendSpeed = 0.03f;
        float fadeSpeed = 0.075f;

        float currentTime = 0f;
        float fromRotation = 0f, toRotation = -10f;
        float rotSpeed = 2f;
        while (currentTime < plusHundredAnimTime)
        {
            currentTime += TimeManager.DeltaTime;

            // Movement and fading are per frame rather than per second. After the 0.75 s midpoint
            // each frame lowers alpha by 0.075, so an alpha of 1 reaches zero in 14 frames.
            plusHundredVisual.transform.Translate(0, ascendSpeed, 0);
            if (currentTime > plusHundredAnimTime / 2f)
            {
                plusHundredCanvasGroup.alpha -= fadeSpeed;
            }

            // PingPong over Time.time * 2 makes the rotation rock from 0 to -10 degrees and back
            // once per second.
            float t = Mathf.PingPong(Time.time * rotSpeed, 1f);
            plusHundredVisual.transform.rotation = Quaternion.Euler(0, 0, Mathf.Lerp(fromRotation, toRotation, t));
            yield return null;
        }
    }

    private void ShowLoadingPopup()
    {
        // Keeps at most one loading popup; the bool check treats a destroyed popup as absent.
        if (loadingPopup)
        {
            return;
        }
        loadingPopup = Instantiate(loadingPopupTemplate);
        PopupManager.Instance.Show(loadingPopup, 0f, false);
    }

    private void HideLoadingPopup()
    {
        if (!loadingPopup)
        {
            return;
        }
        loadingPopup.Close(0f);
        loadingPopup = null;
    }
}
