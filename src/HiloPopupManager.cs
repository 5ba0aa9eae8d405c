/*
 * Shows the maximum-bet notice popup, filling in a message template that Start may swap for
 * localized text. The last instance to wake is stored in the static Instance field.
 */
using UnityEngine;

public class HiloPopupManager : MonoBehaviour {
    public static HiloPopupManager Instance;
    public Canvas canvasPopup;
    public GameObject noticePopupPrefab;

    private GameObject noticePopupCopy;

    public string keyLanguageMsgMaxbet = "hilo_notice_max_bet";
    /// <summary>
    /// The {0} placeholder takes the allowed count when the popup is shown.
    /// </summary>
    public string msgDefaultMaxBet = "You are only allowed to place up to {0} times";

    void Awake() {
        Instance = this;
    }

	// Use this for initialization
	void Start () {
        //load language

        if (TextLanguageManager.IsInitialized && TextLanguageManager.MapText.ContainsKey(keyLanguageMsgMaxbet)) {
            msgDefaultMaxBet = TextLanguageManager.MapText[keyLanguageMsgMaxbet];
        }

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnPopupNoticeMaxBet(int maxBet) {
        // Only one popup at a time; Unity treats a destroyed popup as null, so a new one can open
        // after the old one closes.
        if (noticePopupCopy == null) {
            string msgMaxbet = string.Format(msgDefaultMaxBet, maxBet);

            noticePopupCopy = Instantiate(noticePopupPrefab) as GameObject;
            PopupErrorScript com = noticePopupCopy.GetComponent<PopupErrorScript>();
            com.SetMessage(msgMaxbet);
            // Passing false keeps the prefab's local layout under the canvas instead of its world
            // position.
            noticePopupCopy.transform.SetParent(canvasPopup.transform, false);
        }
    }
}
