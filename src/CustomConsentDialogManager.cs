using System;
using GarnoNo;
using UnityEngine;

// The consent dialog and the player's saved answers for ads and analytics. Kept across scene
// loads. Answering saves both answers, hides the dialog and raises ConsentCheckListener.
public class CustomConsentDialogManager : MonoSingleton<CustomConsentDialogManager>
{
    private const string AdsConsentKey = "ConsentAds";
    private const string AnalyticsConsentKey = "ConsentAnalytics";

    [SerializeField] private GameObject dialog;

    // Lets the player close the dialog without answering; hidden when an answer is required.
    [SerializeField] private GameObject closeButton;

    public event Action ConsentCheckListener;

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    // The player's answer for ads. Before any answer this is true: it is read only where the dialog
    // does not apply or the SDK already holds consent.
    public bool AdsConsent
    {
        get { return PlayerPrefs.GetInt(AdsConsentKey, 1) == 1; }
        private set { PlayerPrefs.SetInt(AdsConsentKey, value ? 1 : 0); }
    }

    // The player's answer for analytics; true before any answer, as AdsConsent.
    public bool AnalyticsConsent
    {
        get { return PlayerPrefs.GetInt(AnalyticsConsentKey, 1) == 1; }
        private set { PlayerPrefs.SetInt(AnalyticsConsentKey, value ? 1 : 0); }
    }

    // With isAnswerRequired (the SDK asks on start) the dialog has no close button, so the player
    // must answer; from the settings it can be closed.
    public void ShowConsentDialog(bool isAnswerRequired)
    {
        Debug.Log("consent dialog shown");

        if (dialog != null)
        {
            dialog.SetActive(true);
        }

        if (closeButton != null)
        {
            closeButton.SetActive(!isAnswerRequired);
        }
    }

    public void Accept()
    {
        SetConsent(true, true);
    }

    public void Decline()
    {
        SetConsent(false, false);
    }

    public void SetConsent(bool ads, bool analytics)
    {
        AdsConsent = ads;
        AnalyticsConsent = analytics;
        Debug.Log(string.Format("consent ads {0} analytics {1}", ads, analytics));

        HideDialog();

        if (ConsentCheckListener != null)
        {
            ConsentCheckListener();
        }
    }

    public void CloseDialog()
    {
        HideDialog();
    }

    private void HideDialog()
    {
        if (dialog != null)
        {
            dialog.SetActive(false);
        }
    }
}
