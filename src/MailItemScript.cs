/*
 * Holds the text and chip-image references of one mail list row, which MailScript fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItemScript : MonoBehaviour {

    public GameObject mailItem;
    public Text textFromUser;
    public Text textMailContent;
    public Text textChip;
    public Text textTime;
    public Image imageChip;

    public bool IsHasAttach{get;set;}
}
