// Stand-in for the rewarded-ad displayer: holds only the coins a watched ad pays.
using UnityEngine;

public class AdDisplayer : MonoBehaviour
{
    /// <summary>
    /// The one in the loaded scene.
    /// </summary>
    public static AdDisplayer Instance { get; private set; }

    public int rewardedCoins = 50;

    void Awake()
    {
        Instance = this;
    }
}
