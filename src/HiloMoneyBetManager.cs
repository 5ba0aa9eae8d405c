/*
 * Turns the player's SmartFox "bettingInfo" user variable into a total stake per door and shows
 * each total on the matching view in listMoneyBetView. Awake publishes the component through the
 * static Instance, and Reset hides all of the views through hideAllBetView.
 */
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HiloMoneyBetManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the component that wakes last is the one other code reaches.
    /// </summary>
    public static HiloMoneyBetManager Instance;

    public List<GameObject> listMoneyBetView;

    private Dictionary<int, BetViewMoneyController> mapMoneyView = new Dictionary<int, BetViewMoneyController>();

    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void updateMoneyBet(Sfs2X.Entities.User userMe)
    {
        // The cast expects the variable to hold an SFSArray whose elements are SFSObjects with
        // userId, door, money and count fields.
        SFSArray listArrayBet = (SFSArray)userMe.GetVariable("bettingInfo").Value;
        Dictionary<int, long> mapMoneyBet = new Dictionary<int, long>();
        for(int i = 0; i < listArrayBet.Size(); i++)
        {
            SFSObject objectMoneyBet = (SFSObject)listArrayBet.GetElementAt(i);
            BettingInfoEntity temp = new BettingInfoEntity();

            temp.userId = objectMoneyBet.GetInt("userId");
            temp.door = objectMoneyBet.GetInt("door");
            temp.money = objectMoneyBet.GetLong("money");
            temp.count = objectMoneyBet.GetInt("count");

            // calculus money when bet
            if(mapMoneyBet.ContainsKey(temp.door))
            {
                // A door's total is the sum of money times count over all of its entries; for
                // example, entries of 100 x 2 and 50 x 1 on door 1 give 250.
                mapMoneyBet[temp.door] += temp.money * temp.count;
            }
            else
            {
                long moneyBet = temp.money * temp.count;
                mapMoneyBet.Add(temp.door, moneyBet);
            }
        }


        // view money bet
        foreach(int key in mapMoneyBet.Keys)
        {
            // The door number is used directly as the list index, and doors outside the list are
            // skipped. Views for doors with no entry keep whatever they were showing before.
            if(key >=0 && key < listMoneyBetView.Count)
            {
                GameObject objectView = listMoneyBetView[key];
                BetViewMoneyController betViewMoneyController = objectView.GetComponent<BetViewMoneyController>();
                betViewMoneyController.showMoney(mapMoneyBet[key]);
            }
        }
    }

    public void hideAllBetView()
    {
        // Each view is expected to carry a BetViewMoneyController.
        foreach(GameObject objectView in listMoneyBetView)
        {
            BetViewMoneyController betViewMoneyController = objectView.GetComponent<BetViewMoneyController>();
            betViewMoneyController.hideMoney();
        }
    }

    public void Reset()
    {
        hideAllBetView();
    }
}
