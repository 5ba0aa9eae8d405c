/*
 * Result codes of the game server's replies.
 */
public class GeneralErrorConstant
{
    public const int LOGIN_SUCCESS = 0;
}
