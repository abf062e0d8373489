/*
 * Activates the share popup on request; Instance caches the first active Menu_Test found,
 * searching again once it is destroyed.
 */
using UnityEngine;

public class Menu_Test : MonoBehaviour
{
    public GameObject SharePopup;
    private static Menu_Test _instance;

    public static Menu_Test Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<Menu_Test>();
            }
            return _instance;
        }
    }

    public void FBSharepopup()
    {
        SharePopup.SetActive(true);
    }
}
