/*
 * Checks the Play Games handler, GSConfig and the menu actions that reach Play Games and Facebook,
 * by typing commands and answering sign-in dialogs with an account name, or an empty line to fail.
 * Results come from the printed service log, the sign-in state, static flags and stored counters.
 */
using System.Linq;
using System.Reflection;
using Prime31;
using Xunit;

public class PlayGamesTests : SceneTest
{
    [Fact]
    public void CollectedObjectCountersAreStoredOnTheFirstStartAndLoadedLater()
    {
        // After the first start the stored counters are 18 zeros; after storing three values and
        // rebuilding Menu, the loaded list holds exactly those three.
        Assert.Equal(new int[18], PlayerPrefsX.GetIntArray("objCollectedCount"));

        PlayerPrefsX.SetIntArray("objCollectedCount", new[] { 4, 0, 7 });
        UnityEngine.Loop.Reset();
        Program.BuildScene("Menu");
        Assert.Equal(new[] { 4, 0, 7 }, GSConfig.objCollectList);
    }

    [Fact]
    public void HandlerSignsInAndOutAndReachesTheService()
    {
        // Init is printed while the base constructor builds the scene.
        Assert.Contains("Play Games init CLIENT_ID_PLACEHOLDER", output.ToString());
        // Scores 900 then 500 are submitted and the leaderboard shows acc 900; the second
        // SignInOut signs out with no answer left to read.
        Type("acc\n", "PlayGSHandler SignInOut", "PlayGSHandler SubmitScore 900", "PlayGSHandler SubmitScore 500",
            "PlayGSHandler UnlockAchievement ach1", "PlayGSHandler ShowAchievements", "PlayGSHandler ShowLeaderBoard");
        Assert.Contains("Achievements: ach1", output.ToString());
        Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: acc 900", output.ToString());
        Type("", "PlayGSHandler SignInOut");
        Assert.False(PlayGameServices.isSignedIn());
    }

    [Fact]
    public void DeferredShowRunsOnceAfterSuccessAndAFailureDropsIt()
    {
        // The empty answer fails the sign-in opened by ShowLeaderBoard and drops the pending show,
        // so the later successful sign-in prints no leaderboard.
        Type("\nacc\n", "PlayGSHandler ShowLeaderBoard", "PlayGSHandler AuthenticatePlayer");
        Assert.Equal(0, Count("Leaderboard "));

        // Achievements print once across these four lines; signing out and in again does not show
        // them a second time.
        Type("acc\nacc\n", "PlayGSHandler SignInOut", "PlayGSHandler ShowAchievements", "PlayGSHandler SignInOut", "PlayGSHandler SignInOut");
        Assert.Equal(1, Count("Achievements: "));
    }

    [Fact]
    public void GSConfigFollowsSignInAndShowsSavedGamesAfterIt()
    {
        // An empty answer fails sign-in; ShowSavedGames then signs in with acc, shows the saved
        // games and clears ShowSavedGamessOnSignIn.
        Type("\n", "PlayGSHandler SignInOut");
        Assert.False(GSConfig.isSignG);
        Type("acc\n", "GSConfig ShowSavedGames");
        Assert.True(GSConfig.isSignG);
        Assert.Contains("Saved Game Progress..: no snapshot is saved", output.ToString());
        Assert.Contains("Play Games snapshot trainsimSavedKey", output.ToString());
        Assert.False(GameConfigs2015.ShowSavedGamessOnSignIn);
    }

    [Fact]
    public void MenuActionsReachPlayGamesAndFacebook()
    {
        // SubmitScore 1200 is echoed and reaches the leaderboard, and ShareIt reaches Facebook,
        // marked by --- ApiShare.
        Type("acc\n", "ExternalInterfaceHandler OnExternalCallFromGame SignIn", "ExternalInterfaceHandler OnExternalCallFromGame SubmitScore 1200",
            "ExternalInterfaceHandler OnExternalCallFromGame ShowLeaderboard", "ExternalInterfaceHandler OnExternalCallFromGame ShowAchievement",
            "ExternalInterfaceHandler OnExternalCallFromGame ShareIt");
        Assert.Contains("Score To Submit  : 1200", output.ToString());
        Assert.Contains("Leaderboard LEADERBOARD_ID_PLACEHOLDER: acc 1200", output.ToString());
        Assert.Contains("Achievements: ", output.ToString());
        Assert.Contains("--- ApiShare", output.ToString());
        Type("", "ExternalInterfaceHandler OnExternalCallFromGame SignOut");
        Assert.False(PlayGameServices.isSignedIn());
    }

    [Fact]
    public void AchievementValueReachesItsOwnIdAndNoneReachesNone()
    {
        // Sets the private achievement ids to ach1 through ach30 by reflection, so Achievement7
        // maps to ach7; the call without a value unlocks nothing, so the printed list is just
        // ach7.
        ExternalInterfaceHandler handler = UnityEngine.Object.FindObjectOfType<ExternalInterfaceHandler>();
        typeof(ExternalInterfaceHandler).GetField("_AchievementIDs", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(handler, Enumerable.Range(1, 30).Select(i => "ach" + i).ToArray());
        Type("acc\n", "PlayGSHandler AuthenticatePlayer", "ExternalInterfaceHandler OnExternalCallFromGame SubmitAchievement _achievementId=Achievement7",
            "ExternalInterfaceHandler OnExternalCallFromGame SubmitAchievement", "PlayGSHandler ShowAchievements");
        Assert.Contains("Achievements: ach7" + System.Environment.NewLine, output.ToString());
    }

    [Fact]
    public void OnReturnHandsTheLastCallToItsOwnCallback()
    {
        ExternalInterfaceHandler handler = UnityEngine.Object.FindObjectOfType<ExternalInterfaceHandler>();
        string heard = null;
        // OnReturn calls the callback of the last call with its state and data; a later call
        // without a callback replaces it, so heard stays None:data.
        handler.OnExternalCallFromGame(eBUTTON_CALL_STATE.None, "data", (state, status) => heard += state + ":" + status);
        handler.OnReturn();
        Assert.Equal("None:data", heard);
        handler.OnExternalCallFromGame(eBUTTON_CALL_STATE.Rateit, "other");
        handler.OnReturn();
        Assert.Equal("None:data", heard);
    }
}
