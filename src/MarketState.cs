/// <summary>
/// What a shop item shows: already selected, unlocked (tap to select), or how it can be unlocked.
/// </summary>
public enum MarketState
{
    Selected,
    Unlocked,
    Buy,
    Watch,
    FollowBelvotec,
    FollowRuby
}
