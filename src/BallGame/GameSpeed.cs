using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// The speed everything falls at; it rises during a run up to maxSpeed.
    /// </summary>
    public class GameSpeed : MonoBehaviour
    {
        public static GameSpeed instance;
        public float gameSpeed;
        public float acceleration = 0.05f;
        public float maxSpeed = 12f;

        void Awake()
        {
            instance = this;
        }

        void Update()
        {
            if (ProgressionManager.instance.isGamePlay && gameSpeed < maxSpeed)
            {
                gameSpeed = Mathf.Min(gameSpeed + acceleration * Time.deltaTime, maxSpeed);
            }
        }
    }
}
