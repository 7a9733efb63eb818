using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// A hurdle across some lanes; its parts are tagged "Enemy".
    /// </summary>
    public class HurdleBlock : FallingObject
    {
        public void Launch()
        {
            Fall(Vector3.zero);
        }
    }
}
