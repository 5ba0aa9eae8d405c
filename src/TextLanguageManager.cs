/*
 * Static store for the chosen language's text map and for the map of language codes to display
 * names, both set by the loading scene; IsInitialized needs both set.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextLanguageManager : MonoBehaviour
{
    private static Dictionary<string, string> mapText;
    private static Dictionary<string, string> mapLanguageGame;

    public static Dictionary<string, string> MapText
    {
        get { return mapText; }
        set { mapText = value; }
    }

    public static Dictionary<string, string> MapLanguageGame
    {
        get { return mapLanguageGame; }
        set { mapLanguageGame = value; }
    }

    public static bool IsInitialized
    {
        get { return (mapText != null && mapLanguageGame != null); }
    }
}
