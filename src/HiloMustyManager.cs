/*
 * Drives a row of chip buttons. Buttons 0 to 3 show four consecutive denominations from
 * HiloUtils.listMoneyMusty, chosen from the player's balance, and button 4 is the all-in chip.
 * getIndexMustyMax finds the highest denomination the balance supports. processMustyByChip then
 * selects the lowest of the four, and processReviewMusty keeps whichever button position was
 * selected before. viewMusty sets each button's sprite and scale and stores its stake and
 * denomination index in its BtMustyChipController; onClickChangeMusty and getIndexChip later read
 * those stored values back. moneySelectCurrent holds the stake of the selected button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HiloMustyManager : MonoBehaviour
{
    public List<GameObject> listButtonMustyChip;

    public List<Sprite> listSpriteMustyNormal;
    public Sprite spriteAllInNormal;


    public List<Sprite> listSpriteMustySelect;
    public Sprite spriteAllInSelect;

    /// <summary>
    /// Position of the selected button in listButtonMustyChip; 4 means the all-in button.
    /// </summary>
    public int indexBTSelect = 0;           // Default 0

    public long moneyUser = 0;        // default 0

    public long moneySelectCurrent = 100;   // default 100
    private Vector3 vectorScaleSelect = new Vector3(1.45f, 1.45f, 0);
    void Awake()
    {

    }
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void processMustyByChip(long money)
    {
        moneyUser = money;      // Update money of player
        int indexMustyMax = getIndexMustyMax(money);

        // Buttons 0 to 3 take the denominations from indexMustyMax-3 up to indexMustyMax. For
        // example, a maximum of 5 gives denominations 2, 3, 4 and 5, and button 0 is selected.
        // Button 4 is not refreshed here.
        if (indexMustyMax >=3 && indexMustyMax < HiloUtils.listMoneyMusty.Count)
        {
            int indexLoop = indexMustyMax - 3;

            int indexBT = 0;
            for (int i = indexMustyMax - 3; i <= indexMustyMax; i++)
            {
                if(i == indexLoop)
                {
                    viewMusty(indexBT, true, i);
                    moneySelectCurrent = HiloUtils.listMoneyMusty[i];
                    indexBTSelect = indexBT;
                }
                else
                {
                    viewMusty(indexBT, false, i);
                }
                indexBT++;
            }

        }
    }


    public void processReviewMusty(long money)
    {
        // The earlier selection is captured before the loop overwrites indexBTSelect.
        int indexBT = indexBTSelect;
        moneyUser = money;      // Update money of player
        int indexMustyMax = getIndexMustyMax(money);

        if (indexMustyMax >= 3 && indexMustyMax < HiloUtils.listMoneyMusty.Count)
        {
            int indexBTLoop = 0;
            for (int i = indexMustyMax - 3; i <= indexMustyMax; i++)
            {
                if (indexBTLoop == indexBT)
                {
                    viewMusty(indexBTLoop, true, i);
                    moneySelectCurrent = HiloUtils.listMoneyMusty[i];
                    indexBTSelect = indexBTLoop;
                }
                else
                {
                    viewMusty(indexBTLoop, false, i);
                }

                indexBTLoop++;
            }

            // Last BT uses all money of the user
            if (indexBT == 4)
            {
                viewMusty(indexBT, true, -1);
                moneySelectCurrent = moneyUser;
            }
        }
    }

    private void viewMusty(int indexBT, bool isSelect, int indexMusty)
    {
        // Forcing -1 makes button 4 show the all-in sprites and carry the balance as its stake.
        if(indexBT == 4) { indexMusty = -1; }    // Last BT is number_allin

        if (indexBT >=0 && indexBT < listButtonMustyChip.Count)
        {
            GameObject objectBT = listButtonMustyChip[indexBT];
            // The value -1 is allowed for all-in. Other indices must fit listSpriteMustySelect,
            // and listSpriteMustyNormal is indexed by the same bound.
            if(indexMusty >= -1 && indexMusty < listSpriteMustySelect.Count)
            {
                if (isSelect)
                {
                    Sprite spriteSelect = spriteAllInSelect;
                    if(indexMusty >= 0)
                    {
                        spriteSelect = listSpriteMustySelect[indexMusty];
                    }
                    objectBT.GetComponent<Button>().GetComponent<Image>().sprite = spriteSelect;
                    objectBT.transform.localScale = vectorScaleSelect;
                }
                else
                {
                    Sprite spriteNormal = spriteAllInNormal;
                    if(indexMusty >= 0)
                    {
                        spriteNormal = listSpriteMustyNormal[indexMusty];
                    }
                    objectBT.GetComponent<Button>().GetComponent<Image>().sprite = spriteNormal;
                    objectBT.transform.localScale = new Vector3(1, 1, 1);
                }

                // The all-in stake is the balance stored in moneyUser at the moment of the call.
                long moneyMusty = moneyUser;
                if(indexMusty >= 0)
                {
                    moneyMusty = HiloUtils.listMoneyMusty[indexMusty];
                }

                BtMustyChipController giBtController = objectBT.GetComponent<BtMustyChipController>();
                giBtController.moneyMusty = moneyMusty;
                giBtController.indexMusty = indexMusty;
            }
        }
    }

    private int getIndexMustyMax(long money)
    {
        // The balance is divided by 10 before comparison, so the highest chip offered is at most a
        // tenth of the balance.
        long moneyUser = money / 10;

        int result = 0;
        // money user more than the last element in list
        if(moneyUser >= HiloUtils.listMoneyMusty[HiloUtils.listMoneyMusty.Count - 1])
        {
            result = HiloUtils.listMoneyMusty.Count - 1;
            return result;
        }

        // We always have i + 1 so, i < count - 1
        for (int i = 0; i < HiloUtils.listMoneyMusty.Count - 1; i++)
        {
            if(moneyUser >= HiloUtils.listMoneyMusty[i] && moneyUser < HiloUtils.listMoneyMusty[i+1])
            {
                result = i;
            }
        }

        // Min index is 3
        if(result <= 3)
        {
            result = 3;
        }

        return result;
    }


    public void onClickChangeMusty(int indexBT)
    {
        // Clicking the button that is already selected does nothing.
        if(indexBT >=0 && indexBT < listButtonMustyChip.Count && indexBT != indexBTSelect)
        {
            GameObject objectOld = listButtonMustyChip[indexBTSelect];

            int indexMustyOld = objectOld.GetComponent<BtMustyChipController>().indexMusty;

            // The old button is drawn unselected using the denomination index it stored when it
            // was last drawn.
            viewMusty(indexBTSelect, false, indexMustyOld);

            GameObject objectNew = listButtonMustyChip[indexBT];
            int indexMustyNew = objectNew.GetComponent<BtMustyChipController>().indexMusty;
            viewMusty(indexBT, true, indexMustyNew);
            indexBTSelect = indexBT;

            // Last BT uses all money of the user
            if (indexBT == 4)
            {
                moneySelectCurrent = moneyUser;
            }
            else
            {
                // This relies on the new button already holding a valid index from an earlier
                // viewMusty call.
                moneySelectCurrent = HiloUtils.listMoneyMusty[indexMustyNew];
            }
        }
    }

    // Return -1 if no chip index
    public int getIndexChip()
    {
        // Returns -1 when the all-in button is selected.
        GameObject objectOld = listButtonMustyChip[indexBTSelect];
        int indexMustyOld = objectOld.GetComponent<BtMustyChipController>().indexMusty;

        return indexMustyOld;
    }

    // Return pos of BT select
    public Vector3 getPosBTSelect()
    {
        GameObject objectOld = listButtonMustyChip[indexBTSelect];
        return objectOld.transform.position;
    }
}
