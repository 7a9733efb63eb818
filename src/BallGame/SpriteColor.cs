/*
 * The three colours that balls, gates and the player can have.
 */
namespace BallGame
{
    public enum SpriteColor
    {
        Green,
        Yellow,
        Purple
    }
}
