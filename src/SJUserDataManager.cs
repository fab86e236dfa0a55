using System;
using System.Globalization;
using GarnoNo;
using UnityEngine;

// The player's progress and the developer overrides, saved in PlayerPrefs. The level-up flag and
// the downloaded background live only in memory; the object is kept across scene loads so they
// survive a reload. Each saved value is kept under its property name.
public class SJUserDataManager : MonoSingleton<SJUserDataManager>
{
    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    public int RoadLevel
    {
        get { return PlayerPrefs.GetInt(nameof(RoadLevel), 0); }
        set { PlayerPrefs.SetInt(nameof(RoadLevel), value); }
    }

    // Score carried into the next road; reset to 0 when a run fails.
    public int CurrentScore
    {
        get { return PlayerPrefs.GetInt(nameof(CurrentScore), 0); }
        set { PlayerPrefs.SetInt(nameof(CurrentScore), value); }
    }

    public event Action<double> OnCurrencyUpdate;

    public float Currency
    {
        get { return PlayerPrefs.GetFloat(nameof(Currency), 0f); }
        set
        {
            var previous = Currency;
            PlayerPrefs.SetFloat(nameof(Currency), value);

            if (previous != value && OnCurrencyUpdate != null)
            {
                OnCurrencyUpdate(value);
            }
        }
    }

    // Id of the selected ball; -1 while none has been chosen (the free ball is used).
    public int SelectedBall
    {
        get { return PlayerPrefs.GetInt(nameof(SelectedBall), -1); }
        set { PlayerPrefs.SetInt(nameof(SelectedBall), value); }
    }

    // Id of the selected road pattern; -1 while none has been chosen (the free pattern is used).
    public int SelectedRoad
    {
        get { return PlayerPrefs.GetInt(nameof(SelectedRoad), -1); }
        set { PlayerPrefs.SetInt(nameof(SelectedRoad), value); }
    }

    public bool IsLevelOverride
    {
        get { return GetBool(nameof(IsLevelOverride)); }
        set { SetBool(nameof(IsLevelOverride), value); }
    }

    // One-based road to start on while IsLevelOverride is set; -1 means no override.
    public int LevelOverride
    {
        get { return PlayerPrefs.GetInt(nameof(LevelOverride), -1); }
        set { PlayerPrefs.SetInt(nameof(LevelOverride), value); }
    }

    public bool IsBGColorOverride
    {
        get { return GetBool(nameof(IsBGColorOverride)); }
        set { SetBool(nameof(IsBGColorOverride), value); }
    }

    public Color BGColorOverride
    {
        get { return GetColor(nameof(BGColorOverride)); }
        set { SetColor(nameof(BGColorOverride), value); }
    }

    public bool IsBallColorOverride
    {
        get { return GetBool(nameof(IsBallColorOverride)); }
        set { SetBool(nameof(IsBallColorOverride), value); }
    }

    public Color BallColorOverride
    {
        get { return GetColor(nameof(BallColorOverride)); }
        set { SetColor(nameof(BallColorOverride), value); }
    }

    public bool IsRoadColorOverride
    {
        get { return GetBool(nameof(IsRoadColorOverride)); }
        set { SetBool(nameof(IsRoadColorOverride), value); }
    }

    public Color RoadColorOverride
    {
        get { return GetColor(nameof(RoadColorOverride)); }
        set { SetColor(nameof(RoadColorOverride), value); }
    }

    public bool IsBGTextureOverride
    {
        get { return GetBool(nameof(IsBGTextureOverride)); }
        set { SetBool(nameof(IsBGTextureOverride), value); }
    }

    public string BGTextureOverride
    {
        get { return PlayerPrefs.GetString(nameof(BGTextureOverride), string.Empty); }
        set { PlayerPrefs.SetString(nameof(BGTextureOverride), value ?? string.Empty); }
    }

    // Set when a road is finished or a bonus stage levels up; kept in memory only.
    public bool IsLevelUp { get; set; }

    // Whether DownloadedBGSprite holds the background image, so a reload need not download it
    // again; kept in memory only.
    public bool IsBGTextureOverrideDownloaded { get; set; }

    public Sprite DownloadedBGSprite { get; set; }

    private static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    private static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    // Colours are saved as "r;g;b;a"; nothing saved, or text that does not parse, reads as white.
    private static Color GetColor(string key)
    {
        var parts = PlayerPrefs.GetString(key, string.Empty).Split(';');
        if (parts.Length != 4)
        {
            return Color.white;
        }

        var values = new float[4];
        for (var i = 0; i < 4; i++)
        {
            if (!float.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
            {
                return Color.white;
            }
        }

        return new Color(values[0], values[1], values[2], values[3]);
    }

    private static void SetColor(string key, Color color)
    {
        var text = string.Join(";",
            color.r.ToString("R", CultureInfo.InvariantCulture),
            color.g.ToString("R", CultureInfo.InvariantCulture),
            color.b.ToString("R", CultureInfo.InvariantCulture),
            color.a.ToString("R", CultureInfo.InvariantCulture));
        PlayerPrefs.SetString(key, text);
    }
}
