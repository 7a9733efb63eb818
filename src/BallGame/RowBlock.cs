/*
 * Fills a block of rows with circles in the three lanes and tracks when every launched part has
 * reported back. Launch fills each row in one of two ways. A gem row gets a gem in lane index and
 * a static hurdle in another lane. Any other row gets an obstacle of the player's current color in
 * lane index, with the other lanes launched through Circle's two-argument overload. Each Reset
 * call counts one part, and the block is free for another Launch once all parts are counted.
 */
using UnityEngine;
namespace BallGame
{
    [System.Serializable]
    public class Row
    {
        public GameObject[] circles;
    }

    public class RowBlock : MonoBehaviour
    {
        public Row[] rows;
        bool isStarted =false;
        int partsCallBackCount=0;
        int noOfParts = 0;
        public bool isGemBlock= false;
        public Sprite gemSprite;

        public Sprite[] staticHurdles;

        public void Launch(int index)
        {
            // isStarted blocks a second Launch until Reset has counted every part.
            if (isStarted) return;
            isStarted = true;

            // The color is read once, so every ball in the block matches the player's color at
            // launch time.
            SpriteColor newColorSprite = ProgressionManager.instance.player.spriteColor;
            Sprite colorToGive = ProgressionManager.instance.GetObstacleSprite(newColorSprite);
            noOfParts = 0;
            for(int i=0; i < rows.Length; i++)
            {
                for (int j = 0; j < rows[i].circles.Length; j++)
                {
                    // Lane j maps to x = (j-1)*posXBound: with posXBound 104 that gives -104, 0
                    // and 104, the same bounds as Player's clamp.
                    Vector3 pos = new Vector3((j-1) * ProgressionManager.instance.player.posXBound, 0f, 0f);
                        if (isGemBlock)
                        {
                            if (j == index)
                            {
                                rows[i].circles[j].GetComponent<Circle>().Launch(pos, gemSprite, true);
                                int rand = Random.Range(0, staticHurdles.Length);
                                
                                // Random.Range(0,2) returns 0 or 1, so one of the two offsets is
                                // always taken.
                                int _randPath = Random.Range(0,2);
                                if (_randPath == 0)
                                {
                                    // With 3 lanes, +2 and +1 both move to a different lane:
                                    // index 0 goes to 2 or 1, index 1 to 0 or 2, index 2 to 1 or
                                    // 0.
                                    j = (j + 2) % rows[i].circles.Length;
                                }
                                else if (_randPath == 1)
                                {
                                    j = (j + 1) % rows[i].circles.Length;
                                }

                                pos = new Vector3((j - 1) * ProgressionManager.instance.player.posXBound, 0f, 0f);
                                rows[i].circles[j].GetComponent<Circle>().Launch(pos, staticHurdles[rand], false);
                                noOfParts += 2;
                                // Leaves the row after its two parts are placed; j was reassigned,
                                // so continuing the loop would revisit lanes.
                                break;
                            }
                            // In gem rows, lanes other than index are skipped: they are neither
                            // launched nor counted.
                            continue;

                        }
                        else
                        {
                            if (j == index)
                            {
                                rows[i].circles[j].GetComponent<Circle>().Launch(pos, colorToGive, newColorSprite);
                            }
                                
                            else
                                rows[i].circles[j].GetComponent<Circle>().Launch(pos, newColorSprite);
                        }

                    // Only the non-gem branch reaches this, so gem and hurdle images are not
                    // turned on here.
                    rows[i].circles[j].GetComponent<Circle>().myImage.enabled = true;
                    // Counts only launched parts; gem rows count their two before break.
                    noOfParts++;
                    
                   }
                }
            }

        /// <summary>
        /// While started, each call counts one returning part; when the count reaches noOfParts,
        /// the block goes idle and Launch can run again. Calls while idle are ignored.
        /// </summary>
        public void Reset()
        {
            if (isStarted)
            {
                partsCallBackCount++;
                if (partsCallBackCount >= noOfParts)
                {
                    
                    isStarted = false;
                    partsCallBackCount = 0;
                    noOfParts = 0;
                }
            }
        }
    }
}
