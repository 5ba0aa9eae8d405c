/*
 * Switches the chat panel between its emoji tab (id 0) and its chat tab (id 1), swapping button
 * sprites and panel visibility together.
 */
using UnityEngine;
using UnityEngine.UI;

public class TabController : MonoBehaviour {

    /// <summary>
    /// Starts at 0, so clicking tab 0 before any other tab does nothing.
    /// </summary>
    int tabIdCurrent = 0;

    public GameObject bt_emoticon;
    public GameObject bt_chat;

    public Sprite spriteBTEnable;
    public Sprite spriteBTDisable;

    public GameObject scrollView_Chat;
    public GameObject scrollView_Emoji;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void onClickChangeTab(int tabId) {
        if (tabId != tabIdCurrent) {
            // The id is stored even when it is neither 0 nor 1, in which case no visuals change,
            // but a later click on tab 0 or 1 will still apply.
            tabIdCurrent = tabId;

            if (tabIdCurrent == 0) {
                bt_emoticon.GetComponent<Image>().sprite = spriteBTEnable;
                scrollView_Emoji.SetActive(true);

                bt_chat.GetComponent<Image>().sprite = spriteBTDisable;
                scrollView_Chat.SetActive(false);
            } else if (tabIdCurrent == 1) {
                bt_chat.GetComponent<Image>().sprite = spriteBTEnable;
                scrollView_Chat.SetActive(true);

                bt_emoticon.GetComponent<Image>().sprite = spriteBTDisable;
                scrollView_Emoji.SetActive(false);
            }
        }
    }
}
