// How a ball or road pattern is unlocked in the shop. FirstGiven, Default and None all name the
// free item that needs no unlock; Ruby items are bought with gems, Video items by watching
// rewarded ads and the Follow items by following an account.
public enum UnlockType
{
    FirstGiven,
    Default = FirstGiven,
    None = FirstGiven,
    Ruby,
    Video,
    FollowBelvotec,
    FollowRuby
}
