using System;
using System.Globalization;
using GarnoNo;
using UnityEngine;

// The player's progress and the developer overrides, saved in PlayerPrefs. The level-up flag and
// the downloaded background live only in memory; the object is kept across scene loads so they
// survive a reload.
public class SJUserDataManager : MonoSingleton<SJUserDataManager>
{
    private const string RoadLevelKey = "RoadLevel";
    private const string CurrentScoreKey = "CurrentScore";
    private const string CurrencyKey = "Currency";
    private const string SelectedBallKey = "SelectedBall";
    private const string SelectedRoadKey = "SelectedRoad";
    private const string IsLevelOverrideKey = "IsLevelOverride";
    private const string LevelOverrideKey = "LevelOverride";
    private const string IsBGColorOverrideKey = "IsBGColorOverride";
    private const string BGColorOverrideKey = "BGColorOverride";
    private const string IsBallColorOverrideKey = "IsBallColorOverride";
    private const string BallColorOverrideKey = "BallColorOverride";
    private const string IsRoadColorOverrideKey = "IsRoadColorOverride";
    private const string RoadColorOverrideKey = "RoadColorOverride";
    private const string IsBGTextureOverrideKey = "IsBGTextureOverride";
    private const string BGTextureOverrideKey = "BGTextureOverride";

    public override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    public int RoadLevel
    {
        get { return PlayerPrefs.GetInt(RoadLevelKey, 0); }
        set { PlayerPrefs.SetInt(RoadLevelKey, value); }
    }

    // Score carried into the next road; reset to 0 when a run fails.
    public int CurrentScore
    {
        get { return PlayerPrefs.GetInt(CurrentScoreKey, 0); }
        set { PlayerPrefs.SetInt(CurrentScoreKey, value); }
    }

    public event Action<double> OnCurrencyUpdate;

    public float Currency
    {
        get { return PlayerPrefs.GetFloat(CurrencyKey, 0f); }
        set
        {
            var previous = Currency;
            PlayerPrefs.SetFloat(CurrencyKey, value);

            if (previous != value && OnCurrencyUpdate != null)
            {
                OnCurrencyUpdate(value);
            }
        }
    }

    // Id of the selected ball; -1 while none has been chosen (the free ball is used).
    public int SelectedBall
    {
        get { return PlayerPrefs.GetInt(SelectedBallKey, -1); }
        set { PlayerPrefs.SetInt(SelectedBallKey, value); }
    }

    // Id of the selected road pattern; -1 while none has been chosen (the free pattern is used).
    public int SelectedRoad
    {
        get { return PlayerPrefs.GetInt(SelectedRoadKey, -1); }
        set { PlayerPrefs.SetInt(SelectedRoadKey, value); }
    }

    public bool IsLevelOverride
    {
        get { return GetBool(IsLevelOverrideKey); }
        set { SetBool(IsLevelOverrideKey, value); }
    }

    // One-based road to start on while IsLevelOverride is set; -1 means no override.
    public int LevelOverride
    {
        get { return PlayerPrefs.GetInt(LevelOverrideKey, -1); }
        set { PlayerPrefs.SetInt(LevelOverrideKey, value); }
    }

    public bool IsBGColorOverride
    {
        get { return GetBool(IsBGColorOverrideKey); }
        set { SetBool(IsBGColorOverrideKey, value); }
    }

    public Color BGColorOverride
    {
        get { return GetColor(BGColorOverrideKey); }
        set { SetColor(BGColorOverrideKey, value); }
    }

    public bool IsBallColorOverride
    {
        get { return GetBool(IsBallColorOverrideKey); }
        set { SetBool(IsBallColorOverrideKey, value); }
    }

    public Color BallColorOverride
    {
        get { return GetColor(BallColorOverrideKey); }
        set { SetColor(BallColorOverrideKey, value); }
    }

    public bool IsRoadColorOverride
    {
        get { return GetBool(IsRoadColorOverrideKey); }
        set { SetBool(IsRoadColorOverrideKey, value); }
    }

    public Color RoadColorOverride
    {
        get { return GetColor(RoadColorOverrideKey); }
        set { SetColor(RoadColorOverrideKey, value); }
    }

    public bool IsBGTextureOverride
    {
        get { return GetBool(IsBGTextureOverrideKey); }
        set { SetBool(IsBGTextureOverrideKey, value); }
    }

    public string BGTextureOverride
    {
        get { return PlayerPrefs.GetString(BGTextureOverrideKey, string.Empty); }
        set { PlayerPrefs.SetString(BGTextureOverrideKey, value ?? string.Empty); }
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
