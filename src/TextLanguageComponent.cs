/*
 * A label that takes its text from the loaded text pack: SetText shows the pack's text for the
 * key, or the given default text when the pack is not loaded or has no such key.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLanguageComponent : MonoBehaviour
{
    public void SetText(string key, string defaultText)
    {
        GetComponent<Text>().text = LanguageHelper.GetText(key, defaultText);
    }
}
