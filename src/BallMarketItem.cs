/*
 * Shows one ball in the market list and handles every unlock action for it. Initialize stores the
 * BallType, and RefreshElements reads its State to turn on the matching state panel, set the price
 * or remaining-video text, and choose between the ball icon and an animated gift icon. Each unlock
 * path ends by unlocking the ball in BallType and calling OnUnlockedClick, which selects the ball
 * through MarketManager and asks the owning PopupMarket to refresh. The paths are paying currency
 * after a confirmation popup, finishing enough rewarded ads, or following a profile link. Ad
 * callbacks stay subscribed only while a rewarded ad started by this item is pending, and
 * isEventsAdded tracks that.
 */
using System.Collections;
using GarnoNo;
using GarnoNo.Popup;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class BallMarketItem : PoolableObject
{
    [SerializeField] private GameObject selectedObj;
    [SerializeField] private GameObject unlockedObj;
    [SerializeField] private GameObject buyObj;
    [SerializeField] private GameObject cannotAffordObj;
    [SerializeField] private GameObject watchObj;
    [SerializeField] private GameObject followBelvotecObj;
    [SerializeField] private GameObject followRubyObj;

    [SerializeField] private CanvasGroup rubyGroup;

    [SerializeField] private Button buyButton;
    [SerializeField] private Image ballIcon;
    [SerializeField] private Image disableFilter;

    [SerializeField] private TextMeshProUGUI rubyAmountText;
    [SerializeField] private TextMeshProUGUI videoAmountText;

    [SerializeField] private Sprite giftSprite;
    [SerializeField] private MarketBallItemImageController imageHandler;

    private BallType details;

    [SerializeField] private PopupConfirmation confirmationTemplate;

    /// <summary>
    /// Owning market popup. It must be set before any click that selects a ball, because
    /// RefreshMarket dereferences it.
    /// </summary>
    public PopupMarket Market { get; set; }

    private MarketState previousState;

    /// <summary>
    /// True while this item's handlers are attached to the rewarded-ad callbacks. It blocks a
    /// second ad request from this item and lets RemoveEvents run safely more than once.
    /// </summary>
    private bool isEventsAdded;

    public void Initialize(BallType setup)
    {
        details = setup;

        RefreshUI(true);
    }

    /// <summary>
    /// Redraws from the current BallType state and then records that state in previousState.
    /// </summary>
    public void RefreshUI(bool isInitial = false)
    {
        RefreshElements();

        previousState = details.State;
    }

    /// <summary>
    /// Every panel, the ruby group and the disable filter are reset first, so a change of state
    /// between refreshes (for example Buy to Unlocked) never leaves a stale panel visible. The
    /// switch then turns on only what the current state needs.
    /// </summary>
    void RefreshElements()
    {
        selectedObj.SetActive(false);
        unlockedObj.SetActive(false);
        buyObj.SetActive(false);
        cannotAffordObj.SetActive(false);
        watchObj.SetActive(false);
        followBelvotecObj.SetActive(false);
        followRubyObj.SetActive(false);
        rubyGroup.alpha = 1;
        rubyGroup.gameObject.SetActive(false);

        buyButton.interactable = true;
        disableFilter.gameObject.SetActive(false);

        var targetIconSprite = details.MarketIcon;
        var showAnimation = false;

        switch (details.State)
        {
            case MarketState.Selected:
                selectedObj.SetActive(true);
                break;
            case MarketState.Unlocked:
                unlockedObj.SetActive(true);
                break;
            case MarketState.Buy:
                rubyGroup.gameObject.SetActive(true);
                rubyAmountText.text = details.Price.ToString();
                // Compares against the raw currency value. With price 100 and currency 80, the
                // cannot-afford panel and the dimming filter appear instead of the buy button.
                if (details.Price > SJUserDataManager.Instance.Currency)
                {
                    cannotAffordObj.gameObject.SetActive(true);
                    disableFilter.gameObject.SetActive(true);
                }
                else
                {
                    buyObj.SetActive(true);
                }

                break;
            case MarketState.Watch:
                watchObj.SetActive(true);
                // Shows the number of videos still needed. With VideoWatchPrice 3 and 1 already
                // watched, the label reads x2.
                videoAmountText.text = string.Format("x{0}",
                    (details.VideoWatchPrice - details.WatchedVideos).ToString());
                break;
            case MarketState.FollowBelvotec:
                followBelvotecObj.SetActive(true);
                // Follow-to-unlock balls show the gift sprite instead of their market icon, and
                // the image controller animates it.
                targetIconSprite = giftSprite;
                showAnimation = true;

                break;
            case MarketState.FollowRuby:
                followRubyObj.SetActive(true);
                targetIconSprite = giftSprite;

                showAnimation = true;
                break;
            default:
                break;
        }

        ballIcon.sprite = targetIconSprite;

        if (showAnimation)
        {
            imageHandler.StartAnimation();
        }
        else
        {
            imageHandler.StopAnimation();
        }
    }

    #region  Button Events
    /// <summary>
    /// Final step shared by every unlock path: selects this ball by Id, then refreshes the whole
    /// market so the items redraw from the new selection.
    /// </summary>
    public void OnUnlockedClick()
    {
        MonoSingleton<MarketManager>.Instance.SelectBall(details.Id);
        RefreshMarket();
    }

    /// <summary>
    /// Creates a new confirmation popup on each click. OnBuy runs only through the popup's
    /// OnConfirm. The popup is shown before Init is called on it.
    /// </summary>
    public void OnBuyClick()
    {
        var clone = Object.Instantiate(confirmationTemplate);
        clone.Icon = details.MarketIcon;
        clone.Price = details.Price;
        clone.OnConfirm = (clone.OnConfirm + OnBuy);
        MonoSingleton<PopupManager>.Instance.Show(clone, 0, false);
        clone.Init();
    }

    private void OnBuy()
    {
        // Currency is rounded to an int before the check, so 99.5 counts as 100 and a price of 100
        // passes. If the player cannot afford the ball, nothing happens.
        var currency = Mathf.RoundToInt(SJUserDataManager.Instance.Currency);
        if (details.Price <= currency)
        {
            SJUserDataManager.Instance.Currency -= details.Price;
            PlayUnlockSound();
            details.UnlockBall();
            OnUnlockedClick();
        }
    }

    public void OnWatchClick()
    {
        // Returns early if no rewarded ad is ready or if an ad started by this item is still
        // pending. The handlers are attached after ShowRewarded is called.
        if (!MonoSingleton<AdsManager>.Instance.CanShowRewarded() || isEventsAdded)
            return;

        MonoSingleton<AdsManager>.Instance.ShowRewarded();

        AddEventsHandler();
    }

    public void OnFollowBelvotecClick()
    {
        // Opens the profile link, then grants the ball after a short delay. The unlock does not
        // depend on anything that happens in the opened app.
        Application.OpenURL("instagram://user?username=belvotecgames");
        StartCoroutine(GiveInstagramRewardCoroutine());
    }

    public void OnFollowRubyClick()
    {
        Application.OpenURL("instagram://user?username=garnonotudio");
        StartCoroutine(GiveInstagramRewardCoroutine());
    }

    public void OnCannotAffordClick()
    {
        SoundManager.PlaySound(AudioTypes.MenuError);
        // Shakes the item around z by 10 degrees for 0.3 seconds as error feedback.
        iTween.ShakeRotation(gameObject,
            iTween.Hash("z", 10f, "time", 0.3f, "easetype", iTween.EaseType.linear));
    }
    #endregion
    /// <summary>
    /// Waits 0.2 seconds, then unlocks and selects the ball.
    /// </summary>
    private IEnumerator GiveInstagramRewardCoroutine()
    {
        yield return new WaitForSeconds(0.2f);
        PlayUnlockSound();
        details.UnlockBall();
        OnUnlockedClick();
    }

    private void RefreshMarket()
    {
        Market.RefreshMarket();
    }

    public override void CleanUp()
    {
    }

    public override void Init()
    {
    }

    #region Ad Events
    /// <summary>
    /// Subscribes to the failed, rewarded and hidden callbacks. Any one of them detaches all three
    /// through RemoveEvents.
    /// </summary>
    public void AddEventsHandler()
    {
        isEventsAdded = true;

        MaxSdkCallbacks.OnRewardedAdFailedToDisplayEvent += OnRewardedVideoFailedToPlayEvent;
        MaxSdkCallbacks.OnRewardedAdReceivedRewardEvent += OnRewardedVideoReceivedRewardEvent;
        MaxSdkCallbacks.OnRewardedAdHiddenEvent += OnRewardedVideoClosedEvent;
    }

    /// <summary>
    /// The isEventsAdded guard means a second callback for the same ad, such as hidden after
    /// rewarded, does not unsubscribe a second time.
    /// </summary>
    public void RemoveEvents()
    {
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
        // BallType persists this counter in PlayerPrefs, so progress survives restarts. Reaching
        // VideoWatchPrice unlocks and selects the ball.
        details.WatchedVideos++;
        if (details.WatchedVideos >= details.VideoWatchPrice)
        {
            PlayUnlockSound();
            details.UnlockBall();
            OnUnlockedClick();
        }

        // Redraws so the remaining-video label updates while the ball is still locked.
        RefreshUI();
        RemoveEvents();
    }
    #endregion

    #region Sounds
    void PlayUnlockSound()
    {
        SoundManager.PlaySound(AudioTypes.ButtonClick, 2f);
        SoundManager.PlaySound(AudioTypes.CollectRubyFinal);
        SoundManager.PlaySound(AudioTypes.Reward);
    }
    #endregion
}
