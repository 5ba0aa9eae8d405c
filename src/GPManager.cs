/*
 * In-app billing entry point. InitializePurchasing records the store product ids; no store is
 * reachable from this client build, so billing stays uninitialised and every purchase is unpaid.
 */
using System.Collections.Generic;
using UnityEngine;

public class GPManager : MonoBehaviour
{
    public static GPManager Instance;

    private readonly List<string> productIds = new List<string>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void InitializePurchasing(List<string> iapItems)
    {
        productIds.Clear();
        productIds.AddRange(iapItems);
        Debug.Log("Billing unavailable: " + productIds.Count + " products stay unpaid");
    }

    // buys a store product; billing is unavailable, so the purchase answers unpaid
    public void BuyProductID(string productId)
    {
        Debug.Log("Purchase of " + productId + " unpaid: billing unavailable");
    }
}
