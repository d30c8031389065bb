/*
 * Helpers for menu buttons: one plays the click sound through SoundManager, and the others open
 * fixed pages with Application.OpenURL.
 */
using UnityEngine;

namespace WellaZo
{
    public static class Utilities
    {
        const string RATE_URL = "https://play.example.com/store/apps/details";
        const string TWITTER_URL = "https://twitter.example.com/home";
        const string FACEBOOK_URL = "https://facebook.example.com/home";

        public static void ButtonClickSound()
        {
            // Needs a SoundManager that has already run Awake; while sounds are muted, PlaySound
            // plays nothing.
            SoundManager.Instance.PlaySound(SoundManager.Instance.button);
        }

        public static void RateApp()
        {
            Application.OpenURL(RATE_URL);
        }

        public static void OpenTwitterPage()
        {
            Application.OpenURL(TWITTER_URL);
        }

        public static void OpenFacebookPage()
        {
            Application.OpenURL(FACEBOOK_URL);
        }
    }
}
