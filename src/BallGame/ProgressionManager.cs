/*
 * Runs one play session as a scene-wide singleton that Player, RowBlock and UI buttons reach
 * through instance, which is set in Awake. Start branches on GameManager's gamestate. On first
 * launch it shows a splash and runs again; from the menu or game over it resets score, lives and
 * color; on REVIVE it restores the saved score and calls StartGame. During play, Player reports
 * points, gems and hits here. CountHit or Failed end the run: Failed saves results to UserPrefs
 * and shows the fail popup, and retry or back reload the scene so Start runs again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
namespace BallGame
{
    public class ProgressionManager : MonoBehaviour
    {
        /// <summary>
        /// One group per selectable ball, indexed by playerIndex; GetNewPlayerSprite picks a color
        /// inside the group.
        /// </summary>
        public PlayerSpriteGroup[] playerSprites;
        /// <summary>
        /// Obstacle sprites, looked up by color in GetObstacleSprite or picked at random in
        /// GetRandomObstacle.
        /// </summary>
        public CustomSprite[] obstacleBalls;

        [HideInInspector]
        public int currScore;
        public static ProgressionManager instance;
        public MenuManager menuManager;
        public HurdleSpawner hurdleSpawner;
        public GameObject HUD;
        public GameObject HudHeader;
        public bool isGamePlay;
        public bool canSpawnHurdles= true;
        public Player player;
        public Text scoreText;
        public Text speedText;
        public Text FailedPopupScore;
        public GameObject failPopup;
        public GameObject tap2StartBtn;
        public Image[] Lives;
        public Sprite DeadHeart;
        public Sprite LiveHeart;
        public Text livesText;
        public const int totalLives = 3;
        int gemsCollected;

        /// <summary>
        /// Stored by StartGame, so the fail popup uses the ad status from the start of the run.
        /// </summary>
        bool isRewardedAdAvailable;
        float gameSpeedOnFail;

        public int playerIndex = 0;

        public GameObject fakeSplash;
        public GameObject fakeSplash1;
        public GameObject Header;

        float timer = 0.0f;

        /// <summary>
        /// Counts down from totalLives. CountHit clamps it at 0, and the start and revive paths set
        /// it back to totalLives.
        /// </summary>
        public int leftLives = totalLives;

        void Awake()
        {
           
        // Awake runs before any Start in the scene, so Player's face coroutine, which reads
        // instance on its first step, finds it set.
        instance = this;
        
        }

 
        // Update is called once per frame
        void Update()
        {

        
           
        }

        /// <summary>
        /// Adds one to the score, refreshes the label and fires the label's INC animation trigger;
        /// scoreText needs an Animator.
        /// </summary>
        public void AddAPoint()
        {
            Debug.Log("Adding a point");
            SingeltonClass<SoundManager>.Instance.playCollectionSound();

            currScore++;
            scoreText.text = currScore.ToString();
            scoreText.GetComponent<Animator>().SetTrigger("INC");

        }

        /// <summary>
        /// Gems are only counted here; they are added to UserPrefs.TotalGems when Failed runs.
        /// </summary>
        public void AddAGem()
        {
           
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.CHANGECOLOR);
            Debug.Log("Adding a Gem");
            gemsCollected++;

        }

        public void Failed()
        {
            // The isGamePlay guard makes the body run once per run, even if an enemy and a final
            // hit arrive together. Clearing it also stops Player's movement and collision
            // handling.
            if (isGamePlay)
            {
                isGamePlay = false;
                gameSpeedOnFail = GameSpeed.instance.gameSpeed;
                SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().volume = 0.3f;
                leftLives = 0;
                for (int i = 0; i < Lives.Length; i++)
                {
                    Lives[i].sprite = DeadHeart;
                    Lives[i].GetComponent<Animator>().SetTrigger("Lost");
                }
                ShatterPlayer();
                // Saves the score, gems and speed for the retry path: REVIVE restores LatestScore,
                // and StartGame restores LatestGameSpeed when ReviveCount is above 0.
                UserPrefs.LatestScore = currScore;

                UserPrefs.TotalGems += gemsCollected;
                UserPrefs.RecentCollectedGems = gemsCollected;
                UserPrefs.LatestGameSpeed = GameSpeed.instance.gameSpeed;
                if (currScore >= UserPrefs.highestScore)
                {
                    UserPrefs.highestScore = currScore;
     

                }
                UserPrefs.Save();
                FailedPopupScore.text = currScore.ToString();

                // Invoke uses scaled time, so with timeScale at 0.7 the 1.5 s delay lasts about
                // 2.1 real seconds.
                Invoke("ShowFailedPopup",1.5f);
                Time.timeScale = 0.7f;
                
                player.trail.enabled = false;
                
            }
        }

        /// <summary>
        /// Hides the ball and spawns the shatter prefab of its current color as a child at double
        /// scale; each prefab needs a RectTransform. Any other color spawns nothing.
        /// </summary>
        public void ShatterPlayer()
        {
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SHATTER);
            player.myImage.enabled = false;
            if (player.spriteColor == SpriteColor.Green)
            {
                GameObject go = Instantiate(player.GreenShatter, player.transform);
                go.GetComponent<RectTransform>().localScale = new Vector3(2f,2f,1f);
            }
            else if (player.spriteColor == SpriteColor.Yellow)
            {
                GameObject go = Instantiate(player.YellowShatter, player.transform);
                go.GetComponent<RectTransform>().localScale = new Vector3(2f, 2f, 1f);
            }
            else if (player.spriteColor == SpriteColor.Purple)
            {
                GameObject go = Instantiate(player.PurpleShatter, player.transform);
                go.GetComponent<RectTransform>().localScale = new Vector3(2f, 2f, 1f);
            }
        }


        public bool isAdAvailable()
        {
           return SingeltonClass<AdsManager>.Instance.isRewardedAdReady();

        }
        /// <summary>
        /// Adds one to ReviveCount before the popup shows. The next StartGame then keeps the saved
        /// game speed instead of going back to 5.
        /// </summary>
        void ShowFailedPopup()
        {
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.LEVELFAIL);
            HudHeader.SetActive(false);
            UserPrefs.ReviveCount++;
            failPopup.SetActive(true);
            failPopup.GetComponent<FailMenuEventListener>().ActivatePopup(isRewardedAdAvailable);
        }

       public void CountHit()
        {
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.WRONGBALLCOLLISION);
            // For example, one hit from 3 lives gives 2, the label reads 2/3, and ManageLifes(1)
            // marks Lives[0] dead. When lives reach 0, Failed runs first and the label still ends
            // at 0/3.
            leftLives--;
            if (leftLives <= 0)
            {
                leftLives = 0;
                Failed();
            }
            livesText.text = leftLives.ToString() + "/" + totalLives.ToString();
            ManageLifes(totalLives - leftLives);
            
        }

        /// <summary>
        /// Marks the first collisions hearts dead and replays their Lost trigger, including hearts
        /// that were already dead. collisions must not be more than Lives.Length.
        /// </summary>
        public void ManageLifes(int collisions)
        {
            for (int i = 0; i < collisions; i++)
            {
                Lives[i].sprite = DeadHeart;
                Lives[i].GetComponent<Animator>().SetTrigger("Lost");
            }
        }


        /// <summary>
        /// Splash for the first launch: it shows for 3 s, hides, waits 1.5 s, turns the music on
        /// and calls Start again. isGameStart was cleared before this began, so the second Start
        /// takes the menu-reset branch.
        /// </summary>
        IEnumerator fakeSplashWait()
        {
            fakeSplash.GetComponent<Animator>().SetBool("Appear",true);
            yield return new WaitForSeconds(3f);
            fakeSplash1.SetActive(false);
            fakeSplash.GetComponent<Animator>().SetBool("Appear", false);
            yield return new WaitForSeconds(1.5f);
            SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().enabled = true;
            Start();
        }
        
        void Start()
        {
           
            
               // Only GAMEOVER, MAINMENU and REVIVE are handled; any other state leaves everything
               // as it is.
               if (SingeltonClass<GameManager>.Instance.gamestate == GameState.GAMEOVER || SingeltonClass<GameManager>.Instance.gamestate == GameState.MAINMENU)
                {
                if (UserPrefs.isGameStart)
                {
                    UserPrefs.isGameStart = false;
                    SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().enabled = false;
                    fakeSplash.SetActive(true);
                    StartCoroutine(fakeSplashWait());

                }
                else
                {
                    fakeSplash.SetActive(false);
                    fakeSplash1.SetActive(false);
                    SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().enabled = true;
                    // Keeps the last run's score in previousScore before this branch sets
                    // currScore to 0.
                    UserPrefs.previousScore = UserPrefs.LatestScore;

                    canSpawnHurdles = false;
                    HUD.SetActive(false);
                    SingeltonClass<GameManager>.Instance.gamestate = GameState.MAINMENU;
                    menuManager.MainMenu.SetActive(true);
                    UserPrefs.PlayerColor = 0;
                    // playerIndex must be set before ChangeSprite, which reads it through
                    // GetNewPlayerSprite.
                    playerIndex = UserPrefs.currentBall;
                    player.ChangeSprite(SpriteColor.Green);
                    UserPrefs.ReviveCount = 0;
                    UserPrefs.ReviveVideoShown = false;
                    UserPrefs.canRevive = true;
                    failPopup.SetActive(false);
                    leftLives = totalLives;

                    currScore = 0;
                    scoreText.text = currScore.ToString();


                    livesText.text = leftLives.ToString() + "/" + totalLives.ToString();
                }
                }
                else if (SingeltonClass<GameManager>.Instance.gamestate == GameState.REVIVE)
                {
                    fakeSplash.SetActive(false);
                    fakeSplash1.SetActive(false);
                    Header.SetActive(true);
                    SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().volume = 1;
                    canSpawnHurdles = true;

                    HUD.SetActive(true);
                    playerIndex = UserPrefs.currentBall;
                    player.ChangeSprite(SpriteColor.Green);
                    failPopup.SetActive(false);
                    leftLives = totalLives;

                    // A revive carries the failed run's score forward instead of starting at 0.
                    currScore = UserPrefs.LatestScore;
                    scoreText.text = currScore.ToString();


                    livesText.text = leftLives.ToString() + "/" + totalLives.ToString();
                    StartGame();
                }


            


          }

        /// <summary>
        /// Starts play. A fresh run (ReviveCount 0) takes its color from the chosen ball and speed
        /// 5, while a revived run keeps LatestGameSpeed. UserPrefs.PlayerColor then selects the
        /// sprite, the trail gradient and hurdleSpawner.currColorBlock. A PlayerColor outside 0..2
        /// leaves the sprite unchanged.
        /// </summary>
        public void StartGame()
        {
            SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().volume = 1;
            canSpawnHurdles = true;
            HUD.SetActive(true);
            Header.SetActive(true);
            SingeltonClass<GameManager>.Instance.gamestate = GameState.GAMEPLAY;

            SingeltonClass<SoundManager>.Instance.ResetBGSound();

            playerIndex = UserPrefs.currentBall;
            if (UserPrefs.ReviveCount == 0)
            {
                getBallColor();
       
               
                GameSpeed.instance.gameSpeed = 5f; 
              
               
            }
            else
            {
              GameSpeed.instance.gameSpeed = UserPrefs.LatestGameSpeed;
            }

            // Sets currColorBlock to -1, 0 and 2 for green, yellow and purple.
            if (UserPrefs.PlayerColor == 0)
            {
                player.ChangeSprite(SpriteColor.Green);
                hurdleSpawner.currColorBlock = -1;
                player.trail.colorGradient = player.greenGradient;
            }
            else if (UserPrefs.PlayerColor == 1)
            {
                player.ChangeSprite(SpriteColor.Yellow);
                hurdleSpawner.currColorBlock = 0;
                player.trail.colorGradient = player.yellowGradient;
            }
            else if (UserPrefs.PlayerColor == 2)
            {

                player.ChangeSprite(SpriteColor.Purple);
                hurdleSpawner.currColorBlock = 2;
                player.trail.colorGradient = player.purpleGradient;
            }

            player.gameObject.SetActive(true);
            player.trail.enabled = true;
            Time.timeScale = 1f;

            tap2StartBtn.SetActive(false);

            leftLives = totalLives;
            failPopup.SetActive(false);
    
            // Set after the player is reactivated and recolored; this flag is what lets Player's
            // Update and trigger handlers act.
            isGamePlay = true;

            player.myImage.enabled = true;
            scoreText.text = currScore.ToString();
            livesText.text = leftLives.ToString() + "/" + totalLives.ToString();

            isRewardedAdAvailable = isAdAvailable();
        }

        /// <summary>
        /// Maps the chosen ball to a starting color code: ball 0 to green (0), balls 1 and 2 to
        /// purple (2), ball 3 to yellow (1). Any other index keeps the current PlayerColor.
        /// </summary>
        public void getBallColor()
        {
            switch (UserPrefs.currentBall)
            {
                case 0:
                    UserPrefs.PlayerColor = 0;
                    break;
                case 1:
                    UserPrefs.PlayerColor = 2;
                    break;
                case 2:
                    UserPrefs.PlayerColor = 2;
                    break;
                case 3:
                    UserPrefs.PlayerColor = 1;
                    break;


            }
        }

        public void OnClickTaptoStart()
        {
            StartGame();
        }

        public void onClickRetryByWatchingVideo()
        {
         
            SingeltonClass<AdsManager>.Instance.showAd("rewardedVideo");

        }
        /// <summary>
        /// Runs only when canRevive is set. It takes gemsToSubtractOnRevive from TotalGems, saves,
        /// sets REVIVE and reloads the scene, so Start calls StartGame with the saved score.
        /// </summary>
        public void OnClickRetry()
        {
            if (UserPrefs.canRevive)
            {

                SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.BUTTONTAP);
                SingeltonClass<GameManager>.Instance.gamestate = GameState.REVIVE;
                UserPrefs.TotalGems -= UserPrefs.gemsToSubtractOnRevive;
                UserPrefs.Save();
                SceneManager.LoadSceneAsync("Gameplay");

            }
        }


        /// <summary>
        /// Submits the score, switches to MAINMENU, shows an ad and reloads the scene through
        /// OnClickBack; Start then resets to the menu.
        /// </summary>
        public void OnclickSkip()
        {
            SingeltonClass<GameManager>.Instance.addScoreToLeaderBoard();
            SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().volume = 1;
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.BUTTONTAP);
            SingeltonClass<GameManager>.Instance.gamestate = GameState.MAINMENU;
            SingeltonClass<AdsManager>.Instance.showAd("video");
            OnClickBack();
           
        }

        /// <summary>
        /// Random.Range with ints leaves out the upper bound, so every index of obstacleBalls can
        /// be picked.
        /// </summary>
        public CustomSprite GetRandomObstacle()
        {
            int rand = Random.Range(0,obstacleBalls.Length);
            return obstacleBalls[rand];
        }


        /// <summary>
        /// Returns the image of the last entry whose color matches, and entry 0 when none match;
        /// obstacleBalls must not be empty.
        /// </summary>
        public Sprite GetObstacleSprite(SpriteColor _color)
        {
            int matchIndex = 0;
            for(int i = 0; i < obstacleBalls.Length; i++)
            {
               
                if (_color == obstacleBalls[i].color)
                {
                    matchIndex = i;
                }
                
            }
            return obstacleBalls[matchIndex].image;
        }

        /// <summary>
        /// Returns the last color variant of the current ball that matches, and variant 0 when none
        /// match; the fallback's color then becomes the player's color in ChangeSprite.
        /// </summary>
        public AnimatedSprites GetNewPlayerSprite(SpriteColor _color)
        {
            int matchIndex = 0;
            for (int j = 0; j < playerSprites[playerIndex].colorGroup.Length; j++)
            {

                if (_color == playerSprites[playerIndex].colorGroup[j].color)
                {
                    matchIndex = j;
                }
                
            }
            return playerSprites[playerIndex].colorGroup[matchIndex];
        }

        public void OnClickBack()
        {
            Debug.LogError("Inside On Click Back");
            // Restores the music volume, which Failed lowered to 0.3, before reloading.
            SingeltonClass<SoundManager>.Instance.GetComponent<AudioSource>().volume = 1;
            SceneManager.LoadSceneAsync("GamePlay");
        }

        /// <summary>
        /// Revives in place without a reload. It restores hearts, lives, time scale and play, then
        /// turns hurdle spawning back on 2 s later through enableHurdles.
        /// </summary>
        public void RevivePlayer()
        {

            player.myImage.enabled = true;
            player.trail.enabled = true;
            failPopup.SetActive(false);
            leftLives = totalLives;
            livesText.text = leftLives.ToString() + "/" + totalLives.ToString();
            for (int i = 0; i < Lives.Length; i++)
            {
                Lives[i].sprite = LiveHeart;
            }

            Time.timeScale = 1f;
            isGamePlay = true;
            StartCoroutine(enableHurdles());
            
        }

        IEnumerator enableHurdles()
        {
            yield return new WaitForSeconds(2f);
            canSpawnHurdles = true;
        }

          
    }

}
