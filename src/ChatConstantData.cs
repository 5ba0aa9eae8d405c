/*
 * Supplies the fixed list of quick-chat phrases as one static list of strings. Each entry is
 * resolved by LanguageHelper.GetText from its own text key, with an empty string as the second
 * argument. Callers read the list directly without creating the component. Entry order follows the
 * keys as written, starting with beautiful cards and ending with please continue playing.
 */
using Definitions.Common;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The static initialiser runs once, the first time the class is touched. The list therefore holds
/// text in the language active at that moment, and later lookups do not change it.
/// </summary>
public class ChatConstantData : MonoBehaviour
{
    //main chat
    public static List<string> listContentChat = new List<string>() {
        LanguageHelper.GetText(LanguageHelper.CHAT_BEAUTIFUL_CARDS,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_BAD_CARDS,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_THANK_YOU,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_WELL_PLAY,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_CONGRATULATION,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_LOL,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_SO_LUCK,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_AWFUL,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_SORRY,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_UNLUCKY,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_IWIN,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_WISH_YOU_A_FUN_GAME,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_SO_COOL,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_HAVE_FUN,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_HI_EVERYONE,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_HURRY_UP,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_UNLUCKY_DAY,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_WAIT_FOR_THE_NEXT_GAME,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_INCREDIBLE_SKILL,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_CALM_DOWN,string.Empty),
        LanguageHelper.GetText(LanguageHelper.CHAT_PLEASE_CONTINUE_PLAYING,string.Empty)
    };
}
