using UnityEngine;

// A small banner outside of play that opens the consent dialog. It shows only while the ad SDK is
// initialised and reports that the consent dialog applies, and hides while a game is played.
public class ConsentBannerHandler : MonoBehaviour
{
    [SerializeField] private GameObject banner;

    private bool isGamePlaying;

    private static bool consentApplies
    {
        get
        {
            return MaxSdkAndroid.IsInitialized() &&
                   MaxSdkAndroid.GetConsentDialogState() == MaxSdkBase.ConsentDialogState.Applies;
        }
    }

    // The SDK initialises a few frames after the scene starts, so the banner is checked every
    // frame.
    private void Update()
    {
        Refresh();
    }

    public void OnGameStart()
    {
        isGamePlaying = true;
        Refresh();
    }

    public void OnGameEnd()
    {
        isGamePlaying = false;
        Refresh();
    }

    private void Refresh()
    {
        banner.SetActive(!isGamePlaying && consentApplies);
    }

    public void OnBannerTap()
    {
        CustomConsentDialogManager.Instance.ShowConsentDialog(false);
    }
}
