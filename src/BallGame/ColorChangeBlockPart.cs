using UnityEngine;

namespace BallGame
{
    /// <summary>
    /// One lane of a colour gate, tagged "ColorBlock".
    /// </summary>
    public class ColorChangeBlockPart : MonoBehaviour
    {
        public SpriteColor spriteColor;
    }
}
