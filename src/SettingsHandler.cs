using GarnoNo.Popup;
using UnityEngine;
using GarnoNo;

public class SettingsHandler : RGMonoBehaviour
{
    [SerializeField] PopupSettings settingsPopupTemplate;

    public void OnSettingsTap()
    {
        // A fresh instance per tap; PopupManager then owns showing it, and Init runs after Show.
        var settings = Instantiate(settingsPopupTemplate);
        
        PopupManager.Instance.Show(settings);
        settings.Init();
    }
}
