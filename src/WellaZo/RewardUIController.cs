using UnityEngine;
using UnityEngine.UI;

namespace WellaZo
{
    /// <summary>
    /// On the reward panel; callers activate the panel before Reward.
    /// </summary>
    public class RewardUIController : MonoBehaviour
    {
        public Text message;

        public void Reward(int amount)
        {
            message.text = amount.ToString();
            CoinManager.Instance.AddCoins(amount);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }
    }
}
