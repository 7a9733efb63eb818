// Stand-ins for the outside services that the game calls: the ad network, the app store's billing
// and the sign-in leaderboard. Each prints what the phone would show, and answers as written below.
using System;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the ad network: ready unless a test says otherwise; an ad shown is reported finished.
/// </summary>
public static class AdNetwork
{
    public static bool ready = true;

    public static bool IsReady(string placement) => ready;

    public static void Show(string placement, Action<bool> onResult)
    {
        if (!ready)
        {
            Console.WriteLine("Ad not ready: " + placement);
            onResult(false);
            return;
        }
        Console.WriteLine("Ad: " + placement);
        onResult(true);
    }
}

/// <summary>
/// Stand-in for the app store's billing: a product is paid only when a test's own call has put a
/// purchase of it on record; otherwise every answer is unpaid, with nothing to restore.
/// </summary>
public static class AppStore
{
    static readonly List<string> purchases = new List<string>();

    public static void RecordPurchase(string productId) => purchases.Add(productId);

    public static bool Buy(string productId)
    {
        bool paid = purchases.Contains(productId);
        Console.WriteLine("Store: buy " + productId + (paid ? ": paid" : ": not paid"));
        return paid;
    }

    public static string[] Restore()
    {
        Console.WriteLine("Store: restore " + (purchases.Count == 0 ? "(nothing on record)" : string.Join(", ", purchases)));
        return purchases.ToArray();
    }

    public static void Clear() => purchases.Clear();
}

namespace AppAdvisory.social
{
    /// <summary>
    /// Stand-in for the sign-in leaderboard service: keeps the score last reported to it.
    /// </summary>
    public static class LeaderboardManager
    {
        static int reportedScore;

        public static void ReportScore(int score)
        {
            reportedScore = score;
            Console.WriteLine("Leaderboard: score " + score + " reported");
        }

        public static void ShowLeaderboardUI() => Console.WriteLine("Leaderboard: best score " + reportedScore);
    }
}
