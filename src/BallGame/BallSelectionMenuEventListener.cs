/*
 * Drives the ball selection screen. On enable it shows the gem total and the ball price, then sets
 * the Play or purchase buttons from the unlock flag of the ball at the slider's current index.
 * Play saves that index as the current ball and then either starts a run or, on the first ever
 * press, opens the tutorial instead. A gem unlock spends the price, saves, and refreshes the same
 * buttons through ResetStatus.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BallGame
{
    public class BallSelectionMenuEventListener : MonoBehaviour
    {
        public Text GemCount;
        public Slidercontroller sc;
        public Text ballNumber;

        public GameObject TutorialPanel;

        public Button InAppbtn1;
        public Button InAppbtn2;
        public Button play;
        public Text ballPrice;
        // Use this for initialization
        void Start()
        {

        }

        private void OnEnable()
        {
            GemCount.text = UserPrefs.TotalGems.ToString();
            ballPrice.text = Constants.BallPriceInGems.ToString();
            ResetStatus();
        }

        // Update is called once per frame
        void Update()
        {
            // The slider index is zero-based, so index 2 shows "3/4". The label is rewritten every
            // frame.
            ballNumber.text = (sc.btnIndex + 1).ToString() + "/4";
        }

        public void OnClickPlay()
        {
            SingeltonClass<GameManager>.Instance.gamestate = GameState.GAMEPLAY;
            // Saved before the tutorial check, so the chosen ball is kept even when the tutorial
            // panel opens instead of a game starting.
            UserPrefs.currentBall = sc.btnIndex;
            UserPrefs.Save();
            ProgressionManager.instance.playerIndex = UserPrefs.currentBall;
            if (UserPrefs.isTutorialShown)
            {
                SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.STARTPRESSED);
                ProgressionManager.instance.StartGame();
                this.gameObject.SetActive(false);
            }
            else
            {
                SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
                // The flag is saved at once, so the tutorial opens only on the first Play and the
                // next press starts the game.
                UserPrefs.isTutorialShown = true;
                UserPrefs.Save();
                TutorialPanel.SetActive(true);
            }
        }

        public void OnClickBackButton()
        {
            SingeltonClass<GameManager>.Instance.gamestate = GameState.MAINMENU;
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
            this.GetComponentInParent<MenuManager>().MainMenu.SetActive(true);
            this.gameObject.SetActive(false);
        }

        public void ResetStatus()
        {
            Debug.Log("UserPrefs.BallsUnlockArray[sc.btnIndex]: sc.btnIndex" + sc.btnIndex.ToString() + ":value" + UserPrefs.BallsUnlockArray[sc.btnIndex]);
            if (UserPrefs.BallsUnlockArray[sc.btnIndex])
            {
                play.gameObject.SetActive(true);
                InAppbtn1.gameObject.SetActive(false);
                InAppbtn2.gameObject.SetActive(false);
            }
            else
            {
                play.gameObject.SetActive(false);

                // A locked ball at index 0 to 2 shows the first purchase button and index 3 shows
                // the second. For any other index neither purchase button is changed.
                if (sc.btnIndex <= 2)
                {
                    InAppbtn1.gameObject.SetActive(true);
                    InAppbtn2.gameObject.SetActive(false);
                }
                else if (sc.btnIndex == 3)
                {
                    InAppbtn2.gameObject.SetActive(true);
                    InAppbtn1.gameObject.SetActive(false);
                }
            }
        }

        public void OnUnlockBallWithGems()
        {
            // Nothing happens for a ball that is already unlocked or when gems fall short, for
            // example 40 gems against a price of 50.
            if (!UserPrefs.BallsUnlockArray[sc.btnIndex] && UserPrefs.TotalGems >= Constants.BallPriceInGems)
            {
                UserPrefs.TotalGems -= Constants.BallPriceInGems;
                UserPrefs.BallsUnlockArray[sc.btnIndex] = true;
                UserPrefs.Save();
                GemCount.text = UserPrefs.TotalGems.ToString();
                ResetStatus();
            }
        }

        public void OnUnlockByInapp()
        { 
            SingeltonClass<GameManager>.Instance.unlockBallWithInApp(sc.btnIndex);
        }
    }
}
