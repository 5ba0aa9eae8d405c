/*
 * The GUI listener signature (the event type name and a payload) and GUIManager, the kept object
 * that passes GUI events from the connection code to the scene scripts' listeners by event name.
 */
using System.Collections.Generic;
using UnityEngine;
public delegate void GUIListenerDelegate<T>(string guiEventType, T value);

/// <summary>
/// Hands GUI events from the connection code to the scene scripts: listeners are kept per event
/// name, removed by delegate equality (same target and method), and called in the order they were
/// added. Lives on a kept object so listeners survive scene loads.
/// </summary>
public class GUIManager : MonoBehaviour
{
    public static GUIManager Instance;

    private readonly Dictionary<string, List<GUIListenerDelegate<object>>> listeners = new Dictionary<string, List<GUIListenerDelegate<object>>>();

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void AddGUIEventListener(string guiEventType, GUIListenerDelegate<object> listener)
    {
        List<GUIListenerDelegate<object>> list;
        if (!listeners.TryGetValue(guiEventType, out list))
        {
            list = new List<GUIListenerDelegate<object>>();
            listeners[guiEventType] = list;
        }
        if (!list.Contains(listener))
        {
            list.Add(listener);
        }
    }

    public void RemoveGUIEventListener(string guiEventType, GUIListenerDelegate<object> listener)
    {
        List<GUIListenerDelegate<object>> list;
        if (listeners.TryGetValue(guiEventType, out list))
        {
            list.Remove(listener);
        }
    }

    // A copy is walked so a listener may add or remove listeners while the event runs.
    public void NotifyGUIEvent(string guiEventType, object value)
    {
        List<GUIListenerDelegate<object>> list;
        if (listeners.TryGetValue(guiEventType, out list))
        {
            foreach (GUIListenerDelegate<object> listener in list.ToArray())
            {
                listener(guiEventType, value);
            }
        }
    }
}
