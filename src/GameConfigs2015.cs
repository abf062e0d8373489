public static class GameConfigs2015
{
    /// <summary>
    /// Set when saved games were asked for while signed out; GSConfig shows them after sign-in.
    /// </summary>
    public static bool ShowSavedGamessOnSignIn = false;
}
