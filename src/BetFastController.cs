/*
 * Holds the bets from the latest round, plus four counters for bet, rebet, all-in and max-double
 * actions, for other code to read and write through properties. Reset zeroes the counters but
 * keeps the bet list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BetFastController : MonoBehaviour {
    /// <summary>
    /// Null until Start runs, then an empty list unless a caller replaces it through the property.
    /// </summary>
    private List<BettingInfoEntity> listBettingInfo;

    private int countMaxDouble = 0;
    private int countBet=0;
    private int countRebet=0;
    private int countAllIn=0;

	// Use this for initialization
	void Start () {
        listBettingInfo = new List<BettingInfoEntity>();
        countMaxDouble = 0;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Returns the live list rather than a copy, so callers that change it change this controller's
    /// state.
    /// </summary>
    public List<BettingInfoEntity> ListBettingInfo
    {
        get
        {
            return listBettingInfo;
        }

        set
        {
            listBettingInfo = value;
        }
    }

    public int CountMaxDouble
    {
        get
        {
            return countMaxDouble;
        }

        set
        {
            countMaxDouble = value;
        }
    }
    public int CountBet
    {
        get
        {
            return countBet;
        }

        set
        {
            countBet = value;
        }
    }
    public int CountRebet
    {
        get
        {
            return countRebet;
        }

        set
        {
            countRebet = value;
        }
    }

    public int CountAllIn
    {
        get
        {
            return countAllIn;
        }

        set
        {
            countAllIn = value;
        }
    }


    /// <summary>
    /// The bet list is left as it is, so callers must clear or replace it themselves.
    /// </summary>
    public void Reset() {
        countAllIn = 0;
        countRebet = 0;
        countMaxDouble = 0;
        countBet = 0;
    }
}
