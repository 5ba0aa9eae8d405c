/*
 * Keys of the login reply that need special handling.
 */
public class SpecialConstantData
{
    public const string IS_LAST_JOINED_ROOM = "isLastJoinedRoom";
}
