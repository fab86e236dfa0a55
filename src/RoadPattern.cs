using UnityEngine;

[CreateAssetMenu]
public class RoadPattern : ScriptableObject
{
    public Texture2D RoadTexture;
    public Texture2D EndRoadTexture;
    public Sprite MarketIcon;
    public int Id;
    
    public int Price;
    public int VideoWatchPrice;
    public UnlockType UnlockType;

    /// <summary>
    /// Order matters: selection wins over unlock status, and with no selection saved (-1) a pattern
    /// that needs no unlock shows as selected.
    /// </summary>
    public MarketState State
    {
        get
        {
            if (SJUserDataManager.Instance.SelectedRoad == Id || (SJUserDataManager.Instance.SelectedRoad == -1 && UnlockType == UnlockType.None))
            {
                return MarketState.Selected;
            }
            if (IsUnlocked)
            {
                return MarketState.Unlocked;
            }
            switch (UnlockType)
            {
                case UnlockType.Ruby:
                    return MarketState.Buy;
                case UnlockType.Video:
                    return MarketState.Watch;
                case UnlockType.FollowBelvotec:
                    return MarketState.FollowBelvotec;
                case UnlockType.FollowRuby:
                    return MarketState.FollowRuby;
                default:
                    Debug.LogError("Unknown state in RoadType.State, assuming it is unlocked...");
                    return MarketState.Unlocked;
            }
        }   
    }

    string unlockedKey
    {
        get { return $"UnlockedRoad{Id}"; }
    }

    string watchedVideosKey
    {
        get { return $"WatchedRoad{Id}"; }
    }

    public bool IsUnlocked
    {
        get
        {
            return UnlockType == UnlockType.None || PlayerPrefs.GetInt(unlockedKey, 0) == 1;
        }
    }

    public bool CanAfford
    {
        get { return Price <= Mathf.RoundToInt(SJUserDataManager.Instance.Currency);}
    }
    
    /// <summary>
    /// Persisted per pattern Id in PlayerPrefs, so progress survives restarts; Ids must be unique.
    /// </summary>
    public int WatchedVideos
    {
        get { return PlayerPrefs.GetInt(watchedVideosKey, 0);}
        set { PlayerPrefs.SetInt(watchedVideosKey, value);}
    }
    
    public void UnlockRoad()
    {
        PlayerPrefs.SetInt(unlockedKey, 1);
    }
}
