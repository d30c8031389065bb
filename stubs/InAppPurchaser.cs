// Stand-in for in-app billing: every purchase comes back unpaid and a restore finds nothing.
using UnityEngine;

public class InAppPurchaser : MonoBehaviour
{
    /// <summary>
    /// The one in the loaded scene.
    /// </summary>
    public static InAppPurchaser Instance { get; private set; }

    [Header("Product names")]
    public string removeAds = "remove_ads";

    void Awake()
    {
        Instance = this;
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
