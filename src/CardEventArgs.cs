/*
 * The card that a card event is about.
 */
using System;

public class CardEventArgs : EventArgs
{
    public int CardIndex;
}
