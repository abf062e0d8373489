/*
 * Checks menu actions routed through ExternalInterfaceHandler, promo codes and store purchases,
 * reading results from the coin total and the noads flag in PlayerPrefs.
 */
using Prime31;
using UnityEngine;
using Xunit;

public class MenuActionTests : SceneTest
{
    [Fact]
    public void PromoCodeAddsItsCoinsOnlyForTheRightEntry()
    {
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        // The promo prompt, a wrong code and an empty entry leave 100 coins; only the exact code
        // adds 45000, giving 45100.
        Type("", "ExternalInterfaceHandler OnExternalCallFromGame PromoCode",
            "gameConfigs OnPromoCodeEntered WRONG", "gameConfigs OnPromoCodeEntered entry=");
        Assert.Equal(100, PlayerPrefs.GetInt(GameEnums.TotalCoins));

        Type("", "gameConfigs OnPromoCodeEntered PROMO_CODE_PLACEHOLDER");
        Assert.Equal(45100, PlayerPrefs.GetInt(GameEnums.TotalCoins));
    }

    [Fact]
    public void UnpaidBuyReachesTheStoreAndGivesNothing()
    {
        Type("", "ExternalInterfaceHandler OnExternalCallFromGame MegaPack");
        Assert.Contains("Store: purchase of com.example.megapack refused: unpaid", output.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt(GameEnums.TotalCoins));
        Assert.Equal("", PlayerPrefs.GetString(GameEnums.noads));
    }

    [Fact]
    public void PaidPacksGiveTheirRewardByTheirPlaceInAllSkus()
    {
        // With GoogleIAB.paid set, RemoveAds only sets noads, while MegaPack adds 50000 (100 to
        // 50100) and sets noads too.
        GoogleIAB.paid = true;
        PlayerPrefs.SetInt(GameEnums.TotalCoins, 100);
        Type("", "ExternalInterfaceHandler OnExternalCallFromGame RemoveAds");
        Assert.Equal("true", PlayerPrefs.GetString(GameEnums.noads));
        Assert.Equal(100, PlayerPrefs.GetInt(GameEnums.TotalCoins));

        // Clearing noads first shows that MegaPack sets it itself rather than leaving the earlier
        // value.
        PlayerPrefs.SetString(GameEnums.noads, "");
        Type("", "ExternalInterfaceHandler OnExternalCallFromGame MegaPack");
        Assert.Equal(50100, PlayerPrefs.GetInt(GameEnums.TotalCoins));
        Assert.Equal("true", PlayerPrefs.GetString(GameEnums.noads));
    }
}
