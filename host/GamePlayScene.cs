/*
 * Builds the whole GamePlay scene in one call to Build, creating each object and pointing every
 * component field at the objects, sprites and clips its code reads later. Helper builders return
 * the root object or component that Build stores on ProgressionManager, MenuManager or
 * InputManager. Every object goes through Make, which parents, places and activates it; MakeImage,
 * MakeText and MakeButton add the UI component on top. Order matters where a later step reads an
 * earlier result: the tutorial panel and its close button exist before the two menus that hold
 * them, and the player before InputManager is given it.
 */
using System;
using System.Linq;
using BallGame;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the GamePlay scene in code: the objects, components and references that the Unity scene
/// holds, on a canvas of 680 x 1280 with its centre at 0,0. Sprites and clips are blank placeholders
/// named for what they show.
/// </summary>
public static class GamePlayScene
{
    /// <summary>
    /// The three colours, used both for naming sprites by their enum names and for choosing gate
    /// colours by index.
    /// </summary>
    static readonly SpriteColor[] colors = { SpriteColor.Green, SpriteColor.Yellow, SpriteColor.Purple };
    /// <summary>
    /// The spacing between lane centres: parts and player sit at x = (lane - 1) * laneX, so lanes
    /// 0, 1 and 2 land at -104, 0 and 104.
    /// </summary>
    const float laneX = 104f;

    public static void Build()
    {
        SoundManager sound = Make("SoundManager").AddComponent<SoundManager>();
        sound.gameObject.AddComponent<AudioSource>();
        // One clip per SoundState name, taken from Enum.GetNames in declaration order, so
        // PlaySound's (int)state index picks the clip named for that state; a new enum value gets
        // its clip here without other changes.
        sound.sounds = Enum.GetNames(typeof(SoundManager.SoundState)).Select(n => new AudioClip(n)).ToArray();
        sound.collectionSound = new AudioClip("COLLECT");
        sound.bgMusic = new AudioClip("BackgroundMusic");
        Make("GameManager").AddComponent<GameManager>();
        Make("AdsManager").AddComponent<AdsManager>();
        // The camera is kept in a local because InputManager receives it further down.
        Camera mainCam = Make("Main Camera").AddComponent<Camera>();
        GameSpeed gameSpeed = Make("GameSpeed").AddComponent<GameSpeed>();
        ProgressionManager progression = Make("ProgressionManager").AddComponent<ProgressionManager>();

        // Four balls, as many as UserPrefs.BallsUnlockArray holds, each with one group per colour
        // of two frames; ball 3 in purple, for example, gets "Ball3_Purple_1" and
        // "Ball3_Purple_2".
        progression.playerSprites = Enumerable.Range(1, 4).Select(ball => new PlayerSpriteGroup
        {
            colorGroup = colors.Select(c => new AnimatedSprites { color = c, image = new[] { new Sprite($"Ball{ball}_{c}_1"), new Sprite($"Ball{ball}_{c}_2") } }).ToArray()
        }).ToArray();
        // One obstacle sprite per colour, so whatever the player's colour, two other colours exist
        // for Circle's obstacle launch, which redraws until the colour differs.
        progression.obstacleBalls = colors.Select(c => new CustomSprite { color = c, image = new Sprite("Ball_" + c) }).ToArray();
        progression.player = BuildPlayer();
        progression.hurdleSpawner = BuildHurdleSpawner();

        GameObject menus = Make("Menus");
        // The chained assignment gives ProgressionManager and the local the same MenuManager.
        MenuManager menuManager = progression.menuManager = menus.AddComponent<MenuManager>();
        // The panel sits directly under Menus, not inside a menu, because the main menu and the
        // ball selection menu both hold it; it starts hidden.
        GameObject tutorialPanel = MakeImage("TutorialPanel", menus, active: false).gameObject;
        // The listener captures the panel and hides it directly, with no menu code involved.
        Button tutorialClose = MakeButton("TutorialClose", tutorialPanel, () => tutorialPanel.SetActive(false));
        menuManager.MainMenu = BuildMainMenu(menus, tutorialPanel, tutorialClose);
        menuManager.SettingsMenu = BuildSettingsMenu(menus);
        menuManager.BallSelectionMenu = BuildBallSelectionMenu(menus, tutorialPanel);

        // The HUD starts hidden, and everything built under it stays hidden with it until it is
        // activated.
        GameObject hud = progression.HUD = Make("HUD", active: false);
        GameObject hudHeader = progression.HudHeader = Make("HudHeader", hud);
        progression.scoreText = MakeText("Score", hudHeader);
        progression.scoreText.gameObject.AddComponent<Animator>();
        progression.LiveHeart = new Sprite("LiveHeart");
        progression.DeadHeart = new Sprite("DeadHeart");
        // Three hearts, Heart1 to Heart3, each starting with the LiveHeart sprite; LiveHeart and
        // DeadHeart above are the two sprites a heart can swap between.
        progression.Lives = Enumerable.Range(1, 3).Select(i => MakeImage("Heart" + i, hudHeader, "LiveHeart")).ToArray();
        foreach (Image heart in progression.Lives)
        {
            heart.gameObject.AddComponent<Animator>();
        }
        progression.livesText = MakeText("Lives", hudHeader);
        // Header is hidden on its own inside the HUD, so activating the HUD does not show the
        // speed text until Header is activated too.
        progression.Header = Make("Header", hud, active: false);
        progression.speedText = MakeText("Speed", progression.Header);
        progression.tap2StartBtn = MakeButton("TapToStart", hud, progression.OnClickTaptoStart).gameObject;

        InputManager input = Make("InputManager").AddComponent<InputManager>();
        input.mainCam = mainCam;
        input.player = progression.player;
        input.inputText = MakeText("ControlText", hud);
        // The Control button's reference is not kept; only its listener links it to InputManager.
        MakeButton("Control", hud, input.SwitchControl);
        // Left and Right go under a shared container so InputManager can show or hide both through
        // controlButtons.
        input.controlButtons = Make("ControlButtons", hud);
        MakeButton("Left", input.controlButtons, input.OnTapLeftControlButton);
        MakeButton("Right", input.controlButtons, input.OnTapRightControlButton);

        progression.failPopup = BuildFailPopup(progression);
        // The splash image uses the sprite "Splash" and starts hidden, while fakeSplash1 below
        // starts shown; both sit at the scene root.
        progression.fakeSplash = MakeImage("fakeSplash", null, "Splash", active: false).gameObject;
        progression.fakeSplash.AddComponent<Animator>();
        progression.fakeSplash1 = MakeImage("fakeSplash1", null, "SplashLogo").gameObject;
    }

