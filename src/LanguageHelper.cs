/*
 * Looks up a text of the chosen language pack (TextLanguageManager.MapText) by its key, with the
 * caller's text when the pack has none; error codes read the key "err_<code>".
 */
public class LanguageHelper
{
    public const string NOTICE = "notice";
    public const string FREE_CHIP = "free_chip";
    public const string BUY_CHIP = "buy_chip";
    public const string BUY_CHIP_TO_CONTINUE = "buy_chip_to_continue";
    public const string DAILY_LOGIN_RECEIVE_SUCCESS = "daily_login_receive_success";
    public const string FANPAGE = "fanpage";
    public const string CHAT_BEAUTIFUL_CARDS = "chat_beautiful_cards";
    public const string CHAT_BAD_CARDS = "chat_bad_cards";
    public const string CHAT_THANK_YOU = "chat_thank_you";
    public const string CHAT_WELL_PLAY = "chat_well_play";
    public const string CHAT_CONGRATULATION = "chat_congratulation";
    public const string CHAT_LOL = "chat_lol";
    public const string CHAT_SO_LUCK = "chat_so_luck";
    public const string CHAT_AWFUL = "chat_awful";
    public const string CHAT_SORRY = "chat_sorry";
    public const string CHAT_UNLUCKY = "chat_unlucky";
    public const string CHAT_IWIN = "chat_iwin";
    public const string CHAT_WISH_YOU_A_FUN_GAME = "chat_wish_you_a_fun_game";
    public const string CHAT_SO_COOL = "chat_so_cool";
    public const string CHAT_HAVE_FUN = "chat_have_fun";
    public const string CHAT_HI_EVERYONE = "chat_hi_everyone";
    public const string CHAT_HURRY_UP = "chat_hurry_up";
    public const string CHAT_UNLUCKY_DAY = "chat_unlucky_day";
    public const string CHAT_WAIT_FOR_THE_NEXT_GAME = "chat_wait_for_the_next_game";
    public const string CHAT_INCREDIBLE_SKILL = "chat_incredible_skill";
    public const string CHAT_CALM_DOWN = "chat_calm_down";
    public const string CHAT_PLEASE_CONTINUE_PLAYING = "chat_please_continue_playing";

    public static string GetText(string key, string defaultText)
    {
        string text;
        if (TextLanguageManager.MapText != null && TextLanguageManager.MapText.TryGetValue(key, out text))
        {
            return text;
        }
        return defaultText;
    }

    public static string GetErrText(int errorCode, string defaultText)
    {
        return GetText("err_" + errorCode, defaultText);
    }
}
