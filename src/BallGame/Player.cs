/*
 * Moves the player ball between three lanes, animates its face frames and reports trigger contacts
 * to ProgressionManager.instance. Input arrives through the two Move overloads. With dragInput on,
 * Move(bool) changes prevLane and myLane, and Update eases between their lanePositions over
 * moveTime. Otherwise Move(Vector3) sets a target x that UpdateMovement chases. Movement and
 * collision handling do nothing unless ProgressionManager.instance.isGamePlay is true. Color gates
 * call ChangeSprite, which takes a new frame set from ProgressionManager and recolors the particle
 * effects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BallGame
{
    public class Player : MonoBehaviour
    {
        public Image myImage;
        public GameObject GreenShatter;
        public GameObject YellowShatter;
        public GameObject PurpleShatter;
        public SpriteColor spriteColor;
        public AnimationCurve moveCurve;  
        public float moveTime=1f;
        public Lane myLane = Lane.center;
        public Lane prevLane = Lane.center;
        public float movementSpeed=1.1f;
        public bool dragInput=true;
        public Vector3[] lanePositions;
        public GameObject lines;
        public AnimatedSprites mySprites;

        public ParticleSystem sparksOpponent;
        public ParticleSystem glowSameColor;
        public ParticleSystem smoke;
        public ParticleSystem glowGem;
        public ParticleSystem glowGate;
        public Gradient greenGradient;
        public Gradient yellowGradient;
        public Gradient purpleGradient;
        public LineRenderer trail;
        public float posXBound = 104f;
        float acc;
        float speed;
        float distance;
        Vector3 targetPos;
        // Start is called before the first frame update
        void Start()
        {
            // lanePositions is indexed by the Lane value, so its order must match the enum.
            targetPos = lanePositions[(int)Lane.center];
            StartCoroutine(FaceAnimationsRoutine());
        }

        /// <summary>
        /// Shows each frame of the current set for 0.5 s while gameplay runs, then starts the cycle
        /// again. Outside gameplay, or with no frame set, it checks again every 0.01 s. mySprites
        /// is reread on each step, so a ChangeSprite during a cycle switches to the new frames.
        /// </summary>
        IEnumerator FaceAnimationsRoutine()
        {
            while (true)
            {
                if (ProgressionManager.instance.isGamePlay && mySprites!=null)
                {

                    for (int i = 0; i < mySprites.image.Length; i++)
                    {
                        myImage.sprite = mySprites.image[i];
                        
                        yield return new WaitForSeconds(0.5f);
                    }
                }
                yield return new WaitForSeconds(0.01f);
            }
        }
        /// <summary>
        /// Returns the ball to the center lane with no pending lane move. It also zeroes the spring
        /// state of UpdateMovement, so no leftover speed pushes the ball after the snap.
        /// </summary>
        public void Reset()
        {
            myLane = Lane.center;
            prevLane = Lane.center;
            targetPos = lanePositions[(int)Lane.center];
            transform.position = targetPos;
            acc = 0;
            speed = 0;
            distance = 0;
        }

        /// <summary>
        /// Moves the lane target one step right or left. When the ball is already at the outer lane
        /// in that direction, it returns false with no sound and no state change. prevLane takes
        /// the old target, so Update eases from there to the new one.
        /// </summary>
        public bool Move(bool isRight)
        {
            if (isRight && myLane == Lane.right) return false;
            if (!isRight && myLane == Lane.left) return false;
            SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.SWITCHLANE);
            prevLane = myLane;
            // Restarts the ease. A finished move (moveTime 1 or more) starts at 0, while a move
            // stopped at 0.3 starts the new one at 0.7. When reversing with a linear moveCurve,
            // 0.7 of the way from B back to A is the same point as 0.3 from A to B, so the ball
            // does not jump.
            moveTime = Mathf.Max(0f, 1f - moveTime); 
            switch (myLane)
            {
              case Lane.left: myLane = isRight? Lane.center: Lane.left; break;
              case Lane.center: myLane = isRight? Lane.right: Lane.left; break;
              case Lane.right: myLane = isRight? Lane.right: Lane.center; break;
            }
            return true;

        }

        /// <summary>
        /// Only the x of the target is taken; y and z keep the center lane values set in Start or
        /// Reset. The ball follows this target only while dragInput is false.
        /// </summary>
        public void Move(Vector3 worldPos)
        {
            targetPos.x = worldPos.x;
            
        }

        // Update is called once per frame
        void Update()
        {
            if (!ProgressionManager.instance.isGamePlay) return;
            if(dragInput)
            {
                // Vector3.Lerp clamps the curve value to 0..1, so a curve that reaches 1 leaves
                // the ball on myLane while moveTime keeps growing. With movementSpeed 1.1, a move
                // from 0 takes about 0.91 s.
                transform.position = Vector3.Lerp(lanePositions[(int)prevLane], lanePositions[(int)myLane], moveCurve.Evaluate(moveTime));
                moveTime += Time.deltaTime * movementSpeed;
            }
            else
            {
                UpdateMovement();
            }
            // Clamps local x to ±posXBound, the same spacing RowBlock uses for the outer lanes, so
            // neither movement mode can leave the track.
            if (transform.localPosition.x > posXBound)
            {
                transform.localPosition = new Vector3(posXBound, transform.localPosition.y, transform.localPosition.z);
            }
            if (transform.localPosition.x < -posXBound)
            {
                transform.localPosition = new Vector3(-posXBound, transform.localPosition.y, transform.localPosition.z);
            }
        }

        void UpdateMovement()
        {
            distance = (targetPos - transform.position).x;
            //make an acceleration that should be proportionate to distance to bring smooth move effect
            acc = distance * 10f - speed;
            // Because acc is distance*10 minus speed, speed becomes exactly distance*10 each
            // frame, so each step is proportional to the remaining gap. For example, distance 10
            // at deltaTime 0.02 gives 10*10*0.02*4 = 8 units, which closes 80% of the gap.
            speed += acc;
            transform.position += Vector3.right * speed * Time.deltaTime * 4f;
        }
        // checking collisions 
        void OnTriggerEnter2D(Collider2D col)
        {
            if (!ProgressionManager.instance.isGamePlay) return;


            // Acts on the other collider's tag; only the first matching branch runs.
            if (col.transform.CompareTag("Circle"))
            {
               
               Circle c = col.GetComponent<Circle>();
               if (c)
               {
                    // A same-color ball scores and is hidden. A mismatch costs a life through
                    // CountHit. The shatter and hiding happen only when leftLives is above 1
                    // before the hit, so on the last hit the ball stays visible while Failed takes
                    // over.
                    if (spriteColor == c.spriteColor)
                    {
                       Debug.LogError("Add Point circle");
                        ProgressionManager.instance.AddAPoint();
                        col.GetComponent<Circle>().myImage.enabled = false;
                        glowSameColor.Play();
                    }
                    else
                    {
                     
                     if (ProgressionManager.instance.leftLives > 1)
                     {

                          switch (c.spriteColor)
                          {
                              case SpriteColor.Green:
                               Instantiate(GreenShatter, col.transform);
                                  break;
                              case SpriteColor.Yellow:
                               Instantiate(YellowShatter, col.transform);
                                  break;
                              case SpriteColor.Purple:
                               Instantiate(PurpleShatter, col.transform);
                              break;
                          }
                          c.myImage.enabled = false;
                     }
                    if (UserPrefs.canVibrate)
                     Handheld.Vibrate();
                    ProgressionManager.instance.CountHit();
                }
               
               }
            }
            else if (col.transform.CompareTag("Gem"))
            {
               // Gem pickups use the Circle component only to hide their image.
               col.GetComponent<Circle>().myImage.enabled = false;
               ProgressionManager.instance.AddAGem();
               glowGem.Play();
            }
            else if(col.transform.CompareTag("ColorBlock"))
            {
                // The sound plays on every color block, even when the colors already match.
                SingeltonClass<SoundManager>.Instance.PlaySound(SoundManager.SoundState.CHANGECOLOR);
                ColorChangeBlockPart c = col.GetComponent<ColorChangeBlockPart>();
                if (c)
                {
                    if (spriteColor == c.spriteColor){
                        Debug.LogError("Add Point color block");
                        ProgressionManager.instance.AddAPoint();
                    }
                    else
                    {
                        switch (c.spriteColor)
                        {
                            // Writes UserPrefs.PlayerColor as 0 for green, 1 for yellow and 2 for
                            // purple, the codes StartGame reads back. Purple effects use
                            // Color.blue.
                            case SpriteColor.Green:
                                glowGate.startColor = Color.green;
                                UserPrefs.PlayerColor = 0;
                                trail.colorGradient = greenGradient;
                                break;
                            case SpriteColor.Yellow:
                                glowGate.startColor = Color.yellow;
                                UserPrefs.PlayerColor = 1;
                                trail.colorGradient = yellowGradient;
                                break;
                            case SpriteColor.Purple:
                                glowGate.startColor = Color.blue;
                                UserPrefs.PlayerColor = 2;
                                trail.colorGradient = purpleGradient;
                                break;

                        }
                        glowGate.Play();
                        ChangeSprite(c.spriteColor);
                    }
                    
                }
            }
            else if (col.transform.CompareTag("Enemy"))
            {
                if (UserPrefs.canVibrate)
                    Handheld.Vibrate();
                // An enemy ends the run at once, however many lives are left.
                ProgressionManager.instance.Failed();
            }
        }

        /// <summary>
        /// Fetches the frame set for _color from the ball chosen by ProgressionManager.playerIndex
        /// and shows its first frame. It then recolors sparksOpponent and the glowSameColor
        /// gradient. The switch reads spriteColor from the returned set, so when no set matches,
        /// the colors follow the fallback set that GetNewPlayerSprite returns.
        /// </summary>
        public void ChangeSprite(SpriteColor _color)
        {
            mySprites = ProgressionManager.instance.GetNewPlayerSprite(_color);
            myImage.sprite = mySprites.image[0];
            spriteColor = mySprites.color;
            ParticleSystem.ColorOverLifetimeModule glowSameColorModule = glowSameColor.colorOverLifetime;

            switch (spriteColor)
            {
                case SpriteColor.Green:
                    sparksOpponent.startColor = Color.green;
                    glowSameColorModule.color = greenGradient;
                    break;
                case SpriteColor.Yellow:
                    sparksOpponent.startColor = Color.yellow;
                   glowSameColorModule.color = yellowGradient;
                    break;
                case SpriteColor.Purple:
                    sparksOpponent.startColor = Color.blue;
                    glowSameColorModule.color = purpleGradient;
                    break;

            }
        }
    }

    /// <summary>
    /// One sprite and the color it stands for; ProgressionManager picks these by color or at random
    /// for obstacles.
    /// </summary>
    [System.Serializable]
    public class CustomSprite
    {
        public Sprite image;
        public SpriteColor color;
    }

    /// <summary>
    /// Ordered face frames for one color, cycled by Player's face animation; the first frame is
    /// shown on a color change.
    /// </summary>
    [System.Serializable]
    public class AnimatedSprites
    {
        public Sprite[] image;
        public SpriteColor color;
    }
    /// <summary>
    /// All color variants of one selectable ball, indexed in ProgressionManager by playerIndex.
    /// </summary>
    [System.Serializable]
    public class PlayerSpriteGroup
    {
        public AnimatedSprites[] colorGroup;
    }
}
