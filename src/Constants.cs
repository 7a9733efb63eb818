/// <summary>
/// Store addresses, product ids and prices.
/// </summary>
public static class Constants
{
    public const string Android_RateUs_Link = "https://play.google.com/store/apps/details?id=com.example.ballgame";
    public const string NoAdsProductId = "com.example.ballgame.noads";
    // One product a ball, by ball index; ball 0 is owned from the start.
    public static readonly string[] BallProductIds =
    {
        "com.example.ballgame.ball1",
        "com.example.ballgame.ball2",
        "com.example.ballgame.ball3",
        "com.example.ballgame.ball4"
    };
    public const int BallPriceInGems = 20;
}
