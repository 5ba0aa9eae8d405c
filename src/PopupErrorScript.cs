/*
 * A one-button notice popup: shows its title and message, and on close runs the callback it was
 * given (if any) and destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupErrorScript : MonoBehaviour
{
    public Text textTitle;
    public Text textMessage;

    private Action onCallback;

    public void SetTitle(string title)
    {
        textTitle.text = title;
    }

    public void SetMessage(string message)
    {
        textMessage.text = message;
    }

    public void SetOnCallback(Action callback)
    {
        onCallback = callback;
    }

    // the close (OK) button
    public void OnCloseClicked()
    {
        if (onCallback != null)
        {
            onCallback();
        }
        Destroy(gameObject);
    }
}
