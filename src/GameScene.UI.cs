// GameScene, the UI part: canvases, panels, popups and shop items as the scene wires them.
using System;
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using GarnoNo.Rating;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class GameScene
{
    static void Ui(GameManager gm, BallController ball, MarketManager market, Material ringMat)
    {
        var canvas = UI("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(750, 750f * Screen.height / Screen.width);
        Set(gm, "bgImage", Off(Img("Background", canvas.transform)));
        var safe = UI("SafeArea", canvas.transform, typeof(ScreenSizeHandler)).transform;
        Set(safe.GetComponent<ScreenSizeHandler>(), "mainCanvas", canvas.transform);

        var start = UI("StartMenu", safe, typeof(CanvasGroup), typeof(StartMenuHandler)).GetComponent<StartMenuHandler>();
        Set(gm, "startMenuHandler", start);
        Set(gm, "startMenuCanvasGroup", start.GetComponent<CanvasGroup>());
        Set(start, "highScoreText", Text("HighScore", start.transform, "0"));
        Set(start, "roadText", Text("RoadText", start.transform, "Road 1"));
        Text("TapToStart", start.transform, "Tap to start");
        var settings = B("SettingsButton", start.transform, null).gameObject;
        var sh = settings.AddComponent<SettingsHandler>();
        settings.GetComponent<Button>().onClick.AddPersistentListener(sh.OnSettingsTap);
        Set(sh, "settingsPopupTemplate", SettingsPopup());
        B("MarketButton", start.transform, market.OpenMarketPopup);
        B("LeaderboardButton", start.transform, () => GameServicesManager.Instance.ShowLeaderboard());
        B("RemoveAdsButton", start.transform, () => PurchaseManager.Instance.RemoveAds());
        var devButton = B("DevButton", start.transform, null).gameObject.AddComponent<DeveloperPanelButton>();
        devButton.GetComponent<Button>().onClick.AddPersistentListener(devButton.ButtonPressed);

        var top = UI("TopBar", safe, typeof(CanvasGroup), typeof(TopBarHandler), typeof(IPhoneXUIHandler)).GetComponent<TopBarHandler>();
        Set(gm, "topBarHandler", top);
        Set(gm, "topMenuCanvasGroup", top.GetComponent<CanvasGroup>());
        Set(top, "scoreText", Text("Score", top.transform, "0"));
        var cur = Img("CurrentRoad", top.transform);
        var next = Img("NextRoad", top.transform);
        Set(top, "currentRoadImage", cur);
        Set(top, "nextRoadImage", next);
        Set(top, "currentRoadText", Text("CurrentRoadText", cur.transform, "1"));
        Set(top, "nextRoadText", Text("NextRoadText", next.transform, "2"));
        var fill = Img("BarFill", UI("ProgressBar", top.transform, typeof(Image)).transform);
        fill.type = Image.Type.Filled;
        fill.fillAmount = 0;
        Set(top, "barFill", fill);
        Set(top, "perfectText", Off(Text("PerfectText", top.transform, "Perfect!")));
        Set(top, "pointsText", Off(Text("PointsText", top.transform, "+1")));
        Set(top, "perfectParticle", P("PerfectParticle", top.transform));
        var tutorial = UI("TutorialBar", top.transform, typeof(Image));
        Text("TutorialText", tutorial.transform, "Tap to continue");
        Set(top, "tutorialsBar", Off(tutorial));

        var go = UI("GameOver", safe, typeof(CanvasGroup), typeof(GameOverHandler)).GetComponent<GameOverHandler>();
        Set(gm, "gameOverHandler", go);
        var dim = Img("Dim", go.transform);
        dim.color = new Color(0, 0, 0, 0);
        Set(go, "background", dim);
        var splash = UI("Splash", go.transform, typeof(GameOverScreenSplash)).GetComponent<GameOverScreenSplash>();
        var images = new Image[3];
        for (int i = 0; i < 3; i++)
        {
            images[i] = Img("Splash" + (i + 1), splash.transform);
            images[i].gameObject.AddComponent<ScreenSplash>();
        }
        Set(splash, "Images", images);
        Set(splash, "PossibleSprites", new[] { sprite });
        Set(go, "gameOverScreenSplash", splash);

        var loading = LoadingPopup(null);
        var end = UI("EndPanel", safe, typeof(CanvasGroup), typeof(EndGamePanel)).GetComponent<EndGamePanel>();
        Set(go, "endGamePanel", end);
        var crown = UI("Crown", end.transform, typeof(Image));
        var tap = Text("TapToRestart", end.transform, "Tap to restart");
        Set(end, "currentScoreText", Text("Score", end.transform, "0"));
        Set(end, "highScoreText", Text("HighScore", crown.transform, "0"));
        Set(end, "percentageText", Text("Percentage", end.transform, ""));
        Set(end, "tapToRestart", tap);
        Set(end, "crownGroup", crown);
        Set(end, "uiElements", new List<Transform> { end.transform.Find("Score"), crown.transform, end.transform.Find("Percentage"), tap.transform });
        Set(end, "extraGemsVisual", ExtraGems(end.transform, loading));

        var cont = UI("ContinuePanel", safe, typeof(CanvasGroup), typeof(ContinuePanel)).GetComponent<ContinuePanel>();
        Set(go, "continuePanel", cont);
        Set(cont, "canvasGroup", cont.GetComponent<CanvasGroup>());
        var pct = Text("Percentage", cont.transform, "");
        Set(cont, "percentageText", pct);
        var ring = Img("CountdownRing", cont.transform);
        ring.type = Image.Type.Filled;
        Set(cont, "countdownRing", ring);
        var cb = B("ContinueButton", cont.transform, cont.ContinueButtonPressed, "Continue");
        Set(cont, "continueButton", cb.gameObject);
        var noThanks = Text("NoThanks", cont.transform, "No thanks");
        noThanks.gameObject.AddComponent<Button>().onClick.AddPersistentListener(cont.NoThanksButtonPressed);
        Set(cont, "noThanksButton", noThanks);
        Set(cont, "loadingPopupTemplate", loading);
        var details = new List<AnimatedTransformDetails>();
        foreach (var t in new Component[] { pct, ring, cb })
        {
            details.Add(new AnimatedTransformDetails { Transform = t.transform, Delay = details.Count * 0.1f });
        }
        Set(cont, "uiElements", details);

        var lf = UI("LevelFinish", safe, typeof(CanvasGroup), typeof(LevelFinishUI)).GetComponent<LevelFinishUI>();
        Set(gm, "levelFinishUI", lf);
        Set(lf, "levelText", Text("LevelText", lf.transform, "Road 1"));
        Set(lf, "completeText", Text("CompleteText", lf.transform, "Completed!"));
        var scorePanel = UI("ScorePanel", lf.transform, typeof(Image));
        Set(lf, "scorePanel", scorePanel);
        Set(lf, "scoreText", Text("Score", scorePanel.transform, "0"));
        Set(lf, "rubyIcon", Img("RubyIcon", lf.transform).gameObject);
        Set(lf, "rubyAmountText", Text("RubyAmount", lf.transform, "+10"));
        Set(lf, "rubyParticles", P("RubyParticles", lf.transform));
        Set(lf, "extraGemsVisual", ExtraGems(lf.transform, loading));
        Set(lf, "tapToContinue", Text("TapToContinue", lf.transform, "Tap to continue"));
        Set(lf, "bullseyeIcon", Img("BullseyeIcon", lf.transform));

        var bp = UI("BullseyePanel", safe, typeof(BullseyePanelHandler)).GetComponent<BullseyePanelHandler>();
        Set(gm, "bullseyePanel", bp);
        var n = 3;
        foreach (var name in new[] { "Bullseye", "Great", "Good" })
        {
            var g = UI(name, bp.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            g.alpha = 0;
            Set(bp, name.ToLower(), g);
            Set(bp, "x" + n + "Text", Text("X" + n + "Text", g.transform, "x" + n--));
        }

        var banner = UI("ConsentBanner", safe, typeof(ConsentBannerHandler)).GetComponent<ConsentBannerHandler>();
        Set(gm, "consentBanner", banner);
        Set(banner, "banner", Off(B("ConsentBannerButton", banner.transform, banner.OnBannerTap, "Privacy").gameObject));
        Set(devButton, "devPanel", DevPanel(safe));

        Set(gm, "ratingPopupTemplate", RatingPopup());
        var disabler = UI("InputDisablerPopup", null, typeof(Image), typeof(PopupInputDisabler));
        off.Add(disabler);
        Set(gm, "popupInputDisabler", disabler.GetComponent<PopupInputDisabler>());
        Set(market, "marketTemplate", MarketPopup());
    }

    static GameObject ExtraGems(Transform parent, PopupLoading loading)
    {
        var b = B("ExtraGems", parent, null, "Watch video: +100 gems");
        var h = b.gameObject.AddComponent<ExtraGemsHandler>();
        b.onClick.AddPersistentListener(h.OnExtraGemsButtonPressed);
        var plus = UI("PlusHundred", parent, typeof(CanvasGroup));
        Text("PlusHundredText", plus.transform, "+100");
        Set(h, "extraGemsVisual", b.gameObject);
        Set(h, "plusHundredVisual", Off(plus));
        Set(h, "rubyParticles", P("ExtraRubyParticles", b.transform));
        Set(h, "rubySparkles", P("ExtraRubySparkles", b.transform));
        Set(h, "loadingPopupTemplate", loading);
        return b.gameObject;
    }

    static DeveloperPanelHandler DevPanel(Transform parent)
    {
        var h = UI("DeveloperPanel", parent, typeof(Image), typeof(DeveloperPanelHandler)).GetComponent<DeveloperPanelHandler>();
        Off(h.gameObject);
        h.versionText = Text("Version", h.transform, "v{0}");
        var picker = UI("ColorPicker", h.transform, typeof(ColorPicker)).GetComponent<ColorPicker>();
        Off(picker.gameObject);
        B("SaveColorButton", picker.transform, h.OnColorPickerSaveTap, "Save");
        B("CancelColorButton", picker.transform, h.OnColorPickerCancelTap, "Cancel");
        Set(h, "ColorPicker", picker);
        var names = new[] { "BG", "Ball", "Road" };
        var buttons = new Button[3];
        var toggles = new Toggle[3];
        for (int i = 0; i < 3; i++)
        {
            int type = i;
            buttons[i] = B(names[i] + "ColorButton", h.transform, () => h.OnColorButtonTap(type));
            toggles[i] = Tog(names[i] + "ColorToggle", h.transform, new UnityAction<bool>[] { h.OnBGColorToggle, h.OnBallColorToggle, h.OnRoadColorToggle }[i]);
        }
        Set(h, "ColorButtons", buttons);
        Set(h, "Toggles", toggles);
        Set(h, "bgTextureToggle", Tog("BGTextureToggle", h.transform, h.OnRoadTextureOverrideChange));
        var group = UI("BGTextureURLGroup", h.transform);
        Set(h, "bgTextureURLGroup", Off(group));
        Field("BGTextureURL", group.transform, h.OnRoadTextureURLChange);
        Set(h, "levelOverrideToggle", Tog("LevelOverrideToggle", h.transform, h.OnLevelOverrideToggle));
        Set(h, "levelOverrideField", Field("LevelOverride", h.transform, h.OnLevelOverrideChange));
        B("ApplyButton", h.transform, h.OnApplySettings, "Apply");
        return h;
    }

    static PopupSettings SettingsPopup()
    {
        var p = Popup<PopupSettings>("SettingsPopup");
        foreach (var name in new[] { "HapticButton", "SoundButton" })
        {
            var b = B(name, p.transform, name == "SoundButton" ? p.OnSoundButtonTap : p.OnHapticTouchTap);
            Set(p, name == "SoundButton" ? "soundButtonAnimator" : "hapticButtonAnimator", b.gameObject.AddComponent<Animator>());
        }
        B("RestoreButton", p.transform, p.OnRestoreButtonTap, "Restore purchases");
        Set(p, "consentButton", B("ConsentButton", p.transform, p.OnConsentButtonTap, "Privacy").gameObject);
        B("CloseButton", p.transform, p.OnSettingsClosed, "Close");
        return p;
    }

    static PopupRating RatingPopup()
    {
        var p = Popup<PopupRating>("RatingPopup");
        Text("RatingText", p.transform, "Enjoying the game? Rate us!");
        B("RateButton", p.transform, p.OnRateButtonClick, "Rate");
        B("LaterButton", p.transform, p.OnLaterButtonClick, "Later");
        return p;
    }

    static PopupLoading LoadingPopup(Transform parent)
    {
        var p = Popup<PopupLoading>("LoadingPopup", parent);
        UI("Spinner", p.transform, typeof(Image), typeof(LoadingIndicator));
        return p;
    }

    static PopupMarket MarketPopup()
    {
        var p = Popup<PopupMarket>("MarketPopup");
        Set(p, "rubyAmountText", Text("Gems", p.transform, "0"));
        Set(p, "ballSelectedButton", Img("BallsTabSelected", p.transform).gameObject);
        Set(p, "ballUnselectedButton", Off(B("BallsTab", p.transform, p.OnBallButtonPress, "Balls").gameObject));
        Set(p, "roadSelectedButton", Off(Img("RoadsTabSelected", p.transform).gameObject));
        Set(p, "roadUnselectedButton", B("RoadsTab", p.transform, p.OnRoadButtonPress, "Roads").gameObject);
        foreach (var name in new[] { "Balls", "Roads" })
        {
            var root = UI(name + "Market", p.transform, typeof(ScrollRect), typeof(ScrollHapticController));
            var content = UI(name + "Content", root.transform);
            ((RectTransform)content.transform).sizeDelta = new Vector2(700, 1600);
            root.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            Set(root.GetComponent<ScrollHapticController>(), "scrollRect", root.GetComponent<ScrollRect>());
            Set(p, name.ToLower() == "balls" ? "ballsMarketRoot" : "roadMarketRoot", root);
            Set(p, name.ToLower() == "balls" ? "ballsMarketContent" : "roadMarketContent", content.transform);
        }
        B("CloseButton", p.transform, p.OnCloseButtonPress, "Close");
        return p;
    }

    static T MarketItem<T>(string name) where T : PoolableObject
    {
        var item = UI(name, null, typeof(Image), typeof(T)).GetComponent<T>();
        var ballItem = typeof(T) == typeof(BallMarketItem);
        var icon = Img("Icon", item.transform);
        Set(item, ballItem ? "ballIcon" : "roadIcon", icon);
        Set(item, "disableFilter", Img("DisableFilter", item.transform));
        Set(item, "selectedObj", Img("Selected", item.transform).gameObject);
        if (!ballItem)
        {
            Set(item, "selectedIcon", Img("SelectedIcon", item.transform).gameObject);
        }
        foreach (var s in new[] { "Unlocked:OnUnlockedClick", "Buy:OnBuyClick", "CannotAfford:OnCannotAffordClick", "Watch:OnWatchClick", "FollowBelvotec:OnFollowBelvotecClick", "FollowRuby:OnFollowRubyClick" })
        {
            var parts = s.Split(':');
            var b = B(parts[0], item.transform, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), item, parts[1]));
            Set(item, char.ToLower(parts[0][0]) + parts[0].Substring(1) + "Obj", b.gameObject);
            if (parts[0] == "Buy")
            {
                Set(item, "buyButton", b);
            }
        }
        Set(item, "videoAmountText", Text("VideoAmount", item.transform.Find("Watch"), "x3"));
        var group = UI("RubyGroup", item.transform, typeof(CanvasGroup));
        Set(item, "rubyGroup", group.GetComponent<CanvasGroup>());
        Set(item, "rubyAmountText", Text("Price", group.transform, "0"));
        if (ballItem)
        {
            Set(item, "giftSprite", sprite);
            Set(item, "imageHandler", icon.gameObject.AddComponent<MarketBallItemImageController>());
        }
        var confirm = Popup<PopupConfirmation>("ConfirmationPopup");
        Set(confirm, "icon", Img("Icon", confirm.transform));
        Set(confirm, "rubyAmountText", Text("Price", confirm.transform, "0"));
        B("ConfirmButton", confirm.transform, confirm.OnConfirmButtonClick, "Buy");
        B("CloseButton", confirm.transform, confirm.OnCloseButtonClick, "Close");
        Set(item, "confirmationTemplate", confirm);
        return item;
    }

    static T Popup<T>(string name, Transform parent = null) where T : PopupBase
    {
        var go = UI(name, parent, typeof(Image), typeof(T));
        if (parent == null)
        {
            off.Add(go);
        }
        else
        {
            go.SetActive(false);
        }
        return go.GetComponent<T>();
    }

    static T Off<T>(T o) where T : UnityEngine.Object
    {
        (o as GameObject ?? (o as Component).gameObject).SetActive(false);
        return o;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var t = UI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Image Img(string name, Transform parent)
    {
        var i = UI(name, parent, typeof(Image)).GetComponent<Image>();
        i.sprite = sprite;
        return i;
    }

    static Button B(string name, Transform parent, UnityAction click, string label = null)
    {
        var go = UI(name, parent, typeof(Image), typeof(Button), typeof(ButtonPressSoundHandler), typeof(InputDisabler));
        var b = go.GetComponent<Button>();
        b.targetGraphic = go.GetComponent<Image>();
        if (click != null)
        {
            b.onClick.AddPersistentListener(click);
        }
        if (label != null)
        {
            Text("Label", go.transform, label);
        }
        return b;
    }

    static Toggle Tog(string name, Transform parent, UnityAction<bool> change)
    {
        var t = UI(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        t.onValueChanged.AddPersistentListener(change);
        return t;
    }

    static TMP_InputField Field(string name, Transform parent, UnityAction<string> change)
    {
        var f = UI(name, parent, typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        f.onValueChanged.AddPersistentListener(change);
        return f;
    }
}
