/*
 * Animates chips between player positions and a fixed bank point at (0,1,0), keeping every chip it
 * creates as a child of trashChip. Bets spawn chips for an amount and send them to the bank one
 * every deltaTimeChip seconds; onDrawChipOnBank lays chips near the bank without motion; payback
 * sends every chip under trashChip to a player and then destroys them all. Amounts are split into
 * chip indexes by getListIndexMusty, and the payback coroutine waits on the shared isMoveListDone
 * flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BugyiChipManager : MonoBehaviour {
    public static BugyiChipManager Instance;
    public GameObject chipPrefab;
    public GameObject trashChip;
    public float deltaTimeChip=0.1f;
    public float speedMoveChip=2;
    private Vector3 posBankChip = new Vector3(0,1,0);
    /// <summary>
    /// Set false when moveListChipNormal starts and true after its last chip has been launched;
    /// aniPayBackToUser polls it.
    /// </summary>
    private bool isMoveListDone;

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

    public void onPayBackToUser(Vector3 posPlayer) {
        StartCoroutine(aniPayBackToUser(posPlayer));
    }

    /// <summary>
    /// Takes a snapshot of trashChip's children before moving, so chips added later stay put. The
    /// flag turns true one deltaTimeChip after the last move starts, not when the chips arrive, and
    /// a further second passes before resetChip destroys everything under trashChip.
    /// </summary>
    IEnumerator aniPayBackToUser(Vector3 posPlayer)
    {
        List<GameObject> listChip = new List<GameObject>();
        for (int i = 0; i < trashChip.transform.childCount; i++)
        {
            GameObject chipCopy = trashChip.transform.GetChild(i).gameObject;
            listChip.Add(chipCopy);
        }
        StartCoroutine(moveListChipNormal(listChip, posPlayer));
        yield return new WaitUntil(() => isMoveListDone);
        
        yield return new WaitForSeconds(1.0f);
        resetChip();
    }

    /// <summary>
    /// Chips are spawned at posPlayer and parented to trashChip, so a later payback collects them
    /// too.
    /// </summary>
    public void onBetChipToBank(long amountBet, Vector3 posPlayer)
    {
        
        List<int> listIndex = getListIndexMusty(amountBet);
        List<GameObject> listChip = new List<GameObject>();
        foreach (int index in listIndex)
        {
            GameObject chipCopy = GameObject.Instantiate(chipPrefab);
            ChipController chipController = chipCopy.GetComponent<ChipController>();
            chipController.indexView = index;
            chipController.ToggleFace();
            listChip.Add(chipCopy);
            chipCopy.transform.SetParent(trashChip.transform, false);
            chipCopy.transform.position = posPlayer;
        }
        StartCoroutine(moveListChip(listChip, posBankChip));


    }

    public void onDrawChipOnBank(long moneyBank) {
        List<int> listIndex = getListIndexMusty(moneyBank);
        List<GameObject> listChip = new List<GameObject>();
        foreach (int index in listIndex)
        {
            GameObject chipCopy = GameObject.Instantiate(chipPrefab);
            ChipController chipController = chipCopy.GetComponent<ChipController>();
            chipController.indexView = index;
            chipController.ToggleFace();
            listChip.Add(chipCopy);
            chipCopy.transform.SetParent(trashChip.transform, false);
            // Each chip is placed at the position its ChipController's getPosDelta returns for the
            // bank point and 10, rather than exactly on the bank point.
            Vector3 posDelta = chipController.getPosDelta(posBankChip, 10);
            chipCopy.transform.position = posDelta;
        }
    }

    /// <summary>
    /// Repeatedly takes the index CommonUtils.getIndexMustyMax picks for the remaining money and
    /// subtracts that index's amount in HiloUtils.listMoneyMusty; for example, if 250 picks an
    /// index listing 100, the next pass works on 150. Zero or negative money yields an empty list.
    /// </summary>
    private List<int> getListIndexMusty(long money)
    {
        List<int> listIndex = new List<int>();
        while (money > 0)
        {
            int indexMustyMax = CommonUtils.getIndexMustyMax(money);
            long amountKhuonMax = HiloUtils.listMoneyMusty[indexMustyMax];
            listIndex.Add(indexMustyMax);
            money -= amountKhuonMax;
        }
        return listIndex;
    }

    /// <summary>
    /// Starts each chip's move and waits deltaTimeChip before the next one, so the chips leave in a
    /// staggered stream; it does not wait for them to arrive.
    /// </summary>
    IEnumerator moveListChip(List<GameObject> listChip, Vector3 posDes)
    {
        int count = 0;
        foreach (GameObject chipCopy in listChip)
        {
            ChipController chipController = chipCopy.GetComponent<ChipController>();
            Vector3 posDesDelta = posDes;
            
            chipController.moveToDesWithSpeedParapol(posDesDelta, speedMoveChip);
            count++;
            yield return new WaitForSeconds(deltaTimeChip);
        }
    }

    IEnumerator moveListChipNormal(List<GameObject> listChip, Vector3 posDes)
    {
        isMoveListDone = false;
        int count = 0;
        foreach (GameObject chipCopy in listChip)
        {
            ChipController chipController = chipCopy.GetComponent<ChipController>();
            chipController.moveToDesWithSpeed(posDes, speedMoveChip);
            count++;
            yield return new WaitForSeconds(deltaTimeChip);
        }

        isMoveListDone = true;
    }

    private void resetChip()
    {
        List<GameObject> listChipDestroy = new List<GameObject>();
        for (int i = 0; i < trashChip.transform.childCount; i++)
        {
            GameObject chipCopy = trashChip.transform.GetChild(i).gameObject;
            listChipDestroy.Add(chipCopy);
        }

        foreach (GameObject chip in listChipDestroy)
        {
            GameObject.Destroy(chip);
        }
    }





}
