using System.Collections;
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// This is the prefab for road market items in slots, handles its own state.
/// </summary>
public class RoadMarketItem : PoolableObject
{
    /// <summary>
    /// Holds the state from the last refresh; only written here, nothing in this file reads it
    /// back.
    /// </summary>
    MarketState previousState;
    bool isEventsAdded;

    [SerializeField] GameObject selectedObj, selectedIcon, unlockedObj, buyObj, cannotAffordObj, watchObj, followBelvotecObj, followRubyObj;
    [SerializeField] CanvasGroup rubyGroup;
    [SerializeField] Button buyButton;
    [SerializeField] Image roadIcon, disableFilter;
    [SerializeField] TextMeshProUGUI rubyAmountText, videoAmountText;

    public PopupMarket Market { get; set; }

    RoadPattern details;

    [SerializeField] private PopupConfirmation confirmationTemplate = default;

    public void Initialize(RoadPattern setup)
    {
        details = setup;
        // The isInitial flag is not consulted; every refresh swaps elements at once rather than
        // through RefreshRoutine.
        RefreshUI(true);
    }

    public void RefreshUI(bool isInitial = false)
    {
        RefreshElements();
        previousState = details.State;
    }
    
    
    /// <summary>
    /// Shrinks the tile to zero over 0.25s, swaps its elements while invisible, then grows it back.
    /// LerpUnclamped lets the back-easing overshoot past full size before settling.
    /// </summary>
    IEnumerator RefreshRoutine()
    {
        float timer = 0;
        float animTime = 0.25f;
        while (timer < animTime)
        {
            timer += TimeManager.DeltaTime;
            float t = timer / animTime;
            float easeT = Ease.EaseInBack(0, 1, t);
            transform.localScale = Vector3.LerpUnclamped(Vector3.one, Vector3.zero, easeT);
            yield return null;
        }
        // Snaps to exact zero because the last timed step can leave the scale slightly off the
        // target.
        transform.localScale = Vector3.zero;
        RefreshElements();
        timer = 0;
        while (timer < animTime)
        {
            timer += TimeManager.DeltaTime;
            float t = timer / animTime;
            float easeT = Ease.EaseOutBack(0, 1, t);
            transform.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, easeT);
            yield return null;
        }
        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Hides every state element first, so exactly one state's elements end up visible whichever
    /// state came before.
    /// </summary>
    void RefreshElements()
    {
        selectedObj.SetActive(false);
        selectedIcon.SetActive(false);
        unlockedObj.SetActive(false);
        buyObj.SetActive(false);
        cannotAffordObj.SetActive(false);
        watchObj.SetActive(false);
        followBelvotecObj.SetActive(false);
        followRubyObj.SetActive(false);
        rubyGroup.gameObject.SetActive(false);
        rubyGroup.alpha = 1;
        disableFilter.gameObject.SetActive(false);

        switch (details.State)
        {
            case MarketState.Selected:
                selectedObj.SetActive(true);
                selectedIcon.SetActive(true);
                break;
            case MarketState.Unlocked:
                unlockedObj.SetActive(true);
                break;
            case MarketState.Buy:
                rubyGroup.gameObject.SetActive(true);
                rubyAmountText.text = details.Price.ToString();
                // Currency is compared unrounded here, while OnBuy rounds it first, so the two
                // checks can disagree near a whole number.
                if (details.Price > SJUserDataManager.Instance.Currency)
                {
                    cannotAffordObj.SetActive(true);
                    disableFilter.gameObject.SetActive(true);
                }
                else
                {
                    buyObj.SetActive(true);
                }
                break;
            case MarketState.Watch:
                watchObj.SetActive(true);
                // Shows the videos still needed, e.g. price 3 with 1 watched gives "x2".
                videoAmountText.text = $"x{(details.VideoWatchPrice - details.WatchedVideos).ToString()}";
                break;
            case MarketState.FollowBelvotec:
                followBelvotecObj.SetActive(true);
                break;
            case MarketState.FollowRuby:
                followRubyObj.SetActive(true);
                break;
        }

        roadIcon.sprite = details.MarketIcon;
    }
    

