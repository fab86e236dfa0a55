/*
 * Singleton that owns the configured ball types and road patterns, builds the ordered market lists
 * from them, tracks the selected ball and road, and opens the market popup. Selection is resolved
 * lazily. CurrentBall and CurrentRoad read the saved id from SJUserDataManager on first access and
 * pass it through SelectBall or SelectRoad. Those methods look the item up in the market list,
 * write the id back and raise the change callback. CanAffordAnything scans both lists for locked
 * Ruby-priced items that report they can be afforded.
 */
using GarnoNo;
using GarnoNo.FirebaseIntegration;
using GarnoNo.Popup;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class MarketManager : MonoSingleton<MarketManager>
{
    [SerializeField] private BallTypeReorderable ballTypes;

    [SerializeField] private RoadPatternReorderable roadPatterns;

    /// <summary>
    /// Cache that stays null until BallTypeMarketList is first read.
    /// </summary>
    private List<BallType> sortedBallMarketList;

    private List<RoadPattern> sortedRoadPatternList;

    [SerializeField] PopupMarket marketTemplate;

    /// <summary>
    /// Built once on first read and then cached. Order: the Default item, at most one FollowBelvotec
    /// and one FollowRuby item, Ruby items by ascending Price, then Video items. Later edits to
    /// ballTypes are not picked up.
    /// </summary>
    public List<BallType> BallTypeMarketList
    {
        get
        {
            if (sortedBallMarketList == null)
            {
                sortedBallMarketList = new List<BallType>();
                var oDefault = ballTypes.List.FirstOrDefault(o => o.UnlockType == UnlockType.Default);
                var oBelvotec = ballTypes.List.FirstOrDefault(o => o.UnlockType == UnlockType.FollowBelvotec);
                var oGarnoNo = ballTypes.List.FirstOrDefault(o => o.UnlockType == UnlockType.FollowRuby);
                 // OrderBy is a stable sort, so Ruby items with equal Price keep their configured
                 // order.
                 var oEarned = ballTypes.List.Where(o => o.UnlockType == UnlockType.Ruby).OrderBy(o => o.Price);
                // Video items keep their configured order.
                var oVideo = ballTypes.List.Where(o => o.UnlockType == UnlockType.Video);
                sortedBallMarketList.Add(oDefault);

                if (oBelvotec != null)
                {
                    sortedBallMarketList.Add(oBelvotec);
                }

                if (oGarnoNo != null)
                {
                    sortedBallMarketList.Add(oGarnoNo);
                }

                sortedBallMarketList.AddRange(oEarned);
                sortedBallMarketList.AddRange(oVideo);
            }

            return sortedBallMarketList;
        }
    }

    /// <summary>
    /// Same order and caching as the ball list.
    /// </summary>
    public List<RoadPattern> RoadPatternMarketList
    {
        get
        {
            if (sortedRoadPatternList == null)
            {
                sortedRoadPatternList = new List<RoadPattern>();
                var oDefault = roadPatterns.List.FirstOrDefault(o => o.UnlockType == UnlockType.Default);
                var oBelvotec = roadPatterns.List.FirstOrDefault(o => o.UnlockType == UnlockType.FollowBelvotec);
                var oGarnoNo = roadPatterns.List.FirstOrDefault(o => o.UnlockType == UnlockType.FollowRuby);
                var oEarned = roadPatterns.List.Where(o => o.UnlockType == UnlockType.Ruby).OrderBy(o => o.Price);
                var oVideo = roadPatterns.List.Where(o => o.UnlockType == UnlockType.Video);
                sortedRoadPatternList.Add(oDefault);

                if (oBelvotec != null)
                {
                    sortedRoadPatternList.Add(oBelvotec);
                }

                if (oGarnoNo != null)
                {
                    sortedRoadPatternList.Add(oGarnoNo);
                }

                sortedRoadPatternList.AddRange(oEarned);
                sortedRoadPatternList.AddRange(oVideo);
            }

            return sortedRoadPatternList;
        }
    }

    private BallType currentBall;

    private RoadPattern currentRoad;

    /// <summary>
    /// The first read triggers SelectBall, which also saves the id and fires OnUpdateSelectedBall.
    /// If the saved id matches no item, currentBall stays null, and every later read repeats the
    /// lookup and the callback.
    /// </summary>
    public BallType CurrentBall
    {
        get
        {
            if (currentBall == null)
            {
                var ballSelectedId = SJUserDataManager.Instance.SelectedBall;
                SelectBall(ballSelectedId);
            }

            return currentBall;
        }
    }

    public RoadPattern CurrentRoad
    {
        get
        {
            if (currentRoad == null)
            {
                var roadSelectedId = SJUserDataManager.Instance.SelectedRoad;
                SelectRoad(roadSelectedId);
            }

            return currentRoad;
        }
    }

    private void Awake()
    {
    }

    private void Start()
    {
    }

    void Update()
    {

    }

    public void OpenMarketPopup()
    {
        // Each call instantiates a new popup from the template. Init fills it before it is shown.
        PopupMarket market = Instantiate(marketTemplate);
        market.Init();
        PopupManager.Instance.Show(market, 0f);
    }

    /// <summary>
    /// Raised after every ball selection, including the lazy one made by the first read of
    /// CurrentBall.
    /// </summary>
    public UnityAction OnUpdateSelectedBall;

    private void UpdateSelectedBall(int id)
    {
        // An id of -1 selects the Default item. The saved id stays -1 rather than becoming that
        // item's Id.
        if(id == -1)
        {
            currentBall = BallTypeMarketList.FirstOrDefault(o => o.UnlockType == UnlockType.Default);
        }
        else
        {
            // An id that matches no item leaves currentBall null, but the id is still saved.
            currentBall = BallTypeMarketList.FirstOrDefault(o => o.Id == id);
        }
        
        SJUserDataManager.Instance.SelectedBall = id;

        if (OnUpdateSelectedBall != null)
        {
            OnUpdateSelectedBall.Invoke();
        }
    }

    public void SelectBall(int id)
    {
        UpdateSelectedBall(id);
    }

    /// <summary>
    /// Raised after every road selection, including the lazy one made by the first read of
    /// CurrentRoad.
    /// </summary>
    public UnityAction OnUpdateSelectedRoad;

    private void UpdateSelectedRoad(int id)
    {
        // Same -1 rule as for balls: -1 selects the Default road pattern and -1 itself is saved.
        if(id == -1)
        {
            currentRoad = RoadPatternMarketList.FirstOrDefault(o => o.UnlockType == UnlockType.Default);
        }
        else
        {
            currentRoad = RoadPatternMarketList.FirstOrDefault(o => o.Id == id);
        }
        
        SJUserDataManager.Instance.SelectedRoad = id;

        if (OnUpdateSelectedRoad != null)
        {
            OnUpdateSelectedRoad.Invoke();
        }
    }

    public void SelectRoad(int id)
    {
        UpdateSelectedRoad(id);
    }

    public bool CanAffordAnything()
    {
        // Only locked items unlocked with Ruby count. Video and follow items are ignored even when
        // CanAfford is true.
        var canAffordBall = BallTypeMarketList.Any(o => o.IsUnlocked == false && o.UnlockType == UnlockType.Ruby && o.CanAfford);
        var canAffordRoad = RoadPatternMarketList.Any(o => o.IsUnlocked == false && o.UnlockType == UnlockType.Ruby && o.CanAfford);
        return canAffordBall || canAffordRoad;
    }
}
