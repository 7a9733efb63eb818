namespace BallGame
{
    /// <summary>
    /// The three lanes, in the order of Player.lanePositions.
    /// </summary>
    public enum Lane
    {
        left,
        center,
        right
    }
}