    static Player BuildPlayer()
    {
        // The player starts hidden, and its child effects are hidden with it.
        GameObject go = Make("Player", active: false);
        Player player = go.AddComponent<Player>();
        player.myImage = go.AddComponent<Image>();
        go.AddComponent<Collider2D>();
        // Three positions at y -450, in Lane order left, center, right; x comes from laneX, giving
        // -104, 0 and 104.
        player.lanePositions = new[] { -laneX, 0f, laneX }.Select(x => new Vector3(x, -450f, 0f)).ToArray();
        // Index 1 is Lane.center, so the player begins in the middle lane.
        go.transform.localPosition = player.lanePositions[1];
        // A straight line from 0 at time 0 to 1 at time 1.
        player.moveCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        // Prefabs: assets, outside the scene's active objects.
        GameObject prefabs = Make("Prefabs", active: false);
        // The three shatter objects sit under the hidden Prefabs root, so they stay hidden
        // whatever their own state.
        player.GreenShatter = Make("GreenShatter", prefabs);
        player.YellowShatter = Make("YellowShatter", prefabs);
        player.PurpleShatter = Make("PurpleShatter", prefabs);
        foreach (GameObject shatter in new[] { player.GreenShatter, player.YellowShatter, player.PurpleShatter })
        {
            shatter.AddComponent<ParticleSystem>();
        }
        // These effects are children of the player, so they move with it.
        player.sparksOpponent = Make("SparksOpponent", go).AddComponent<ParticleSystem>();
        player.glowSameColor = Make("GlowSameColor", go).AddComponent<ParticleSystem>();
        player.smoke = Make("Smoke", go).AddComponent<ParticleSystem>();
        player.glowGem = Make("GlowGem", go).AddComponent<ParticleSystem>();
        player.glowGate = Make("GlowGate", go).AddComponent<ParticleSystem>();
        player.greenGradient = new Gradient();
        player.yellowGradient = new Gradient();
        player.purpleGradient = new Gradient();
        player.trail = Make("Trail", go).AddComponent<LineRenderer>();
        return player;
    }

