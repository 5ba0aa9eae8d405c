/*
 * Table values shared by the Hilo and Bugyi tables: the chip values, the other players' seat scale
 * and avatar offset, and the invite-suggestion command.
 */
using System.Collections.Generic;
using UnityEngine;

public class HiloUtils
{
    public static List<long> listMoneyMusty = new List<long> { 1, 5, 10, 50, 100, 500, 1000, 5000, 10000, 50000, 100000, 500000, 1000000, 5000000, 10000000 };
    public static Vector3 Scale_Player_Other = new Vector3(0.8f, 0.8f, 1f);
    public static float Delta_Y_Avatar = 0.5f;
    public const string CMD_DECK_USER_SUGGEST = "userSuggest";
}
