/*
 * Turns touch and key input into player moves and back navigation. Update first ignores all input
 * for 0.15 s after an accepted move. It then maps Escape to a game-state change plus a call to
 * ProgressionManager.OnClickBack. Finally it runs the gesture handler for the current control
 * mode: swipe, finger follow or on-screen buttons. SwitchControl cycles the modes, and
 * ChangeControls pushes the mode to the Player and resets finger tracking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BallGame
{
    public class InputManager : MonoBehaviour
    {
        int scrWidth;
        public bool isButtonControl;
        public bool dragInput = true;
        public Text inputText;
        public Camera mainCam;
        private float lastInputTime;
        public Player player;
        public GameObject controlButtons;
        readonly float timeBetween2Inputs = 0.15f;
        private int controlType = 1, fingerId;
        private bool isTouching;

        private void Awake()
        {
            // Caps the frame rate at 60 and requests a 680 by 1280 full-screen resolution before
            // Start reads Screen.width.
            Application.targetFrameRate = 60;
            Screen.SetResolution(680, 1280, true);
        }

        void Start()
        {
            scrWidth = Screen.width;
            ChangeControls();
        }

        void Update()
        {
            // The cool-down also blocks Escape, not just moves.
            if (Time.time < lastInputTime + timeBetween2Inputs)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (SingeltonClass<GameManager>.Instance.gamestate == GameState.GAMEPLAY)
                {
                    SingeltonClass<GameManager>.Instance.gamestate = GameState.MAINMENU;
                }
                else if (SingeltonClass<GameManager>.Instance.gamestate == GameState.SETTINGS ||
                    SingeltonClass<GameManager>.Instance.gamestate == GameState.BALLSELECTION
                    )
                {
                    SingeltonClass<GameManager>.Instance.gamestate = GameState.MAINMENU;
                }
                else if (SingeltonClass<GameManager>.Instance.gamestate == GameState.MAINMENU)
                {
                    Application.Quit();
                }

                // Runs for every Escape press in any state, including right after Application.Quit
                // is requested.
                ProgressionManager.instance.OnClickBack();
            }

            if (!isButtonControl)
            {
                if (dragInput)
                {
                    HandleSwapControl();
                }
                else
                {
                    HandleTouchControl();
                }
            }
        }

        void HandleTouchControl()
        {
            // Follows one finger. The first touch seen is locked by its fingerId, and the player
            // moves to its world position every frame until that finger ends or is cancelled.
            if (isTouching)
            {
                foreach (Touch touch in Input.touches)
                {
                    if (touch.fingerId == fingerId)
                    {
                        if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                        {
                            isTouching = false;
                            break;
                        }
                        else
                        {
                            player.Move(mainCam.ScreenToWorldPoint(touch.position));
                        }
                    }
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    fingerId = Input.touches[0].fingerId;
                    isTouching = true;
                }
            }
        }
        void HandleSwapControl()
        {
            foreach (Touch touch in Input.touches)
            {
                TouchPhase phase = touch.phase;
                if (phase == TouchPhase.Moved)
                {
                    // Velocity is measured in screen widths per second. For example, 20 pixels in
                    // 0.016 s on a 680-pixel screen gives about 1.84, above the threshold of 1, so
                    // the player moves right.
                    Vector2 velocity = touch.deltaPosition / (touch.deltaTime * scrWidth);

                    if (Mathf.Abs(velocity.x) > 1f && TryInput(velocity.x > 0))
                    {
                        // Stops after the first accepted move, so one frame yields at most one
                        // step.
                        break;
                    }
                }
            }
        }

        bool TryInput(bool isRight)
        {
            if (ProgressionManager.instance.isGamePlay)
            {
                // lastInputTime only advances when the move succeeds, so a rejected swipe does not
                // start the cool-down.
                if (player.Move(isRight))
                {
                    lastInputTime = Time.time;
                    return true;
                }
            }
            return false;
        }

        public void SwitchControl()
        {
            // Cycles 1 to 2, 2 to 3 and 3 back to 1.
            controlType = controlType % 3 + 1;
            ChangeControls();
        }

        void ChangeControls()
        {
            switch (controlType)
            {
                case 1:
                    dragInput = true;
                    isButtonControl = false;
                    break;
                case 2:
                    dragInput = false;
                    isButtonControl = false;
                    break;
                // Mode 3 keeps dragInput true, but Update skips gestures while isButtonControl is
                // set, so only the buttons move the player.
                case 3:
                    isButtonControl = true;
                    dragInput = true;
                    break;
            }

            controlButtons.SetActive(isButtonControl);
            player.dragInput = this.dragInput;
            // Clears any tracked finger, so a mode change in the middle of a touch starts fresh.
            fingerId = 0;
            isTouching = false;
            inputText.text = "Control: " + controlType;
        }

        /// <summary>
        /// The on-screen buttons call Move directly, skipping the gameplay check and the cool-down.
        /// </summary>
        public void OnTapLeftControlButton()
        {
            player.Move(false);
        }

        public void OnTapRightControlButton()
        {
            player.Move(true);
        }
    }
}
