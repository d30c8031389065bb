using UnityEngine;

namespace WellaZo
{
    public class CoinManager : MonoBehaviour
    {
        /// <summary>
        /// Single instance kept across scene loads. CoinController parks collected coins under
        /// its transform.
        /// </summary>
        public static CoinManager Instance { get; private set; }

        const string COINS_KEY = "WELLAZO_COINS";

        public int Coins { get; private set; }

        private void Awake()
        {
            if (Instance)
                DestroyImmediate(gameObject);
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
                Coins = PlayerPrefs.GetInt(COINS_KEY, 0);
            }
        }

        public void AddCoins(int amount)
        {
            Coins += amount;
            SaveCoins();
        }

        /// <summary>
        /// Callers check that there are enough coins first; nothing here stops the total going
        /// below zero.
        /// </summary>
        public void RemoveCoins(int amount)
        {
            Coins -= amount;
            SaveCoins();
        }

        void SaveCoins()
        {
            PlayerPrefs.SetInt(COINS_KEY, Coins);
            PlayerPrefs.Save();
        }
    }
}