    // The pools wait above the top of the screen, where launches start.
    static HurdleSpawner BuildHurdleSpawner()
    {
        // y 760 is above the canvas's top edge at 640 (half of 1280); launches from local zero
        // start here.
        GameObject go = Make("HurdleSpawner", null, 0f, 760f);
        HurdleSpawner spawner = go.AddComponent<HurdleSpawner>();
        // Each hurdle leaves one lane open.
        spawner.allHurdles = Enumerable.Range(0, 3).Select(gap =>
        {
            // Hurdle g leaves lane g open: Hurdle1, for example, gets parts at x -104 and 104 and
            // none in the centre.
            HurdleBlock hurdle = Make("Hurdle" + gap, go).AddComponent<HurdleBlock>();
            foreach (int lane in Enumerable.Range(0, 3).Where(lane => lane != gap))
            {
                Part(MakeImage("HurdlePart", hurdle.gameObject, "Hurdle", (lane - 1) * laneX), "Enemy");
            }
            return hurdle;
        }).ToArray();
        // Four ball rows, each of one row with three circles.
        spawner.allCircles = Enumerable.Range(0, 4).Select(i => MakeRowBlock("BallRow" + i, go)).ToArray();
        // Each gate has the three colours in another order.
        spawner.allColorBlocks = Enumerable.Range(0, 3).Select(i =>
        {
            ColorChangeBlock gate = Make("ColorGate" + i, go).AddComponent<ColorChangeBlock>();
            for (int lane = 0; lane < 3; lane++)
            {
                // Gate i shifts the colour order by i: gate 1 gets Yellow, Purple and Green from
                // left to right.
                SpriteColor color = colors[(i + lane) % 3];
                Image part = MakeImage("GatePart", gate.gameObject, "Gate_" + color, (lane - 1) * laneX);
                // Part tags the object and adds its collider before ColorChangeBlockPart records
                // the lane's colour.
                Part(part, "ColorBlock").gameObject.AddComponent<ColorChangeBlockPart>().spriteColor = color;
            }
            return gate;
        }).ToArray();
        // Two gem rows, marked as gem blocks and given their gem and static hurdle sprites just
        // below.
        spawner.allGemsBlock = Enumerable.Range(0, 2).Select(i => MakeRowBlock("GemRow" + i, go)).ToArray();
        foreach (RowBlock gems in spawner.allGemsBlock)
        {
            gems.isGemBlock = true;
            gems.gemSprite = new Sprite("Gem");
            gems.staticHurdles = new[] { new Sprite("StaticHurdle") };
        }
        return spawner;
    }

    /// <summary>
    /// Tags the part and gives it a 100 x 40 collider; with lanes 104 apart this leaves 4 units
    /// between neighbouring parts. Returns the same image so calls can chain.
    /// </summary>
    static Image Part(Image part, string tag)
    {
        part.gameObject.tag = tag;
        part.gameObject.AddComponent<Collider2D>().size = new Vector2(100f, 40f);
        return part;
    }

    static RowBlock MakeRowBlock(string name, GameObject parent)
    {
        RowBlock block = Make(name, parent).AddComponent<RowBlock>();
        // A single row whose three circles are children of the block; they all start at local zero
        // until a launch places them.
        block.rows = new[] { new Row { circles = Enumerable.Range(0, 3).Select(_ => MakeCircle(block.gameObject)).ToArray() } };
        return block;
    }

    static GameObject MakeCircle(GameObject row)
    {
        GameObject go = Make("Circle", row);
        Circle circle = go.AddComponent<Circle>();
        // The image is added directly, not through MakeImage, so it has no sprite until Circle's
        // Show sets one.
        circle.myImage = go.AddComponent<Image>();
        go.AddComponent<Collider2D>();
        return go;
    }

