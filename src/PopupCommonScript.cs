/*
 * A two-button popup: shows its title, message and button labels, and hands the pressed button
 * (negative or positive) to the event callback. The callback decides whether to close it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupCommonScript : MonoBehaviour
{
    public enum EventType
    {
        NEGATIVE,
        POSITIVE
    }

    public Text textTitle;
    public Text textMessage;
    public Text textNegative;
    public Text textPositive;

    private Action<EventType> eventCallback;

    public void SetTitle(string title)
    {
        textTitle.text = title;
    }

    public void SetMessage(string message)
    {
        textMessage.text = message;
    }

    public void SetNegativeLabel(string label)
    {
        textNegative.text = label;
    }

    public void SetPositiveLabel(string label)
    {
        textPositive.text = label;
    }

    public void SetEventCallback(Action<EventType> callback)
    {
        eventCallback = callback;
    }

    public void OnNegativeClicked()
    {
        OnButtonClicked(EventType.NEGATIVE);
    }

    public void OnPositiveClicked()
    {
        OnButtonClicked(EventType.POSITIVE);
    }

    private void OnButtonClicked(EventType evtType)
    {
        if (eventCallback != null)
        {
            eventCallback(evtType);
        }
    }
}
