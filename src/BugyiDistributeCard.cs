/*
 * Deals and reveals card stacks for the local player and the other players, all built from one
 * stack prefab and parented under trash. animationDistributeCardSort resets state and builds one
 * stack per seated player. It then sends cards one by one from a creation point into their slots
 * in round-robin order, reveals the local stack through its animator and SortCardController, and
 * finally starts the other stacks' sort animation. Later calls darken a stack, move and flip
 * another player's stack at the end, or show the local cards again. Reset destroys everything
 * under trash, and it must run before a new deal can start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BugyiDistributeCard : MonoBehaviour {
    public static BugyiDistributeCard Instance;
    public GameObject trash;
    public GameObject stackCardPrefab;
    public Transform transCreateCard;
    /// <summary>
    /// Copied from transCreateCard in Start with z forced to 0; every dealt card starts its flight
    /// here.
    /// </summary>
    private Vector3 posCreateCard;
    /// <summary>
    /// Holds the running deal coroutine; while it is non-null, further deal requests are ignored,
    /// and only Reset clears it.
    /// </summary>
    IEnumerator ienumeratorDistributeCard;
    /// <summary>
    /// False from the start of a deal until the local cards are revealed and zoomed in; the other
    /// stacks may still be animating when it turns true.
    /// </summary>
    private bool isDistributeDone;
    /// <summary>
    /// The local player's stack; it is kept out of mapPlayerIdCardStack, so lookups by player id
    /// never return it.
    /// </summary>
    GameObject stackCardMe;
    public float speedMove = 0.2f;
    public float timedeltaCard = 0.05f;
    public float speedMoveCardStack = 0.3f;

    public bool IsDistributeDone
    {
        get
        {
            return isDistributeDone;
        }

        set
        {
            isDistributeDone = value;
        }
    }

    /// <summary>
    /// Stacks of the other players by id, filled during a deal and emptied by Reset.
    /// </summary>
    private Dictionary<int, GameObject> mapPlayerIdCardStack = new Dictionary<int, GameObject>();

    /// <summary>
    /// The local stack is shown at twice size and the other stacks at 0.7.
    /// </summary>
    Vector3 scaleCardMe = new Vector3(2, 2, 1);
    Vector3 scaleOtherFaceDown = new Vector3(0.7f, 0.7f, 1);
    private int cardPerUser=5;
    float timeShowCard=1.5f;

    private string layerCardShowEnd = "Bai_Bugyi_End";

    // Use this for initialization
    void Start()
    {
        // Instance is set here in Start, not in Awake, so it is unset for any code that runs
        // before this Start.
        Instance = this;
        posCreateCard = transCreateCard.position;
        posCreateCard.z = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Greys each card by setting red, green and blue to 0.4 while keeping alpha; an unknown id for
    /// another player does nothing.
    /// </summary>
    public void onShowCardFail(int playerId, bool isMe) {
        GameObject cardStack = null;
        if (isMe) {
            cardStack = stackCardMe;
        }else if(mapPlayerIdCardStack.ContainsKey(playerId)){
            cardStack = mapPlayerIdCardStack[playerId];
        }

        if (cardStack != null) {
            for (int i = 0; i < cardStack.transform.childCount; i++)
            {
                SpriteRenderer renderUpdate = cardStack.transform.GetChild(i).GetComponent<SpriteRenderer>();
                Color colorUpdate = renderUpdate.color;
                colorUpdate.r = 0.4f;
                colorUpdate.g = 0.4f;
                colorUpdate.b = 0.4f;
                renderUpdate.color = colorUpdate;
            }
        }
        
    }

    /// <summary>
    /// Only other players' stacks are animated; for the local player, and for ids with no stack,
    /// the call has no effect.
    /// </summary>
    public void onShowCardEnd(int playerId, List<int> listCardIndex, Vector3 posShowCard, bool isMe)
    {
        if (isMe)
        {
        }
        else {
            if (mapPlayerIdCardStack.ContainsKey(playerId))
            {
                StartCoroutine(animationShowCardEnd(playerId, listCardIndex, posShowCard));
            }
        }
    }

    /// <summary>
    /// Cards are moved onto the sorting layer named by layerCardShowEnd. A zero posShowCard means
    /// scale in place, and any other value means fly there. The target is lifted 2.5 units first,
    /// and if it then equals the stack's position, nothing moves or scales.
    /// </summary>
    IEnumerator animationShowCardEnd(int playerId, List<int> listCardIndex, Vector3 posShowCard)
    {
        GameObject cardStack = mapPlayerIdCardStack[playerId];
        for (int i=0;i< cardStack.transform.childCount; i++) {
            SpriteRenderer sprite = cardStack.transform.GetChild(i).GetComponent<SpriteRenderer>();
            sprite.sortingLayerName = layerCardShowEnd;
        }
        Vector3 localScaleStart = cardStack.transform.localScale;
        Vector3 scaleDes = new Vector3(1.2f,1.2f,1);
        bool isMove=false;
        // Checked before the 2.5 lift, so zero refers to the caller's value.
        if (posShowCard != Vector3.zero) {
            isMove = true;
        }
        posShowCard.y += 2.5f;
        if (posShowCard != cardStack.transform.position)
        {
            Vector3 posStartMove = cardStack.transform.position;
            Vector3 vectorKhoangCachTotal = posShowCard - posStartMove;
            float khoangCachTotal = vectorKhoangCachTotal.sqrMagnitude;
            
            float time = 0;
            // In the moving branch, time grows by Time.deltaTime, which caps the flight near one
            // second; the scaling branch never advances time and ends only through its break.
            while (time <= 1.0f)
            {
                if (isMove)
                {
                    time += Time.deltaTime;
                    // Moves at most speedMoveCardStack units per fixed step toward the lifted
                    // target.
                    Vector3 posNew = Vector3.MoveTowards(cardStack.transform.position, posShowCard, speedMoveCardStack);
                    cardStack.transform.position = posNew;
                    Vector3 hoanhDoDistance = cardStack.transform.position - posStartMove;
                    float kCachHienTai = hoanhDoDistance.sqrMagnitude;
                    // This is a ratio of squared distances, so halfway along gives 0.25: scaling
                    // from 0.7 to 1.2, that step's scale is 0.7 + 0.5 × 0.25 = 0.825, and it
                    // reaches 1.2 exactly when percent hits 1.
                    float percent = kCachHienTai / khoangCachTotal;
                    float deltaX = Mathf.Abs(scaleDes.x - localScaleStart.x);
                    float deltaY = Mathf.Abs(scaleDes.y - localScaleStart.y);
                    deltaX = deltaX * percent;
                    deltaY = deltaY * percent;
                    Vector3 scaleUpdate = Vector3.zero;
                    if (scaleDes.x > localScaleStart.x)
                    {
                        scaleUpdate = new Vector3(localScaleStart.x + deltaX, localScaleStart.y + deltaY, localScaleStart.z);
                    }
                    else {
                        scaleUpdate = new Vector3(localScaleStart.x - deltaX, localScaleStart.y - deltaY, localScaleStart.z);
                       
                    }
                    
                    cardStack.transform.localScale = scaleUpdate;
                    // On arrival the position is snapped to the target and the loop is left early.
                    if (percent >= 1)
                    {
                        cardStack.transform.position = posShowCard;
                        break;
                    }

                }
                else
                {
                    // Without a move, the scale steps toward 1.2 by speedMoveCardStack and snaps
                    // once the squared gap is under 0.05.
                    Vector3 scaleDesUpdate = Vector3.MoveTowards(cardStack.transform.localScale, scaleDes, speedMoveCardStack);
                    cardStack.transform.localScale = scaleDesUpdate;
                    Vector3 distanceScale = scaleDes - cardStack.transform.localScale;
                    float distanceScaleValue = distanceScale.sqrMagnitude;
                    if (distanceScaleValue < 0.05f)
                    {
                        cardStack.transform.localScale = scaleDes;
                        break;
                    }
                }

                yield return new WaitForFixedUpdate();
            }
            
        }

        // Only as many cards as the stack holds receive indexes; extra entries in listCardIndex
        // are ignored.
        for (int i = 0; i < listCardIndex.Count; i++)
        {
            if (i < cardStack.transform.childCount)
            {
                CardModel cardCopy = cardStack.transform.GetChild(i).GetComponent<CardModel>();
                cardCopy.cardIndex = listCardIndex[i];
                cardCopy.isFaceUp = true;
            }

        }
        // One fixed step passes after the indexes are set, before the animator is enabled and told
        // to play the end state.
        yield return new WaitForFixedUpdate();
        Animator anima = cardStack.GetComponent<Animator>();
        anima.enabled = true;
        BugyiStackCardController bugyiStackCardController = cardStack.GetComponent<BugyiStackCardController>();
        bugyiStackCardController.onShowCardEnd();
        yield return null;
    }

    public void onReViewStackCardMe(List<int> listCardIndex) {
        StartCoroutine(animaReviewStackCardMe(listCardIndex));
    }

    /// <summary>
    /// Moves the local stack to the player manager's card position, then assigns listCardIndex to
    /// its children in order and flips each face up; listCardIndex must not be longer than the
    /// stack's child count. The sprites are shown again after 0.4 seconds.
    /// </summary>
    IEnumerator animaReviewStackCardMe(List<int> listCardIndex)
    {
        SortCardController.Instance.onZoomOutCard();
        stackCardMe.transform.position = BugyiPlayerManager.Instance.getPosCardMe();
        int count = 0;
        foreach (int cardIndex in listCardIndex)
        {
            CardModel cardModel = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModel.cardIndex = cardIndex;
            cardModel.ToggleFace(true);
            count++;
        }
        yield return new WaitForSeconds(0.4f);
        BugyiStackCardController bugyiStackCardController = stackCardMe.GetComponent<BugyiStackCardController>();
        bugyiStackCardController.onHideShowSprite(true);

    }

    /// <summary>
    /// Starts a deal only when none is tracked; the Reset call inside clears the previous stacks
    /// before the new coroutine is stored.
    /// </summary>
    public void animationDistributeCardSort(List<int> listIndexCardMe, int playerIdMe, Dictionary<int, Vector3> mapSortedPlayerAndPos)
    {
        if (ienumeratorDistributeCard == null)
        {
            Reset();
            ienumeratorDistributeCard = animationStackCardSorted(listIndexCardMe, playerIdMe, mapSortedPlayerAndPos);
            StartCoroutine(ienumeratorDistributeCard);
        }
    }

    IEnumerator animationStackCardSorted(List<int> listIndexCardMe, int playerIdMe, Dictionary<int, Vector3> mapSortedPlayerAndPos)
    {
        isDistributeDone = false;
        stackCardMe = GameObject.Instantiate(stackCardPrefab);
        stackCardMe.transform.parent = trash.transform;
        // If the local id is missing from the map, the local stack keeps the prefab's default
        // position.
        if (mapSortedPlayerAndPos.ContainsKey(playerIdMe))
        {
            stackCardMe.transform.position = mapSortedPlayerAndPos[playerIdMe];
        }
        stackCardMe.transform.localScale = scaleCardMe;
        Animator animaController = stackCardMe.GetComponent<Animator>();
        // Animators start disabled and are enabled only after dealing for the local stack, or at
        // the final sort for the other stacks.
        animaController.enabled = false;
        stackCardMe.transform.SetParent(trash.transform, false);
        int count = 0;
        foreach (int cardIndex in listIndexCardMe)
        {

            CardModel cardModel = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModel.cardIndex = cardIndex;
            // Only the first local card starts face up; the rest start face down.
            if (count >= 1)
            {
                cardModel.isFaceUp = false;
            }
            else
            {
                cardModel.isFaceUp = true;
            }
            count++;
        }

        foreach (int playerId in mapSortedPlayerAndPos.Keys) {
            if (playerId != playerIdMe) {
                Vector3 posPlayerStack = mapSortedPlayerAndPos[playerId];
                GameObject stackCardInstance = GameObject.Instantiate(stackCardPrefab);
                stackCardInstance.transform.parent = trash.transform;
                stackCardInstance.transform.position = posPlayerStack;
                stackCardInstance.transform.localScale = scaleOtherFaceDown;
                Animator animaControllerPlayerCard = stackCardInstance.GetComponent<Animator>();
                animaControllerPlayerCard.enabled = false;
                // Reset emptied the map before this coroutine started, so Add does not meet an
                // existing id here.
                mapPlayerIdCardStack.Add(playerId, stackCardInstance);
                stackCardInstance.transform.SetParent(trash.transform, false);
            }
        }

        yield return new WaitForEndOfFrame();
        
        // Cards go round-robin: with 3 players, totalCard is 15, and i = 7 sends card slot 7 / 3 =
        // 2 to seat 7 % 3 = 1, with seats ordered as ShanUtils.getKeyByIndex maps them.
        int totalUser = mapSortedPlayerAndPos.Count;
        int totalCard = totalUser * cardPerUser;
        ShanCarderController.Instance.startDistributeCard();
        BugyiSoundManager.Instance.onStartDistribuCard();
        for (int i = 0; i < totalCard; i++)
        {
            int card2Player = i % totalUser;
            int cardCount = i / totalUser;
            Vector3 scaleDes = scaleCardMe;
            if (card2Player < mapSortedPlayerAndPos.Count)
            {
                int playerId = ShanUtils.getKeyByIndex(mapSortedPlayerAndPos, card2Player);
                if (playerId != playerIdMe)
                {
                    Vector3 posPlayerStack = mapSortedPlayerAndPos[playerId];
                    scaleDes = new Vector3(1, 1, 1);
                    GameObject stackCardPlayer = mapPlayerIdCardStack[playerId];

                    // The card's current position inside its stack is taken as its destination
                    // before the card is moved to the creation point.
                    GameObject cardCopy = stackCardPlayer.transform.GetChild(cardCount).gameObject;
                    posPlayerStack = cardCopy.transform.position;
                    cardCopy.transform.position = posCreateCard;
                    cardCopy.GetComponent<SpriteRenderer>().enabled = true;
                    cardCopy.transform.localScale = scaleOtherFaceDown;
                    StartCoroutine(animationOneCardNew(cardCopy, posPlayerStack, scaleDes));
                }
                else
                {
                    GameObject cardCopy = stackCardMe.transform.GetChild(cardCount).gameObject;

                    Vector3 posPlayerCardMe = cardCopy.transform.position;
                    scaleDes = new Vector3(1, 1, 1);
                    cardCopy.transform.position = posCreateCard;
                    cardCopy.GetComponent<SpriteRenderer>().enabled = true;
                    // Dividing by the local stack's scale of 2 gives 0.35 local, so the card
                    // starts at 0.7 in world size.
                    cardCopy.transform.localScale = new Vector3(scaleOtherFaceDown.x / stackCardMe.transform.localScale.x, scaleOtherFaceDown.y / stackCardMe.transform.localScale.y, 1);
                    StartCoroutine(animationOneCardNew(cardCopy, posPlayerCardMe, scaleDes));
                }
            }
            // A new card leaves every timedeltaCard seconds; each flight runs in its own
            // coroutine, so several cards are in the air at once.
            yield return new WaitForSeconds(timedeltaCard);
        }
        ShanCarderController.Instance.stopDistributeCard();
        BugyiSoundManager.Instance.onStopDistribuCard();
        yield return new WaitForSeconds(timedeltaCard);
        animaController.enabled = true;
        BugyiStackCardController bugyiStackCardController = stackCardMe.GetComponent<BugyiStackCardController>();
        bugyiStackCardController.onShowCard();
        SortCardController.Instance.onSetCardIndex(listIndexCardMe);
        // The local cards are shown for timeShowCard seconds; then the stack sprites are hidden
        // and SortCardController zooms in.
        yield return new WaitForSeconds(timeShowCard);
        bugyiStackCardController.onHideShowSprite(false);
        SortCardController.Instance.onZoomInCard();
        isDistributeDone = true;

        foreach (int playerId in mapPlayerIdCardStack.Keys)
        {
            if (playerId != playerIdMe)
            {
                GameObject stackCard = mapPlayerIdCardStack[playerId];
                Animator animaControllerPlayerCard = stackCard.GetComponent<Animator>();
                animaControllerPlayerCard.enabled = true;
                stackCard.GetComponent<BugyiStackCardController>().onSortCardOther();
                // Each other stack starts sorting after a random pause of 0.1 to 1 second
                // following the previous one.
                yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 1.0f));
            }
            
        }
    }

    /// <summary>
    /// Sends one card from posCreateCard to posDes, taking each position from ShanUtils.Parabola
    /// with progress time and scaling by the squared-distance ratio as in animationShowCardEnd; the
    /// card's isMoveDone stays false for the whole flight.
    /// </summary>
    IEnumerator animationOneCardNew(GameObject cardCopy, Vector3 posDes, Vector3 scaleDes)
    {
        CardModel cardModel = cardCopy.GetComponent<CardModel>();
        cardModel.isMoveDone = false;
        
        Vector3 posDesDelta = posDes;
        Vector3 vectorKhoangCachTotal = posDesDelta - posCreateCard;
        float khoangCachTotal = vectorKhoangCachTotal.sqrMagnitude;
        Vector3 localScaleStart = cardCopy.transform.localScale;
        float time = 0;
        while (time <= 1.0f)
        {
            // Progress grows by Time.deltaTime × speedMove, so the flight lasts about 1 /
            // speedMove seconds of summed delta time, which is 5 at the default 0.2.
            time += Time.deltaTime * speedMove;
            // A card destroyed mid-flight, for example by Reset, is skipped while the loop still
            // runs to its end.
            if (cardCopy != null)
            {
                Vector2 distanceParapol = ShanUtils.Parabola(posCreateCard, posDesDelta, 1, time);
                cardCopy.transform.position = distanceParapol;
                Vector3 hoanhDoDistance = cardCopy.transform.position - posCreateCard;
                float kCachHienTai = hoanhDoDistance.sqrMagnitude;
                float percent = kCachHienTai / khoangCachTotal;
                float deltaX = Mathf.Abs(scaleDes.x - localScaleStart.x);
                float deltaY = Mathf.Abs(scaleDes.y - localScaleStart.y);
                deltaX = deltaX * percent;
                deltaY = deltaY * percent;
                Vector3 scaleUpdate = Vector3.zero;
                if (scaleDes.x > localScaleStart.x)
                {
                    scaleUpdate = new Vector3(localScaleStart.x + deltaX, localScaleStart.y + deltaY, localScaleStart.z);
                }
                else
                {
                    scaleUpdate = new Vector3(localScaleStart.x - deltaX, localScaleStart.y - deltaY, localScaleStart.z);

                }

                cardCopy.transform.localScale = scaleUpdate;
            }
            

            yield return new WaitForFixedUpdate();
        }
        cardModel.isMoveDone = true;
    }

    /// <summary>
    /// Children are collected first and then destroyed; clearing the map and the coroutine field
    /// lets the next deal start from scratch. Coroutines that are already running are not stopped
    /// here.
    /// </summary>
    public void Reset()
    {
        List<GameObject> objectDes = new List<GameObject>();
        for (int i = 0; i < trash.transform.childCount; i++)
        {
            objectDes.Add(trash.transform.GetChild(i).gameObject);
        }
        foreach (GameObject obj in objectDes)
        {
            Destroy(obj);
        }
        mapPlayerIdCardStack.Clear();
        ienumeratorDistributeCard = null;
    }
}
