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
    /// Never paid: nothing is granted.
    /// </summary>
    public void Purchase(string productName)
    {
        Debug.Log("Billing: purchase of " + productName + " failed: not paid");
    }

    public void RestorePurchase()
    {
        Debug.Log("Billing: restore found no purchases");
    }
}
