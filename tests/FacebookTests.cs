using Facebook.Unity;
using UnityEngine;
using Xunit;

public class FacebookTests : SceneTest
{
    [Fact]
    public void ConnectButtonLogsInWithTheAnsweredUserId()
    {
        Assert.Equal("Connect", Caption("ConnectButton"));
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
}
