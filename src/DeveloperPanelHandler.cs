/*
 * Provides a developer settings panel. Start loads the saved colour, background texture and level
 * overrides into local fields and toggles. The UI callbacks then edit only these local copies. The
 * only exception is that switching the level override off saves -1 at once. OnApplySettings copies
 * everything into SJUserDataManager, first downloading the background texture when one is
 * requested, and then reloads GameScene. Appear removes the banner ad, sets currency to 2500 and
 * shows the panel.
 */
using GarnoNo;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

public class DeveloperPanelHandler : RGMonoBehaviour
{
    [SerializeField] public TextMeshProUGUI versionText;

    [SerializeField] private ColorPicker ColorPicker;

    [SerializeField] private GameObject bgTextureURLGroup;
    [SerializeField] private Toggle bgTextureToggle;
    [SerializeField] private Toggle levelOverrideToggle;

    [SerializeField] private Button[] ColorButtons;
    [SerializeField] private Toggle[] Toggles;

    [SerializeField] private TMP_InputField levelOverrideField;

    private int groupKey;
    private Color pickedColor;
    private bool bgTextureOverride;
    private string bgTextureURL;
    private bool isLevelOverride;
    private int levelOverride;
    private bool isApplySettingsInProgress;
    private ColorChangeType currentColorType;
    /// <summary>
    /// Both arrays are indexed by (int)ColorChangeType. Start refills them in BG, Ball, Road order,
    /// so that order must match those enum values.
    /// </summary>
    private bool[] colorsToOverride = new bool[4];
    private Color[] colorsToChange = new Color[]
    {
        Color.white,
        Color.white,
        Color.white,
    };

    // Start is called before the first frame update
    void Start()
    {
        ColorPicker.onValueChanged.AddListener(OnColorPickerChange);

        // The text already in the label serves as the format string, so its {0} becomes
        // Application.version. This only works once, while the placeholder is still present.
        versionText.text = string.Format(versionText.text, Application.version);

        colorsToOverride = new bool[]
        {
            SJUserDataManager.Instance.IsBGColorOverride,
            SJUserDataManager.Instance.IsBallColorOverride,
            SJUserDataManager.Instance.IsRoadColorOverride,
        };

        colorsToChange = new Color[]
        {
            SJUserDataManager.Instance.BGColorOverride,
            SJUserDataManager.Instance.BallColorOverride,
            SJUserDataManager.Instance.RoadColorOverride,
        };

        // Toggles[i] is paired with colorsToOverride[i], so Toggles needs no more entries than the
        // three flags.
        for (int i = 0; i < Toggles.Length; i++)
        {
            Toggles[i].isOn = colorsToOverride[i];
        }

        bgTextureURL = SJUserDataManager.Instance.BGTextureOverride;
        bgTextureToggle.isOn = SJUserDataManager.Instance.IsBGTextureOverride;
        levelOverrideToggle.isOn = SJUserDataManager.Instance.IsLevelOverride;
    }

    private void OnColorPickerChange(Color color)
    {
        pickedColor = color;
    }

    /// <summary>
    /// Destroys the banner ad and sets currency to exactly 2500 each time the panel opens.
    /// </summary>
    public void Appear()
    {
        AdsManager.Instance.DestroyBanner();
        SJUserDataManager.Instance.Currency = 2500;
        gameObject.SetActive(true);
    }

    #region Button Calls

    public void OnProductChange(int option)
    {
        groupKey = option + 57;

        Debug.Log("Product: " + option);
    }

