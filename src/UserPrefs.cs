/*
 * Holds the player's saved values as static fields; Load reads them from PlayerPrefs and Save
 * writes them back, each under a key named for its field. Ball unlocks use one key per ball,
 * BallUnlocked0 to BallUnlocked3, and booleans are stored as the ints 1 and 0. The fields after
 * the saved group are never touched by Load or Save, so they reset only when the program restarts.
 */
using UnityEngine;

/// <summary>
/// The player's saved data, kept in PlayerPrefs, and the state that lasts while the program runs.
/// </summary>
public static class UserPrefs
{
    public static int TotalGems;
    public static int LatestScore;
    public static int highestScore;
    public static int currentBall;
    /// <summary>
    /// Four balls; Load and Save loop over this array's length, so resizing it changes which keys
    /// they use.
    /// </summary>
    public static bool[] BallsUnlockArray = new bool[4];
    public static bool isTutorialShown;
    public static bool isSound;
    public static bool isMusic;
    public static bool canVibrate;
    public static bool isIgnoreAds;
    public static bool allTransactionsRestored;

    // Not saved: these last while the program runs.
    public static bool isGameStart = true;
    public static int previousScore;
    public static int ReviveCount;
    public static bool ReviveVideoShown;
    public static int gemsToSubtractOnRevive;
    public static bool canRevive = true;
    public static int RecentCollectedGems;
    public static float LatestGameSpeed;
    public static int PlayerColor;

    // Loaded on first use: ProgressionManager.Start and the menus' OnEnable read these before the
    // main menu's Start calls Load.
    static UserPrefs()
    {
        Load();
    }

    public static void Load()
    {
        // A missing int key reads as 0, so a fresh install starts with no gems, scores of zero and
        // ball 0 selected.
        TotalGems = PlayerPrefs.GetInt("TotalGems");
        LatestScore = PlayerPrefs.GetInt("LatestScore");
        highestScore = PlayerPrefs.GetInt("highestScore");
        currentBall = PlayerPrefs.GetInt("currentBall");
        for (int i = 0; i < BallsUnlockArray.Length; i++)
        {
            // With no saved key, ball 0 starts unlocked and the others locked.
            BallsUnlockArray[i] = GetBool("BallUnlocked" + i, i == 0);
        }
        isTutorialShown = GetBool("isTutorialShown", false);
        isSound = GetBool("isSound", true);
        isMusic = GetBool("isMusic", true);
        canVibrate = GetBool("canVibrate", true);
        isIgnoreAds = GetBool("isIgnoreAds", false);
        allTransactionsRestored = GetBool("allTransactionsRestored", false);
    }

    public static void Save()
    {
        PlayerPrefs.SetInt("TotalGems", TotalGems);
        PlayerPrefs.SetInt("LatestScore", LatestScore);
        PlayerPrefs.SetInt("highestScore", highestScore);
        PlayerPrefs.SetInt("currentBall", currentBall);
        for (int i = 0; i < BallsUnlockArray.Length; i++)
        {
            SetBool("BallUnlocked" + i, BallsUnlockArray[i]);
        }
        SetBool("isTutorialShown", isTutorialShown);
        SetBool("isSound", isSound);
        SetBool("isMusic", isMusic);
        SetBool("canVibrate", canVibrate);
        SetBool("isIgnoreAds", isIgnoreAds);
        SetBool("allTransactionsRestored", allTransactionsRestored);
        // Every value is set before one PlayerPrefs.Save writes them all out together.
        PlayerPrefs.Save();
    }

    static bool GetBool(string key, bool defaultValue)
    {
        // Only a stored 1 reads as true; any other stored int reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
