// What a shop item shows: already selected, unlocked (tap to select), or how it can be unlocked.
public enum MarketState
{
    Selected,
    Unlocked,
    Buy,
    Watch,
    FollowBelvotec,
    FollowRuby
}
