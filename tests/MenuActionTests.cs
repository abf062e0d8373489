using UnityEngine;
using Xunit;

public class MenuActionTests : SceneTest
{
    [Fact]
    public void PromoCodeAddsItsCoinsOnlyForTheRightEntry()
    {
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        Type("", "ExternalInterfaceHandler OnExternalCallFromGame PromoCode",
            "gameConfigs OnPromoCodeEntered WRONG", "gameConfigs OnPromoCodeEntered entry=");
        Assert.Equal(100, PlayerPrefs.GetInt(GameEnums.TotalCoins));

        Type("", "gameConfigs OnPromoCodeEntered PROMO_CODE_PLACEHOLDER");
        Assert.Equal(45100, PlayerPrefs.GetInt(GameEnums.TotalCoins));
    }
}
