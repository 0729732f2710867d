// Stand-in for the Google Play in-app billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase): there is no store, so a purchase answers unpaid in a later frame; only a test's TestGrantNextPurchase makes one succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
}

public static class GoogleIAB
{
    static bool grantNext;
    static readonly HashSet<string> owned = new HashSet<string>();

    static GoogleIAB() { EngineLoop.Resetting += () => { grantNext = false; owned.Clear(); }; }

    public static void init(string publicKey) { }

    public static void queryInventory(string[] skus) { }

    /// <summary>
    /// Unlike the real plugin, which hands the purchase to Google Play, this only reads grantNext:
    /// without a test grant the purchase fails in a later frame, and a granted SKU becomes owned,
    /// so one consumeProduct of it then succeeds.
    /// </summary>
    public static void purchaseProduct(string sku)
    {
        bool paid = grantNext;
        grantNext = false;
        if (paid) owned.Add(sku);
        PluginFrame.Later(() => GoogleIABManager.AnswerPurchase(sku, paid));
    }

    public static void consumeProduct(string sku)
    {
        bool had = owned.Remove(sku);
        PluginFrame.Later(() => GoogleIABManager.AnswerConsume(sku, had));
    }

    // Test only: the next purchaseProduct is paid (purchaseSucceededEvent, then consumeProduct succeeds).
    public static void TestGrantNextPurchase() { grantNext = true; }
}

public static class GoogleIABManager
{
    public static event Action<GooglePurchase> purchaseSucceededEvent;
    public static event Action<string, int> purchaseFailedEvent;
    public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static event Action<string> consumePurchaseFailedEvent;

    static GoogleIABManager()
    {
        EngineLoop.Resetting += () =>
        {
            purchaseSucceededEvent = null; purchaseFailedEvent = null;
            consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
        };
    }

    internal static void AnswerPurchase(string sku, bool paid)
    {
        if (paid) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(new GooglePurchase { productId = sku }); }
        else if (purchaseFailedEvent != null) purchaseFailedEvent("Purchase of " + sku + " not paid: no store in this build", 1);
    }

    internal static void AnswerConsume(string sku, bool owned)
    {
        if (owned) { if (consumePurchaseSucceededEvent != null) consumePurchaseSucceededEvent(new GooglePurchase { productId = sku }); }
        else if (consumePurchaseFailedEvent != null) consumePurchaseFailedEvent("Item not owned: " + sku);
    }
}
