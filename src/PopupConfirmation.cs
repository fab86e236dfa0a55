/*
 * Confirmation popup that shows a ruby price and an icon. Callers set Price and Icon before
 * calling Init, which copies them into the UI. Confirm invokes OnConfirm, if one is set, and then
 * closes. The close button closes without invoking it.
 */
using GarnoNo;
using GarnoNo.Firebase;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GarnoNo.FirebaseIntegration;
using UnityEngine.Events;

public class PopupConfirmation : PopupBase
{
    public int Price { get; set; }

    public Sprite Icon { get; set; }

    [SerializeField]
    private TextMeshProUGUI rubyAmountText;

    [SerializeField]
    private Image icon;

    public UnityAction OnConfirm;

    public void Init()
    {
        rubyAmountText.text = Price.ToString();
        icon.sprite = Icon;
    }

    public void OnCloseButtonClick()
    {
        Close();
    }

    public void OnConfirmButtonClick()
    {
        OnConfirm?.Invoke();
        Close();
    }
}
