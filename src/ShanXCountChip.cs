/*
 * The multiplier badge ("x2", "x3", ...) shown beside a Shan hand that pays more than once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShanXCountChip : MonoBehaviour
{
    public Text txtXCount;

    public void setXCountChipView(int xCount)
    {
        txtXCount.text = "x" + xCount;
    }
}
