/*
 * The chat history with one buddy and whether it holds an unread message.
 */
using System.Collections.Generic;

public class BuddyMessage
{
    public List<BuddyMessageEntiy> Messages = new List<BuddyMessageEntiy>();
    public bool hasNewMessage;
}
