/*
 * Defines one ball asset with its icon, mesh, price and unlock rule, and derives its market state
 * from the selected-ball setting and per-ball PlayerPrefs keys. Unlock status and watched-video
 * counts are stored under keys built from Id, so two balls sharing an Id would share that saved
 * progress.
 */
using UnityEngine;

public class BallType : ScriptableObject
{
    public Sprite MarketIcon;

    public Mesh Mesh;

    public int Price;
    public int VideoWatchPrice;

    public int Id;
    
    public UnlockType UnlockType;

    /// <summary>
    /// Selection takes priority over unlock status. A ball is Selected if its Id is the saved
    /// selection, or, when the saved selection is -1, if it is the FirstGiven ball. Otherwise an
    /// unlocked ball is Unlocked, and a locked ball maps its UnlockType to the matching purchase
    /// state. Any other type logs an error and is treated as Unlocked.
    /// </summary>
    public MarketState State
    {
        get
        {
            if (SJUserDataManager.Instance.SelectedBall == Id ||
                (SJUserDataManager.Instance.SelectedBall == -1 && UnlockType == UnlockType.FirstGiven))
                return MarketState.Selected;

            if (IsUnlocked)
                return MarketState.Unlocked;

            switch (UnlockType)
            {
                case (UnlockType.Ruby):
                    return MarketState.Buy;
                case (UnlockType.Video):
                    return MarketState.Watch;
                case (UnlockType.FollowBelvotec):
                    return MarketState.FollowBelvotec;
                case (UnlockType.FollowRuby):
                    return MarketState.FollowRuby;
                default:
                    Debug.LogError("Unknown state in BallType.State, assuming it is unlocked...");
                    break;
            }

            return MarketState.Unlocked;
        }
    }

    private string unlockedKey
    {
        get { return string.Format("UnlockedBall{0}", Id); }
    }

    private string watchedVideosKey
    {
        get { return string.Format("WatchedBall{0}", Id); }
    }

    public bool IsUnlocked
    {
        // FirstGiven balls count as unlocked without any saved key.
        get { return UnlockType == UnlockType.FirstGiven || PlayerPrefs.GetInt(unlockedKey, 0) == 1; }
    }

    public bool CanAfford
    {
        // Rounds currency the same way as the purchase check in the market item.
        get { return Price <= Mathf.RoundToInt(SJUserDataManager.Instance.Currency); }
    }

    public void UnlockBall()
    {
        PlayerPrefs.SetInt(unlockedKey, 1);
    }

    public int WatchedVideos
    {
        get { return PlayerPrefs.GetInt(watchedVideosKey, 0); }
        set { PlayerPrefs.SetInt(watchedVideosKey, value); }
    }
}
