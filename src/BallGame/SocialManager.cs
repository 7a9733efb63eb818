using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// Shares the game's store address on Facebook and Twitter.
    /// </summary>
    public class SocialManager : MonoBehaviour
    {
        public void ShareApp()
        {
            Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + System.Uri.EscapeDataString(Constants.Android_RateUs_Link));
        }

        public void twitterButtonPressed()
        {
            Application.OpenURL("https://twitter.com/intent/tweet?url=" + System.Uri.EscapeDataString(Constants.Android_RateUs_Link));
        }
    }
}
