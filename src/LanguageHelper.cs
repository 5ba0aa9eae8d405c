/*
 * Looks up a text of the chosen language pack (TextLanguageManager.MapText) by its key, with the
 * caller's text when the pack has none; error codes read the key "ERR_<code>".
 */
public class LanguageHelper
{
    /// <summary>
    /// Each constant's value is its own name, and callers pass it as the key to GetText. GetErrText
    /// runs the same lookup with a key built from an error code.
    /// </summary>
    public const string NOTICE = "NOTICE";
    public const string FREE_CHIP = "FREE_CHIP";
    public const string BUY_CHIP = "BUY_CHIP";
    public const string BUY_CHIP_TO_CONTINUE = "BUY_CHIP_TO_CONTINUE";
    public const string DAILY_LOGIN_RECEIVE_SUCCESS = "DAILY_LOGIN_RECEIVE_SUCCESS";
    public const string FANPAGE = "FANPAGE";
    public const string GROUP = "GROUP";
    public const string CHAT_BEAUTIFUL_CARDS = "CHAT_BEAUTIFUL_CARDS";
    public const string CHAT_BAD_CARDS = "CHAT_BAD_CARDS";
    public const string CHAT_THANK_YOU = "CHAT_THANK_YOU";
    public const string CHAT_WELL_PLAY = "CHAT_WELL_PLAY";
    public const string CHAT_CONGRATULATION = "CHAT_CONGRATULATION";
    public const string CHAT_LOL = "CHAT_LOL";
    public const string CHAT_SO_LUCK = "CHAT_SO_LUCK";
    public const string CHAT_AWFUL = "CHAT_AWFUL";
    public const string CHAT_SORRY = "CHAT_SORRY";
    public const string CHAT_UNLUCKY = "CHAT_UNLUCKY";
    public const string CHAT_IWIN = "CHAT_IWIN";
    public const string CHAT_WISH_YOU_A_FUN_GAME = "CHAT_WISH_YOU_A_FUN_GAME";
    public const string CHAT_SO_COOL = "CHAT_SO_COOL";
    public const string CHAT_HAVE_FUN = "CHAT_HAVE_FUN";
    public const string CHAT_HI_EVERYONE = "CHAT_HI_EVERYONE";
    public const string CHAT_HURRY_UP = "CHAT_HURRY_UP";
    public const string CHAT_UNLUCKY_DAY = "CHAT_UNLUCKY_DAY";
    public const string CHAT_WAIT_FOR_THE_NEXT_GAME = "CHAT_WAIT_FOR_THE_NEXT_GAME";
    public const string CHAT_INCREDIBLE_SKILL = "CHAT_INCREDIBLE_SKILL";
    public const string CHAT_CALM_DOWN = "CHAT_CALM_DOWN";
    public const string CHAT_PLEASE_CONTINUE_PLAYING = "CHAT_PLEASE_CONTINUE_PLAYING";

    public static string GetText(string key, string defaultText)
    {
        string text;
        // Testing MapText for null first means a lookup made while no pack map is set returns
        // defaultText instead of throwing. A pack with no entry for the key does the same.
        if (TextLanguageManager.MapText != null && TextLanguageManager.MapText.TryGetValue(key, out text))
        {
            return text;
        }
        return defaultText;
    }

    public static string GetErrText(int errorCode, string defaultText)
    {
        // Example: errorCode 12 looks up "ERR_12", and a negative code such as -3 gives "ERR_-3".
        // The daily and free chip panels pass the server's error message as defaultText, so it
        // shows when the pack has no text for that code.
        return GetText("ERR_" + errorCode, defaultText);
    }
}
