using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// Falls down the screen at the game speed during a run, from where it is launched until it has
    /// passed the bottom.
    /// </summary>
    public class FallingObject : MonoBehaviour
    {
        public float speedFactor = 100f;
        public float bottom = -700f;
        bool isFalling;

        protected void Fall(Vector3 localPos)
        {
            transform.localPosition = localPos;
            isFalling = true;
        }

        void Update()
        {
            if (!isFalling || !ProgressionManager.instance.isGamePlay)
            {
                return;
            }
            transform.localPosition -= new Vector3(0f, GameSpeed.instance.gameSpeed * speedFactor * Time.deltaTime, 0f);
            if (transform.position.y < bottom)
            {
                isFalling = false;
                OnPassed();
            }
        }

        protected virtual void OnPassed()
        {
        }
    }
}
