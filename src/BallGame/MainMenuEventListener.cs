/*
 * Runs the main menu. It shows the latest score, best score and gem total, keeps only the current
 * ball's image visible, and routes taps to settings, ball selection, leaderboard, sharing and the
 * no-ads purchase. Play starts a run after a one-second animation. On the first ever press it
 * opens the tutorial instead and hooks the tutorial's close button, so closing the tutorial runs
 * the Play handler again. Screen changes set the GameManager state and swap the active menu
 * through the parent MenuManager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace BallGame
{

    public class MainMenuEventListener : MonoBehaviour
    {
        public SocialManager SC;
        public GameObject tutorialPanel;
        public Text Score, HighestScore;
        public Text TotalGems;
        private bool isShowingSocialButtons;
        public Image[] BallImages;
        public Image BG;
        public Button tutorialCloseButton;
        public Button noAds;
        private bool isPlayBtnPressed;
        public Button fb;
        public Button tw;
        void Start()
        {
            // Loads the saved data again; UserPrefs loads itself on first use, before OnEnable.
            UserPrefs.Load();
            // Both scores are filled only here, once. The gem total is also refreshed on every
            // enable.
            Score.text = UserPrefs.LatestScore.ToString();
            HighestScore.text = UserPrefs.highestScore.ToString();
            TotalGems.text = UserPrefs.TotalGems.ToString();
            isShowingSocialButtons = true;
        }

        private void OnEnable()
        {
            TotalGems.text = UserPrefs.TotalGems.ToString();
            // Exactly one image stays active, the one at UserPrefs.currentBall. currentBall must
            // be a valid index into BallImages, as OnClickPlayButton indexes it too.
            for (int i = 0; i < BallImages.Length; i++)
            {
                if (i != UserPrefs.currentBall)
                {
                    BallImages[i].gameObject.SetActive(false);
                }
                else
                {
                    BallImages[i].gameObject.SetActive(true);
                }
            }

            if (UserPrefs.isIgnoreAds)
            {
                disableNoAdsBtn();
            }
            SingeltonClass<SoundManager>.Instance.ResetBGSound();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void disableNoAdsBtn()
        {
            noAds.gameObject.SetActive(false);
        }

        public void OnClickShowLeaderBoard()
        {
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.BUTTONTAP);
            AppAdvisory.social.LeaderboardManager.ShowLeaderboardUI();
        }

        public void OnClickShareButton()
        {
            // Toggles the two share buttons. The flag starts true in Start, so the first tap hides
            // them.
            if (isShowingSocialButtons)
            {
                isShowingSocialButtons = false;
                fb.gameObject.SetActive(false);
                tw.gameObject.SetActive(false);
            }
            else
            {
                isShowingSocialButtons = true;
                fb.gameObject.SetActive(true);
                tw.gameObject.SetActive(true);
            }
        }

        public void OnClickShareOnFB()
        {
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.BUTTONTAP);
            SC.ShareApp();
        }

        public void OnClickShareOnTwitter()
        {
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.BUTTONTAP);
            SC.twitterButtonPressed();
        }

        public void OnClickPlayButton()
        {
            if (UserPrefs.isTutorialShown)
            {
                tutorialCloseButton.onClick.RemoveListener(OnClickPlayButton);
                // Blocks repeat taps during the 1s start animation; StartGameWithDelay clears it.
                if (isPlayBtnPressed)
                {
                    return;
                }
                isPlayBtnPressed = true;
                SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.STARTPRESSED);
                // The animation trigger and the ball's TweenScale play during the one-second wait
                // in StartGameWithDelay.
                GetComponent<Animator>().SetTrigger("PlayPressed");
                BallImages[UserPrefs.currentBall].GetComponent<TweenScale>().enabled = true;
                StartCoroutine(StartGameWithDelay());
            }
            else
            {
                SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
                // Saved before the panel opens, so the tutorial is forced only once even if the
                // app closes while it is showing.
                UserPrefs.isTutorialShown = true;
                UserPrefs.Save();
                tutorialPanel.SetActive(true);
                // Each handler removes itself from the close button once it has run.
                tutorialCloseButton.onClick.AddListener(OnClickPlayButton);
            }
        }

        public void OnClickSettingsButton()
        {
            SingeltonClass<GameManager>.Instance.gamestate = GameState.SETTINGS;
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
            // Deactivating this menu afterwards means OnEnable runs again when the other menu's
            // back button reactivates MainMenu.
            this.GetComponentInParent<MenuManager>().SettingsMenu.SetActive(true);
            this.gameObject.SetActive(false);
        }

        public void OnClickBallSelectionMenu()
        {
            SingeltonClass<GameManager>.Instance.gamestate = GameState.BALLSELECTION;
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
            this.GetComponentInParent<MenuManager>().BallSelectionMenu.SetActive(true);
            this.gameObject.SetActive(false);
        }

        IEnumerator StartGameWithDelay()
        {
            yield return new WaitForSeconds(1f);
            // Clears the guard only after the game has started, then hides this menu.
            ProgressionManager.instance.StartGame();
            isPlayBtnPressed = false;
            this.gameObject.SetActive(false);
        }

        public void OnClickHint()
        {
            tutorialPanel.SetActive(true);
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
            // Hint reuses the tutorial panel but hooks the plain close handler, so closing it only
            // hides the panel.
            tutorialCloseButton.onClick.AddListener(OnClickTutorialCloseButton);
        }

        public void OnClickTutorialCloseButton()
        {
            tutorialCloseButton.onClick.RemoveListener(OnClickTutorialCloseButton);
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
            tutorialPanel.SetActive(false);
        }

        public void onClickNoAdsBtn()
        {
            // The purchase is handed to GameManager. The button itself is hidden through
            // disableNoAdsBtn, which OnEnable calls whenever isIgnoreAds is set.
            SingeltonClass<GameManager>.Instance.NoAdsPurchase();
        }
    }
}
