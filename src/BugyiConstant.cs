/*
 * Names of the messages and commands exchanged with the game server, plus integer state codes.
 * STATE_MSG_STARTGAME has no initializer, so its value is the int default of 0.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using DG.Tweening;

public class BugyiConstant
{
    public static string MSG_CHANGE_STATE_GAME = "changeState";
    public static int STATE_MSG_STARTGAME;
    public static string MSG_ALL_PLAYER_BET = "allPlayerBet";
    public static int STATE_MSG_PLAYER_BET = 1;
    public static string MSG_DECK_SHOW_ALL = "resultAllShowdown";
    public static string MSG_START_SWIP_CARD = "startOrderCards";
    public static int STATE_MSG_DEAL_CARD = 2;



    public static string SEND_DECK_GETTABLEINFO = "getTableInfo";
    public static string SEND_DECK_CONFIRM_CARD = "playerConfirmHand";
    public static string CMD_DECK_CLEAR_GAME = "clearGame";
}