    static GameObject BuildMainMenu(GameObject menus, GameObject tutorialPanel, Button tutorialClose)
    {
        GameObject go = Make("MainMenu", menus, active: false);
        MainMenuEventListener menu = go.AddComponent<MainMenuEventListener>();
        go.AddComponent<Animator>();
        menu.SC = go.AddComponent<SocialManager>();
        menu.tutorialPanel = tutorialPanel;
        menu.tutorialCloseButton = tutorialClose;
        menu.BG = MakeImage("BG", go);
        menu.Score = MakeText("Score", go);
        menu.HighestScore = MakeText("HighestScore", go);
        menu.TotalGems = MakeText("TotalGems", go);
        GameObject ballImages = Make("BallImages", go);
        // Four images, Ball1 to Ball4, under a shared BallImages holder.
        menu.BallImages = Enumerable.Range(1, 4).Select(i => MakeImage("Ball" + i, ballImages)).ToArray();
        foreach (Image ball in menu.BallImages)
        {
            // Each tween scales from its default 1 up to 1.5 over its default second.
            TweenScale tween = ball.gameObject.AddComponent<TweenScale>();
            tween.to = new Vector3(1.5f, 1.5f, 1f);
            // Disabled so the tween does not run at once; enabling it starts over from the
            // beginning.
            tween.enabled = false;
        }
        MakeButton("Play", go, menu.OnClickPlayButton);
        MakeButton("Settings", go, menu.OnClickSettingsButton);
        MakeButton("Balls", go, menu.OnClickBallSelectionMenu);
        MakeButton("Share", go, menu.OnClickShareButton);
        // Only the Facebook, Twitter and NoAds buttons are kept on the listener; the rest are
        // reached only through their listeners.
        menu.fb = MakeButton("Facebook", go, menu.OnClickShareOnFB);
        menu.tw = MakeButton("Twitter", go, menu.OnClickShareOnTwitter);
        MakeButton("Leaderboard", go, menu.OnClickShowLeaderBoard);
        MakeButton("Hint", go, menu.OnClickHint);
        menu.noAds = MakeButton("NoAds", go, menu.onClickNoAdsBtn);
        return go;
    }

    static GameObject BuildSettingsMenu(GameObject menus)
    {
        GameObject go = Make("SettingsMenu", menus, active: false);
        SettingsMenuEventListener settings = go.AddComponent<SettingsMenuEventListener>();
        settings.MusicOn = new Sprite("MusicOn");
        settings.MusicOff = new Sprite("MusicOff");
        settings.SoundOn = new Sprite("SoundOn");
        settings.SoundOff = new Sprite("SoundOff");
        settings.VibrateOn = new Sprite("VibrateOn");
        settings.VibrateOff = new Sprite("VibrateOff");
        settings.MusicButton = MakeButton("Music", go, settings.ToggleMusic);
        settings.SoundButton = MakeButton("Sound", go, settings.ToggleSound);
        settings.VibrateButton = MakeButton("Vibrate", go, settings.ToggleVibrate);
        settings.restoreButton = MakeButton("Restore", go, settings.OnClickRestorePurchases);
        MakeButton("SettingsBack", go, settings.OnClickBackButton);
        MakeButton("LikeUs", go, settings.OnClickLikeUs);
        MakeButton("RateUs", go, settings.OnClickRateUs);
        MakeButton("FollowUs", go, settings.OnClickFollowUs);
        MakeButton("PrivacyPolicy", go, settings.OnClickPrivacyPolicy);
        // Both popups start hidden under the settings menu, each with its fixed message.
        settings.RestoreSuccessfulPopup = MakePopup("RestoreSuccessfulPopup", go, "Restore successful");
        settings.NothingToRestorePopup = MakePopup("NothingToRestorePopup", go, "Nothing to restore");
        return go;
    }

    static GameObject MakePopup(string name, GameObject parent, string message)
    {
        // Built hidden, with the shared "Popup" sprite rather than one named after it.
        GameObject popup = MakeImage(name, parent, "Popup", active: false).gameObject;
        MakeText("Message", popup).text = message;
        // OK hides the popup it belongs to, through the captured local.
        MakeButton("OK", popup, () => popup.SetActive(false));
        return popup;
    }

