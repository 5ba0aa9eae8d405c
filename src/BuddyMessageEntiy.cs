/// <summary>
/// One chat line from a buddy, with isItMe marking the local user's own messages.
/// </summary>
public class BuddyMessageEntiy
{
    public int userId;
    public string name;
    public string message;
    public bool isItMe;
}
