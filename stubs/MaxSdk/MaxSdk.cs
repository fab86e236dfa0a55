// Stand-in for AppLovin MAX's MaxSdk (no ad network here): as on Android, MaxSdk is MaxSdkAndroid.
public class MaxSdk : MaxSdkAndroid
{
}
