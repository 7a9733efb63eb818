/*
 * Drives the game through scripted commands and checks what shows on screen, what lands in saved
 * preferences and which sounds, ads, store and leaderboard events are logged, with one test per
 * player action. Each test starts from saved key=value pairs, reaches the menu or a run through
 * LaunchToMenu or StartRun, and passes tap, swipe, drag and wait commands to Play, whose returned
 * text the assertions search. Some tests launch spawner objects by hand through
 * ProgressionManager.instance so that one collision at a time can be checked. The fail, revive,
 * skip and leaderboard tests share FailOnHurdle to reach the fail popup.
 */
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing a player does, played from the start.
/// </summary>
public class PlayTests : GameTest
{
    /// <summary>
    /// Both shortcuts are expression-bodied, so each read goes through the current singleton and
    /// follows whichever run is live.
    /// </summary>
    static HurdleSpawner Spawner => ProgressionManager.instance.hurdleSpawner;
    static float PlayerX => ProgressionManager.instance.player.transform.position.x;

    /// <summary>
    /// The menu must be absent after 4.4 seconds and present 0.2 seconds later. A saved currentBall
    /// of 2 shows as Ball3 with no Ball1, so the saved index counts from zero while image names
    /// count from one.
    /// </summary>
    [Fact]
    public void Launch_ShowsSplashThenMenuWithSavedScoresAndBall()
    {
        Launch("LatestScore=3 highestScore=7 TotalGems=4 currentBall=2 BallUnlocked2=1");
        Assert.DoesNotContain("MainMenu", Play("wait 4.4", "show"));
        string menu = Play("wait 0.2", "show");
        Assert.Contains("MainMenu/Score: \"3\"", menu);
        Assert.Contains("MainMenu/HighestScore: \"7\"", menu);
        Assert.Contains("MainMenu/TotalGems: \"4\"", menu);
        Assert.Contains("BallImages/Ball3: Ball3", menu);
        Assert.DoesNotContain("BallImages/Ball1", menu);
    }

    [Fact]
    public void Play_ShowsTutorialOnceThenStartsRun()
    {
        LaunchToMenu();
        Assert.Contains("Menus/TutorialPanel", Play("tap Play", "show"));
        Assert.Equal("isTutorialShown=1", Saved("isTutorialShown"));
        // The run starts between 0.9 and 1.1 seconds after the tutorial closes. That is why other
        // tests wait 1.1 after tapping Play.
        Assert.DoesNotContain("HUD", Play("tap TutorialClose", "wait 0.9", "show"));
        string run = Play("wait 0.2", "show");
        Assert.Contains("HUD/HudHeader/Score: \"0\"", run);
        Assert.Contains("HUD/HudHeader/Lives: \"3/3\"", run);
        // Back leaves the run. The second Play skips the tutorial because isTutorialShown is now
        // saved.
        Play("back");
        Assert.DoesNotContain("TutorialPanel", Play("tap Play", "wait 1.1", "show"));
        Assert.Contains("HUD/HudHeader/Lives: \"3/3\"", Screen());
    }

    [Fact]
    public void Run_SpawnerLaunchesEveryKindFasterAndFaster()
    {
        LaunchToMenu("isTutorialShown=1");
        Play("tap Play", "wait 1.1");
        // Past the scores that hurdles and gem rows wait for; the player is left out of collisions.
        ProgressionManager.instance.currScore = 30;
        ProgressionManager.instance.player.GetComponent<Collider2D>().enabled = false;
        string seen = string.Concat(Enumerable.Range(0, 40).Select(_ => Play("wait 1", "show")));
        Assert.Contains("Circle: Ball_", seen);
        Assert.Contains("Circle: Gem", seen);
        Assert.Contains("HurdlePart: Hurdle", seen);
        Assert.Contains("GatePart: Gate_", seen);
        // After about forty seconds of play, the speed must sit within 0.1 of 7.
        Assert.InRange(GameSpeed.instance.gameSpeed, 6.9f, 7.1f);
    }

