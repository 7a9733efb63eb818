/*
 * Runs a looping horizontal ball-selection strip. Each frame it measures every button's distance
 * from center, wraps buttons more than 500 units away to the other end, and treats the nearest one
 * as selected. While no drag is active, it eases the panel to center that button, enlarges and
 * raises it, and stores it as UserPrefs.currentBall if that ball is unlocked. startDrag and
 * StopDrag turn this easing off and on.
 */
using UnityEngine;
using UnityEngine.UI;


namespace BallGame
{
public class Slidercontroller : MonoBehaviour
{
    
    public RectTransform panel;
    public Button[] BallsArray;
    public RectTransform center;
    public Image Divider;

    public BallSelectionMenuEventListener BS;

    public float[] RepositionDistance;  
    float[] distanceFromCenter;
    bool isDragging;
    int btnDistance;
    public int btnIndex;
    float minDistance;


    private void Start()
    {
        distanceFromCenter = new float[BallsArray.Length];
        RepositionDistance = new float[BallsArray.Length];
        // Spacing comes from the first two buttons, so the array needs at least two evenly spaced
        // buttons; Update uses this spacing to wrap.
        btnDistance = (int) Mathf.Abs(BallsArray[1].GetComponent<RectTransform>().anchoredPosition.x - BallsArray[0].GetComponent<RectTransform>().anchoredPosition.x);
    }

    private void OnEnable()
    {
        Debug.LogError("current ball: " + BallsArray[UserPrefs.currentBall]);
        Debug.LogError("current ball position: "+ BallsArray[UserPrefs.currentBall].GetComponent<RectTransform>().anchoredPosition.x);

        // Uses the much faster lerpToCurrentBall, so the strip opens on the saved ball.
        lerpToCurrentBall(-BallsArray[UserPrefs.currentBall].GetComponent<RectTransform>().anchoredPosition.x);
    }

    public void OnDisable()
    {
        
        // Removes the highlight: every button goes back to 0.7 scale and the selected one is
        // lowered to y 0.
        for (int i = 0; i < BallsArray.Length; i++)
        {
            BallsArray[i].transform.localScale = new Vector3(.7f,.7f,1);
            BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition.x, 0);
        }

    }

    void Update()
    {

       
        for(int i=0;i < BallsArray.Length; i++)
        {
            RepositionDistance[i] = center.position.x - BallsArray[i].GetComponent<RectTransform>().position.x;
            distanceFromCenter[i] = Mathf.Abs(RepositionDistance[i]);

            // Shifting by the full strip length moves the button past the far end: for example, 4
            // buttons spaced 300 apart move by 1200.
            if (RepositionDistance[i] > 500)
            {
                float curX = BallsArray[i].GetComponent<RectTransform>().anchoredPosition.x;
                float curY = BallsArray[i].GetComponent<RectTransform>().anchoredPosition.y;
                Vector2 newAnchoredPos = new Vector2(curX + (BallsArray.Length * btnDistance), curY);
                BallsArray[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
            }else if (RepositionDistance[i] < -500)
            {
                float curX = BallsArray[i].GetComponent<RectTransform>().anchoredPosition.x;
                float curY = BallsArray[i].GetComponent<RectTransform>().anchoredPosition.y;
                Vector2 newAnchoredPos = new Vector2(curX - (BallsArray.Length * btnDistance), curY);
                BallsArray[i].GetComponent<RectTransform>().anchoredPosition = newAnchoredPos;
            }
        }

        // On a tie, the last matching index wins.
        minDistance = Mathf.Min(distanceFromCenter);

        for(int i=0; i < distanceFromCenter.Length; i++)
        {
            if (minDistance == distanceFromCenter[i])
            {
                btnIndex = i;
            }
        }

        if (!isDragging)
        {
            lerpToButton(-BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition.x);
            BallsArray[btnIndex].transform.localScale = new Vector3(1.7f, 1.7f, 1);
            BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition.x, 80);
            
            // A locked ball can be centered and highlighted but never becomes currentBall.
            if (UserPrefs.BallsUnlockArray[btnIndex])
            {
                UserPrefs.currentBall = btnIndex;
            }
        }
    }

    public void lerpToButton(float position)
    {
        // Lerp clamps its factor to 1. At 60 fps, Time.deltaTime*10 is about 0.17, so each frame
        // closes about a sixth of the gap. BS.ResetStatus runs on every easing step.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 10f);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
        panel.anchoredPosition = newPosition;
        BS.ResetStatus();
    }

    public void lerpToCurrentBall(float position)
    {
        Debug.LogError("panel anchored position: " + panel.anchoredPosition.x);
        // Time.deltaTime*100 is about 1.7 at 60 fps, which clamps to 1, so one call puts the panel
        // on the target.
        float newX = Mathf.Lerp(panel.anchoredPosition.x, position, Time.deltaTime * 100f);
        Vector2 newPosition = new Vector2(newX, panel.anchoredPosition.y);
        Debug.LogError("New position: " + newPosition);
        panel.anchoredPosition = newPosition;
        Debug.LogError("panel anchored position: " + panel.anchoredPosition.x);
    }

    /// <summary>
    /// Hides the divider, removes the highlight and turns off easing in Update while the drag runs.
    /// </summary>
    public void startDrag()
    {
        Divider.gameObject.SetActive(false);
        for (int i = 0; i < BallsArray.Length; i++)
        {
            BallsArray[i].transform.localScale = new Vector3(.7f, .7f, 1);
            BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition = new Vector2(BallsArray[btnIndex].GetComponent<RectTransform>().anchoredPosition.x, 0);
        }
        isDragging = true;
    }
    public void StopDrag()
    {
        Divider.gameObject.SetActive(true);
        isDragging = false;
    }

    public void HighLightButton(int index)
    {
       
    }

}
}
