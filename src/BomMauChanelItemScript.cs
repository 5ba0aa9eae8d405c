/*
 * One channel row in the UI: it shows the channel name and reports toggle changes, with ChanelId
 * and the displayed name, to a callback. Nothing is reported until SetOnValueChangeCallback
 * supplies that callback. The toggle listener is attached in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using System;


public class BomMauChanelItemScript : MonoBehaviour
{
    public int ChanelId { get; set; }
    public Text textChanelName;
    public Toggle toggleButton;

    private Action<int, string, bool> toggleChangeCallback;

    private void Start()
    {
        // The lambda ignores the passed value; the handler reads toggleButton.isOn itself.
        toggleButton.onValueChanged.AddListener((a) => { ToggleValueChanged(toggleButton); });
    }

    public void SetIsOn(bool isOn)
    {
        if (toggleButton != null)
        {
            toggleButton.isOn = isOn;
        }
    }

    public void SetToggleGroup(CustomToggleGroup customGroup)
    {
        toggleButton.group = customGroup;
    }

    public void SetChanelName(string name)
    {
        if (textChanelName != null)
        {
            textChanelName.text = name;
        }
    }

    public void SetOnValueChangeCallback(Action<int, string, bool> callback)
    {
        toggleChangeCallback = callback;
    }

    private void ToggleValueChanged(Toggle change)
    {
        if (toggleChangeCallback != null)
        {
            // Sends the Text's current contents, so the name reflects the last SetChanelName call.
            toggleChangeCallback(ChanelId, textChanelName.text, change.isOn);
        }
    }
}
