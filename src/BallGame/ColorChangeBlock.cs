using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// A colour gate across the lanes, one ColorChangeBlockPart a lane.
    /// </summary>
    public class ColorChangeBlock : FallingObject
    {
        public void Launch(Vector3 pos)
        {
            Fall(pos);
        }
    }
}
