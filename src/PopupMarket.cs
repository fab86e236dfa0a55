/*
 * Market popup with a ball tab and a road tab. Init fills each tab with pooled item views, one per
 * entry in MarketManager's ordered lists, and hides the road tab. RefreshMarket redraws every
 * item. Closing moves all items back under the pooler and deactivates them before the popup
 * closes. While enabled, the popup keeps its ruby text in step with
 * SJUserDataManager.OnCurrencyUpdate.
 */
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;
using TMPro;

public class PopupMarket : PopupBase
{
    [SerializeField]
    private Transform ballsMarketContent;
    
    [SerializeField]
    private Transform roadMarketContent;

    [SerializeField]
    private GameObject ballsMarketRoot;

    [SerializeField]
    private GameObject roadMarketRoot;

    [SerializeField]
    private GameObject ballSelectedButton;

    [SerializeField]
    private GameObject ballUnselectedButton;

    [SerializeField]
    private GameObject roadSelectedButton;
    
    [SerializeField]
    private GameObject roadUnselectedButton;

    /// <summary>
    /// Filled by Init. RefreshMarket and OnCloseButtonPress rely on Init having run first.
    /// </summary>
    private List<BallMarketItem> ballMarketItems;

    private List<RoadMarketItem> roadMarketItems;

    [SerializeField]
    private TextMeshProUGUI rubyAmountText;

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so a disabled popup receives no currency
        // updates.
        SJUserDataManager.Instance.OnCurrencyUpdate += UpdateCurrency;
    }

    private void UpdateCurrency(double val)
    {
        // The double is cast to float and rounded. Mathf.RoundToInt sends .5 to the even
        // neighbour, so 12.5 shows as 12.
        rubyAmountText.text = Mathf.RoundToInt((float)val).ToString();
    }

    private void OnDisable()
    {
        // Unsubscribes only while a manager instance exists.
        if (SJUserDataManager.Instance != null)
        {
            SJUserDataManager.Instance.OnCurrencyUpdate -= UpdateCurrency;
        }
    }

    public void Init()
    {
        // Sets the balance text before any currency event arrives.
        UpdateCurrency(SJUserDataManager.Instance.Currency);
        ballMarketItems = new List<BallMarketItem>();

        var balls = MarketManager.Instance.BallTypeMarketList;

        foreach (var ball in balls)
        {
            var item = ObjectPooler.Instance.GetPooledObject<BallMarketItem>();
            item.Market = this;
            item.Initialize(ball);
            ballMarketItems.Add(item);

            // Passing false keeps the item's local values under the content. The scale is then
            // forced to 1.
            item.transform.SetParent(ballsMarketContent, false);
            item.transform.localScale = Vector3.one;
        }

        roadMarketItems = new List<RoadMarketItem>();

        var roads = MarketManager.Instance.RoadPatternMarketList;

        foreach (var road in roads)
        {
            var item = ObjectPooler.Instance.GetPooledObject<RoadMarketItem>();
            item.Market = this;
            item.Initialize(road);
            roadMarketItems.Add(item);

            item.transform.SetParent(roadMarketContent, false);
            item.transform.localScale = Vector3.one;
        }

        // Only the road root is hidden here. The tab buttons keep their prefab state until a tab
        // button is pressed.
        roadMarketRoot.SetActive(false);
    }

    public void RefreshMarket()
    {
        foreach (var item in ballMarketItems)
        {
            item.RefreshUI();
        }

        foreach (var item in roadMarketItems)
        {
            item.RefreshUI();
        }
    }

    public void OnCloseButtonPress()
    {
        foreach (var item in ballMarketItems)
        {
            // Reparenting first means the items are no longer children of this popup when it
            // closes.
            item.transform.SetParent(ObjectPooler.Instance.transform);
            item.Deactivate();
        }

        foreach (var item in roadMarketItems)
        {
            item.transform.SetParent(ObjectPooler.Instance.transform);
            item.Deactivate();
        }

        Close();
    }

    public void OnBallButtonPress()
    {
        ActivateMarket(true);
    }

    public void OnRoadButtonPress()
    {
        ActivateMarket(false);
    }

    /// <summary>
    /// true shows the ball root, the ball selected button and the road unselected button. false
    /// shows the opposite set.
    /// </summary>
    private void ActivateMarket(bool isBall)
    {
        ballSelectedButton.SetActive(isBall);
        ballUnselectedButton.SetActive(!isBall);
        roadSelectedButton.SetActive(!isBall);
        roadUnselectedButton.SetActive(isBall);

        ballsMarketRoot.SetActive(isBall);
        roadMarketRoot.SetActive(!isBall);
    }

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
