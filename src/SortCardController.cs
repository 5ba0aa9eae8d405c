/*
 * Drives the local player's card-sorting panel. Reset rebuilds one card object per position slot,
 * each named Card plus its slot number. onSetCardIndex then gives the cards their faces.
 * onZoomInCard animates the panel from the player's seat to the world origin, and onZoomOutCard
 * shrinks it back toward the seat. Hand order comes from the numbers in the card names: the first
 * three cards form the three-card group and the rest form the two-card group, and the point labels
 * and background colours are recomputed from that order. onStartCountDown runs a single countdown
 * that confirms the hand by itself when time runs out, sending the same ordered indices that
 * onClickConformCard sends to BugyiGameState.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using System.Linq;

public class SortCardController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other classes reach whichever controller awoke last.
    /// </summary>
    public static SortCardController Instance;

    public Image img_bg;

    public Image img_bg_3_card;
    public Image img_bg_2_card;


    public Slider sliderCountDown;
    public Text txCountDown;

    public Text tx_point_2;
    public Text tx_point_3;


    private bool isSelectOneCard;


    /// <summary>
    /// Handle to the running countdown, kept so a new countdown can stop the old one first.
    /// </summary>
    private IEnumerator ieCountDown;
    public GameObject bt_conform;



    /// <summary>
    /// Parent of the card objects; the numbers in their names, not their sibling order, decide hand
    /// order.
    /// </summary>
    public Transform transformListCard;

    /// <summary>
    /// One child per slot: Reset creates one card per child, and onUpdatePosCard snaps cards onto
    /// them.
    /// </summary>
    public Transform transformListCardPosision;

    public GameObject CardPrefab;

    public Sprite sprite_bg_3_Yellow;
    public Sprite sprite_bg_2_Yellow;

    public Sprite sprite_bg_3_Red;
    public Sprite sprite_bg_2_Red;

    public Sprite sprite_bg_3_Green;
    public Sprite sprite_bg_2_Green;

    public bool IsSelectOneCard
    {
        get
        {
            return isSelectOneCard;
        }

        set
        {
            isSelectOneCard = value;
        }
    }


    void Awake()
    {
        Instance = this;
    }
  
    // Use this for initialization
    void Start()
    {
        // Starts hidden, at zero scale and parked on the local player's card position, which is
        // where zoom-in begins.
        onShowHideSortCard(false);
    }






    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Gives the cards their faces in child order, not name order, then refreshes the point labels
    /// and colours.
    /// </summary>
    public void onSetCardIndex(List<int> listCardIndex)
    {
        int count = 0;
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            CardImageModel cardImageModel = transformListCard.GetChild(i).GetComponent<CardImageModel>();

            if (count < listCardIndex.Count)
            {
                int cardIndex = listCardIndex[count];
                // Values outside 0..51 are skipped, so that card keeps its previous face; children
                // beyond the end of the list are left untouched too.
                if (cardIndex >= 0 && cardIndex < 52)
                {
                    cardImageModel.onSetIndexCard(cardIndex);
                }
            }
            count++;
        }
        onProcessSortCardPoint();
    }

    public void onZoomInCard()
    {
        Vector3 posDes = Vector3.zero;
        Vector3 scaleDes = new Vector3(1, 1, 1);

        // Enables the backgrounds before the move, so the panel is visible while it grows from its
        // parked zero scale.
        onShowHideSortCard(true);

        StartCoroutine(onMoveAndScaleCardSort(posDes, scaleDes, true));
    }
    /// <summary>
    /// Shrinks the panel to zero scale at the seat position; the background images stay enabled,
    /// since only the transform changes.
    /// </summary>
    public void onZoomOutCard()
    {
        Vector3 posDes = BugyiPlayerManager.Instance.getPosCardMe();
        Vector3 scaleDes = Vector3.zero;

        StartCoroutine(onMoveAndScaleCardSort(posDes, scaleDes, false));
    }

    /// <summary>
    /// Maximum distance, in world units per second, that MoveTowards may cover on each frame.
    /// </summary>
    public float speedMove = 2.0f;
    private IEnumerator onMoveAndScaleCardSort(Vector3 posDes, Vector3 scaleDes, bool isZoomIn)
    {
        if (!isZoomIn)
        {
            BugyiSoundManager.Instance.onStopCountDownSound();
        }

        float time = 0;
        Vector3 posCreateCard = transform.position;

        // Squared distances are compared, so scale follows the square of progress: halfway along a
        // zoom-in from scale 0 to 1 gives 0.25.
        Vector3 vectorKhoangCachTotal = posDes - posCreateCard;
        float khoangCachTotal = Vector3.SqrMagnitude(vectorKhoangCachTotal);

        Vector3 localScaleStart = transform.localScale;
        // Stops on arrival or after about one second of summed frame time, whichever comes first.
        while (time <= 1.0f)
        {
            time += Time.deltaTime;

            // The Vector2 cast drops z, so the panel is placed in the z = 0 plane.
            Vector2 nextPosition = (Vector2)Vector3.MoveTowards(transform.position, posDes, Time.deltaTime * speedMove);
            transform.position = nextPosition;

            Vector3 vectorTemp = transform.position - posCreateCard;
            float khoangCach = Vector3.SqrMagnitude(vectorTemp);
            float deltaScale = khoangCach / khoangCachTotal;
            float scaleDeltaX = Mathf.Abs(scaleDes.x - localScaleStart.x);
            float scaleDeltaY = Mathf.Abs(scaleDes.y - localScaleStart.y);

            scaleDeltaX *= deltaScale;
            scaleDeltaY *= deltaScale;

            Vector3 scaleToUp = Vector3.zero;
            // The direction is chosen from x alone and applied to both axes, while z keeps its
            // starting value.
            if (scaleDes.x > localScaleStart.x)
            {
                scaleToUp = new Vector3(localScaleStart.x + scaleDeltaX, localScaleStart.y + scaleDeltaY, localScaleStart.z);
            }
            else
            {
                scaleToUp = new Vector3(localScaleStart.x - scaleDeltaX, localScaleStart.y - scaleDeltaY, localScaleStart.z);
            }
            transform.localScale = scaleToUp;
            if (posDes == transform.position)
            {
                break;
            }
            yield return new WaitForFixedUpdate();
        }
        // Only after a zoom-in: play the result animation for the current hand, rescale the slider
        // to the time left, and start the countdown sound.
        if (isZoomIn)
        {
            onShowAniEndCard();
            onRessetSliderCountTime();
            BugyiSoundManager.Instance.onStartCountDownSound();
        }
    }

    /// <summary>
    /// Hiding also resets the scale to zero and moves the panel to the player's seat, ready for the
    /// next zoom-in.
    /// </summary>
    private void onShowHideSortCard(bool isShow)
    {
        img_bg.enabled = isShow;

        img_bg_2_card.enabled = isShow;
        img_bg_3_card.enabled = isShow;

        if (!isShow)
        {
            transform.localScale = new Vector3(0, 0, 0);

            Vector3 posCardStartMove = BugyiPlayerManager.Instance.getPosCardMe();
            transform.position = posCardStartMove;
        }

    }
    public void onProcessSortCard()
    {
        onProcessSortListCard();
        onProcessSortCardPoint();
    }

    /// <summary>
    /// Clears the dim state on every card; it does not reorder anything.
    /// </summary>
    private void onProcessSortListCard()
    {
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            GameObject card1 = transformListCard.GetChild(i).gameObject;

            card1.GetComponent<CardImageModel>().onDimCard(false);
        }
    }


    /// <summary>
    /// Uses the same grouping as onProcessSortCardPoint but plays an animation and sound instead of
    /// updating text. For example, cards scoring 10,5,5,6,4 total 30, which picks the five-card
    /// animation, while 3,3,4,2,1 gives a three-card sum of 10 with a total of 13, which picks the
    /// three-card animation.
    /// </summary>
    public void onShowAniEndCard()
    {
        List<GameObject> listCardObject = new List<GameObject>();
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            GameObject cardObject = transformListCard.GetChild(i).gameObject;
            listCardObject.Add(cardObject);
        }
        onSortCardObject(listCardObject);

        List<int> listCardIndex = onConvertToCardIndex(listCardObject);
        int pointCard3 = 0;
        int pointCardTotal = 0;
        for (int i = 0; i < listCardIndex.Count; i++)
        {
            int cardIndex = listCardIndex[i];
            int pointCard = getPointCard(cardIndex);
            pointCardTotal += pointCard;
            if (i < 3)
            {
                pointCard3 += pointCard;
            }
        }

        if (pointCardTotal % 10 == 0)
        {
            AniShowSwipCardController.Instance.onShowAni5Card();
            BugyiSoundManager.Instance.onPlayBugyiPoint();
        }
        else
        if (pointCard3 % 10 == 0)
        {
            AniShowSwipCardController.Instance.onShowAni3Card();
            BugyiSoundManager.Instance.onPlay10Point();

        }
        else
        {
            AniShowSwipCardController.Instance.onShowAniStand();
        }
    }
    /// <summary>
    /// Format string shared by both point labels; {0} receives the displayed value.
    /// </summary>
    private string textPointCard = "{0} \u200Bေပါက္\u200B";
    private void onProcessSortCardPoint()
    {
        //sort listcard
        List<GameObject> listCardObject = new List<GameObject>();
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            GameObject cardObject = transformListCard.GetChild(i).gameObject;
            listCardObject.Add(cardObject);
        }
        onSortCardObject(listCardObject);

        List<int> listCardIndex = onConvertToCardIndex(listCardObject);
        int pointCard3 = 0;
        int pointCardTotal = 0;
        for (int i = 0; i < listCardIndex.Count; i++)
        {
            int cardIndex = listCardIndex[i];
            int pointCard = getPointCard(cardIndex);
            pointCardTotal += pointCard;
            if (i < 3)
            {
                pointCard3 += pointCard;
            }
        }


        // A sum over 10 is reduced modulo 10, with 0 shown as 10: 27 shows 7 and 30 shows 10,
        // while sums up to 10 are shown unchanged.
        int pointCard3temp = pointCard3;
        if (pointCard3temp > 10)
        {
            pointCard3temp %= 10;
            if (pointCard3temp == 0)
            {
                pointCard3temp += 10;
            }
        }
        tx_point_3.text = string.Format(textPointCard, pointCard3temp);

        // The two-card group is every card after the first three in name order.
        int pointCard2 = pointCardTotal - pointCard3;

        int pointCard2temp = pointCard2;
        if (pointCard2temp > 10)
        {
            pointCard2temp %= 10;
            if (pointCard2temp == 0)
            {
                pointCard2temp += 10;
            }
        }

        tx_point_2.text = string.Format(textPointCard, pointCard2temp);


        // Yellow when the whole hand sums to a multiple of 10, green when only the first three do,
        // and red otherwise.
        if (pointCardTotal % 10 == 0)
        {
            img_bg_3_card.sprite = sprite_bg_3_Yellow;
            img_bg_2_card.sprite = sprite_bg_2_Yellow;
        }
        else
        if (pointCard3 % 10 == 0)
        {
            img_bg_3_card.sprite = sprite_bg_3_Green;
            img_bg_2_card.sprite = sprite_bg_2_Green;

        }
        else
        {
            img_bg_3_card.sprite = sprite_bg_3_Red;
            img_bg_2_card.sprite = sprite_bg_2_Red;
        }
    }



    /// <summary>
    /// Index modulo 13 plus 2, with 14 becoming 1 and anything from 10 up capped at 10: remainder 0
    /// scores 2, remainder 12 scores 1, and remainders 8 to 11 score 10.
    /// </summary>
    private int getPointCard(int cardIndex)
    {
        int pointCard = cardIndex % 13;
        pointCard += 2;
        if (pointCard == 14)
        {
            pointCard = 1;
        }
        if (pointCard >= 10)
        {
            pointCard = 10;
        }
        return pointCard;
    }
    /// <summary>
    /// In-place exchange sort, ascending by the number after "Card" in each name; int.TryParse
    /// writes 0 on failure, so an unparsable name sorts as 0.
    /// </summary>
    private void onSortCardObject(List<GameObject> listCard)
    {
        for (int i = 0; i < listCard.Count - 1; i++)
        {
            for (int j = i + 1; j < listCard.Count; j++)
            {
                GameObject card1 = listCard[i];
                GameObject card2 = listCard[j];

                String name1 = card1.name;
                String name2 = card2.name;

                int index1 = -1;
                int index2 = -1;
                int.TryParse(name1.Replace("Card", string.Empty), out index1);
                int.TryParse(name2.Replace("Card", string.Empty), out index2);

                if (index2 < index1)
                {
                    GameObject tempCard = listCard[i];
                    listCard[i] = listCard[j];
                    listCard[j] = tempCard;
                }
            }
        }
    }

    /// <summary>
    /// Reads CardIndex from each object's CardImageModel, keeping the list's order.
    /// </summary>
    private List<int> onConvertToCardIndex(List<GameObject> listCard)
    {
        List<int> listCardIndex = new List<int>();
        foreach (GameObject card in listCard)
        {
            CardImageModel cardModel = card.GetComponent<CardImageModel>();
            int cardIndex = cardModel.CardIndex; ;
            listCardIndex.Add(cardIndex);
        }
        return listCardIndex;
    }

    /// <summary>
    /// Stops any previous countdown so only one coroutine updates the slider and can auto-confirm;
    /// the label starts at the whole seconds of time.
    /// </summary>
    public void onStartCountDown(float time)
    {
        sliderCountDown.maxValue = time;

        int timeInt = (int)time;
        txCountDown.text = timeInt + string.Empty;

        if (ieCountDown != null)
        {
            StopCoroutine(ieCountDown);
        }
        ieCountDown = onCountDown(txCountDown, sliderCountDown, time);
        StartCoroutine(ieCountDown);
    }
    /// <summary>
    /// Sets the slider maximum to the whole seconds still left, so the bar restarts near full; for
    /// example, 17.6 left gives a maxValue of 17.
    /// </summary>
    public void onRessetSliderCountTime()
    {
        float time = sliderCountDown.value;
        int timeInt = Mathf.FloorToInt(time);

        sliderCountDown.maxValue = timeInt;
    }

    /// <summary>
    /// Counts down by frame time, and the label never shows below 0. Once time drops below zero the
    /// loop ends and the hand is confirmed automatically.
    /// </summary>
    private IEnumerator onCountDown(Text txView, Slider slider, float time)
    {
        while (time >= 0)
        {
            time -= Time.deltaTime;
            slider.value = time;

            int timeInt = Mathf.FloorToInt(time);
            if (timeInt < 0)
            {
                timeInt = 0;
            }
            txView.text = timeInt + string.Empty;
            yield return new WaitForEndOfFrame();
        }
        if (time <= 0)
        {
            //send card
            onClickConformCard();
        }
    }

    /// <summary>
    /// Sends card indices in name order, so the first three belong to the three-card group.
    /// </summary>
    public void onClickConformCard()
    {
        List<GameObject> listCardObject = new List<GameObject>();
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            GameObject cardObject = transformListCard.GetChild(i).gameObject;
            listCardObject.Add(cardObject);
        }
        onSortCardObject(listCardObject);

        List<int> listCardIndex = onConvertToCardIndex(listCardObject);

        BugyiGameState.Instance.onSendConformCard(listCardIndex);
    }




    /// <summary>
    /// Snaps each card onto the slot that matches the number in its name; a name that fails to
    /// parse lands on slot 0, and a number outside the slot range leaves the card where it is.
    /// </summary>
    public void onUpdatePosCard()
    {
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            Transform card = transformListCard.GetChild(i);
            String name = card.name;
            string indexString = name.Replace("Card", string.Empty);

            int index = -1;
            int.TryParse(indexString.Replace("Card", string.Empty), out index);

            if (index >= 0 && index < transformListCardPosision.childCount)
            {
                card.position = transformListCardPosision.GetChild(index).position;
            }
        }

    }

    /// <summary>
    /// Returns the panel to its start state with red backgrounds, fresh cards, no selection, hidden
    /// and parked at the seat, and the standing animation.
    /// </summary>
    public void Reset()
    {
        img_bg_3_card.sprite = sprite_bg_3_Red;
        img_bg_2_card.sprite = sprite_bg_2_Red;

        List<GameObject> listCardObject = new List<GameObject>();
        for (int i = 0; i < transformListCard.childCount; i++)
        {
            GameObject cardObject = transformListCard.GetChild(i).gameObject;
            listCardObject.Add(cardObject);
        }

        foreach (GameObject cardObject in listCardObject)
        {
            Destroy(cardObject);
        }


        // The Card0, Card1, … names given here are what the sorting and onUpdatePosCard rely on.
        for (int i = 0; i < transformListCardPosision.childCount; i++)
        {
            GameObject card = Instantiate(CardPrefab);
            card.name = "Card" + i;
            card.transform.SetParent(transformListCard, false);
            card.transform.localPosition = transformListCardPosision.GetChild(i).localPosition;
        }

        isSelectOneCard = false;
        onShowHideSortCard(false);
        AniShowSwipCardController.Instance.onShowAniStand();
    }


}
