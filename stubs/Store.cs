// Stand-in for the app store's billing: it takes no payment, so every purchase answers unpaid and nothing is owned,
// unless a test's own call sets approvePayments.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Store
{
    static readonly HashSet<string> owned = new HashSet<string>();

    /// <summary>Only tests set this.</summary>
    public static bool approvePayments;

    public static bool IsOwned(string productId) { return owned.Contains(productId); }

    public static void Buy(string productId, Action<bool> onDone)
    {
        if (approvePayments) owned.Add(productId);
        Debug.Log("Store: " + productId + (approvePayments ? " bought" : " not bought, no payment was made"));
        onDone(approvePayments);
    }

    /// <summary>Hands back each product the player owns.</summary>
    public static void Restore(Action<string> onRestored)
    {
        Debug.Log("Store: " + owned.Count + " purchases restored");
        foreach (string productId in owned) onRestored(productId);
    }
}
