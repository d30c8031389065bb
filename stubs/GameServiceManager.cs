// Stand-in for the game services (sign-in, leaderboards, achievements): signs in locally and prints.
using UnityEngine;

public static class GameServiceManager
{
    private static bool isInitialized;

    public static bool IsInitialized()
    {
        return isInitialized;
    }

    public static void Init()
    {
        isInitialized = true;
        Debug.Log("Game services: signed in locally");
    }

    public static void ShowLeaderboardUI()
    {
        Debug.Log("Game services: leaderboard shown");
    }

    public static void ShowAchievementsUI()
    {
        Debug.Log("Game services: achievements shown");
    }
}
