// Stand-in for in-app billing: every purchase comes back unpaid and a restore finds nothing.
using UnityEngine;

public class InAppPurchaser : MonoBehaviour
{
    /// <summary>
    /// Single instance kept across scene loads.
    /// </summary>
    public static InAppPurchaser Instance { get; private set; }

    [Header("Product names")]
    public string removeAds = "remove_ads";

    // Only a test sets this, to have the next purchases come back paid.
    internal bool SimulatePaid;

    void Awake()
    {
        if (Instance)
            DestroyImmediate(gameObject);
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// Returns whether the product was paid for. Nothing is granted either way.
    /// </summary>
    public bool Purchase(string productName)
    {
        if (SimulatePaid)
        {
            Debug.Log("Billing: purchase of " + productName + " paid");
            return true;
        }
        Debug.Log("Billing: purchase of " + productName + " failed: not paid");
        return false;
    }

    public void RestorePurchase()
    {
        Debug.Log("Billing: restore found no purchases");
    }
}