    static GameObject BuildBallSelectionMenu(GameObject menus, GameObject tutorialPanel)
    {
        GameObject go = Make("BallSelectionMenu", menus, active: false);
        BallSelectionMenuEventListener menu = go.AddComponent<BallSelectionMenuEventListener>();
        menu.TutorialPanel = tutorialPanel;
        menu.GemCount = MakeText("GemCount", go);
        menu.ballNumber = MakeText("ballNumber", go);
        menu.ballPrice = MakeText("ballPrice", go);
        menu.play = MakeButton("BallPlay", go, menu.OnClickPlay);
        MakeButton("BallsBack", go, menu.OnClickBackButton);
        // Both purchase buttons call the same OnUnlockByInapp.
        menu.InAppbtn1 = MakeButton("InApp1", go, menu.OnUnlockByInapp);
        menu.InAppbtn2 = MakeButton("InApp2", go, menu.OnUnlockByInapp);
        MakeButton("UnlockWithGems", go, menu.OnUnlockBallWithGems);

        GameObject carousel = Make("Carousel", go);
        Slidercontroller slider = menu.sc = carousel.AddComponent<Slidercontroller>();
        // The carousel keeps a reference back to the menu that owns it.
        slider.BS = menu;
        GameObject panel = Make("Panel", carousel);
        slider.panel = (RectTransform)panel.transform;
        // Four ball buttons, Ball1 to Ball4, at x 0, 200, 400 and 600 inside the panel; the null
        // action leaves them with no click listener.
        slider.BallsArray = Enumerable.Range(0, 4).Select(i => MakeButton("Ball" + (i + 1), panel, null, i * 200f)).ToArray();
        slider.center = (RectTransform)Make("Center", carousel).transform;
        slider.Divider = MakeImage("Divider", carousel);
        return go;
    }

    static GameObject BuildFailPopup(ProgressionManager progression)
    {
        // The fail popup sits at the scene root, hidden, with the shared "Popup" sprite.
        GameObject go = MakeImage("FailPopup", null, "Popup", active: false).gameObject;
        FailMenuEventListener fail = go.AddComponent<FailMenuEventListener>();
        go.AddComponent<AudioSource>();
        fail.ReviveActiveSprite = new Sprite("ReviveActive");
        fail.ReviveDisabledSprite = new Sprite("ReviveDisabled");
        // The score text is stored on ProgressionManager, not on the fail listener.
        progression.FailedPopupScore = MakeText("FailedPopupScore", go);
        // Reviving with gems calls ProgressionManager.OnClickRetry, the same method AdsManager
        // calls after a finished rewarded video.
        fail.reviveWithGems = MakeButton("ReviveWithGems", go, progression.OnClickRetry);
        fail.gemAmountToRevive = MakeText("GemAmount", fail.reviveWithGems.gameObject);
        fail.reviveWithVideo = MakeButton("ReviveWithVideo", go, progression.onClickRetryByWatchingVideo);
        fail.disabledRevive = MakeImage("DisabledRevive", go, active: false);
        // No listener: the NoGems button does nothing when clicked.
        fail.noGems = MakeButton("NoGems", go, null);
        fail.noGemsCount = MakeText("NoGemsCount", fail.noGems.gameObject);
        MakeButton("Skip", go, progression.OnclickSkip);
        // The countdown 3, 2, 1: each number shows the next after a second; the last skips.
        GameObject next = null;
        // Built in reverse so each number can point at the one already made: "1" has no next and
        // is last, "2" points at "1", and "3" points at "2".
        foreach (string number in new[] { "1", "2", "3" })
        {
            Text text = MakeText(number, go);
            text.text = number;
            LevelFailTimer timer = text.gameObject.AddComponent<LevelFailTimer>();
            timer.isLastNumber = next == null;
            timer.Next = next;
            // Only "3" starts shown; each later number is shown when the one before it moves on.
            text.gameObject.SetActive(number == "3");
            next = text.gameObject;
        }
        return go;
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        // A null parent passes a null transform, so the object stays at the scene root.
        go.transform.SetParent(parent?.transform);
        // The position is local to the parent, with z always 0.
        go.transform.localPosition = new Vector3(x, y, 0f);
        go.SetActive(active);
        return go;
    }

    static Image MakeImage(string name, GameObject parent, string sprite = null, float x = 0f, bool active = true)
    {
        Image image = Make(name, parent, x, 0f, active).AddComponent<Image>();
        // The sprite defaults to the object's own name, so MakeImage("BG", go) gets a sprite named
        // "BG".
        image.sprite = new Sprite(sprite ?? name);
        return image;
    }

    static Text MakeText(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Text>();
    }

    static Button MakeButton(string name, GameObject parent, UnityAction onClick, float x = 0f)
    {
        // Every button is also an image whose sprite shares the button's name, and y is always 0.
        Button button = MakeImage(name, parent, null, x).gameObject.AddComponent<Button>();
        // A null action adds no listener, leaving the button without a click action.
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }
}