    [Fact]
    public void Steering_MovesOneLaneAndControlCyclesSchemes()
    {
        StartRun();
        // One swipe moves the player one lane of 104 units. The second right swipe leaves it at
        // 104, so that lane is the right edge.
        Play("swipe right", "wait 1");
        Assert.Equal(104, PlayerX, 1);
        Play("swipe right", "wait 1");
        Assert.Equal(104, PlayerX, 1);
        // The second swipe comes within the cooldown.
        Play("swipe left", "swipe left", "wait 1");
        // The player ends at 0, not -104, because only one of the two lefts counted.
        Assert.Equal(0, PlayerX, 1);
        Play("swipe left", "wait 1");
        Assert.Equal(-104, PlayerX, 1);
        // In scheme 2, holding a touch at 400 for a second moves the player to 60 rather than a
        // whole lane.
        Assert.Contains("HUD/ControlText: \"Control: 2\"", Play("tap Control", "show"));
        Play("touch 400", "wait 1", "release");
        Assert.Equal(60, PlayerX, 1);
        // Scheme 3 adds on-screen buttons, and a further Control tap wraps back to scheme 1.
        string buttons = Play("tap Control", "show");
        Assert.Contains("HUD/ControlText: \"Control: 3\"", buttons);
        Assert.Contains("HUD/ControlButtons/Right", buttons);
        Play("tap Right", "wait 1");
        Assert.Equal(0, PlayerX, 1);
        Assert.Contains("HUD/ControlText: \"Control: 1\"", Play("tap Control", "show"));
    }

    [Fact]
    public void Collisions_ScoreCostLifeCollectGemChangeColourAndFail()
    {
        StartRun();
        // allCircles[0] launched with 1 is collected for a point. allCircles[1] launched with 0
        // costs a life and vibrates, since vibration is on by default here.
        Spawner.allCircles[0].Launch(1);
        WaitFor("Sound: COLLECT");
        Assert.Equal(1, ProgressionManager.instance.currScore);
        Spawner.allCircles[1].Launch(0);
        Assert.Contains("Vibrate", WaitFor("Sound: WRONGBALLCOLLISION"));
        Assert.Contains("HUD/HudHeader/Lives: \"2/3\"", Screen());
        // Colour block 2 turns the player green and colour block 0 turns it yellow. By then the
        // score stands at 2.
        Spawner.allColorBlocks[2].Launch(Vector3.zero);
        WaitFor("Sound: COLLECT");
        Assert.Equal(SpriteColor.Green, ProgressionManager.instance.player.spriteColor);
        Play("wait 1");
        Spawner.allColorBlocks[0].Launch(Vector3.zero);
        WaitFor("Sound: CHANGECOLOR");
        Assert.Contains("Player: Ball1_Yellow", Screen());
        Assert.Equal(2, ProgressionManager.instance.currScore);
        Play("wait 1");
        Spawner.allGemsBlock[0].Launch(1);
        WaitFor("Sound: CHANGECOLOR");
        // The gem picked up during the run is already in saved preferences once the hurdle has
        // shattered the player.
        Spawner.allHurdles[0].Launch();
        WaitFor("Sound: SHATTER");
        Assert.Equal("TotalGems=1", Saved("TotalGems"));
    }

    [Fact]
    public void Failing_SavesScoresThenPopupThenCountdownSkips()
    {
        StartRun("isTutorialShown=1 highestScore=0");
        Spawner.allCircles[0].Launch(1);
        WaitFor("Sound: COLLECT");
        Spawner.allHurdles[0].Launch();
        WaitFor("Sound: SHATTER");
        // Latest and highest scores are saved as soon as the shatter sound plays. The popup
        // follows between 2 and 2.3 seconds later with a countdown starting at 3.
        Assert.Equal("LatestScore=1", Saved("LatestScore"));
        Assert.Equal("highestScore=1", Saved("highestScore"));
        Assert.DoesNotContain("FailPopup", Play("wait 2", "show"));
        string popup = Play("wait 0.3", "show");
        Assert.Contains("FailPopup/FailedPopupScore: \"1\"", popup);
        Assert.Contains("FailPopup/ReviveWithVideo", popup);
        Assert.Contains("FailPopup/3: \"3\"", popup);
        // With no tap, the countdown runs out, the score is reported and the menu shows the latest
        // score.
        WaitFor("Leaderboard: score 1 reported");
        Assert.Contains("MainMenu/Score: \"1\"", Screen());
    }

