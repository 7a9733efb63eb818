using UnityEngine;
using UnityEngine.UI;

namespace BallGame
{
    /// <summary>
    /// A ball, gem or static hurdle in a RowBlock's row; it reports back to its block once it has
    /// passed.
    /// </summary>
    public class Circle : FallingObject
    {
        public Image myImage;
        public SpriteColor spriteColor;

        // A gem, or a static hurdle when isGem is false.
        public void Launch(Vector3 pos, Sprite sprite, bool isGem)
        {
            gameObject.tag = isGem ? "Gem" : "Enemy";
            Show(pos, sprite);
        }

        // The ball of the player's colour.
        public void Launch(Vector3 pos, Sprite sprite, SpriteColor color)
        {
            gameObject.tag = "Circle";
            spriteColor = color;
            Show(pos, sprite);
        }

        // A ball of any colour but the player's.
        public void Launch(Vector3 pos, SpriteColor playerColor)
        {
            CustomSprite obstacle = ProgressionManager.instance.GetRandomObstacle();
            while (obstacle.color == playerColor)
            {
                obstacle = ProgressionManager.instance.GetRandomObstacle();
            }
            Launch(pos, obstacle.image, obstacle.color);
        }

        // A collected gem or ball was hidden; it shows again at its next launch.
        void Show(Vector3 pos, Sprite sprite)
        {
            myImage.sprite = sprite;
            myImage.enabled = true;
            Fall(pos);
        }

        protected override void OnPassed()
        {
            GetComponentInParent<RowBlock>().Reset();
        }
    }
}
