/*
 * Shows the current three dice values as sprites on this object's first three child images.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HistoryManager : MonoBehaviour {

    /// <summary>
    /// Die value v uses the sprite at index v-1, so values are 1-based.
    /// </summary>
    public List<Sprite> listSpriteDice;

    private List<int> listValueDiceCurrent;
    public List<int> ListValueDiceCurrent
    {
        get
        {
            return listValueDiceCurrent;
        }

        set
        {
            listValueDiceCurrent = value;
        }
    }

    // Use this for initialization
    void Start () {
        // Null until Start runs, so togleShowHis must not be called earlier.
        listValueDiceCurrent = new List<int>();

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void togleShowHis() {
        // Any count other than three leaves the images untouched.
        if (listValueDiceCurrent.Count == 3)
        {
            int index = 0;
            foreach (int diceValue in listValueDiceCurrent)
            {
                Image img = transform.GetChild(index).GetComponent<Image>();
                img.sprite = listSpriteDice[diceValue-1];
                img.enabled = true;
                index++;
            }
        }
    }


}
