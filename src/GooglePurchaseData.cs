/*
 * Unwraps the receipt in three json layers: the receipt, then its Payload text, then that
 * payload's json text. Each layer is decoded with MiniJson, and the next layer is read from it as
 * text. The constructor stops at the first layer that is empty or is not a json object. GetText
 * turns each value into invariant text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.Purchasing;

// The Google Play part of a Unity IAP receipt: the receipt's Payload holds Google's purchase json.
// A missing or unreadable receipt leaves every json field null.
public class GooglePurchaseData
{
    public GooglePurchaseJson json = new GooglePurchaseJson();

    // The fields of Google's purchase json, each as text (true/false for booleans).
    public class GooglePurchaseJson
    {
        public string autoRenewing;
        public string orderId;
        public string packageName;
        public string productId;
        public string purchaseTime;
        public string purchaseState;
        public string purchaseToken;
    }

    public GooglePurchaseData(string receipt)
    {
        var receiptDic = Decode(receipt);
        if (receiptDic == null)
        {
            return;
        }

        // Payload is a json string inside the receipt, so it is read as text and decoded again.
        var payloadDic = Decode(GetText(receiptDic, "Payload"));
        if (payloadDic == null)
        {
            return;
        }

        var jsonDic = Decode(GetText(payloadDic, "json"));
        if (jsonDic == null)
        {
            return;
        }

        json.autoRenewing = GetText(jsonDic, "autoRenewing");
        json.orderId = GetText(jsonDic, "orderId");
        json.packageName = GetText(jsonDic, "packageName");
        json.productId = GetText(jsonDic, "productId");
        json.purchaseTime = GetText(jsonDic, "purchaseTime");
        json.purchaseState = GetText(jsonDic, "purchaseState");
        json.purchaseToken = GetText(jsonDic, "purchaseToken");
    }

    private static Dictionary<string, object> Decode(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }

        try
        {
            return MiniJson.JsonDecode(text) as Dictionary<string, object>;
        }
        catch (Exception)
        {
            // A decode failure counts as a missing layer, not an error.
            return null;
        }
    }

    private static string GetText(Dictionary<string, object> dic, string key)
    {
        object value;
        if (!dic.TryGetValue(key, out value) || value == null)
        {
            return null;
        }

        // MiniJson gives json booleans as bool, and Convert.ToString would write them as True or
        // False.
        if (value is bool)
        {
            return (bool) value ? "true" : "false";
        }

        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
