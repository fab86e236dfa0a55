// Stand-in for the Tenjin SDK (no attribution server here): BaseTenjin (global, as in the SDK) and Tenjin.Tenjin.getInstance(apiKey); prints what it is told.
using System.Collections.Generic;
using UnityEngine;

public class BaseTenjin
{
    internal BaseTenjin()
    {
    }

    public void Connect()
    {
        Debug.Log("tenjin: connect");
    }

    public void OptIn()
    {
        Debug.Log("tenjin: opt-in");
    }

    public void OptOut()
    {
        Debug.Log("tenjin: opt-out");
    }

    /// <summary>
    /// This stub only logs the call: the transaction id and signature go unused and nothing is
    /// reported, while the Tenjin SDK sends the purchase to its server.
    /// </summary>
    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice,
        string transactionId, string receipt, string signature = null)
    {
        Debug.Log("tenjin: transaction " + productId + " " + currencyCode + " " + quantity + " " + unitPrice +
                  (string.IsNullOrEmpty(receipt) ? " (no receipt)" : " (with receipt)"));
    }
}

namespace Tenjin
{
    public static class Tenjin
    {
        private static readonly Dictionary<string, BaseTenjin> instances = new Dictionary<string, BaseTenjin>();

        static Tenjin()
        {
            Engine.OnReset += () => instances.Clear();
        }

        public static BaseTenjin getInstance(string apiKey)
        {
            BaseTenjin instance;
            if (!instances.TryGetValue(apiKey ?? "", out instance))
            {
                instance = new BaseTenjin();
                instances[apiKey ?? ""] = instance;
            }
            return instance;
        }
    }
}
