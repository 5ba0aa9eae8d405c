/*
 * Rebuilds a mail list from MailEntity records and switches to a detail panel when a row is
 * clicked. SetData clears the old rows, then creates one prefab row per entry and wires its button
 * to OnDetail with that entry. OnDetail hides the list, fills the detail texts and stores the
 * entry's safeId in currentMailSelected. The receive button hands that stored id to the callback
 * registered through SetOnReceiveCallback. If no row has been opened yet, the callback gets the
 * int default of 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MailScript : MonoBehaviour {

    public Transform transformListMail;
    public GameObject mailItemPrefab;

    public GameObject scrollView;
    public GameObject mailDetails;

    public Text textDetailFromUser;
    public Text textDetailDate;
    public Text textDetailChip;
    public Text textDetailMsg;
    public Button buttonReceive;

    System.Action<int> receiveCallback;

    int currentMailSelected;

    public void SetData(List<MailEntity> listMailEntity) {

        // Destroy takes effect at the end of the frame, so old rows stay under the parent while
        // the new ones are added.
        foreach(Transform child in transformListMail)  {
            GameObject.Destroy(child.gameObject);
        }

        if (listMailEntity != null) {
            foreach (MailEntity ent in listMailEntity)
            {
                GameObject goMail = (GameObject)Instantiate(mailItemPrefab);
                MailItemScript itemScript = goMail.GetComponent<MailItemScript>();

                if (ent.money > 0)
                {
                    itemScript.imageChip.gameObject.SetActive(true);
                    itemScript.textChip.text = TextUtils.FormatChips(ent.money);
                }
                else {
                    itemScript.imageChip.gameObject.SetActive(false);
                }

                // Since C# 5, each foreach pass has its own ent, so each row's lambda opens its
                // own entry, not the last one.
                goMail.GetComponent<Button>().onClick.AddListener(() =>
                {
                  
                    OnDetail(ent);

                });

                itemScript.textFromUser.text = TextUtils.FormatName(ent.fromUser, 17);
                itemScript.textMailContent.text = TextUtils.FormatName(ent.note, 30);
                itemScript.textTime.text = ent.time;

                // Passing false keeps the prefab's local layout values relative to the list
                // container instead of its world position.
                goMail.transform.SetParent(transformListMail, false);
            }
        }
    }

    void OnDetail(MailEntity ent) {

        scrollView.SetActive(false);
        mailDetails.SetActive(true);

        textDetailFromUser.text = TextUtils.FormatName(ent.fromUser, 38);
        textDetailDate.text = ent.time;

        currentMailSelected = ent.safeId;

        // Receive is clickable only when the mail carries money; with zero or less, the chip text
        // is cleared.
        if (ent.money > 0)
        {
            textDetailChip.text = TextUtils.FormatChips(ent.money);
            buttonReceive.interactable = true;
        }
        else {
            textDetailChip.text = string.Empty;
            buttonReceive.interactable = false;
        }

		textDetailMsg.text = ent.note;
    }

    public void SetOnReceiveCallback(System.Action<int> callback) {
        this.receiveCallback = callback;
    }

    public void OnButtonReceiveClicked() {
        if (receiveCallback != null) {
            receiveCallback(currentMailSelected);
        }
    }

}
