/*
 * A short in-game notice: Show puts the text up for showSeconds per repeat, then the notice
 * destroys itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IngameNotifyController : MonoBehaviour
{
    public Text textContent;
    public float showSeconds = 5f;

    public void Show(string content, int repeat)
    {
        textContent.text = content;
        StartCoroutine(HideAfter(showSeconds * repeat));
    }

    IEnumerator HideAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Destroy(gameObject);
    }
}