    public void OnUnlockedClick()
    {
        MarketManager.Instance.SelectRoad(details.Id);
        RefreshMarket();
    }

    public void OnBuyClick()
    {
        var confirmation = Instantiate(confirmationTemplate);
        confirmation.Icon = details.MarketIcon;
        confirmation.Price = details.Price;
        // Purchase happens only through the confirmation popup's callback, never directly from the
        // tap.
        confirmation.OnConfirm += OnBuy;

        PopupManager.Instance.Show(confirmation);
        confirmation.Init();
    }

    public void OnBuy()
    {
        int currency = Mathf.RoundToInt(SJUserDataManager.Instance.Currency);
        // Re-checked at confirm time since currency may have changed while the popup was open.
        if (details.Price <= currency)
        {
            SJUserDataManager.Instance.Currency -= details.Price;
            PlayUnlockSound();
            details.UnlockRoad();
            // Selecting right after unlocking makes the new skin active and refreshes the whole
            // market.
            OnUnlockedClick();
        }
    }

    public void OnWatchClick()
    {
        if(MonoSingleton<AdsManager>.Instance.CanShowRewarded())
        {
            MonoSingleton<AdsManager>.Instance.ShowRewarded();
            // Handlers are attached after the ad is requested; each rewarded ad adds one set,
            // removed by whichever of fail, reward or close fires first.
            AddEventsHandler();
        }
    }

    public void OnFollowBelvotecClick()
    {
        Application.OpenURL("instagram://user?username=belvotecgames");
        // The reward is granted after a short delay regardless of whether the account was actually
        // followed.
        StartCoroutine(GiveInstagramRewardCoroutine());
    }

    public void OnFollowRubyClick()
    {
        Application.OpenURL("instagram://user?username=garnonotudio");
        StartCoroutine(GiveInstagramRewardCoroutine());
    }

    public void OnCannotAffordClick()
    {
        SoundManager.PlaySound(AudioTypes.MenuError, 1);
        iTween.ShakeRotation(this.gameObject, iTween.Hash("z", 10f, "time", 0.3f, "easetype", iTween.EaseType.linear));
    }

    IEnumerator GiveInstagramRewardCoroutine()
    {
        yield return new WaitForSeconds(.2f);
        PlayUnlockSound();
        details.UnlockRoad();
        OnUnlockedClick();
    }

    void RefreshMarket()
    {
        Market.RefreshMarket();
    }

    public override void CleanUp()
    {
    }

    public override void Init()
    {
    }
    
    public void AddEventsHandler()
    {
        isEventsAdded = true;
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += OnRewardedVideoFailedToPlayEvent;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnRewardedVideoClosedEvent;
    }

    public void RemoveEvents()
    {
        // Guards against double removal, since both the reward and the hidden event can arrive for
        // one ad.
        if (!isEventsAdded)
            return;

        isEventsAdded = false;
        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent -= OnRewardedVideoFailedToPlayEvent;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent -= OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent -= OnRewardedVideoClosedEvent;
    }

    void OnRewardedVideoFailedToPlayEvent(string adUnitId, int error)
    {
        RemoveEvents();
    }

    void OnRewardedVideoClosedEvent(string adUnitId)
    {
        RemoveEvents();
    }

    void OnRewardedVideoReceivedRewardEvent(string adUnitId, MaxSdkBase.Reward reward)
    {
        // Increments and persists the watch count before comparing, so the last required video
        // unlocks immediately.
        if (++details.WatchedVideos >= details.VideoWatchPrice)
        {
            PlayUnlockSound();
            details.UnlockRoad();
            OnUnlockedClick();
        }
        RefreshUI();
        RemoveEvents();
    }

    void PlayUnlockSound()
    {
        SoundManager.PlaySound(AudioTypes.ButtonClick, 2);
        SoundManager.PlaySound(AudioTypes.CollectRubyFinal, 1);
        SoundManager.PlaySound(AudioTypes.Reward, 1);
        // A zero delay still defers the call to a later frame, layering the final click after the
        // others.
        Invoke("PlayDelayedSound", 0);
    }

    void PlayDelayedSound()
    {
        SoundManager.PlaySound(AudioTypes.ButtonClick, 4);
    }
}
