/*
 * Keeps a single scene-surviving score tracker for the current run's streak, experience and
 * distance, and for their best values. The Add and Update methods raise a best value when the
 * current one strictly exceeds it and set the matching IsNewHigh flag. The Reset methods clear the
 * current value and its flag but keep the best value. Distance updates are also broadcast through
 * a static event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace WellaZo
{
    public class ScoreManager : MonoBehaviour
    {
        public static ScoreManager Instance { get; private set; }

        public int Streak { get; set; }
        public int HighStreak { get; set; }       
        
        public int Exp { get; set; }
        public int HighExp { get; set; }
               
        public int Distance { get; private set; }
        public int HighDistance { get; set; }

        public bool IsNewHighStr = false;
        public bool IsNewHighExp = false;
        public bool IsNewHighDis = false;

        #region UPDATE EVENTS
        public static event Action<int> UpdateDistanceEvent;
        #endregion

        private void Awake()
        {
            // A later copy destroys itself immediately, so the first instance stays the only one
            // across scene loads.
            if (Instance)
                DestroyImmediate(gameObject);
            else
            {
                Instance = this;
                DontDestroyOnLoad(gameObject);
            }
        }

        public void ResetStreak(PlayerController playerController)
        {
            Streak = 0;
            IsNewHighStr = false;
        }

        public void AddStreak(int amount)
        {
            Streak += amount;

            // Uses a strict comparison: with HighStreak 5, a streak of 5 sets no flag, while
            // adding 2 to a streak of 4 gives 6, which sets the flag and makes 6 the new best.
            if (Streak > HighStreak)
            {
                IsNewHighStr = true;
                HighStreak = Streak;
            }
        }
       
        public void ResetExperience(PlayerController playerController)
        {
            Exp = 0;
            IsNewHighExp = false;
        }
                           
        public void AddExp(int amount)
        {
            Exp += amount;
            
            if (Exp > HighExp)
            {
                IsNewHighExp = true;
                HighExp = Exp;
            }
        }

        public void ResetDistance(PlayerController playerController)
        {
            Distance = 0;
            IsNewHighDis = false;
        }

        public void UpdateDistance(int distance)
        {
            this.Distance = distance;

            // TriggerEvents
            if (UpdateDistanceEvent != null)
                UpdateDistanceEvent(distance);

            UpdateHighDistance(distance);  
        }

        public void UpdateHighDistance(int distance)
        {
            // Compares the stored Distance but assigns the argument; when called through
            // UpdateDistance both are the same value.
            if(Distance > HighDistance)
            {
                HighDistance = distance;
                IsNewHighDis = true;
            }
        }
    }
}
