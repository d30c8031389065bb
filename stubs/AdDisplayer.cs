// Stand-in for the rewarded-ad displayer: holds only the coins a watched ad pays.
using UnityEngine;

public class AdDisplayer : MonoBehaviour
{
    /// <summary>
    /// Single instance kept across scene loads.
    /// </summary>
    public static AdDisplayer Instance { get; private set; }

    public int rewardedCoins = 50;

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
}