    // Fails the run on a hurdle and waits for the popup.
    void FailOnHurdle()
    {
        // Stopping the spawner's coroutines halts further spawning, so only the forced hurdle
        // decides the outcome.
        Spawner.StopAllCoroutines();
        Spawner.allHurdles[0].Launch();
        // Callers act on the fail popup as soon as this returns.
        WaitFor("Sound: LEVELFAIL");
    }

    [Fact]
    public void ReviveWithGems_GoesOnWithScoreSpeedAndFullLivesThenRefusedWithoutGems()
    {
        // With no ad ready and one saved gem, the first revive is offered for one gem.
        AdNetwork.ready = false;
        StartRun("isTutorialShown=1 TotalGems=1");
        Spawner.allCircles[0].Launch(1);
        WaitFor("Sound: COLLECT");
        FailOnHurdle();
        Assert.Contains("FailPopup/ReviveWithGems/GemAmount: \"1\"", Screen());
        // The speed is kept so that the revive can be shown to resume within 0.01 of it.
        float speed = GameSpeed.instance.gameSpeed;
        string revived = Play("tap ReviveWithGems", "show");
        Assert.Contains("HUD/HudHeader/Score: \"1\"", revived);
        Assert.Contains("HUD/HudHeader/Lives: \"3/3\"", revived);
        Assert.DoesNotContain("FailPopup", revived);
        Assert.Equal(speed, GameSpeed.instance.gameSpeed, 2);
        Assert.Equal("TotalGems=0", Saved("TotalGems"));
        // The second fail finds no gems left. The gem button shows disabled, tapping it revives
        // nothing, and ReviveCount reads 2.
        FailOnHurdle();
        Assert.Contains("ReviveWithGems: ReviveDisabled", Play("tap ReviveWithGems", "show"));
        Assert.Equal(2, UserPrefs.ReviveCount);
    }

    [Fact]
    public void ReviveWithVideo_ShowsAdThenRevivesAtNoCost()
    {
        StartRun("isTutorialShown=1 TotalGems=2");
        FailOnHurdle();
        // The rewarded video revives with full lives and leaves both saved gems untouched.
        string revived = Play("tap ReviveWithVideo", "show");
        Assert.Contains("Ad: rewardedVideo", revived);
        Assert.Contains("HUD/HudHeader/Lives: \"3/3\"", revived);
        Assert.Equal("TotalGems=2", Saved("TotalGems"));
    }

    [Fact]
    public void Skip_ReportsBestScoreShowsAdAndReturnsToMenu()
    {
        StartRun("isTutorialShown=1 highestScore=9");
        FailOnHurdle();
        // Skip reports the highest score, 9, rather than the latest 0, shows a plain video ad and
        // returns to the menu.
        string menu = Play("tap Skip", "show");
        Assert.Contains("Leaderboard: score 9 reported", menu);
        Assert.Contains("Ad: video", menu);
        Assert.Contains("MainMenu/HighestScore: \"9\"", menu);
        Assert.Contains("MainMenu/Score: \"0\"", menu);
    }

    [Fact]
    public void BackKey_ReturnsToMenuAndQuitsFromIt()
    {
        StartRun();
        // Back from a run, from Settings and from Balls each lands on the main menu. Only back
        // from the menu itself requests quit.
        Assert.Contains("MainMenu/Play", Play("back", "show"));
        Assert.Contains("MainMenu/Play", Play("tap Settings", "back", "show"));
        Assert.Contains("MainMenu/Play", Play("tap Balls", "back", "show"));
        Assert.False(Application.isQuitRequested);
        Play("back");
        Assert.True(Application.isQuitRequested);
    }

    [Fact]
    public void Settings_ToggleSaveAndApplyAtOnce()
    {
        LaunchToMenu();
        Play("tap Settings");
        // Each toggle applies and saves at once. Music is tapped twice, so it ends
        // stopped-then-restarted and saved as 1.
        string music = Play("tap Music", "show");
        Assert.Contains("Music stopped", music);
        Assert.Contains("SettingsMenu/Music: MusicOff", music);
        Assert.Contains("Music: BackgroundMusic", Play("tap Music"));
        Assert.Contains("SettingsMenu/Sound: SoundOff", Play("tap Sound", "show"));
        Assert.Contains("SettingsMenu/Vibrate: VibrateOff", Play("tap Vibrate", "show"));
        Assert.Equal(new[] { "isSound=0", "isMusic=1", "canVibrate=0" }, new[] { Saved("isSound"), Saved("isMusic"), Saved("canVibrate") });
        // With sound now off, leaving settings plays no sound.
        string back = Play("tap SettingsBack", "show");
        Assert.DoesNotContain("Sound:", back);
        Assert.Contains("MainMenu/Play", back);
    }

