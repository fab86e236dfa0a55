// Stand-in for AppLovin MAX's MaxSdk (no ad network here): as on Android, MaxSdk is MaxSdkAndroid,
// whose static calls do the work (see MaxSdkAndroid.cs; the stand-in switch is MaxSdk.FailLoads).
public class MaxSdk : MaxSdkAndroid
{
}
