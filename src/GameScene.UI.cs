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
    /// <summary>
    /// Builds the whole game UI from code and wires it into private fields of gameManager, market
    /// and the handlers. Panels live under a safe-area object in one Canvas. Popup templates and
    /// the input disabler are separate root objects.
    /// </summary>
    static void BuildUserInterface(GameManager gameManager, BallController ball, MarketManager market, Material ringMaterial)
    {
        var canvas = UI("Canvas", null);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(750, 750f * Screen.height / Screen.width);
        Set(gameManager, "bgImage", Off(MakeImage("Background", canvas.transform)));
        var safeArea = UI("SafeArea", canvas.transform, typeof(ScreenSizeHandler)).transform;
        Set(safeArea.GetComponent<ScreenSizeHandler>(), "mainCanvas", canvas.transform);

        var startMenu = UI("StartMenu", safeArea, typeof(CanvasGroup), typeof(StartMenuHandler)).GetComponent<StartMenuHandler>();
        Set(gameManager, "startMenuHandler", startMenu);
        Set(gameManager, "startMenuCanvasGroup", startMenu.GetComponent<CanvasGroup>());
        Set(startMenu, "highScoreText", Text("HighScore", startMenu.transform, "0"));
        Set(startMenu, "roadText", Text("RoadText", startMenu.transform, "Road 1"));
        Text("TapToStart", startMenu.transform, "Tap to start");
        // The button is made without a click handler because its SettingsHandler is added
        // afterwards. The handler's method is attached once it exists.
        var settingsButton = MakeButton("SettingsButton", startMenu.transform, null).gameObject;
        var settingsHandler = settingsButton.AddComponent<SettingsHandler>();
        settingsButton.GetComponent<Button>().onClick.AddPersistentListener(settingsHandler.OnSettingsTap);
        Set(settingsHandler, "settingsPopupTemplate", SettingsPopup());
        MakeButton("MarketButton", startMenu.transform, market.OpenMarketPopup);
        MakeButton("LeaderboardButton", startMenu.transform, () => GameServicesManager.Instance.ShowLeaderboard());
        MakeButton("RemoveAdsButton", startMenu.transform, () => PurchaseManager.Instance.RemoveAds());
        // The same late wiring as the settings button, because DeveloperPanelButton is added to
        // the button object after it is made.
        var devButton = MakeButton("DevButton", startMenu.transform, null).gameObject.AddComponent<DeveloperPanelButton>();
        devButton.GetComponent<Button>().onClick.AddPersistentListener(devButton.ButtonPressed);

        var topBar = UI("TopBar", safeArea, typeof(CanvasGroup), typeof(TopBarHandler), typeof(IPhoneXUIHandler)).GetComponent<TopBarHandler>();
        Set(gameManager, "topBarHandler", topBar);
        Set(gameManager, "topMenuCanvasGroup", topBar.GetComponent<CanvasGroup>());
        Set(topBar, "scoreText", Text("Score", topBar.transform, "0"));
        var currentRoad = MakeImage("CurrentRoad", topBar.transform);
        var nextRoad = MakeImage("NextRoad", topBar.transform);
        Set(topBar, "currentRoadImage", currentRoad);
        Set(topBar, "nextRoadImage", nextRoad);
        Set(topBar, "currentRoadText", Text("CurrentRoadText", currentRoad.transform, "1"));
        Set(topBar, "nextRoadText", Text("NextRoadText", nextRoad.transform, "2"));
        // The fill sits inside a ProgressBar image. It is Filled and starts at 0, so show prints
        // its progress.
        var fill = MakeImage("BarFill", UI("ProgressBar", topBar.transform, typeof(Image)).transform);
        fill.type = Image.Type.Filled;
        fill.fillAmount = 0;
        Set(topBar, "barFill", fill);
        Set(topBar, "perfectText", Off(Text("PerfectText", topBar.transform, "Perfect!")));
        Set(topBar, "pointsText", Off(Text("PointsText", topBar.transform, "+1")));
        Set(topBar, "perfectParticle", MakeParticles("PerfectParticle", topBar.transform));
        var tutorial = UI("TutorialBar", topBar.transform, typeof(Image));
        Text("TutorialText", tutorial.transform, "Tap to continue");
        Set(topBar, "tutorialsBar", Off(tutorial));

        var gameOver = UI("GameOver", safeArea, typeof(CanvasGroup), typeof(GameOverHandler)).GetComponent<GameOverHandler>();
        Set(gameManager, "gameOverHandler", gameOver);
        var dim = MakeImage("Dim", gameOver.transform);
        dim.color = new Color(0, 0, 0, 0);
        Set(gameOver, "background", dim);
        var splash = UI("Splash", gameOver.transform, typeof(GameOverScreenSplash)).GetComponent<GameOverScreenSplash>();
        var images = new Image[3];
        // Three splash images, each with its own ScreenSplash. All draw from the same one-sprite
        // list.
        for (int i = 0; i < 3; i++)
        {
            images[i] = MakeImage("Splash" + (i + 1), splash.transform);
            images[i].gameObject.AddComponent<ScreenSplash>();
        }
        Set(splash, "Images", images);
        Set(splash, "PossibleSprites", new[] { sprite });
        Set(gameOver, "gameOverScreenSplash", splash);

        // One loading popup serves as the template for the continue panel and for both extra-gems
        // buttons.
        var loading = LoadingPopup(null);
        var endGamePanel = UI("EndPanel", safeArea, typeof(CanvasGroup), typeof(EndGamePanel)).GetComponent<EndGamePanel>();
        Set(gameOver, "endGamePanel", endGamePanel);
        var crown = UI("Crown", endGamePanel.transform, typeof(Image));
        var tapToRestart = Text("TapToRestart", endGamePanel.transform, "Tap to restart");
        Set(endGamePanel, "currentScoreText", Text("Score", endGamePanel.transform, "0"));
        Set(endGamePanel, "highScoreText", Text("HighScore", crown.transform, "0"));
        Set(endGamePanel, "percentageText", Text("Percentage", endGamePanel.transform, ""));
        Set(endGamePanel, "tapToRestart", tapToRestart);
        Set(endGamePanel, "crownGroup", crown);
        // Find looks only at direct children, so "Score" and "Percentage" find the texts made
        // above. The high score text is reached through the crown, which is its parent.
        Set(endGamePanel, "uiElements", new List<Transform> { endGamePanel.transform.Find("Score"), crown.transform, endGamePanel.transform.Find("Percentage"), tapToRestart.transform });
        Set(endGamePanel, "extraGemsVisual", ExtraGems(endGamePanel.transform, loading));

        var continuePanel = UI("ContinuePanel", safeArea, typeof(CanvasGroup), typeof(ContinuePanel)).GetComponent<ContinuePanel>();
        Set(gameOver, "continuePanel", continuePanel);
        Set(continuePanel, "canvasGroup", continuePanel.GetComponent<CanvasGroup>());
        var percentage = Text("Percentage", continuePanel.transform, "");
        Set(continuePanel, "percentageText", percentage);
        var ring = MakeImage("CountdownRing", continuePanel.transform);
        ring.type = Image.Type.Filled;
        Set(continuePanel, "countdownRing", ring);
        var continueButton = MakeButton("ContinueButton", continuePanel.transform, continuePanel.ContinueButtonPressed, "Continue");
        Set(continuePanel, "continueButton", continueButton.gameObject);
        var noThanks = Text("NoThanks", continuePanel.transform, "No thanks");
        // NoThanks is a plain text made clickable by adding a Button to it.
        noThanks.gameObject.AddComponent<Button>().onClick.AddPersistentListener(continuePanel.NoThanksButtonPressed);
        Set(continuePanel, "noThanksButton", noThanks);
        Set(continuePanel, "loadingPopupTemplate", loading);
        var details = new List<AnimatedTransformDetails>();
        foreach (var element in new Component[] { percentage, ring, continueButton })
        {
            // Count grows by one per element, so the delays are 0, 0.1 and 0.2 seconds for the
            // percentage, the ring and the button.
            details.Add(new AnimatedTransformDetails { Transform = element.transform, Delay = details.Count * 0.1f });
        }
        Set(continuePanel, "uiElements", details);

        var levelFinish = UI("LevelFinish", safeArea, typeof(CanvasGroup), typeof(LevelFinishUI)).GetComponent<LevelFinishUI>();
        Set(gameManager, "levelFinishUI", levelFinish);
        Set(levelFinish, "levelText", Text("LevelText", levelFinish.transform, "Road 1"));
        Set(levelFinish, "completeText", Text("CompleteText", levelFinish.transform, "Completed!"));
        var scorePanel = UI("ScorePanel", levelFinish.transform, typeof(Image));
        Set(levelFinish, "scorePanel", scorePanel);
        Set(levelFinish, "scoreText", Text("Score", scorePanel.transform, "0"));
        Set(levelFinish, "rubyIcon", MakeImage("RubyIcon", levelFinish.transform).gameObject);
        Set(levelFinish, "rubyAmountText", Text("RubyAmount", levelFinish.transform, "+10"));
        Set(levelFinish, "rubyParticles", MakeParticles("RubyParticles", levelFinish.transform));
        Set(levelFinish, "extraGemsVisual", ExtraGems(levelFinish.transform, loading));
        Set(levelFinish, "tapToContinue", Text("TapToContinue", levelFinish.transform, "Tap to continue"));
        Set(levelFinish, "bullseyeIcon", MakeImage("BullseyeIcon", levelFinish.transform));

        var bullseyePanel = UI("BullseyePanel", safeArea, typeof(BullseyePanelHandler)).GetComponent<BullseyePanelHandler>();
        Set(gameManager, "bullseyePanel", bullseyePanel);
        var multiplier = 3;
        // Each name, lower-cased, is a field name: bullseye, great, good. All three groups start
        // at alpha 0, so show skips them until they fade in.
        foreach (var name in new[] { "Bullseye", "Great", "Good" })
        {
            var group = UI(name, bullseyePanel.transform, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            group.alpha = 0;
            Set(bullseyePanel, name.ToLower(), group);
            // The multiplier goes down after each use: Bullseye gets x3Text "x3", Great gets
            // x2Text "x2" and Good gets x1Text "x1".
            Set(bullseyePanel, "x" + multiplier + "Text", Text("X" + multiplier + "Text", group.transform, "x" + multiplier--));
        }

        var banner = UI("ConsentBanner", safeArea, typeof(ConsentBannerHandler)).GetComponent<ConsentBannerHandler>();
        Set(gameManager, "consentBanner", banner);
        // The banner button starts hidden. ConsentBannerHandler then sets its visibility every
        // frame.
        Set(banner, "banner", Off(MakeButton("ConsentBannerButton", banner.transform, banner.OnBannerTap, "Privacy").gameObject));
        Set(devButton, "devPanel", DevPanel(safeArea));

        Set(gameManager, "ratingPopupTemplate", RatingPopup());
        // The input disabler is a root object added to off, as root popups are.
        var disabler = UI("InputDisablerPopup", null, typeof(Image), typeof(PopupInputDisabler));
        off.Add(disabler);
        Set(gameManager, "popupInputDisabler", disabler.GetComponent<PopupInputDisabler>());
        Set(market, "marketTemplate", MarketPopup());
    }

    /// <summary>
    /// The +100 visual sits beside the button under the same parent and starts hidden. The
    /// particles sit under the button. The returned button object is what the calling panel stores
    /// as its extra-gems visual.
    /// </summary>
    static GameObject ExtraGems(Transform parent, PopupLoading loading)
    {
        var button = MakeButton("ExtraGems", parent, null, "Watch video: +100 gems");
        var handler = button.gameObject.AddComponent<ExtraGemsHandler>();
        button.onClick.AddPersistentListener(handler.OnExtraGemsButtonPressed);
        var plusHundred = UI("PlusHundred", parent, typeof(CanvasGroup));
        Text("PlusHundredText", plusHundred.transform, "+100");
        Set(handler, "extraGemsVisual", button.gameObject);
        Set(handler, "plusHundredVisual", Off(plusHundred));
        Set(handler, "rubyParticles", MakeParticles("ExtraRubyParticles", button.transform));
        Set(handler, "rubySparkles", MakeParticles("ExtraRubySparkles", button.transform));
        Set(handler, "loadingPopupTemplate", loading);
        return button.gameObject;
    }

    static DeveloperPanelHandler DevPanel(Transform parent)
    {
        // The panel and its colour picker both start hidden.
        var devPanel = UI("DeveloperPanel", parent, typeof(Image), typeof(DeveloperPanelHandler)).GetComponent<DeveloperPanelHandler>();
        Off(devPanel.gameObject);
        devPanel.versionText = Text("Version", devPanel.transform, "v{0}");
        var picker = UI("ColorPicker", devPanel.transform, typeof(ColorPicker)).GetComponent<ColorPicker>();
        Off(picker.gameObject);
        MakeButton("SaveColorButton", picker.transform, devPanel.OnColorPickerSaveTap, "Save");
        MakeButton("CancelColorButton", picker.transform, devPanel.OnColorPickerCancelTap, "Cancel");
        Set(devPanel, "ColorPicker", picker);
        var names = new[] { "BG", "Ball", "Road" };
        var buttons = new Button[3];
        var toggles = new Toggle[3];
        for (int i = 0; i < 3; i++)
        {
            // Copies i so each lambda keeps its own index; the loop variable itself would be 3 by
            // the time any button is tapped. Indexes 0–2 follow ColorChangeType: BG, Ball, Road.
            int type = i;
            buttons[i] = MakeButton(names[i] + "ColorButton", devPanel.transform, () => devPanel.OnColorButtonTap(type));
            // The toggle handler is picked by index from an array in the same BG, Ball, Road
            // order.
            toggles[i] = MakeToggle(names[i] + "ColorToggle", devPanel.transform, new UnityAction<bool>[] { devPanel.OnBGColorToggle, devPanel.OnBallColorToggle, devPanel.OnRoadColorToggle }[i]);
        }
        Set(devPanel, "ColorButtons", buttons);
        Set(devPanel, "Toggles", toggles);
        Set(devPanel, "bgTextureToggle", MakeToggle("BGTextureToggle", devPanel.transform, devPanel.OnRoadTextureOverrideChange));
        var group = UI("BGTextureURLGroup", devPanel.transform);
        // The URL field's group starts hidden.
        Set(devPanel, "bgTextureURLGroup", Off(group));
        Field("BGTextureURL", group.transform, devPanel.OnRoadTextureURLChange);
        Set(devPanel, "levelOverrideToggle", MakeToggle("LevelOverrideToggle", devPanel.transform, devPanel.OnLevelOverrideToggle));
        Set(devPanel, "levelOverrideField", Field("LevelOverride", devPanel.transform, devPanel.OnLevelOverrideChange));
        MakeButton("ApplyButton", devPanel.transform, devPanel.OnApplySettings, "Apply");
        return devPanel;
    }

    static PopupSettings SettingsPopup()
    {
        var popup = Popup<PopupSettings>("SettingsPopup");
        foreach (var name in new[] { "HapticButton", "SoundButton" })
        {
            // SoundButton calls OnSoundButtonTap and HapticButton calls OnHapticTouchTap. Each
            // button gets an Animator stored in the matching field.
            var button = MakeButton(name, popup.transform, name == "SoundButton" ? popup.OnSoundButtonTap : popup.OnHapticTouchTap);
            Set(popup, name == "SoundButton" ? "soundButtonAnimator" : "hapticButtonAnimator", button.gameObject.AddComponent<Animator>());
        }
        MakeButton("RestoreButton", popup.transform, popup.OnRestoreButtonTap, "Restore purchases");
        Set(popup, "consentButton", MakeButton("ConsentButton", popup.transform, popup.OnConsentButtonTap, "Privacy").gameObject);
        MakeButton("CloseButton", popup.transform, popup.OnSettingsClosed, "Close");
        return popup;
    }

    static PopupRating RatingPopup()
    {
        var popup = Popup<PopupRating>("RatingPopup");
        Text("RatingText", popup.transform, "Enjoying the game? Rate us!");
        MakeButton("RateButton", popup.transform, popup.OnRateButtonClick, "Rate");
        MakeButton("LaterButton", popup.transform, popup.OnLaterButtonClick, "Later");
        return popup;
    }

    static PopupLoading LoadingPopup(Transform parent)
    {
        // With a null parent the popup becomes a root template, as Popup does for all parentless
        // popups.
        var popup = Popup<PopupLoading>("LoadingPopup", parent);
        UI("Spinner", popup.transform, typeof(Image), typeof(LoadingIndicator));
        return popup;
    }

    static PopupMarket MarketPopup()
    {
        var popup = Popup<PopupMarket>("MarketPopup");
        Set(popup, "rubyAmountText", Text("Gems", popup.transform, "0"));
        // The market opens on the balls tab: the balls tab's selected image is shown and its
        // button hidden, while the roads tab starts the other way round.
        Set(popup, "ballSelectedButton", MakeImage("BallsTabSelected", popup.transform).gameObject);
        Set(popup, "ballUnselectedButton", Off(MakeButton("BallsTab", popup.transform, popup.OnBallButtonPress, "Balls").gameObject));
        Set(popup, "roadSelectedButton", Off(MakeImage("RoadsTabSelected", popup.transform).gameObject));
        Set(popup, "roadUnselectedButton", MakeButton("RoadsTab", popup.transform, popup.OnRoadButtonPress, "Roads").gameObject);
        foreach (var name in new[] { "Balls", "Roads" })
        {
            var root = UI(name + "Market", popup.transform, typeof(ScrollRect), typeof(ScrollHapticController));
            var content = UI(name + "Content", root.transform);
            ((RectTransform)content.transform).sizeDelta = new Vector2(700, 1600);
            root.GetComponent<ScrollRect>().content = (RectTransform)content.transform;
            Set(root.GetComponent<ScrollHapticController>(), "scrollRect", root.GetComponent<ScrollRect>());
            // "balls" selects the balls fields, and anything else selects the road fields.
            Set(popup, name.ToLower() == "balls" ? "ballsMarketRoot" : "roadMarketRoot", root);
            Set(popup, name.ToLower() == "balls" ? "ballsMarketContent" : "roadMarketContent", content.transform);
        }
        MakeButton("CloseButton", popup.transform, popup.OnCloseButtonPress, "Close");
        return popup;
    }

    static T MarketItem<T>(string name) where T : PoolableObject
    {
        // A root template for one shop item. Ball items get ballIcon, a gift sprite and an image
        // controller. Road items get roadIcon and a selected icon.
        var item = UI(name, null, typeof(Image), typeof(T)).GetComponent<T>();
        var isBallItem = typeof(T) == typeof(BallMarketItem);
        var icon = MakeImage("Icon", item.transform);
        Set(item, isBallItem ? "ballIcon" : "roadIcon", icon);
        Set(item, "disableFilter", MakeImage("DisableFilter", item.transform));
        Set(item, "selectedObj", MakeImage("Selected", item.transform).gameObject);
        if (!isBallItem)
        {
            Set(item, "selectedIcon", MakeImage("SelectedIcon", item.transform).gameObject);
        }
        // Each entry is "ObjectName:MethodName". The button is bound by name to that method on the
        // item, and stored in a field named after the object with a lower-case first letter plus
        // "Obj": "CannotAfford" goes to cannotAffordObj. A method name that is not found makes
        // CreateDelegate throw.
        foreach (var entry in new[] { "Unlocked:OnUnlockedClick", "Buy:OnBuyClick", "CannotAfford:OnCannotAffordClick", "Watch:OnWatchClick", "FollowBelvotec:OnFollowBelvotecClick", "FollowRuby:OnFollowRubyClick" })
        {
            var parts = entry.Split(':');
            var button = MakeButton(parts[0], item.transform, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), item, parts[1]));
            Set(item, char.ToLower(parts[0][0]) + parts[0].Substring(1) + "Obj", button.gameObject);
            if (parts[0] == "Buy")
            {
                Set(item, "buyButton", button);
            }
        }
        // Finds the Watch button made in the loop and puts the video count text on it.
        Set(item, "videoAmountText", Text("VideoAmount", item.transform.Find("Watch"), "x3"));
        var group = UI("RubyGroup", item.transform, typeof(CanvasGroup));
        Set(item, "rubyGroup", group.GetComponent<CanvasGroup>());
        Set(item, "rubyAmountText", Text("Price", group.transform, "0"));
        if (isBallItem)
        {
            Set(item, "giftSprite", sprite);
            Set(item, "imageHandler", icon.gameObject.AddComponent<MarketBallItemImageController>());
        }
        // Each item gets its own confirmation popup template.
        var confirmation = Popup<PopupConfirmation>("ConfirmationPopup");
        Set(confirmation, "icon", MakeImage("Icon", confirmation.transform));
        Set(confirmation, "rubyAmountText", Text("Price", confirmation.transform, "0"));
        MakeButton("ConfirmButton", confirmation.transform, confirmation.OnConfirmButtonClick, "Buy");
        MakeButton("CloseButton", confirmation.transform, confirmation.OnCloseButtonClick, "Close");
        Set(item, "confirmationTemplate", confirmation);
        return item;
    }

    static T Popup<T>(string name, Transform parent = null) where T : PopupBase
    {
        var popupObject = UI(name, parent, typeof(Image), typeof(T));
        // Root popups are added to off. Popups under a parent are deactivated at once.
        if (parent == null)
        {
            off.Add(popupObject);
        }
        else
        {
            popupObject.SetActive(false);
        }
        return popupObject.GetComponent<T>();
    }

    static T Off<T>(T target) where T : UnityEngine.Object
    {
        (target as GameObject ?? (target as Component).gameObject).SetActive(false);
        return target;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var textMesh = UI(name, parent, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
        textMesh.text = text;
        return textMesh;
    }

    static Image MakeImage(string name, Transform parent)
    {
        var image = UI(name, parent, typeof(Image)).GetComponent<Image>();
        // Every image gets the same sprite.
        image.sprite = sprite;
        return image;
    }

    static Button MakeButton(string name, Transform parent, UnityAction click, string label = null)
    {
        // Every button has its Image as target graphic, a press sound handler and an
        // InputDisabler. A null click leaves onClick empty for the caller to wire. A label adds a
        // child text named Label.
        var buttonObject = UI(name, parent, typeof(Image), typeof(Button), typeof(ButtonPressSoundHandler), typeof(InputDisabler));
        var button = buttonObject.GetComponent<Button>();
        button.targetGraphic = buttonObject.GetComponent<Image>();
        if (click != null)
        {
            button.onClick.AddPersistentListener(click);
        }
        if (label != null)
        {
            Text("Label", buttonObject.transform, label);
        }
        return button;
    }

    static Toggle MakeToggle(string name, Transform parent, UnityAction<bool> change)
    {
        var toggle = UI(name, parent, typeof(Image), typeof(Toggle)).GetComponent<Toggle>();
        // The handler receives the new on/off state on each change.
        toggle.onValueChanged.AddPersistentListener(change);
        return toggle;
    }

    static TMP_InputField Field(string name, Transform parent, UnityAction<string> change)
    {
        var field = UI(name, parent, typeof(Image), typeof(TMP_InputField)).GetComponent<TMP_InputField>();
        // The handler receives the full text after each edit.
        field.onValueChanged.AddPersistentListener(change);
        return field;
    }
}
