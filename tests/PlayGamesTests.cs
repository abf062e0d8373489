using UnityEngine;
using Xunit;

public class PlayGamesTests : SceneTest
{
    [Fact]
    public void CollectedObjectCountersAreStoredOnTheFirstStartAndLoadedLater()
    {
        Assert.Equal(new int[18], PlayerPrefsX.GetIntArray("objCollectedCount"));

        PlayerPrefsX.SetIntArray("objCollectedCount", new[] { 4, 0, 7 });
        Loop.Reset();
        Program.BuildScene("Menu");
        Assert.Equal(new[] { 4, 0, 7 }, GSConfig.objCollectList);
    }
}
