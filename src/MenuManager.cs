/*
 * Holds references to the main, settings and ball selection menu objects and forwards each call to
 * the listener component on the matching object. This gives other code one place to reach all
 * three menus.
 */
using BallGame;
using UnityEngine;

public class MenuManager : MonoBehaviour
{
    public GameObject MainMenu;
    public GameObject SettingsMenu;
    public GameObject BallSelectionMenu;

    void Start()
    {

    }

    void Update()
    {

    }

    public void disableNoAdsBtn()
    {
        MainMenu.GetComponent<MainMenuEventListener>().disableNoAdsBtn();
    }

    public void showRestoreSuccessfulPopup()
    {
        SettingsMenu.GetComponent<SettingsMenuEventListener>().ShowRestoreSuccessfulPopup();
    }

    public void showNothingToRestorePopup()
    {
        SettingsMenu.GetComponent<SettingsMenuEventListener>().ShowNothingToRestorePopup();
    }
    public void resetBallsStatus()
    {
        Debug.Log("IAP >> Reseting ball status");
        BallSelectionMenu.GetComponent<BallSelectionMenuEventListener>().ResetStatus();
    }
}
