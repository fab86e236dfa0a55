// The GarnoNo.Upgrade example: a scene with three upgrades in tabs, played as a game would use them.
using System.Collections.Generic;
using System.Reflection;
using GarnoNo;
using GarnoNo.Upgrade;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the upgrade example scene from code. An UpgradeManager holds three upgrades, and a canvas
/// holds an UpgradeHandler with a tab template and a detail view. Private fields are set by
/// reflection, as a scene file would set them.
/// </summary>
public static class UpgradeExample
{
    public static void Register()
    {
        SceneManager.Register("UpgradeExample", Build);
    }

    static void Build()
    {
        var manager = new GameObject("UpgradeManager").AddComponent<UpgradeManager>();
        manager.UpgradeInfo = new ReorderableUpgradeList();
        // Each price is one level's cost: Speed has three levels priced, Magnet one, Gold two.
        Add(manager, 10, "Speed", "Speed +{0}%", Color.red, 100, 250, 2500);
        Add(manager, 20, "Magnet", "Magnet range +{0}%", Color.green, 200);
        Add(manager, 30, "Gold", "Gems +{0}%", Color.white, 1500, 3000);

        var canvas = UI("Canvas", null);
        // The canvas stays inactive until every field is set. Awake on its components, such as
        // UpgradeShop.Awake, which uses Handler and GemsText, runs only when it is activated at
        // the end.
        canvas.SetActive(false);
        var handler = UI("Upgrades", canvas.transform).AddComponent<UpgradeHandler>();
        var shop = handler.gameObject.AddComponent<UpgradeShop>();
        shop.Handler = handler;
        shop.GemsText = Text("Gems", canvas.transform, "");
        Set(handler, "tabParent", UI("Tabs", handler.transform).transform);

        var templates = UI("Templates", null);
        // Templates stays inactive, so the tab under it is a template the handler copies rather
        // than a live tab.
        templates.SetActive(false);
        var tab = UI("Tab", templates.transform, typeof(Image), typeof(CanvasGroup), typeof(Button)).AddComponent<TabItem>();
        tab.GetComponent<Button>().onClick.AddPersistentListener(tab.OnTabTap);
        Set(tab, "tabImage", UI("Icon", tab.transform, typeof(Image)).GetComponent<Image>());
        Set(tab, "canvasGroup", tab.GetComponent<CanvasGroup>());
        Set(tab, "rectTransform", tab.transform);
        var note = UI("Notification", tab.transform, typeof(Image));
        note.SetActive(false);
        Set(tab, "notificationIcon", note);
        Set(handler, "tabObject", tab.gameObject);

        var detail = UI("Detail", handler.transform).AddComponent<TabDetail>();
        Set(handler, "tabDetail", detail);
        Set(detail, "tabLine", UI("TabLine", detail.transform, typeof(Image)).GetComponent<Image>());
        // Each entry is "field:objectName". For example, "feeText:Price" sets detail.feeText to a
        // new text object named Price.
        foreach (var f in new[] { "typeText:Name", "typeDescText:Description", "feeText:Price", "levelText:Level" })
        {
            Set(detail, f.Split(':')[0], Text(f.Split(':')[1], detail.transform, ""));
        }
        Set(detail, "upgradeButton", Button("UpgradeButton", detail.transform, detail.OnUpgradeButtonTap));
        Set(detail, "upgradeWithAdButton", Button("FreeUpgradeButton", detail.transform, detail.OnUpgradeWithAdButtonTap));
        canvas.SetActive(true);
    }

    static void Add(UpgradeManager manager, int id, string name, string description, Color color, params double[] prices)
    {
        // Key and Name both take the given name.
        var info = new UpgradeInfo { Id = id, Key = name, Name = name, Description = description, ThemeColor = color };
        info.Prices = new List<double>(prices);
        manager.UpgradeInfo.List.Add(new UpgradeUserDetail { Setup = info });
    }

    static GameObject UI(string name, Transform parent, params System.Type[] components)
    {
        // Every object gets a RectTransform. Setting the parent with worldPositionStays false
        // keeps local values, and a null parent makes it a root.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        foreach (var c in components)
        {
            go.AddComponent(c);
        }
        return go;
    }

    static TextMeshProUGUI Text(string name, Transform parent, string text)
    {
        var t = UI(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    static Button Button(string name, Transform parent, UnityAction click)
    {
        var b = UI(name, parent, typeof(Image)).AddComponent<Button>();
        b.onClick.AddPersistentListener(click);
        return b;
    }

    static void Set(object o, string field, object value)
    {
        // Finds only instance fields that are not public, declared on the object's runtime type;
        // private fields of base classes are not found. An unknown name gives null, so SetValue
        // throws a NullReferenceException.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
    }
}

// The game's side: its gems, a rewarded ad for the free upgrade, and the upgrade itself.
public class UpgradeShop : MonoBehaviour
{
    public UpgradeHandler Handler;
    public TextMeshProUGUI GemsText;
    /// <summary>
    /// Starting gems.
    /// </summary>
    double gems = 150;

    void Awake()
    {
        Handler.OnUpgrade += OnUpgrade;
        Handler.OnWatchRewarded += () => Debug.Log("rewarded ad watched");
        // Adding 0 fills the gems text and gives the handler the starting amount.
        AddGems(0);
        Handler.ChangeUpgradeButton(true, 2);
    }

    /// <summary>
    /// Negative amounts spend gems. The text and Handler.OwnedAmount are updated together so they
    /// always match.
    /// </summary>
    public void AddGems(int amount)
    {
        gems += amount;
        GemsText.text = gems + " gems";
        Handler.OwnedAmount = gems;
    }

    void OnUpgrade(int id, bool free)
    {
        Debug.Log("OnUpgrade id " + id + (free ? " free" : " paid"));
        var item = UpgradeManager.Instance.GetUpgradeWithId(id);
        // The price is read before the level goes up, so it is the cost of the level being bought.
        // A free upgrade costs 0.
        var price = free ? 0 : item.GetCurrentPrice();
        item.CurrentLevel++;
        if (free)
        {
            Handler.ChangeUpgradeButton(false);
        }
        // The price is cut to an int before it is taken, so 250.9 costs 250.
        AddGems(-(int)price);
        Handler.CurrencyUpdated();
    }
}