    [Fact]
    public void SettingsLinks_OpenTheirAddresses()
    {
        LaunchToMenu();
        string opened = Play("tap Settings", "tap LikeUs", "tap RateUs", "tap FollowUs", "tap PrivacyPolicy");
        // All four link buttons open an https address, and rate-us opens the configured Android
        // link.
        Assert.Equal(4, opened.Split('\n').Count(l => l.StartsWith("OpenURL: https://")));
        Assert.Contains("OpenURL: " + Constants.Android_RateUs_Link, opened);
    }

    [Fact]
    public void Restore_NothingOnRecordThenAppliesPurchase()
    {
        LaunchToMenu();
        // Restore with no recorded purchase shows a nothing-to-restore popup. Once the ball 1
        // product is recorded, restore unlocks that ball and the Restore button is hidden.
        Assert.Contains("NothingToRestorePopup/Message", Play("tap Settings", "tap Restore", "show"));
        AppStore.RecordPurchase(Constants.BallProductIds[1]);
        string restored = Play("tap OK", "tap Restore", "show");
        Assert.Contains("RestoreSuccessfulPopup/Message", restored);
        Assert.DoesNotContain("SettingsMenu/Restore:", restored);
        Assert.Equal("BallUnlocked1=1", Saved("BallUnlocked1"));
    }

    [Fact]
    public void BallSelection_ScrollsWrapsAndOffersTheRightButton()
    {
        LaunchToMenu();
        string first = Play("tap Balls", "wait 1", "show");
        Assert.Contains("ballNumber: \"1/4\"", first);
        Assert.Contains("BallSelectionMenu/BallPlay", first);
        // A drag of -200 moves on one ball and -400 moves on two. Dragging past the fourth wraps
        // to the first. The owned first ball offers Play, while balls 2 and 4 offer InApp1 and
        // InApp2.
        string second = Play("drag -200", "wait 1", "show");
        Assert.Contains("ballNumber: \"2/4\"", second);
        Assert.Contains("BallSelectionMenu/InApp1", second);
        Assert.DoesNotContain("BallSelectionMenu/BallPlay", second);
        string fourth = Play("drag -400", "wait 1", "show");
        Assert.Contains("ballNumber: \"4/4\"", fourth);
        Assert.Contains("BallSelectionMenu/InApp2", fourth);
        Assert.DoesNotContain("BallSelectionMenu/InApp1", fourth);
        Assert.Contains("ballNumber: \"1/4\"", Play("drag -200", "wait 1", "show"));
        Assert.Contains("MainMenu/Play", Play("tap BallsBack", "show"));
    }

    [Fact]
    public void BallPlay_SavesBallShowsTutorialFirstThenRunsWithIt()
    {
        LaunchToMenu("BallUnlocked1=1");
        // Playing an owned ball saves its zero-based index, 1, and shows the tutorial the first
        // time. The next BallPlay starts a run with the Ball2_Purple sprite.
        Assert.Contains("Menus/TutorialPanel", Play("tap Balls", "drag -200", "wait 1", "tap BallPlay", "show"));
        Assert.Equal("currentBall=1", Saved("currentBall"));
        Assert.Contains("Player: Ball2_Purple", Play("tap TutorialClose", "tap BallPlay", "show"));
    }

    [Fact]
    public void InAppPurchase_UnpaidChangesNothingPaidOwnsBall()
    {
        LaunchToMenu();
        // Tapping an unpaid product logs a not-paid store result and keeps the ball locked. After
        // the purchase is recorded, the same tap unlocks it.
        string unpaid = Play("tap Balls", "drag -200", "wait 1", "tap InApp1", "show");
        Assert.Contains("Store: buy " + Constants.BallProductIds[1] + ": not paid", unpaid);
        Assert.Contains("BallSelectionMenu/InApp1", unpaid);
        AppStore.RecordPurchase(Constants.BallProductIds[1]);
        string paid = Play("tap InApp1", "show");
        Assert.Contains("BallSelectionMenu/BallPlay", paid);
        Assert.DoesNotContain("BallSelectionMenu/InApp1", paid);
        Assert.Equal("BallUnlocked1=1", Saved("BallUnlocked1"));
    }

