/*
 * Publishes itself in mee on Awake; HideButtons deactivates its own object.
 */
using UnityEngine;

public class PlusButtonsAPIExample : MonoBehaviour
{
    public static PlusButtonsAPIExample mee;

    void Awake()
    {
        mee = this;
    }

    public void HideButtons()
    {
        gameObject.SetActive(false);
    }
}
