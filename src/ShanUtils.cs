/*
 * Table helpers shared by the card tables: the table-info and dealing commands, the key at a
 * position of an ordered map, and a point on a parabola between two points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ShanUtils
{
    public const string CMD_DECK_TABLEINFO = "tableInfo";
    public const string CMD_DECK_DEALING = "dealing";

    public static int getKeyByIndex(Dictionary<int, Vector3> map, int index)
    {
        return map.Keys.ElementAt(index);
    }

    // The point at t (0..1) from start to end, raised by height at the middle.
    public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        Vector3 mid = Vector3.Lerp(start, end, t);
        return new Vector3(mid.x, mid.y + 4 * height * t * (1 - t), mid.z);
    }
}
