/*
 * Declares the GUI listener signature: the event type name and a payload.
 */
using UnityEngine;
public delegate void GUIListenerDelegate<T>(string guiEventType, T value);