    [Fact]
    public void UnlockWithGems_TakesPriceOrChangesNothing()
    {
        LaunchToMenu("TotalGems=25");
        // Unlocking takes 20 of the 25 gems, leaving 5. The next ball, with only 5 gems, stays
        // locked and the count stays at 5.
        string unlocked = Play("tap Balls", "drag -200", "wait 1", "tap UnlockWithGems", "show");
        Assert.Contains("BallSelectionMenu/GemCount: \"5\"", unlocked);
        Assert.Contains("BallSelectionMenu/BallPlay", unlocked);
        Assert.Equal("TotalGems=5", Saved("TotalGems"));
        string refused = Play("drag -200", "wait 1", "tap UnlockWithGems", "show");
        Assert.Contains("BallSelectionMenu/InApp1", refused);
        Assert.Contains("BallSelectionMenu/GemCount: \"5\"", refused);
    }

    [Fact]
    public void NoAds_UnpaidChangesNothingBoughtHidesButtonAndAds()
    {
        LaunchToMenu("isTutorialShown=1");
        // An unpaid tap leaves the NoAds button. After the purchase is recorded it disappears, and
        // a later Skip logs no ad.
        Assert.Contains("MainMenu/NoAds", Play("tap NoAds", "show"));
        AppStore.RecordPurchase(Constants.NoAdsProductId);
        Assert.DoesNotContain("MainMenu/NoAds", Play("tap NoAds", "show"));
        Play("tap Play", "wait 1.1");
        FailOnHurdle();
        Assert.DoesNotContain("Ad:", Play("tap Skip"));
    }

    [Fact]
    public void Leaderboard_ShowsReportedBestScore()
    {
        StartRun("isTutorialShown=1 highestScore=12");
        FailOnHurdle();
        Assert.Contains("Leaderboard: best score 12", Play("tap Skip", "tap Leaderboard"));
    }

    [Fact]
    public void Share_TogglesButtonsThatOpenShareAddresses()
    {
        LaunchToMenu();
        // Tapping Share toggles the share buttons, and each button opens its own share address.
        Assert.DoesNotContain("MainMenu/Facebook", Play("tap Share", "show"));
        Assert.Contains("MainMenu/Twitter", Play("tap Share", "show"));
        Assert.Contains("OpenURL: https://www.facebook.com/sharer", Play("tap Facebook"));
        Assert.Contains("OpenURL: https://twitter.com/intent/tweet", Play("tap Twitter"));
    }

    [Fact]
    public void Hint_OpensAndClosesTutorial()
    {
        LaunchToMenu();
        Assert.Contains("Menus/TutorialPanel", Play("tap Hint", "show"));
        string closed = Play("tap TutorialClose", "wait 1.1", "show");
        Assert.DoesNotContain("TutorialPanel", closed);
        Assert.Contains("MainMenu/Play", closed);
    }

    [Fact]
    public void SavedData_SurvivesRestart()
    {
        LaunchToMenu("TotalGems=25");
        AppStore.RecordPurchase(Constants.NoAdsProductId);
        Play("tap NoAds", "tap Settings", "tap Sound", "tap SettingsBack", "tap Balls", "drag -200", "wait 1", "tap UnlockWithGems", "tap BallPlay");
        // RunProgram runs a newline-separated script against the saved state. It shows 5 gems
        // after the 20-gem unlock, ball 2 selected, no NoAds button, no tutorial (BallPlay already
        // showed it) and no sounds (sound was switched off).
        string printed = RunProgram("wait 5\nshow\ntap Balls\nwait 1\nshow\ntap BallPlay\nshow\n");
        Assert.Contains("MainMenu/TotalGems: \"5\"", printed);
        Assert.Contains("BallImages/Ball2", printed);
        Assert.DoesNotContain("MainMenu/NoAds", printed);
        Assert.Contains("ballNumber: \"2/4\"", printed);
        Assert.Contains("HUD/HudHeader/Lives", printed);
        Assert.DoesNotContain("TutorialPanel", printed);
        Assert.DoesNotContain("Sound:", printed);
    }
}
