/*
 * Drives the settings screen. Each toggle flips one UserPrefs flag, saves it, and redraws every
 * button sprite through resetStates, which also runs whenever the screen is enabled. The music
 * toggle also resets background sound through SoundManager. Restoring purchases is delegated to
 * GameManager, and the two popup methods show the outcome. The link buttons open fixed pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsMenuEventListener : MonoBehaviour
{
    public Sprite MusicOn;
    public Sprite MusicOff;
    public Sprite SoundOn;
    public Sprite SoundOff;
    public Sprite VibrateOn;
    public Sprite VibrateOff;
    public Button MusicButton;
    public Button SoundButton;
    public Button VibrateButton;
    public GameObject RestoreSuccessfulPopup;
    public GameObject NothingToRestorePopup;
    public Button restoreButton;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnEnable()
    {
        resetStates();
    }

    public void resetStates()
    {
        if (UserPrefs.isSound)
        {
            SoundButton.GetComponent<Image>().sprite = SoundOn;
        }
        else
        {
            SoundButton.GetComponent<Image>().sprite = SoundOff;
        }

        if (UserPrefs.isMusic)
        {
            MusicButton.GetComponent<Image>().sprite = MusicOn;
        }
        else
        {
            MusicButton.GetComponent<Image>().sprite = MusicOff;
        }

        if (UserPrefs.canVibrate)
        {
            VibrateButton.GetComponent<Image>().sprite = VibrateOn;
        }
        else
        {
            VibrateButton.GetComponent<Image>().sprite = VibrateOff;
        }

        // The restore button is only ever hidden by this class, never shown again.
        if (UserPrefs.allTransactionsRestored)
        {
            restoreButton.gameObject.SetActive(false);
        }
        // Both restore popups close whenever the states are redrawn, including on every toggle.
        RestoreSuccessfulPopup.SetActive(false);
        NothingToRestorePopup.SetActive(false);
    }

    public void ToggleMusic()
    {
        // Each toggle saves immediately, before redrawing the sprites.
        if (UserPrefs.isMusic)
        {
            UserPrefs.isMusic = false;
        }
        else
        {
            UserPrefs.isMusic = true;
        }
        UserPrefs.Save();
        resetStates();
        // Only the music toggle resets background sound.
        SingeltonClass<SoundManager>.Instance.ResetBGSound();
    }

    public void ToggleSound()
    {
        if (UserPrefs.isSound)
        {
            UserPrefs.isSound = false;
        }
        else
        {
            UserPrefs.isSound = true;
        }
        UserPrefs.Save();
        resetStates();
    }

    public void ToggleVibrate()
    {
        if (UserPrefs.canVibrate)
        {
            UserPrefs.canVibrate = false;
        }
        else
        {
            UserPrefs.canVibrate = true;
        }
        UserPrefs.Save();
        resetStates();
    }

    public void OnClickBackButton()
    {
        SingeltonClass<GameManager>.Instance.gamestate = GameState.MAINMENU;
        SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHSCREEN);
        // The popups are closed on the way out; OnEnable would also close them on return.
        RestoreSuccessfulPopup.SetActive(false);
        NothingToRestorePopup.SetActive(false);
        this.GetComponentInParent<MenuManager>().MainMenu.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void OnClickLikeUs()
    {
        Application.OpenURL("https://www.facebook.com/example-game-page/");
    }

    public void OnClickRateUs()
    {
        // The rate link comes from Constants, while the other links are literal strings.
        Application.OpenURL(Constants.Android_RateUs_Link);
    }

    public void OnClickFollowUs()
    {
        Application.OpenURL("https://twitter.com/examplegame");
    }

    public void OnClickPrivacyPolicy()
    {
        Application.OpenURL("https://drive.google.com/file/d/example-privacy-policy/view");
    }

    public void OnClickRestorePurchases()
    {
        SingeltonClass<GameManager>.Instance.restorePurchases();
    }

    public void ShowNothingToRestorePopup()
    {
        NothingToRestorePopup.SetActive(true);
    }

    public void ShowRestoreSuccessfulPopup()
    {
        RestoreSuccessfulPopup.SetActive(true);
        // A successful restore hides the restore button at once, rather than waiting for
        // allTransactionsRestored to be checked on the next enable.
        restoreButton.gameObject.SetActive(false);
    }
}
