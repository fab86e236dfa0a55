// Stand-in for AppLovin MAX's MaxSdkBase (no ad network here): the nested types the game uses.
public abstract class MaxSdkBase
{
    public enum ConsentDialogState
    {
        Unknown,
        Applies,
        DoesNotApply
    }

    public enum BannerPosition
    {
        BottomCenter    }

    public class SdkConfiguration
    {
        public bool IsSuccessfullyInitialized;
        public ConsentDialogState ConsentDialogState;
    }

    public struct Reward
    {
        public string Label;
        public int Amount;
    }
}
