/*
 * Reads game values from SmartFoxServer room and user variables and compares card index lists.
 */
using System;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;

public class BugyiFunction : MonoBehaviour {
    public static BugyiFunction Instance;
    // Use this for initialization
    void Awake()
    {
        Instance = this;
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public long getMoneyBank(Room room)
    {
        if (room.ContainsVariable("moneyBank"))
        {
            // The variable is unboxed as a double and truncated toward zero to a long; a missing
            // variable gives 0.
            double value = (double)room.GetVariable("moneyBank").Value;
            return (long)value;
        }
        return 0;
    }

    /// <summary>
    /// The lists are equal only when they have the same length and the same value at every
    /// position, so order matters.
    /// </summary>
    public bool isEqualListCardIndex(List<int> listCardLocal, List<int> listCardServer) {
        if (listCardLocal.Count != listCardServer.Count) {
            return false;
        }

        for (int i = 0; i < listCardLocal.Count; i++) {
            int cardIndexPrefabs = listCardLocal[i];
            if (listCardLocal[i] != listCardServer[i]) {
                return false;
            }
        }
        return true;

    }

	/// <summary>
	/// Returns null, not an empty list, when the user is not playing; otherwise each element of the
	/// cards SFSArray is cast to int in order.
	/// </summary>
	public List<int> getListCardVariable(User userMe){
		List<int> listCardLocal = null;
		if (isPlaying (userMe)) {
			listCardLocal = new List<int> ();
			SFSArray cardArray = (SFSArray)userMe.GetVariable ("cards").Value;

			for (int i = 0; i < cardArray.Size(); i++) {
				int cardIndexPrefabs = (int)cardArray.GetElementAt (i);
				listCardLocal.Add (cardIndexPrefabs);
			}
		}
		return listCardLocal;
	}

    /// <summary>
    /// Reads the isPlaying flag from the playerInfo SFSObject variable.
    /// </summary>
    public bool isPlaying(User user)
    {
		SFSObject playerInfo=  (SFSObject)user.GetVariable("playerInfo").Value;
		bool isPlaying = playerInfo.GetBool ("isPlaying");
        return isPlaying;
    }
}
