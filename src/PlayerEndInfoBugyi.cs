/*
 * Builds one player's end-of-round result from a server SFSObject, covering points, cards, money,
 * win flags and dealer role. Any exception while reading fields is caught, and the failure is
 * reported through isError instead of being thrown.
 */
using System.Collections.Generic;
using System;
using Sfs2X.Entities.Data;
using UnityEngine;

public class PlayerEndInfoBugyi
{

    public int playerId;
    public int pointCard;
    public int pointCard3;
    public int pointCard2;
    public List<int> listCardIndex;
    public long money;
    public bool isPlayerWin;
    public int countNhanWin;
    public bool isDealer;
    public long bankMoney;


    /// <summary>
    /// Set to true first and cleared only after the last field is read, so a throw partway leaves
    /// it true with the earlier fields already filled.
    /// </summary>
    public bool isError;
    public PlayerEndInfoBugyi(SFSObject dataInfo)
    {
        isError = true;
        try
        {
            playerId = dataInfo.GetInt("playerId");
            pointCard = dataInfo.GetInt("total"); ;
            pointCard3 = dataInfo.GetInt("totalThreeCards"); ;
            pointCard2 = dataInfo.GetInt("totalTwoCards"); ;

            // If this yields null, listCardIndex stays null instead of becoming an empty list.
            SFSArray arrListCard = (SFSArray)dataInfo.GetSFSArray("playerCards");
            if (arrListCard != null)
            {
                listCardIndex = new List<int>();
                for (int i = 0; i < arrListCard.Size(); i++)
                {
                    // Each element is an object whose "value" int is stored as the card index, in
                    // the order the server listed them.
                    SFSObject sfsObjectCard = (SFSObject)arrListCard.GetElementAt(i);
                    int valueCard = sfsObjectCard.GetInt("value");
                    listCardIndex.Add(valueCard);
                }
            }
            money = dataInfo.GetLong("money");
            bankMoney = dataInfo.GetLong("bankMoney");
            isPlayerWin = dataInfo.GetBool("isPlayerWin");
            countNhanWin = dataInfo.GetInt("multipleWinTimes");
            isDealer = dataInfo.GetBool("isDealer");
            isError = false;
        }
        catch (Exception)
        {
            isError = true;
        }
    }




}