    public void OnRoadTextureURLChange(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            bgTextureURL = url;
            // A new URL marks the old download as stale. An empty field stores null, and Apply
            // then skips the download.
            SJUserDataManager.Instance.IsBGTextureOverrideDownloaded = false;
        }
        else
        {
            bgTextureURL = null;
        }
    }

    public void OnRoadTextureOverrideChange(bool isOn)
    {
        bgTextureOverride = isOn;
        bgTextureURLGroup.SetActive(isOn);
    }

    public void OnBGColorToggle(bool isOn)
    {
        OnColorToggle(isOn, (int)ColorChangeType.BGColor);
    }

    public void OnBallColorToggle(bool isOn)
    {
        OnColorToggle(isOn, (int)ColorChangeType.BallColor);
    }

    public void OnRoadColorToggle(bool isOn)
    {
        OnColorToggle(isOn, (int)ColorChangeType.RoadColor);
    }

    public void OnLevelOverrideToggle(bool isOn)
    {
        isLevelOverride = isOn;

        // Switching off writes -1 to the saved value immediately. Switching on keeps the saved
        // value and shows it only when it is 0 or more. For example, a saved 12 shows "12", while
        // a saved -1 leaves the field empty.
        SJUserDataManager.Instance.LevelOverride = isOn ? SJUserDataManager.Instance.LevelOverride : -1;

        levelOverrideField.text = !isOn ? string.Empty : (SJUserDataManager.Instance.LevelOverride >= 0) ? SJUserDataManager.Instance.LevelOverride.ToString() : string.Empty;

        levelOverrideField.interactable = isOn;

        levelOverride = SJUserDataManager.Instance.LevelOverride;
    }

    public void OnLevelOverrideChange(string value)
    {
        if(!string.IsNullOrEmpty(value))
        {
            // Convert.ToInt32 throws on text that is not a whole number or that is outside the int
            // range. An empty field means -1.
            levelOverride = System.Convert.ToInt32(value);
        }
        else
        {
            levelOverride = -1;
        }
    }

    /// <summary>
    /// Switching off greys the button to white but keeps the stored colour, so switching on again
    /// restores it.
    /// </summary>
    private void OnColorToggle(bool isOn, int index)
    {
        Button btn = ColorButtons[index];
        Color col = colorsToChange[index];

        colorsToOverride[index] = isOn;
        btn.targetGraphic.color = isOn ? col : Color.white;
        btn.interactable = isOn;
    }

    //Overide Color
    public void OnColorPickerSaveTap()
    {
        // Writes to the slot chosen by the last OnColorButtonTap, using the colour last reported
        // by the picker.
        colorsToChange[(int)currentColorType] = pickedColor;
        ColorButtons[(int)currentColorType].targetGraphic.color = pickedColor;

        ColorPicker.gameObject.SetActive(false);
    }

    public void OnColorPickerCancelTap()
    {
        ColorPicker.gameObject.SetActive(false);
    }

    public void OnColorButtonTap(int type)
    {
        currentColorType = (ColorChangeType)type;
        ColorPicker.gameObject.SetActive(true);
        // type must be a valid ColorChangeType index into colorsToChange.
        ColorPicker.CurrentColor = colorsToChange[type];
    }
    //Overide Color

    public void OnApplySettings()
    {
        // Ignores taps while a previous apply is still downloading.
        if(!isApplySettingsInProgress)
        {
            StartCoroutine(ApplySettingsRoutine());
        }
    }

    private IEnumerator ApplySettingsRoutine()
    {
        isApplySettingsInProgress = true;

        // With the override on, a successful download sets the sprite, with its pivot at the
        // centre, and marks it downloaded. A failed download or an empty URL leaves the saved
        // override flag as it was.
        if (bgTextureOverride)
        {
            if (!string.IsNullOrEmpty(bgTextureURL))
            {
                WWW request = new WWW(bgTextureURL);
                yield return request;

                Texture2D tex = request.texture;

                if (tex != null && string.IsNullOrEmpty(request.error))
                {
                    SJUserDataManager.Instance.IsBGTextureOverride = true;
                    SJUserDataManager.Instance.DownloadedBGSprite = Sprite.Create(tex, new Rect(Vector2.zero, new Vector2(tex.width, tex.height)), Vector2.one * 0.5f);
                    SJUserDataManager.Instance.IsBGTextureOverrideDownloaded = true;
                }
                request.Dispose();
            }
        }
        else
        {
            SJUserDataManager.Instance.IsBGTextureOverride = false;
        }

        SJUserDataManager.Instance.IsBGColorOverride = colorsToOverride[(int)ColorChangeType.BGColor];
        SJUserDataManager.Instance.BGColorOverride = colorsToChange[(int)ColorChangeType.BGColor];

        // The URL is saved whether or not the download succeeded.
        SJUserDataManager.Instance.BGTextureOverride = bgTextureURL;

        SJUserDataManager.Instance.IsBallColorOverride = colorsToOverride[(int)ColorChangeType.BallColor];
        SJUserDataManager.Instance.BallColorOverride = colorsToChange[(int)ColorChangeType.BallColor];

        SJUserDataManager.Instance.IsRoadColorOverride = colorsToOverride[(int)ColorChangeType.RoadColor];
        SJUserDataManager.Instance.RoadColorOverride = colorsToChange[(int)ColorChangeType.RoadColor];

        SJUserDataManager.Instance.IsLevelOverride = isLevelOverride;
        SJUserDataManager.Instance.LevelOverride = levelOverride;

        // The flag is cleared before the scene load starts.
        isApplySettingsInProgress = false;

        SJLoadingManager.Instance.LoadScene("GameScene");
    }

    public void OnResetSaveData()
    {
    }
    #endregion Button Calls
}
