/*
 * Decides when a daily reward may be given and how many coins it is worth. Awake loads the due
 * time from PlayerPrefs, and CanRewardNow compares it with the UTC clock through TimeUntilReward.
 * ResetNextRewardTime moves the due time one interval ahead and saves it; until then, a reward
 * that is due stays due.
 */
using System;
using UnityEngine;

namespace WellaZo
{
    public class DailyRewardController : MonoBehaviour
    {
        public static DailyRewardController Instance { get; private set; }

        const string NEXT_REWARD_KEY = "WELLAZO_NEXT_REWARD_TIME";

        [Tooltip("Hides the daily reward button")]
        public bool disable = false;

        [Header("Time between rewards")]
        public int rewardIntervalHours = 6;
        public int rewardIntervalMinutes = 0;

        [Header("Reward value")]
        public int minRewardValue = 20;
        public int maxRewardValue = 50;

        // Kept in PlayerPrefs as a string of UTC ticks. With nothing saved a reward is ready now.
        private DateTime nextRewardTime;

        public TimeSpan TimeUntilReward
        {
            get
            {
                TimeSpan span = nextRewardTime - DateTime.UtcNow;
                // A due time that has already passed reads as zero, never as a negative span.
                return span > TimeSpan.Zero ? span : TimeSpan.Zero;
            }
        }

        private void Awake()
        {
            Instance = this;
            long ticks;
            // A saved value that is not a number is treated as if nothing were saved.
            if (long.TryParse(PlayerPrefs.GetString(NEXT_REWARD_KEY, string.Empty), out ticks))
                nextRewardTime = new DateTime(ticks, DateTimeKind.Utc);
            else
                nextRewardTime = DateTime.UtcNow;
        }

        public bool CanRewardNow()
        {
            return TimeUntilReward <= TimeSpan.Zero;
        }

        /// <summary>
        /// Both bounds included.
        /// </summary>
        public int GetRandomReward()
        {
            // The int overload of Range excludes its upper bound, so with 20 and 50 the result is
            // 20 to 50.
            return UnityEngine.Random.Range(minRewardValue, maxRewardValue + 1);
        }

        public void ResetNextRewardTime()
        {
            // With 6 hours and 0 minutes the reward is due six hours from now; the ticks are saved
            // as a string because PlayerPrefs stores no long.
            nextRewardTime = DateTime.UtcNow + new TimeSpan(rewardIntervalHours, rewardIntervalMinutes, 0);
            PlayerPrefs.SetString(NEXT_REWARD_KEY, nextRewardTime.Ticks.ToString());
            PlayerPrefs.Save();
        }
    }
}
