/*
 * Settings popup that toggles sound mute and haptics, restores purchases and opens the consent
 * dialog. Init sets each toggle's animator IsActive flag to match the current setting. It also
 * hides the consent button unless MaxSdkAndroid is initialized and reports the consent dialog
 * state as Applies.
 */
using GarnoNo;
using GarnoNo.FirebaseIntegration;
using GarnoNo.Haptic;
using GarnoNo.Popup;
using UnityEngine;

public class PopupSettings : PopupBase
{
    [SerializeField]
    private Animator hapticButtonAnimator;

    [SerializeField]
    private Animator soundButtonAnimator;

    [SerializeField]
    private GameObject consentButton;

    public void Init()
    {
        hapticButtonAnimator.SetBool("IsActive", !RubyHapticManager.IsDisabled);
        soundButtonAnimator.SetBool("IsActive", !SoundManager.Mute);

        // The button stays in its prefab state only when both conditions hold. Otherwise it is
        // hidden.
        if (!MaxSdkAndroid.IsInitialized() || MaxSdkAndroid.GetConsentDialogState() != MaxSdkBase.ConsentDialogState.Applies)
        {
            consentButton.SetActive(false);

        }
    }

    public void OnRestoreButtonTap()
    {
        PurchaseManager.Instance.RestorePurchases();
    }

    public void OnSoundButtonTap()
    {
        // IsActive is the inverse of Mute, so the button animates as on while sound plays.
        SoundManager.Mute = !SoundManager.Mute;
        soundButtonAnimator.SetBool("IsActive", !SoundManager.Mute);
    }

    public void OnHapticTouchTap()
    {
        // IsActive is the inverse of IsDisabled, so the button animates as on while haptics are
        // enabled.
        RubyHapticManager.IsDisabled = !RubyHapticManager.IsDisabled;
        hapticButtonAnimator.SetBool("IsActive", !RubyHapticManager.IsDisabled);
    }

    public void OnConsentButtonTap()
    {
        CustomConsentDialogManager.Instance.ShowConsentDialog(false);
    }

    public void OnSettingsClosed()
    {
        Close();
    }
}
