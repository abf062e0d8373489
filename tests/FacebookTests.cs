/*
 * Drives the Menu scene, and once the TrainSelection scene, through typed command lines and
 * answered dialogs to check Facebook connect, share, request, plugin and escape behaviour. Each
 * line passed to Type runs as a command, and the dialogs it opens consume the answer string one
 * line at a time, so answers must be ordered as the dialogs appear. Results are read back from the
 * coin total in PlayerPrefs, button captions and positions, static flags and the printed output
 * log.
 */
using System;
using System.IO;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class FacebookTests : SceneTest
{
    /// <summary>
    /// Prefix of the logged feed post; the id after it varies, so tests match on this prefix and
    /// Count tallies posts by it.
    /// </summary>
    const string FeedPost = "Facebook POST /me/feed: link=http://games.example/share/index.php?id=";

    int Coins => PlayerPrefs.GetInt(GameEnums.TotalCoins);

    /// <summary>
    /// Taps Connect and answers its dialog with the user id "u"; the connect test shows that an
    /// empty answer leaves the player logged out.
    /// </summary>
    void LogIn() => Type("u\n", "ConnectButton OnMouseDown");

    [Fact]
    public void ConnectButtonLogsInWithTheAnsweredUserId()
    {
        Assert.Equal("Connect", Caption("ConnectButton"));
        // An empty answer declines the login, so the caption, login state and missing share popup
        // all stay as before.
        Type("\n", "ConnectButton OnMouseDown");
        Assert.Equal("Connect", Caption("ConnectButton"));
        Assert.False(FB.IsLoggedIn);
        Assert.Null(GameObject.Find("FBSharePopup"));

        Type("user1\n", "ConnectButton OnMouseDown");
        Assert.Equal("Disconnect", Caption("ConnectButton"));
        Assert.True(gameConfigs.IsFBLoggedIn);
        Assert.Equal(1, PlayerPrefs.GetInt(FBMainMenu.FBLOGIN_FIRSTTIME));
        Assert.NotNull(GameObject.Find("FBSharePopup"));
    }

    [Fact]
    public void ConnectButtonTappedWhileLoggedInLogsOut()
    {
        LogIn();
        // No answers are given, so the logout path must not open a dialog that needs one.
        Type("", "ConnectButton OnMouseDown");
        Assert.Equal("Connect", Caption("ConnectButton"));
        Assert.False(gameConfigs.IsFBLoggedIn);
        Assert.False(FB.IsLoggedIn);
    }

    [Fact]
    public void ShareButtonLoggedOutLogsInThenPostsToTheFeedOnceTheRewardIsAdded()
    {
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        // The first answer logs in and the second answers the next dialog, which the
        // refused-publish test answers empty; the post then adds 5020, taking 100 to 5120.
        Type("u\nu\n", "ShareButton OnMouseDown");
        Assert.Contains(FeedPost, output.ToString());
        Assert.Equal(5120, Coins);

        // A second share still posts, so Count reaches 2, but the coins stay at 5120 because the
        // Menu reward is given once.
        Type("", "ShareButton OnMouseDown");
        Assert.Equal(-100f, GameObject.Find("ShareButton").transform.localPosition.x);
        Assert.Equal(2, Count(FeedPost));
        Assert.Equal(5120, Coins);
    }

    [Fact]
    public void RefusedPublishFallsBackToTheShareDialog()
    {
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        // Answers: log in as u, refuse the next dialog with an empty line, then confirm the share
        // dialog; the feed post is skipped and 60 coins are added, 100 to 160.
        Type("u\n\nyes\n", "ShareButton OnMouseDown");
        Assert.DoesNotContain(FeedPost, output.ToString());
        Assert.Contains("Facebook share http://games.example/share/", output.ToString());
        Assert.Equal(160, Coins);
    }

    [Fact]
    public void DialogShareRewardIsAddedOnceASessionAndNotAtAllFor1000()
    {
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        LogIn();
        // Two confirmed shares both print success, yet the coins rise by a single 60.
        Type("yes\nyes\n", "InviteButton OnMouseDown", "InviteButton OnMouseDown");
        Assert.Equal(2, Count("Successfully shared"));
        Assert.Equal(160, Coins);

        // Clearing SharedDone stands for a new session; the reward is set to 1000 and restored to
        // 50 in finally because the static value outlives this test, and even a new session adds
        // nothing at 1000.
        FBMainMenu.SharedDone = false;
        gameConfigs.isFBShareCoinsGive = 1000;
        try { Type("yes\n", "InviteButton OnMouseDown"); }
        finally { gameConfigs.isFBShareCoinsGive = 50; }
        Assert.Equal(160, Coins);
    }

    [Fact]
    public void TrainSelectionShareRewardsEveryShare()
    {
        // Replaces the Menu scene the base constructor built with TrainSelection, where each of
        // the two shares adds 5020: 100 + 10040 = 10140.
        Loop.Reset();
        Program.BuildScene("TrainSelection");
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        LogIn();
        Type("u\n", "ShareButton OnMouseDown", "ShareButton OnMouseDown");
        Assert.Equal(0f, GameObject.Find("ShareButton").transform.localPosition.x);
        Assert.Equal(100 + 2 * 5020, Coins);
    }

    [Fact]
    public void AskForLivesKeepsItsCaptionAndLogsIn()
    {
        Assert.Equal("Get Lives", Caption("AskForLivesButton"));
        Type("u\n", "AskForLivesButton OnMouseDown");
        Assert.True(FB.IsLoggedIn);
        Assert.True(FBMainMenu.OpenPopupOnLoggedIn);
        Assert.Equal("Get Lives", Caption("AskForLivesButton"));
    }

    [Fact]
    public void PendingRequestsLeaveOutRemovedOnesAndInvitesEachOnce()
    {
        // Five requests, one without data, go to a temp file that the login reads through
        // FB_APPREQUESTS; the variable is cleared in finally so later logins read none.
        string file = Path.GetTempFileName();
        File.WriteAllText(file, "{\"data\":[{\"id\":\"1\",\"data\":\"Life\"},{\"id\":\"2\",\"data\":\"Invite\"},{\"id\":\"3\"}," +
            "{\"id\":\"4\",\"data\":\"Invite\"},{\"id\":\"5\",\"data\":\"Life\"}]}");
        Environment.SetEnvironmentVariable("FB_APPREQUESTS", file);
        try { LogIn(); }
        finally { Environment.SetEnvironmentVariable("FB_APPREQUESTS", null); }
        // Removals are added after the login loaded the requests; dropping 2 and 5 leaves 1, 3 and
        // 4, and the count the getter prints last is 2.
        FBMainMenu.RemovedRequestIDS.AddRange(new[] { "2", "5" });
        Type("", "FBMainMenu get_NoOfRequests");
        Assert.EndsWith("2" + Environment.NewLine, output.ToString());
    }

    [Fact]
    public void LikesScreenshotsAndPluginSharesReachFacebookAndTheDevice()
    {
        LogIn();
        // Each plugin share passes a text and a link, which the device call receives joined by a
        // newline.
        Type("", "FBMainMenu Like 777", "FBMainMenu LikeONFB", "FBMainMenu TakeScreenshot",
            "FBMainMenu WhatsappShare Play http://g", "FBMainMenu TwitterShare Play http://g", "FBMainMenu FBMessangerShare Play http://g");
        string log = output.ToString();
        Assert.Contains("Facebook POST /777/likes", log);
        Assert.Contains("OpenURL fb://page/", log);
        Assert.Contains("Facebook POST /me/photos: image=Screenshot.png (", log);
        Assert.Contains("message=Yes! I earned 3 stars", log);
        foreach (string method in new[] { "WhatsAppShare", "shareTwitter", "shareFBMessenger" })
            Assert.Contains($"com.bribevia.moregames.webViewClass.{method}(Play\nhttp://g)", log);
    }

    [Fact]
    public void EscapeRunsTheListenerAndDialogsPauseTheGame()
    {
        // OnEscape returns false with no listener and true once one is subscribed, calling it; the
        // listener is removed because the static event outlives the test.
        Assert.False(FBMainMenu.OnEscape());
        bool closed = false;
        FBMainMenu.CloseFBPopup listener = () => closed = true;
        FBMainMenu.CloseFBPopupEvent += listener;
        Assert.True(FBMainMenu.OnEscape());
        FBMainMenu.CloseFBPopupEvent -= listener;
        Assert.True(closed);

        // The reader records Time.timeScale at the moment the login dialog reads its answer: 0
        // while the dialog is open, back to 1 after it closes.
        TimeScaleReader answers = new TimeScaleReader();
        Console.SetIn(answers);
        Program.Execute("ConnectButton OnMouseDown");
        Assert.Equal(0f, answers.seen);
        Assert.Equal(1f, Time.timeScale);
    }

    class TimeScaleReader : StringReader
    {
        /// <summary>
        /// -1 means ReadLine was never called.
        /// </summary>
        public float seen = -1;
        public TimeScaleReader() : base("u\n") { }
        public override string ReadLine()
        {
            seen = Time.timeScale;
            return base.ReadLine();
        }
    }
}
