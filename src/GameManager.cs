/*
 * Carries out store purchases and restores through AppStore, writes each paid product into
 * UserPrefs, refreshes the menus through MenuManager, then saves. It also reports the saved
 * highest score to the leaderboard.
 */
using UnityEngine;

/// <summary>
/// Keeps the game state across scene reloads, and handles store purchases and the leaderboard.
/// </summary>
public class GameManager : SingeltonClass<GameManager>
{
    public GameState gamestate = GameState.MAINMENU;

    public void NoAdsPurchase()
    {
        Purchase(Constants.NoAdsProductId);
    }

    public void unlockBallWithInApp(int index)
    {
        // The ball index picks its product id; only 0 to 3 exist.
        Purchase(Constants.BallProductIds[index]);
    }

    void Purchase(string productId)
    {
        if (AppStore.Buy(productId))
        {
            ApplyPurchase(productId);
            // The save happens only after a paid purchase, so an unpaid one changes nothing.
            UserPrefs.Save();
        }
    }

    public void restorePurchases()
    {
        string[] products = AppStore.Restore();
        // An empty restore saves nothing and leaves allTransactionsRestored as it was.
        if (products.Length == 0)
        {
            FindObjectOfType<MenuManager>().showNothingToRestorePopup();
            return;
        }
        foreach (string productId in products)
        {
            ApplyPurchase(productId);
        }
        UserPrefs.allTransactionsRestored = true;
        UserPrefs.Save();
        FindObjectOfType<MenuManager>().showRestoreSuccessfulPopup();
    }

    void ApplyPurchase(string productId)
    {
        if (productId == Constants.NoAdsProductId)
        {
            UserPrefs.isIgnoreAds = true;
            FindObjectOfType<MenuManager>().disableNoAdsBtn();
        }
        else
        {
            // Any id other than the no-ads one counts as a ball, and its position in
            // BallProductIds is the unlock index: the third id unlocks index 2.
            UserPrefs.BallsUnlockArray[System.Array.IndexOf(Constants.BallProductIds, productId)] = true;
            FindObjectOfType<MenuManager>().resetBallsStatus();
        }
    }

    public void addScoreToLeaderBoard()
    {
        AppAdvisory.social.LeaderboardManager.ReportScore(UserPrefs.highestScore);
    }
}
