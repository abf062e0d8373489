/// <summary>
/// PlayerPrefs keys.
/// </summary>
public static class GameEnums
{
    public const string noads = "noads";
    public const string TotalCoins = "sTotalCoinsAvaliable";
}
