/*
 * Declares the handler signatures for card events and chip events.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public delegate void CardEventHandler(object sender, CardEventArgs e);
public delegate void ChipEventHandler(object sender, System.EventArgs e);
