/*
 * Forms one step of a countdown chain. Each time a step is enabled it stays for one second, then
 * activates Next and hides itself. The step flagged as last instead waits half a second and calls
 * ProgressionManager.OnclickSkip.
 */
using System.Collections;
using UnityEngine;

namespace BallGame
{
    public class LevelFailTimer : MonoBehaviour
    {
        public bool isLastNumber = false;
        public GameObject Next;

        void Start()
        {

        }

        void Update()
        {

        }

        private void OnEnable()
        {
            if (isLastNumber)
            {
                StartCoroutine(skipToMainMenu());
            }
            else
            {
                StartCoroutine(waitForOneSecond());
            }
        }

        IEnumerator waitForOneSecond()
        {
            yield return new WaitForSeconds(1f);
            Next.SetActive(true);
            gameObject.SetActive(false);
        }

        IEnumerator skipToMainMenu()
        {
            yield return new WaitForSeconds(0.5f);
            ProgressionManager.instance.OnclickSkip();
        }
    }
}
