using System.Xml;
using UnityEngine;

/// <summary>
/// The game's settings: the config XML from Resources and the flags and rewards the menus read.
/// </summary>
public class gameConfigs : MonoBehaviour
{
    public static gameConfigs mee;
    public static bool ForMobile = true;
    public static bool IsSubscribePopupOpened = false;
    public static bool IsFBLoggedIn = false;
    /// <summary>
    /// Added to a dialog share's reward; 1000 means a share gives no reward.
    /// </summary>
    public static int isFBShareCoinsGive = 50;
    public static int Share_Coins = 0;

    public XmlDocument xmlDoc;
    private string promoCode;

    void Awake()
    {
        mee = this;
        xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(Resources.Load<TextAsset>("gameconfigs").text);
    }

    public void jarToast(string msg)
    {
        using (AndroidJavaClass jcls = new AndroidJavaClass("com.bribevia.moregames.webViewClass"))
        {
            jcls.CallStatic("showToast", msg);
        }
    }

    /// <summary>
    /// Shows the prompt in a native dialog; the player's entry comes back through
    /// OnPromoCodeEntered on this object, as UnitySendMessage delivers it.
    /// </summary>
    public void usePromoCode(string prompt, string code)
    {
        promoCode = code;
        using (AndroidJavaClass jcls = new AndroidJavaClass("com.bribevia.moregames.webViewClass"))
        {
            jcls.CallStatic("showPromoCodeDialog", prompt, gameObject.name, "OnPromoCodeEntered");
        }
    }

    public void OnPromoCodeEntered(string entry)
    {
        if (!string.IsNullOrEmpty(promoCode) && entry == promoCode)
        {
            PlayerPrefs.SetInt(GameEnums.TotalCoins, PlayerPrefs.GetInt(GameEnums.TotalCoins) + 45000);
            jarToast("45000 coins added!");
        }
        else
            jarToast("Wrong promo code");
    }
}
