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

    private void Update()
    {
        // The SDK initialises a few frames after the scene starts, so the banner is checked every
        // frame.
        var show = !isGamePlaying && consentApplies;
        if (banner.activeSelf != show)
        {
            banner.SetActive(show);
        }
    }

    public void OnGameStart()
    {
        isGamePlaying = true;
        banner.SetActive(false);
    }

    public void OnGameEnd()
    {
        isGamePlaying = false;
        banner.SetActive(consentApplies);
    }

    public void OnBannerTap()
    {
        CustomConsentDialogManager.Instance.ShowConsentDialog(false);
    }
}
