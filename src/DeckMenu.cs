/*
 * The table menu. showHidePanel opens or closes it; its quit button reserves leaving at the end of
 * the round (or cancels the reservation) and tells the server through the player manager.
 * IsReserveQuit says which of the two the player chose last.
 */
using UnityEngine;

public class DeckMenu : MonoBehaviour
{
    public static DeckMenu Instance;

    public GameObject panelMenu;
    public GameObject imgReserveQuit;

    public bool IsReserveQuit { get; set; }

    void Awake()
    {
        Instance = this;
    }

    public void showHidePanel()
    {
        panelMenu.SetActive(!panelMenu.activeSelf);
    }

    // Quit button of the menu.
    public void onClickQuit()
    {
        IsReserveQuit = !IsReserveQuit;
        imgReserveQuit.SetActive(IsReserveQuit);
        panelMenu.SetActive(false);
        BugyiPlayerManager.Instance.OnClickExitRoom();
    }
}
