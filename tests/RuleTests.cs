/*
 * Checks single rules directly rather than through a full session: which revive the fail popup
 * offers, how wrong-colour hits use up lives, and that gem rows leave their lane open. The popup
 * test sets UserPrefs itself and calls ActivatePopup instead of playing to a fail.
 */
using BallGame;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and branches that play rests on.
/// </summary>
public class RuleTests : GameTest
{
    [Fact]
    public void FailPopup_OffersByReviveCountAdScoreAndGems()
    {
        LaunchToMenu();
        FailMenuEventListener popup = ProgressionManager.instance.failPopup.GetComponent<FailMenuEventListener>();
        // Sets the prefs with the highest score fixed at 10 and forces canRevive on. It then opens
        // the popup and reports which buttons are active, the gem cost, the gem button's sprite
        // and whether revive is still allowed.
        string Offer(int reviveCount, bool ad, int latest, int previous, int gems)
        {
            (UserPrefs.ReviveCount, UserPrefs.LatestScore, UserPrefs.highestScore, UserPrefs.previousScore, UserPrefs.TotalGems) = (reviveCount, latest, 10, previous, gems);
            UserPrefs.canRevive = true;
            popup.ActivatePopup(ad);
            return $"video {popup.reviveWithVideo.gameObject.activeSelf}, gems {popup.reviveWithGems.gameObject.activeSelf} " +
                $"cost {UserPrefs.gemsToSubtractOnRevive} {popup.reviveWithGems.GetComponent<UnityEngine.UI.Image>().sprite.name}, " +
                $"refused {popup.disabledRevive.gameObject.activeSelf}, canRevive {UserPrefs.canRevive}";
        }
        // On a first revive with an ad, video is offered at latest 10, and at latest 4 against
        // previous 8. At latest 3 against 8, one gem is asked instead. Without an ad, the gem
        // button shows disabled at zero gems. A second revive costs 3 gems, and a third is refused
        // even with 9.
        Assert.StartsWith("video True, gems False cost 0", Offer(1, true, 10, 0, 0));
        Assert.StartsWith("video True, gems False cost 0", Offer(1, true, 4, 8, 0));
        Assert.Equal("video False, gems True cost 1 ReviveActive, refused False, canRevive True", Offer(1, true, 3, 8, 1));
        Assert.Equal("video False, gems True cost 1 ReviveDisabled, refused False, canRevive False", Offer(1, false, 10, 0, 0));
        Assert.Equal("video False, gems True cost 3 ReviveActive, refused False, canRevive True", Offer(2, true, 10, 0, 3));
        Assert.Equal("video False, gems True cost 3 ReviveDisabled, refused False, canRevive False", Offer(2, true, 10, 0, 2));
        Assert.Equal("video False, gems False cost 0 ReviveDisabled, refused True, canRevive False", Offer(3, true, 10, 0, 9));
        Assert.EndsWith("refused False, canRevive True", Offer(1, true, 10, 0, 0));
    }

    [Fact]
    public void WrongBalls_CountLivesDownToAFailedRunWithoutVibrationWhenOff()
    {
        StartRun("isTutorialShown=1 canVibrate=0");
        HurdleSpawner spawner = ProgressionManager.instance.hurdleSpawner;
        // With canVibrate=0, none of the three hits vibrates. Only the third also shatters the
        // player, leaving 0/3 lives.
        for (int hit = 1; hit <= 3; hit++)
        {
            spawner.allCircles[hit].Launch(0);
            string heard = WaitFor("Sound: WRONGBALLCOLLISION");
            Assert.DoesNotContain("Vibrate", heard);
            Assert.Equal(hit == 3, heard.Contains("Sound: SHATTER"));
        }
        Assert.Contains("HUD/HudHeader/Lives: \"0/3\"", Screen());
    }

    [Fact]
    public void GemRows_LeaveTheGemsLaneOpen()
    {
        StartRun();
        RowBlock gems = ProgressionManager.instance.hurdleSpawner.allGemsBlock[0];
        // Six gem rows, each given 3.2 seconds, are collected without ending the run.
        for (int row = 0; row < 6; row++)
        {
            gems.Launch(1);
            Play("wait 3.2");
        }
        Assert.True(ProgressionManager.instance.isGamePlay);
        // One part back of two: the block is still out and takes no new launch.
        gems.Launch(0);
        // After Reset, a launch with 2 places no gem at x 104. Once the run ends, the six
        // collected rows are saved as six gems.
        gems.Reset();
        gems.Launch(2);
        Assert.DoesNotContain("Gem at (104", Play("wait 0.5", "show"));
        ProgressionManager.instance.hurdleSpawner.allHurdles[0].Launch();
        WaitFor("Sound: SHATTER");
        Assert.Equal("TotalGems=6", Saved("TotalGems"));
    }
}
