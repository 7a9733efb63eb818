/*
 * Spawns the track's objects from pooled arrays in one endless coroutine. During gameplay each
 * step picks one thing: a colour-change block when a distance checkpoint is passed, else a hurdle
 * when the hurdle pattern allows it, else a gem row or circle row in a random lane. Each pool is
 * reused round-robin through its own index counter. The wait after a spawn shortens as GameSpeed
 * rises. Every step then adds a random gap divided by the speed, and the loop idles while the
 * speed is near zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BallGame
{
    public class HurdleSpawner : MonoBehaviour
    {
        public HurdleBlock[] allHurdles;
        public RowBlock[] allCircles;
        public ColorChangeBlock[] allColorBlocks;
        public RowBlock[] allGemsBlock;
        /// <summary>
        /// Index of the colour block launched last, -1 before the first launch. It is public but
        /// hidden in the Inspector.
        /// </summary>
        [HideInInspector] public int currColorBlock = -1;        

        int currHurdle = -1, currCircle = -1, currGemBlock = -1;
        bool isFirstTime = true;
        float nextDistanceCheckPoint = 3f, waitTimeForHurdles;
        int previousColorIndex, nextDistanceMultiplier = 1, nextScoreCheckPoint = 25;
        bool lastHurdleSpawned = false;
        int lastRepeatCount = 0, lastCircleCount = 0;
        float distanceTravelled = 0, currentTime = 0;
        int scoreAchieved = 0;

        void Start()
        {
            StartCoroutine(HurdleSpawnRoutine());
        }

        IEnumerator HurdleSpawnRoutine()
        {
            while (true)
            {
                if (ProgressionManager.instance.isGamePlay)
                {
                    // Speeds up to 7 wait 2 s and speeds up to 8.5 wait 1.6 s. Anything above 8.5
                    // waits 1.4 s, since the last two branches agree.
                    if (GameSpeed.instance.gameSpeed <= 7f)
                    {
                        waitTimeForHurdles = 2f;
                    }
                    else if (GameSpeed.instance.gameSpeed <= 8.5f)
                    {
                        waitTimeForHurdles = 1.6f;
                    }
                    else if (GameSpeed.instance.gameSpeed <= 10f)
                    {
                        waitTimeForHurdles = 1.4f;
                    }
                    else
                    {
                        waitTimeForHurdles = 1.4f;
                    }

                    if (CanSpawnColorBlock())
                    {
                        allColorBlocks[NextColorBlockIndex()].Launch(Vector3.zero);
                        yield return new WaitForSeconds(waitTimeForHurdles);
                    }
                    else if (ShouldSpawnHurdle())
                    {
                        allHurdles[NextHurdleIndex()].Launch();
                        yield return new WaitForSeconds(waitTimeForHurdles);
                    }
                    else
                    {
                        // Lanes are 0 to 2. A jump straight between the two outer lanes is
                        // replaced by the middle lane: previous lane 0 and a roll of 2 gives 1.
                        int index = Random.Range(0, 3);

                        int laneJump = index - previousColorIndex;
                        if (laneJump < 0)
                        {
                            laneJump = laneJump * -1;
                        }
                        if (laneJump == 2)
                        {
                            index = 1;
                        }
                        previousColorIndex = index;

                        if (CanSpawnGemBlock())
                        {
                            allGemsBlock[NextGemBlockIndex()].Launch(index);
                        }
                        else
                        {
                            allCircles[NextCircleIndex()].Launch(index);
                        }
                        // Rows wait half a second less than hurdles and colour blocks.
                        yield return new WaitForSeconds(waitTimeForHurdles - 0.5f);
                    }
                }
                // Holds the loop while the game is stopped, which also keeps the division below
                // away from a near-zero speed.
                while (GameSpeed.instance.gameSpeed < 0.01f)
                {
                    yield return new WaitForSeconds(1f);
                }
                // At speed 8 this adds 0.125 to 0.25 s.
                yield return new WaitForSeconds(Random.Range(1f, 2f) / GameSpeed.instance.gameSpeed);
            }
        }

        int NextHurdleIndex()
        {
            // Round-robin that starts at 0 because the counter begins at -1. An empty pool makes
            // the modulo throw.
            currHurdle = (currHurdle + 1) % allHurdles.Length;
            return currHurdle;
        }
        int NextCircleIndex()
        {
            currCircle = (currCircle + 1) % allCircles.Length;
            return currCircle;
        }
        int NextColorBlockIndex()
        {
            currColorBlock = (currColorBlock + 1) % allColorBlocks.Length;
            return currColorBlock;
        }
        int NextGemBlockIndex()
        {
            currGemBlock = (currGemBlock + 1) % allGemsBlock.Length;
            return currGemBlock;
        }

        bool ShouldSpawnHurdle()
        {
            // No hurdles before a score of 8, and the first call past that point also refuses one.
            if (ProgressionManager.instance.currScore < 8)
            {
                return false;
            }

            if (isFirstTime)
            {
                isFirstTime = false;
                lastCircleCount++;
                return false;
            }
            else
            {
                // After a random hurdle, the next call toggles lastHurdleSpawned. So on alternate
                // occasions that hurdle is followed by a forced second one, and otherwise by a
                // row.
                if (lastRepeatCount >= 1)
                {
                    lastHurdleSpawned = !lastHurdleSpawned;
                    lastRepeatCount = 0;
                    if (lastHurdleSpawned)
                    {
                        lastCircleCount = 0;
                    }
                    else
                    {
                        lastCircleCount++;
                    }
                    return (lastHurdleSpawned);
                }
                else
                {
                    // About a 40 percent chance of a hurdle. Otherwise the fourth refusal in a row
                    // forces one.
                    if (Random.Range(0f, 1f) > 0.6f)
                    {
                        lastRepeatCount++;
                        lastCircleCount = 0;
                        return (true);
                    }
                    else
                    {
                        lastRepeatCount = 0;
                        lastCircleCount++;
                        if (lastCircleCount >= 4)
                        {
                            lastCircleCount = 0;
                            return (true);
                        } else
                        {
                            return (false);
                        }
                    }
                }
            }
        }

        bool CanSpawnColorBlock()
        {
            // Called once per loop step, so one frame delta is added per spawn rather than per
            // frame. Distance grows by the running sum of those deltas times the speed.
            currentTime += Time.deltaTime;
            distanceTravelled += currentTime * GameSpeed.instance.gameSpeed;
            if ((int)(distanceTravelled) > nextDistanceCheckPoint)
            {
                // Checkpoints widen by 10 more each time: 3, then 13, 33, 63.
                nextDistanceCheckPoint += (10 * nextDistanceMultiplier);
                nextDistanceMultiplier ++;
                return (true);
            }
            return (false);
        }

        bool CanSpawnGemBlock()
        {
            scoreAchieved = ProgressionManager.instance.currScore;
            if (scoreAchieved > nextScoreCheckPoint)
            {
                // The first gem row comes once the score exceeds 25. The checkpoint then moves up
                // by 20 to 34, for example to somewhere between 45 and 59.
                nextScoreCheckPoint += Random.Range(20, 35);
                return (true);
            }
            return (false);
        }
    }
}
