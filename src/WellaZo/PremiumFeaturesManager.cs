/*
 * Holds one inspector switch for the premium game-over features; Instance is whichever copy awoke
 * last.
 */
using UnityEngine;

namespace WellaZo
{
    public class PremiumFeaturesManager : MonoBehaviour
    {
        public static PremiumFeaturesManager Instance { get; private set; }

        [Tooltip("Shows the share panel and the watch-ad button at game over")]
        public bool enablePremiumFeatures = true;

        private void Awake()
        {
            Instance = this;
        }
    }
}
