/*
 * A number label that slides: SetNumber counts the shown value from the current number to the
 * new one over slideFrames frames, then shows the new number exactly.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SlidingNumber : MonoBehaviour
{
    public Text textNumber;
    public int slideFrames = 20;

    private long currentNumber;

    public void SetNumber(long number)
    {
        StopAllCoroutines();
        StartCoroutine(Slide(currentNumber, number));
        currentNumber = number;
    }

    IEnumerator Slide(long from, long to)
    {
        for (int i = 1; i < slideFrames; i++)
        {
            textNumber.text = TextUtils.FormatChips(from + (to - from) * i / slideFrames);
            yield return null;
        }
        textNumber.text = TextUtils.FormatChips(to);
    }
}
