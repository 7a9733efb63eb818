/*
 * Configures the revive popup shown on failure, based on UserPrefs.ReviveCount. At count 1 it
 * offers a video revive when an ad is available and the latest score reaches either the best score
 * or half the previous score; otherwise it offers a revive for 1 gem. At count 2 the cost is 3
 * gems, and at count 3 no revive is offered. The chosen cost is written to
 * UserPrefs.gemsToSubtractOnRevive, and the gem button's sprite shows whether the gem total covers
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class FailMenuEventListener : MonoBehaviour
{
    public Sprite ReviveDisabledSprite;
    public Sprite ReviveActiveSprite;
    public Button reviveWithGems;
    public Button reviveWithVideo;
    public Image disabledRevive;
    public Text gemAmountToRevive;
    public Button noGems;
    public Text noGemsCount;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ActivatePopup(bool isAdAvailable)
    {

        // The popup's AudioSource follows the sound setting each time the popup opens.
        if (UserPrefs.isSound)
        {
            GetComponent<AudioSource>().enabled = true;
        }
        else
        {
            GetComponent<AudioSource>().enabled = false;
        }

        // Hidden first; only the count-3 branch shows it again.
        disabledRevive.gameObject.SetActive(false);
        // Any ReviveCount other than 1, 2 or 3 changes only the audio and hides the disabled
        // image.
        if (UserPrefs.ReviveCount == 1 )
        {
            if (isAdAvailable)
            {
                // For example, with best 50, previous 40 and latest 20, 20 is at least half of 40,
                // so the video is offered.
                if (UserPrefs.LatestScore >= UserPrefs.highestScore || UserPrefs.LatestScore >= UserPrefs.previousScore / 2)
                {
                    UserPrefs.ReviveVideoShown = true;
                    reviveWithGems.gameObject.SetActive(false);
                    reviveWithVideo.gameObject.SetActive(true);
                    // A video revive costs no gems.
                    UserPrefs.gemsToSubtractOnRevive = 0;
                }
                else
                {
                    UserPrefs.ReviveVideoShown = false;
                    reviveWithGems.gameObject.SetActive(true);
                    reviveWithVideo.gameObject.SetActive(false);
                    UserPrefs.gemsToSubtractOnRevive = 1;
                    gemAmountToRevive.text = UserPrefs.gemsToSubtractOnRevive.ToString();
                    noGemsCount.text = UserPrefs.gemsToSubtractOnRevive.ToString();
                    if (UserPrefs.TotalGems >= UserPrefs.gemsToSubtractOnRevive)
                    {
                        Debug.LogError("Ok");
                        reviveWithGems.GetComponent<Image>().sprite = ReviveActiveSprite;
                    }
                    else
                    {
                        Debug.LogError("Not Ok");
                        reviveWithGems.GetComponent<Image>().sprite = ReviveDisabledSprite;
                        // This method only clears canRevive; it never sets it back to true.
                        UserPrefs.canRevive = false;
                    }
                }
            }
            else
            {
                UserPrefs.ReviveVideoShown = false;
                reviveWithGems.gameObject.SetActive(true);
                reviveWithVideo.gameObject.SetActive(false);
                UserPrefs.gemsToSubtractOnRevive = 1;
                gemAmountToRevive.text = UserPrefs.gemsToSubtractOnRevive.ToString();
                noGemsCount.text = UserPrefs.gemsToSubtractOnRevive.ToString();
                if (UserPrefs.TotalGems >= UserPrefs.gemsToSubtractOnRevive)
                {
                    Debug.LogError("Ok");
                    reviveWithGems.GetComponent<Image>().sprite = ReviveActiveSprite;
                }
                else
                {
                    Debug.LogError("Not Ok");
                    reviveWithGems.GetComponent<Image>().sprite = ReviveDisabledSprite;
                    UserPrefs.canRevive = false;
                }
            }
        }
        else if (UserPrefs.ReviveCount == 2)
        {
            reviveWithGems.gameObject.SetActive(true);
            // The second revive costs 3 gems; with only 2 gems the disabled sprite is shown.
            UserPrefs.gemsToSubtractOnRevive = 3;
            gemAmountToRevive.text = UserPrefs.gemsToSubtractOnRevive.ToString();
            noGemsCount.text = UserPrefs.gemsToSubtractOnRevive.ToString();
            if (UserPrefs.TotalGems >= UserPrefs.gemsToSubtractOnRevive)
            {
                reviveWithGems.GetComponent<Image>().sprite = ReviveActiveSprite;
            }
            else
            {
                reviveWithGems.GetComponent<Image>().sprite = ReviveDisabledSprite;
                UserPrefs.canRevive = false;
            }
            reviveWithVideo.gameObject.SetActive(false);
        }
        else if (UserPrefs.ReviveCount == 3)
        {
            UserPrefs.gemsToSubtractOnRevive = 0;
            reviveWithGems.GetComponent<Image>().sprite = ReviveDisabledSprite;
            // Count 3 empties the cost label and hides both revive buttons, leaving only the
            // disabled image visible.
            noGemsCount.text = string.Empty;
            disabledRevive.gameObject.SetActive(true);
            UserPrefs.canRevive = false;
            reviveWithGems.gameObject.SetActive(false);
            reviveWithVideo.gameObject.SetActive(false);
        }
    }
}
