/*
 * Drives the table-side card visuals for one round of a two-to-three-card game: dealing, drawing a
 * third card, revealing hands, and placing point, result, multiplier and money overlays. Awake
 * publishes the component as a static singleton. Each deal entry point calls Reset and then runs a
 * coroutine that instantiates card-stack prefabs under trash, flies each child card from a fixed
 * spawn point to its slot, and finally sets IsDistributeDone. Per-player state is kept in
 * dictionaries keyed by player id: other players' stacks, point views, and card counts that
 * callers supply through setCountCardUser. Later calls look players up in these maps, so they only
 * take effect after a deal has created the stacks, and Reset clears all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShanDistributeCard : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so other scripts reach this component through it; if several instances
    /// wake, the last one assigned wins.
    /// </summary>
    public static ShanDistributeCard Instance;
    //Control animation
    public float speedMove = 0.2f;
    /// <summary>
    /// Per-step distance when a revealed stack moves to its show position, and per-step scale
    /// change in the scale-only branch of animaShowCardNew.
    /// </summary>
    public float speedMoveCardStack = 0.3f;
    /// <summary>
    /// Delay between consecutive dealt cards and the extra pause after the last one; the card
    /// flights overlap because each runs in its own coroutine.
    /// </summary>
    public float timedeltaCard = 0.05f;
    /// <summary>
    /// Local scale of the local player's stack; during a deal its child cards are given local scale
    /// scaleOtherFaceDown divided by this, so they start at the same world size as other players'
    /// cards.
    /// </summary>
    public Vector3 scaleCardMe = new Vector3(2, 2, 1);
    public Vector3 scaleOtherFaceUp = new Vector3(1, 1, 1);
    public Vector3 scaleOtherFaceDown = new Vector3(0.7f, 0.7f, 1);
    /// <summary>
    /// Cards dealt to each player in the initial deal, so a deal loop runs players × 2 times, e.g.
    /// 8 iterations for 4 players.
    /// </summary>
    private int cardPerUser = 2;
    //End
    public GameObject trash;
    public GameObject cardPrefab;
    public AnimationCurve scaleCurve;
    public GameObject cardStackPrefab;
    public GameObject pointCardPrefab;
    public GameObject shan8Prefab;
    public GameObject shan9Prefab;
    public GameObject xCountChipPrefab;
    public GameObject youWinPrefab;
    public GameObject youLosePrefab;
    public GameObject youDrawPrefab;
    public GameObject moneyResultAddPrefab;
    /// <summary>
    /// Bracketed by startDistributeCard/stopDistributeCard around a full deal, and triggered with
    /// startDistributeCardOneShot for single extra cards.
    /// </summary>
    public ShanCarderController shanCarderController;
    //Yeu to view
    private List<GameObject> listAnimaWinLose  = new List<GameObject>();
    /// <summary>
    /// At most one point view per player id: viewPointCard ignores ids already present, and
    /// updatePointCard rewrites an existing one.
    /// </summary>
    private Dictionary<int, GameObject> mapPlayerPointView = new Dictionary<int, GameObject>();
    // Cho animation chia bai
    private IEnumerator ienumeratorDistributeCard;
    /// <summary>
    /// Objects animated by the fly-in coroutines; animationOneCardNew adds whatever it moves,
    /// including child cards of stacks during a deal, so clearing this list destroys those too.
    /// </summary>
    private List<GameObject> listCardTrash;
    private GameObject stackCardMe;
    private List<GameObject> listStackCardOther;
    /// <summary>
    /// Other players' stacks keyed by player id; filled with Dictionary.Add, so a duplicate id
    /// within one deal throws, and Reset must clear it before the next deal.
    /// </summary>
    private Dictionary<int, GameObject> mapPlayerIdCardStack;
    /// <summary>
    /// Wait after a stack's reveal or spread animation is triggered before the next step runs.
    /// </summary>
    private float timeAnimaShowCard = 1;
    /// <summary>
    /// Spawn point where every flying card starts.
    /// </summary>
    private Vector3 posCreateCard = new Vector3(0, 5, 0);
    /// <summary>
    /// Card count per player, written only through setCountCardUser; viewPointCard reads it to
    /// decide whether a hand qualifies for the shan 8/9 view.
    /// </summary>
    private Dictionary<int, int> mapUserCountCard;
    public float TimeAnimaShowCard
    {
        get { return timeAnimaShowCard; }
        set { timeAnimaShowCard = value; }
    }
    //End

    public GameObject handSelectCard;
    /// <summary>
    /// False while a deal coroutine runs, set true after the final reveal wait.
    /// </summary>
    private bool isDistributeDone = false;
    private List<GameObject> listMoneyViewAdd = new List<GameObject>();
    private List<GameObject> listXCountView = new List<GameObject>();

    public bool IsDistributeDone
    {
        get { return isDistributeDone; }
        set { isDistributeDone = value; }
    }

    public GameObject StackCardMe
    {
        get { return stackCardMe; }
        set { stackCardMe = value; }
    }

    public List<GameObject> ListStackCardOther
    {
        get { return listStackCardOther; }
        set { listStackCardOther = value; }
    }

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// The collections are created here, so Reset and the deal coroutines must not run before Start
    /// has run on this object.
    /// </summary>
    void Start() {
        listCardTrash = new List<GameObject>();
        listStackCardOther = new List<GameObject>();
        mapPlayerIdCardStack = new Dictionary<int, GameObject>();
        mapUserCountCard = new Dictionary<int, int>();
    }

    // Update is called once per frame
    void Update() {
        
    }


    /// <summary>
    /// True when no tracked player holds more than two cards; an empty map gives true. Example:
    /// counts {1:2, 2:3} return false at player 2.
    /// </summary>
    public bool isAllUser2Card ()
    {
        foreach (int userKey in mapUserCountCard.Keys)
        {
            if (mapUserCountCard[userKey] > 2)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// True when every tracked player except the dealer has a count other than exactly two; the
    /// dealer is skipped and untracked players are ignored. Example: {dealer:2, 5:3} returns true,
    /// {dealer:3, 5:2} returns false.
    /// </summary>
    public bool isAllUser3Card(int playerIdDealer)
    {
        foreach (int userKey in mapUserCountCard.Keys)
        {
            if ((userKey != playerIdDealer) &&(mapUserCountCard[userKey] == 2))
            {
                return false;
            }
        }
        return true;
    }

    // Ham dung chung
    public  void animationDistributeCard(List<int> listIndexCardMe, Vector3 posMe, List<Vector3> listPosOther, List<int> listPlayerId)
    {
        // Always clears the previous round and restarts, unlike animationDistributeCardNew, which
        // ignores the call while a deal coroutine is stored.
        Reset();
        ienumeratorDistributeCard = animationStackCard(listIndexCardMe, posMe, listPosOther, listPlayerId);
        StartCoroutine(ienumeratorDistributeCard);
    }

    public void animationDistributeCardNew(List<int> listIndexCardMe, Vector3 posMe, List<Vector3> listPosOther, List<int> listPlayerId)
    {
        Debug.Log("call chia bai");
        // Guard against starting a second deal while one is stored; Reset runs only when the guard
        // passes.
        if (ienumeratorDistributeCard == null)
        {
            Reset();
            ienumeratorDistributeCard = animationStackCardNew(listIndexCardMe, posMe, listPosOther, listPlayerId);
            StartCoroutine(ienumeratorDistributeCard);
        }
    }

    /// <summary>
    /// Spawns the win banner 2 units above the given point at scale 2 and tracks it for later
    /// removal.
    /// </summary>
    public void viewYouWin(Vector3 posView, bool isMe)
    {
        GameObject cardNameYouWin = Instantiate(youWinPrefab);
        listAnimaWinLose.Add(cardNameYouWin);
        posView.y = posView.y + 2;
        cardNameYouWin.transform.position = posView;
        cardNameYouWin.transform.localScale = new Vector3(2, 2, 1);
    }

    /// <summary>
    /// Besides the banner, calls changeColorCard(true) on every child card of that player's stack;
    /// ids without a stack get only the banner.
    /// </summary>
    public void viewYouLose(Vector3 posView, int playerId ,bool isMe)
    {
        GameObject cardNameYouWin = Instantiate(youLosePrefab);
        listAnimaWinLose.Add(cardNameYouWin);
        posView.y = posView.y + 2;
        cardNameYouWin.transform.position = posView;
        cardNameYouWin.transform.localScale = new Vector3(2, 2, 1);
        // show color black and white for card
        if (mapPlayerIdCardStack.ContainsKey(playerId))
        {
            GameObject stackCard = mapPlayerIdCardStack[playerId];
            for (int i = 0; i < stackCard.transform.childCount; i++)
            {
                CardModel cardModel = stackCard.transform.GetChild(i).GetComponent<CardModel>();
                cardModel.changeColorCard(true);
            }
        }
    }

    public void viewYouDraw(Vector3 posView, bool isMe)
    {
        Debug.Log(posView);
        GameObject cardNameYouWin = Instantiate(youDrawPrefab);
        listAnimaWinLose.Add(cardNameYouWin);
        posView.y = posView.y + 2;
        cardNameYouWin.transform.position = posView;
        cardNameYouWin.transform.localScale = new Vector3(2, 2, 1);
    }

    /// <summary>
    /// Applies the same changeColorCard(true) treatment to the local player's cards; does nothing
    /// if no stack exists.
    /// </summary>
    public void viewMeLose()
    {
        if (stackCardMe != null)
        {
            for (int i = 0; i < stackCardMe.transform.childCount; i++)
            {
                CardModel cardModel = stackCardMe.transform.GetChild(i).GetComponent<CardModel>();
                cardModel.changeColorCard(true);
            }
        }
    }

    /// <summary>
    /// Shows a multiplier badge only for counts above 1, placed 2 right and 1.25 up from the given
    /// point, and tracks it so Reset destroys it.
    /// </summary>
    public void viewXCountChip(Vector3 posView, bool isMe, int xCount)
    {
        if (xCount > 1)
        {
            GameObject xChip = Instantiate(xCountChipPrefab);
            listXCountView.Add(xChip);
            ShanXCountChip shanXCountChip = xChip.GetComponent<ShanXCountChip>();
            shanXCountChip.setXCountChipView(xCount);
            if (isMe)
            {
                posView.x = posView.x + 2;
                posView.y = posView.y + 1.25f;
            }
            else
            {
                posView.x = posView.x + 2;
                posView.y = posView.y + 1.25f;
            }
            xChip.transform.position = posView;
        }
       

    }

    public void viewMoneyResultAdd(Vector3 posView, long moneyView)
    {
    }

    /// <summary>
    /// Creates one point badge per player. The call is skipped for a zero position, for the local
    /// player without a stack, or for another player whose stack is unknown, and in those cases
    /// nothing is stored, so a later call can still create it. A two-card hand scoring 8 or 9 gets
    /// a shan prefab instead of the numeric badge.
    /// </summary>
    public void viewPointCard(Vector3 posView, int pointCard, bool isMe, int playerId)
    {
        if (!mapPlayerPointView.ContainsKey(playerId))
        {
            // Vector3.zero is treated as "no position" and produces nothing.
            if(posView != Vector3.zero)
            {
                Vector3 scaleView = new Vector3(0.75f, 0.75f, 1);
                if (isMe)
                {
                    if (stackCardMe == null)
                    {
                        return;
                    }
                    // Local badge: scale 1.2, shifted 1.8 down and 0.7 right; other players keep
                    // 0.75 and shift 0.2 right.
                    scaleView = new Vector3(1.2f, 1.2f, 1);
                    posView.y = posView.y - 1.8f;
                    posView.x = posView.x + 0.7f;
                }
                else
                {
                    if (mapPlayerIdCardStack.ContainsKey(playerId) == false)
                    {
                        return;
                    }
                    posView.x = posView.x + 0.2f;
                }
               
                bool isShan = false;
                GameObject pointCardView = null;
                // The shan view needs a recorded count of exactly two; a player missing from
                // mapUserCountCard never gets it, whatever the point.
                if (mapUserCountCard.ContainsKey(playerId) && mapUserCountCard[playerId] == 2)
                {
                    if (pointCard == 8)
                    {
                        pointCardView = Instantiate(shan8Prefab);
                        pointCardView.name = "shan8";
                        isShan = true;
                    }
                    else if (pointCard == 9)
                    {
                        pointCardView = Instantiate(shan9Prefab);
                        pointCardView.name = "shan9";
                        isShan = true;
                    }
                }
                if (isShan == false)
                {
                    pointCardView = Instantiate(pointCardPrefab);
                }
                else
                {
                    // Shan views are doubled in size (0.75 becomes 1.5 for others, 1.2 becomes 2.4
                    // for the local player); z is reset because the multiply also doubled it.
                    scaleView = scaleView * 2;
                    scaleView.z = 1;
                    posView.x = posView.x + 0.5f;
                }
                pointCardView.transform.position = posView;
                pointCardView.transform.localScale = scaleView;
                if (!isShan)
                {
                    ShanPointCardController shanPointCardController = pointCardView.GetComponent<ShanPointCardController>();
                    shanPointCardController.viewPointCard(pointCard);
                    if (isMe)
                    {
                        ShanStackCardNewController stackController = stackCardMe.GetComponent<ShanStackCardNewController>();
                        // If the local stack is still in its one-up state, the numeric badge is
                        // created hidden; onShowPointMeNow reveals it later.
                        if (stackController.isStackStateOneUp())
                        {
                            shanPointCardController.hidePointCard();
                        }
                    }
                }
                else
                {
                    if (isMe)
                    {
                        // The local player's shan view starts inactive and is activated by
                        // onShowPointMeNow.
                        pointCardView.SetActive(false);
                    }
                }
                mapPlayerPointView.Add(playerId, pointCardView);
            }
            
        }
    }

    /// <summary>
    /// Only views carrying a ShanPointCardController are rewritten; shan views without one stay
    /// unchanged.
    /// </summary>
    public void updatePointCard(int playerId, int pointCard)
    {
        if (mapPlayerPointView.ContainsKey(playerId))
        {
            GameObject pointCardView = mapPlayerPointView[playerId];
            ShanPointCardController shanPointCardController = pointCardView.GetComponent<ShanPointCardController>();
            if(shanPointCardController != null)
            {
                shanPointCardController.viewPointCard(pointCard);
            }
        }
    }

    /// <summary>
    /// Deal coroutine for the newer stack controller. It first builds the local stack with its card
    /// indices and every other player's stack, then flies each child card from the spawn point into
    /// its own resting slot, one player at a time in rotation. After the last card it enables the
    /// local stack's animator and triggers onShow2Card. listPlayerId must match listPosOther index
    /// by index.
    /// </summary>
    IEnumerator animationStackCardNew(List<int> listIndexCardMe, Vector3 posMe, List<Vector3> listPosOther, List<int> listPlayerId)
    {
        //xu ly chia bai
        ShanAudioManager.Instance.startSoundActionDisCards();
        isDistributeDone = false;
        //first create card stack for me and other user
        // create card for me
        stackCardMe = Instantiate(cardStackPrefab);
        stackCardMe.transform.parent = trash.transform;
        stackCardMe.transform.position = posMe;
        stackCardMe.transform.localScale = scaleCardMe;
        stackCardMe.GetComponent<Animator>().enabled = false;
        int count = 0;
        // Assumes the stack prefab has at least as many children as listIndexCardMe has entries.
        foreach (int indexCard in listIndexCardMe)
        {
            CardModel cardModel = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModel.cardIndex = indexCard;
            cardModel.isFaceUp = true;
            count++;
        }
        // create card for other user
        int countIndex = 0;
        foreach (Vector3 posOther in listPosOther)
        {
            GameObject cardStackOther = Instantiate(cardStackPrefab);
            cardStackOther.transform.parent = trash.transform;
            cardStackOther.transform.position = posOther;
            cardStackOther.transform.localScale = scaleOtherFaceDown;
            cardStackOther.GetComponent<Animator>().enabled = false;
            listStackCardOther.Add(cardStackOther);
            mapPlayerIdCardStack.Add(listPlayerId[countIndex], cardStackOther);
            countIndex++;
        }
        // The deal loop starts one frame after the stacks are created.
        yield return new WaitForEndOfFrame();
        // The local player is treated as the last seat. Example with 3 others: totalUser 4 and
        // totalCard 8; i = 0..2 deal first cards to others, i = 3 to the local player, and i =
        // 4..7 repeat this for the second cards (cardCount = i / 4 = 1).
        int totalUser = listPosOther.Count + 1;
        int totalCard = totalUser * cardPerUser;
        shanCarderController.startDistributeCard();
        for (int i = 0; i < totalCard; i++)
        {
            int card2Player = i % totalUser;
            int cardCount = i / totalUser;
            Vector3 posDes = posMe;
            Vector3 scaleDes = scaleCardMe;
            if (card2Player < listPosOther.Count)
            {
                posDes = listPosOther[card2Player];
                scaleDes = new Vector3(1, 1, 1);
                GameObject stackCardOhter = listStackCardOther[card2Player];
                GameObject cardView = stackCardOhter.transform.GetChild(cardCount).gameObject;
                // The destination is the child's own resting position inside the stack, so the
                // seat position assigned above is replaced.
                posDes = cardView.transform.position;
                // set rota cho card
                float angleRota = -10f;
                if (cardCount > 0)
                {
                    angleRota = angleRota * -1;
                }
                // The child is moved to the spawn point and made visible only now, so it appears
                // as it starts flying.
                cardView.transform.position = posCreateCard;
                cardView.GetComponent<SpriteRenderer>().enabled = true;
                cardView.transform.localScale = scaleOtherFaceDown;
                StartCoroutine(animationOneCardNew(cardView, posDes, scaleDes, angleRota));
            }
            else
            {
                GameObject cardView = stackCardMe.transform.GetChild(cardCount).gameObject;
                posDes = cardView.transform.position;
                scaleDes = new Vector3(1, 1, 1);
                float angleRota = -10f;
                if (cardCount > 0)
                {
                    angleRota = angleRota * -1;
                }
                cardView.transform.position = posCreateCard;
                cardView.GetComponent<SpriteRenderer>().enabled = true;
                // Dividing by the stack's scale gives the same world size as other players' cards:
                // 0.7 / 2 = 0.35 local, i.e. 0.7 world. It then grows to local 1, i.e. world 2.
                cardView.transform.localScale = new Vector3(scaleOtherFaceDown.x / stackCardMe.transform.localScale.x, scaleOtherFaceDown.y / stackCardMe.transform.localScale.y, 1);
                StartCoroutine(animationOneCardNew(cardView, posDes, scaleDes, angleRota));
            }
            yield return new WaitForSeconds(timedeltaCard);
        }
       
        // One more delay so the last flight has begun before the dealer effect and sound stop.
        yield return new WaitForSeconds(timedeltaCard);
        shanCarderController.stopDistributeCard();
        ShanAudioManager.Instance.stopSoundAction();

        stackCardMe.GetComponent<Animator>().enabled = true;
        ShanStackCardNewController shanStackCardController = stackCardMe.GetComponent<ShanStackCardNewController>();
        shanStackCardController.onShow2Card();
        yield return new WaitForSeconds(timeAnimaShowCard);
        // Callers poll IsDistributeDone; it becomes true only after the reveal wait.
        isDistributeDone = true;

    }
    /// <summary>
    /// Waits half the given time using integer division, e.g. 9 gives 4 seconds and 1 gives none.
    /// </summary>
    public void onShowLastCardMeWithTime(int timeShowCard, int playerIdMe)
    {
        int timeShowCardStart = timeShowCard / 2;
        StartCoroutine(iEonShowCardMeWithTime(timeShowCardStart, playerIdMe));
    }
    /// <summary>
    /// If the local stack is gone when the wait ends, nothing is revealed and no point is shown.
    /// </summary>
    IEnumerator iEonShowCardMeWithTime(int timeShowCard, int playerIdMe)
    {
        yield return new WaitForSeconds(timeShowCard);
        if (stackCardMe != null)
        {
            for (int i = 0; i < stackCardMe.transform.childCount; i++)
            {
                CardModel cardModel = stackCardMe.transform.GetChild(i).GetComponent<CardModel>();
                cardModel.isFaceUp = true;
            }
            ShanStackCardNewController shanStackCardNewController = stackCardMe.GetComponent<ShanStackCardNewController>();
            shanStackCardNewController.onShowCardLast();
            handSelectCard.SetActive(false);
            yield return new WaitForSeconds(timeAnimaShowCard);
            onShowPointMeNow(playerIdMe);
        }
    }

    /// <summary>
    /// Numeric badges are shown through their controller; shan views have no controller and are
    /// simply activated.
    /// </summary>
    public void onShowPointMeNow(int playerIdMe)
    {
        if (mapPlayerPointView.ContainsKey(playerIdMe))
        {
            ShanPointCardController shanPointCardController = mapPlayerPointView[playerIdMe].GetComponent<ShanPointCardController>();
            if (shanPointCardController != null)
            {
                shanPointCardController.showPointCard();
            }
            else
            {
                mapPlayerPointView[playerIdMe].SetActive(true);
            }
        }
    }

    public void onShowLastCardMeNow(int playerIdMe)
    {
        StartCoroutine(iEOnShowLastCardMeNow(playerIdMe));
    }

    /// <summary>
    /// Same reveal as the delayed version, without the initial wait: every local card is marked
    /// face up, onShowCardLast is called, the hand hint is hidden and the point is shown after the
    /// reveal wait.
    /// </summary>
    public IEnumerator iEOnShowLastCardMeNow(int playerIdMe)
    {
        if (stackCardMe != null)
        {
            for (int i = 0; i < stackCardMe.transform.childCount; i++)
            {
                CardModel cardModel = stackCardMe.transform.GetChild(i).GetComponent<CardModel>();
                cardModel.isFaceUp = true;
            }
            ShanStackCardNewController shanStackCardNewController = stackCardMe.GetComponent<ShanStackCardNewController>();
            shanStackCardNewController.onShowCardLast();
            handSelectCard.SetActive(false);
            yield return new WaitForSeconds(timeAnimaShowCard);
            onShowPointMeNow(playerIdMe);
        }
    }

    /// <summary>
    /// Same guard as animationDistributeCardNew, but seats come from a map of player id to
    /// position, which must contain playerIdMe.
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

    /// <summary>
    /// Like animationStackCardNew, except that the local player's seat comes from the map and only
    /// the first local card is face up, so the second stays hidden until the last-card reveal. The
    /// i-th dealt card goes to the player that ShanUtils.getKeyByIndex returns for index i % count,
    /// so the map's order decides the deal order.
    /// </summary>
    IEnumerator animationStackCardSorted(List<int> listIndexCardMe, int playerIdMe, Dictionary<int, Vector3> mapSortedPlayerAndPos)
    {
        ShanAudioManager.Instance.startSoundActionDisCards();
        isDistributeDone = false;
        //first create card stack for me and other user sorted player by pos 
        // create card for me
        stackCardMe = Instantiate(cardStackPrefab);
        stackCardMe.transform.parent = trash.transform;
        // Throws if playerIdMe is not a key of the map.
        stackCardMe.transform.position = mapSortedPlayerAndPos[playerIdMe];
        stackCardMe.transform.localScale = scaleCardMe;
        stackCardMe.GetComponent<Animator>().enabled = false;
        stackCardMe.GetComponent<ShanStackCardNewController>().onSetCardNameMe();
        int count = 0;
        foreach (int indexCard in listIndexCardMe)
        {
            CardModel cardModel = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModel.cardIndex = indexCard;
            // Only index 0 is face up; later local cards start face down.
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
        // create card for other user
        foreach (int playerId in mapSortedPlayerAndPos.Keys)
        {
            if (playerId != playerIdMe)
            {
                Vector3 posOther = mapSortedPlayerAndPos[playerId];
                GameObject cardStackOther = Instantiate(cardStackPrefab);
                cardStackOther.transform.parent = trash.transform;
                cardStackOther.transform.position = posOther;
                cardStackOther.transform.localScale = scaleOtherFaceDown;
                cardStackOther.GetComponent<Animator>().enabled = false;
                listStackCardOther.Add(cardStackOther);
                mapPlayerIdCardStack.Add(playerId, cardStackOther);
            }
        }
        yield return new WaitForEndOfFrame();
        int totalUser = mapSortedPlayerAndPos.Count;
        int totalCard = totalUser * cardPerUser;
        shanCarderController.startDistributeCard();
        for (int i = 0; i < totalCard; i++)
        {
            int card2Player = i % totalUser;
            int cardCount = i / totalUser;
            Vector3 posDes;
            Vector3 scaleDes = scaleCardMe;
            if (card2Player < mapSortedPlayerAndPos.Count)
            {
                // The id at this index decides whether the card flies to another player's stack or
                // to the local one.
                int playerIdCur = ShanUtils.getKeyByIndex(mapSortedPlayerAndPos, card2Player);
                if(playerIdCur != playerIdMe)
                {
                    posDes = mapSortedPlayerAndPos[playerIdCur];
                    scaleDes = new Vector3(1, 1, 1);
                    GameObject stackCardOhter = mapPlayerIdCardStack[playerIdCur];
                    GameObject cardView = stackCardOhter.transform.GetChild(cardCount).gameObject;
                    posDes = cardView.transform.position;
                    // set rota cho card
                    float angleRota = -10f;
                    if (cardCount > 0)
                    {
                        angleRota = angleRota * -1;
                    }
                    cardView.transform.position = posCreateCard;
                    cardView.GetComponent<SpriteRenderer>().enabled = true;
                    cardView.transform.localScale = scaleOtherFaceDown;
                    StartCoroutine(animationOneCardNew(cardView, posDes, scaleDes, angleRota));
                }
                else
                {
                    GameObject cardView = stackCardMe.transform.GetChild(cardCount).gameObject;
                    posDes = cardView.transform.position;
                    scaleDes = new Vector3(1, 1, 1);
                    float angleRota = -10f;
                    if (cardCount > 0)
                    {
                        angleRota = angleRota * -1;
                    }
                    cardView.transform.position = posCreateCard;
                    cardView.GetComponent<SpriteRenderer>().enabled = true;
                    // Same scale compensation as the unsorted deal: 0.7 / 2 = 0.35 local, which is
                    // 0.7 in world space.
                    cardView.transform.localScale = new Vector3(scaleOtherFaceDown.x / stackCardMe.transform.localScale.x, scaleOtherFaceDown.y / stackCardMe.transform.localScale.y, 1);
                    StartCoroutine(animationOneCardNew(cardView, posDes, scaleDes, angleRota));
                }
                
            }
            yield return new WaitForSeconds(timedeltaCard);
        }

        yield return new WaitForSeconds(timedeltaCard);
        shanCarderController.stopDistributeCard();
        ShanAudioManager.Instance.stopSoundAction();
        stackCardMe.GetComponent<Animator>().enabled = true;
        ShanStackCardNewController shanStackCardNewController = stackCardMe.GetComponent<ShanStackCardNewController>();
        shanStackCardNewController.onShow2Card();
        yield return new WaitForSeconds(timeAnimaShowCard);
        // The hand hint is shown after the deal and hidden again by HideHandSelectCard 1.8 seconds
        // later.
        handSelectCard.SetActive(true);
        StartCoroutine(HideHandSelectCard());
        isDistributeDone = true;

    }

    /// <summary>
    /// Hides the hand hint after the delay, whatever its state at that time.
    /// </summary>
    IEnumerator HideHandSelectCard(float delayTime = 1.8f)
    {
        yield return new WaitForSeconds(delayTime);
        handSelectCard.SetActive(false);
    }

    /// <summary>
    /// Older deal flow: throw-away card copies fly to each seat, then they are destroyed and the
    /// real stacks are built at once and told to spread (startXoeAndLat for the local stack,
    /// startXoeBai for the others). listIndexCardMe needs at least cardPerUser entries, because one
    /// is read each time the local seat comes up.
    /// </summary>
    IEnumerator animationStackCard(List<int> listIndexCardMe, Vector3 posMe, List<Vector3> listPosOther, List<int> listPlayerId)
    {
        ShanAudioManager.Instance.startSoundActionDisCards();
        isDistributeDone = false;
        int totalUser = listPosOther.Count + 1;
        int totalCard = totalUser*cardPerUser;
        int countUserMe = 0;
        shanCarderController.startDistributeCard();
        for (int i = 0; i < totalCard; i++) {
            Vector3 posDes = posMe;
            Vector3 scaleDes = scaleCardMe;
            int card2Player = i % totalUser;
            int cardIndex = -1;
            if (card2Player < listPosOther.Count)
            {
                posDes = listPosOther[card2Player];
                scaleDes = scaleOtherFaceDown;
                StartCoroutine(animationOneCard(posDes, scaleDes, false));
            }
            else
            {
                cardIndex = listIndexCardMe[countUserMe];
                countUserMe++;
                StartCoroutine(animationOneCard(posDes, scaleDes, true));
            }
            yield return new WaitForSeconds(timedeltaCard);
        }
        shanCarderController.stopDistributeCard();
        ShanAudioManager.Instance.stopSoundAction();

        // Removes the flying copies before the real stacks replace them.
        clearCardTrash();
        // create stack card
        stackCardMe = Instantiate(cardStackPrefab);
        stackCardMe.transform.parent = trash.transform;
        stackCardMe.transform.position = posMe;
        stackCardMe.transform.localScale = scaleCardMe;
        int count = 0;
        foreach (int indexCard in listIndexCardMe)
        {
            CardModel cardModel = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModel.cardIndex = indexCard;
            cardModel.isFaceUp = true;
            count++;
        }
        ShanStackCardController shanStackCardController = stackCardMe.GetComponent<ShanStackCardController>();
        shanStackCardController.startXoeAndLat();
        int countIndex = 0;
        foreach(Vector3 posOther in listPosOther)
        {
            GameObject cardStackOther = Instantiate(cardStackPrefab);
            cardStackOther.transform.parent = trash.transform;
            cardStackOther.transform.position = posOther;
            cardStackOther.transform.localScale = scaleOtherFaceDown;
            shanStackCardController = cardStackOther.GetComponent<ShanStackCardController>();
            shanStackCardController.startXoeBai();
            listStackCardOther.Add(cardStackOther);
            mapPlayerIdCardStack.Add(listPlayerId[countIndex], cardStackOther);
            countIndex++;
        }
        yield return new WaitForSeconds(timeAnimaShowCard);
        isDistributeDone = true;
        yield return null;

    }

    public void animationOneMoreCardMeNew(List<int> listCard, int pointCard, int playerId)
    {
        StartCoroutine(animaOneMoreCardMeNew(listCard, pointCard, playerId));
    }

    /// <summary>
    /// Draws a third card for the local player with the newer stack controller. If the stack still
    /// shows only one card face up, the full reveal runs first and is given 0.4 s. A temporary copy
    /// then flies to the third child's position. After it lands, the card indices are rewritten and
    /// the stack spreads its three cards. Requires stackCardMe to exist with at least three
    /// children.
    /// </summary>
    IEnumerator animaOneMoreCardMeNew(List<int> listCard, int pointCard, int playerId)
    {
        ShanStackCardNewController shanStackCardNewController = stackCardMe.GetComponent<ShanStackCardNewController>();
        if (shanStackCardNewController.isStackStateOneUp())
        {
            onShowLastCardMeNow(playerId);
            yield return new WaitForSeconds(0.4f);
        }
        ShanAudioManager.Instance.startSoundActionDisCardsOneShot();
        shanCarderController.startDistributeCardOneShot();
        Vector3 scaleDes = scaleCardMe;
        // The destination is the third child's current position inside the stack.
        Vector3 posDes = stackCardMe.transform.GetChild(2).position;
        GameObject cardCopy = Instantiate(cardPrefab);
        cardCopy.transform.position = posCreateCard;
        // The timed destroy is a fallback; the copy is also destroyed explicitly at the end.
        Destroy(cardCopy, 5f);
        listCardTrash.Add(cardCopy);
        CardModel cardModel = cardCopy.GetComponent<CardModel>();
        cardModel.setSortingOrder(5);
        StartCoroutine(animationOneCardNew(cardCopy, posDes, scaleDes, 10f));
        // doi cho den khi card move xong
        yield return new WaitUntil(() => cardModel.isMoveDone);
        int count = 0;
        foreach (int indexCard in listCard)
        {
            CardModel cardModelMe = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModelMe.cardIndex = indexCard;
            // Cards from index 2 upward have isFaceUp set false and then ToggleFace called;
            // earlier cards are simply marked face up.
            if (count >= 2)
            {
                cardModelMe.isFaceUp = false;
                cardModelMe.ToggleFace();
            }
            else
            {
                cardModelMe.isFaceUp = true;
            }
            cardModelMe.hideShowSpriteRenderer(true);
            count++;
        }

        yield return new WaitForEndOfFrame();
        ShanStackCardNewController shanStackCardController = stackCardMe.GetComponent<ShanStackCardNewController>();
        shanStackCardController.onXoeBai3OneMoreCard();
        handSelectCard.SetActive(true);
        StartCoroutine(HideHandSelectCard());

        yield return new WaitForEndOfFrame();
        Destroy(cardCopy);
    }
    public void animationOneMoreCardMe (List<int> listCard, Vector3 posMe ,int pointCard ,int playerId)
    {
        StartCoroutine(animaOneMoreCardMe(listCard, posMe, pointCard, playerId));
    }

    /// <summary>
    /// Older third-card draw: the copy flies toward a point 1.3 right of the second child, moving
    /// speedMove per physics step for about one second, and is tilted to -10 degrees once it
    /// arrives. The stack then gets the new indices, is told startXoeAndLatLa3, and the point view
    /// is updated after the reveal wait.
    /// </summary>
    IEnumerator animaOneMoreCardMe(List<int> listCard, Vector3 posMe, int pointCard, int playerId)
    {
        ShanAudioManager.Instance.startSoundActionDisCardsOneShot();
        shanCarderController.startDistributeCardOneShot();
        Vector3 scaleDes = scaleCardMe;
        posMe = stackCardMe.transform.GetChild(1).position;
        posMe.x = posMe.x + 1.3f;
        GameObject cardCopy = Instantiate(cardPrefab);
        Destroy(cardCopy, 5f);
        listCardTrash.Add(cardCopy);
        CardModel cardModel = cardCopy.GetComponent<CardModel>();
        cardModel.setSortingOrder(5);
        cardCopy.transform.position = posCreateCard;
        float time = 0;
        while (time <= 1)
        {
            float scale = scaleCurve.Evaluate(time);
            time = time + Time.deltaTime;
            if (cardCopy != null)
            {
                Vector3 nextPosition = Vector3.MoveTowards(cardCopy.transform.position, posMe, speedMove);
                cardCopy.transform.position = nextPosition;

                float scaleDeltaX = Mathf.Abs(scaleDes.x - 1);
                float scaleDeltaY = Mathf.Abs(scaleDes.y - 1);
                scaleDeltaX *= scale;
                scaleDeltaY *= scale;
                Vector3 scaleToUp = scaleDes;
                cardCopy.transform.localScale = scaleToUp;
                if (cardCopy.transform.position == posMe)
                {
                    cardCopy.transform.eulerAngles = new Vector3(0f, 0f, -10f);
                }
            }
            yield return new WaitForFixedUpdate();

        }
        yield return new WaitForFixedUpdate();
        int count = 0;
        foreach(int indexCard in listCard)
        {
            CardModel cardModelMe = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
            cardModelMe.cardIndex = indexCard;
            cardModelMe.isFaceUp = true;
            count++;
        }

        yield return new WaitForEndOfFrame();
        ShanStackCardController shanStackCardController = stackCardMe.GetComponent<ShanStackCardController>();
        shanStackCardController.startXoeAndLatLa3();
        yield return new WaitForEndOfFrame();
        Destroy(cardCopy);
        yield return new WaitForSeconds(timeAnimaShowCard);
        updatePointCard(playerId, pointCard);
    }

    public void animationOneMoreCardOtherNew(int playerId)
    {
        StartCoroutine(animaOneMoreCardOtherNew(playerId));
    }

    /// <summary>
    /// Another player's third card: only known ids are handled. The real third child is flipped
    /// with ToggleFace while a copy flies to its position and scale. Once the copy lands, the
    /// stack's animator is enabled and onXoeBai3OneMoreCard spreads the three cards.
    /// </summary>
    IEnumerator animaOneMoreCardOtherNew(int playerId)
    {
        if (mapPlayerIdCardStack.ContainsKey(playerId))
        {
            ShanAudioManager.Instance.startSoundActionDisCardsOneShot();
            shanCarderController.startDistributeCardOneShot();
            GameObject cardStack = mapPlayerIdCardStack[playerId];
            GameObject card3InStack = cardStack.transform.GetChild(2).gameObject;
            Vector3 scaleDes = card3InStack.transform.localScale;
            Vector3 posDes = card3InStack.transform.position;
            CardModel cardModelCard3 = card3InStack.GetComponent<CardModel>();
            cardModelCard3.isFaceUp = false;
            cardModelCard3.ToggleFace();
            GameObject cardCopy = Instantiate(cardPrefab);
            cardCopy.transform.position = posCreateCard;
            Destroy(cardCopy, 5f);
            listCardTrash.Add(cardCopy);
            CardModel cardModel = cardCopy.GetComponent<CardModel>();
            cardModel.setSortingOrder(5);
            StartCoroutine(animationOneCardNew(cardCopy, posDes, scaleDes, 10f));
            // doi cho den khi card move xong
            yield return new WaitUntil(() => cardModel.isMoveDone);
            cardStack.GetComponent<Animator>().enabled = true;
            ShanStackCardNewController shanStackCardController = cardStack.GetComponent<ShanStackCardNewController>();
            shanStackCardController.onXoeBai3OneMoreCard();
            yield return new WaitForEndOfFrame();
            Destroy(cardCopy);
            yield return new WaitForSeconds(timeAnimaShowCard);
        }
        yield return null;
    }

    public void animationOneMoreCardOther (Vector3 posDes, int playerId)
    {
        StartCoroutine(animaOneMoreCardOther(posDes, playerId));
    }

    /// <summary>
    /// Older draw for another player. clearCardTrash runs only timedeltaCard seconds after the
    /// flight starts, destroying the flying copy and any other tracked cards at that point; the
    /// flight loop tolerates this through its null check. The third child is then flipped and the
    /// stack spreads its three cards.
    /// </summary>
    IEnumerator animaOneMoreCardOther(Vector3 posDes, int playerId)
    {
        shanCarderController.startDistributeCardOneShot();
        Vector3 scaleDes = scaleOtherFaceDown;
        StartCoroutine(animationOneCard(posDes, scaleDes, false));
        yield return new WaitForSeconds(timedeltaCard);
        clearCardTrash();
        GameObject cardStackOther = null;
        if (mapPlayerIdCardStack.ContainsKey(playerId))
        {
            cardStackOther = mapPlayerIdCardStack[playerId];
        }
        if (cardStackOther != null)
        {
            CardModel cardModel = cardStackOther.transform.GetChild(2).GetComponent<CardModel>();
            cardModel.ToggleFace(false);
            ShanStackCardController shanStackCardController = cardStackOther.GetComponent<ShanStackCardController>();
            shanStackCardController.startXoeBai3La();
        }
    }

    /// <summary>
    /// The local player's hand goes through onDrawShowCardMe. Other players' stacks move 1.5 above
    /// the given point, or scale in place when the point is zero. The 1.5 offset is added even in
    /// that case, so the target still differs from the stack's position.
    /// </summary>
    public void animationShowCardNew(int playerId, List<int> listCardIndex, Vector3 posShowCard, bool isMe)
    {
        if (isMe)
        {
            onDrawShowCardMe(listCardIndex, posShowCard, playerId);
        }
        else
        {
            bool isMove = true;
            if (posShowCard == Vector3.zero)
            {
                isMove = false;

            }
            posShowCard.y = posShowCard.y + 1.5f;
            if (mapPlayerIdCardStack.ContainsKey(playerId))
            {
                StartCoroutine(animaShowCardNew(playerId, listCardIndex, posShowCard, isMove));
            }
        }

    }

    /// <summary>
    /// Ensures the local stack shows exactly the given cards before the reveal. A missing stack is
    /// rebuilt with its animator on. An existing stack is rewritten only when the number of cards
    /// with an enabled sprite differs from the list length, e.g. 2 visible against a 3-card list.
    /// </summary>
    private void onDrawShowCardMe(List<int> listCardIndex, Vector3 posMe, int playerId)
    {
        if (stackCardMe == null)
        {
            // create  stackCard
            stackCardMe = Instantiate(cardStackPrefab);
            stackCardMe.transform.parent = trash.transform;
            stackCardMe.transform.position = posMe;
            stackCardMe.transform.localScale = scaleCardMe;
            stackCardMe.GetComponent<Animator>().enabled = true;
            stackCardMe.GetComponent<ShanStackCardNewController>().onSetCardNameMe();
            int count = 0;
            foreach (int indexCard in listCardIndex)
            {
                CardModel cardModelMe = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
                cardModelMe.cardIndex = indexCard;
                cardModelMe.ToggleFace(true);
                cardModelMe.hideShowSpriteRenderer(true);
                count++;
            }
        }
        else
        {
            int countCardVisible = 0;
            for (int i = 0; i < stackCardMe.transform.childCount; i++)
            {
                CardModel cardModel = stackCardMe.transform.GetChild(i).GetComponent<CardModel>();
                if (cardModel.getSpriteRenderer().enabled == true)
                {
                    countCardVisible++;
                }
            }
            if (countCardVisible != listCardIndex.Count)
            {
                int count = 0;
                foreach (int indexCard in listCardIndex)
                {
                    CardModel cardModelMe = stackCardMe.transform.GetChild(count).GetComponent<CardModel>();
                    cardModelMe.cardIndex = indexCard;
                    cardModelMe.ToggleFace(true);
                    cardModelMe.hideShowSpriteRenderer(true);
                    count++;
                }
            }
        }
        onShowLastCardMeNow(playerId);
    }

    /// <summary>
    /// Moves and scales another player's stack toward scale 1.5, then writes the card indices and
    /// calls onShowCard. Progress is the squared ratio of squared distances, so scale follows the
    /// square of the distance fraction. Example: halfway there the ratio is 0.25, and a stack going
    /// from 0.7 to 1.5 is at 0.7 + 0.8 × 0.25 = 0.9.
    /// </summary>
    IEnumerator animaShowCardNew(int playerId, List<int> listCardIndex, Vector3 posShowCard, bool isMove)
    {
        GameObject cardStack = mapPlayerIdCardStack[playerId];
        Vector3 localScaleStart = cardStack.transform.localScale;
        Vector3 scaleDes = new Vector3(1.5f, 1.5f, 1);
        if (posShowCard != cardStack.transform.position)
        {
            Vector3 posStartMove = cardStack.transform.position;
            Vector3 vectorKhoangCachTotal = posShowCard - posStartMove;
            float khoangCachTotal = Vector3.SqrMagnitude(vectorKhoangCachTotal);
            float time = 0;
            // The loop also ends after about one second of accumulated delta time, even if the
            // target has not been reached.
            while (time <= 1)
            {
                time = time + Time.deltaTime;

                if (isMove)
                {
                    Vector3 nextPosition = Vector3.MoveTowards(cardStack.transform.position, posShowCard, speedMoveCardStack);
                    cardStack.transform.position = nextPosition;
                    Vector3 vectorKhoangCachConDuoi = cardStack.transform.position - posStartMove;
                    float khoangCachConDuoi = Vector3.SqrMagnitude(vectorKhoangCachConDuoi);
                    float ratio = khoangCachConDuoi / khoangCachTotal;

                    float scaleDeltaX = Mathf.Abs(scaleDes.x - localScaleStart.x);
                    float scaleDeltaY = Mathf.Abs(scaleDes.y - localScaleStart.y);
                    scaleDeltaX *= ratio;
                    scaleDeltaY *= ratio;
                    Vector3 scaleToUp = Vector3.zero;
                    if (scaleDes.x > localScaleStart.x)
                    {
                        scaleToUp = new Vector3(localScaleStart.x + scaleDeltaX, localScaleStart.y + scaleDeltaY, localScaleStart.z);

                    }
                    else
                    {
                        scaleToUp = new Vector3(localScaleStart.x - scaleDeltaX, localScaleStart.y - scaleDeltaY, localScaleStart.z);
                    }
                    cardStack.transform.localScale = scaleToUp;
                    // The position is snapped and the loop exits once the moved distance reaches
                    // the total.
                    if (ratio >= 1)
                    {
                        cardStack.transform.position = posShowCard;
                        break;
                    }
                }
                else
                {
                    // Scale-only case: the scale steps toward 1.5 by speedMoveCardStack and snaps
                    // once the squared gap is below 0.05.
                    Vector3 localScaleMove = Vector3.MoveTowards(cardStack.transform.localScale, scaleDes, speedMoveCardStack);
                    cardStack.transform.localScale = localScaleMove;
                    Vector3 vectorScalePau = scaleDes - cardStack.transform.localScale;
                    float distance = Vector3.SqrMagnitude(vectorScalePau);
                    if (distance < 0.05f)
                    {
                        cardStack.transform.localScale = scaleDes;
                        break;
                    }
                }


                yield return new WaitForFixedUpdate();
            }
            yield return new WaitForFixedUpdate();
        }
        //Chuyen data card cho card stack
        int count = 0;
        // Turns on each card's sprite and writes its index, assuming the stack has at least as
        // many children as the list has entries.
        foreach (int indexCard in listCardIndex)
        {
            GameObject cardView = cardStack.transform.GetChild(count).gameObject;
            SpriteRenderer spriteRenderer = cardView.GetComponent<SpriteRenderer>();
            spriteRenderer.enabled = true;
            CardModel cardModel = cardView.GetComponent<CardModel>();
            cardModel.cardIndex = indexCard;
            cardModel.isFaceUp = true;
            count++;
        }
        cardStack.GetComponent<Animator>().enabled = true;
        ShanStackCardNewController shanStackCardController = cardStack.GetComponent<ShanStackCardNewController>();
        shanStackCardController.onShowCard();
        yield return null;
    }

    public void animationShowCard(int playerId, List<int> listCardIndex, Vector3 posShowCard)
    {
        bool isMove = true;
        if(posShowCard == Vector3.zero)
        {
            isMove = false;
           
        }
        posShowCard.y = posShowCard.y + 1.5f;
        if (mapPlayerIdCardStack.ContainsKey(playerId))
        {
            StartCoroutine(animaShowCard(playerId, listCardIndex, posShowCard, isMove));
        }
    }

    /// <summary>
    /// Older reveal: the stack moves by speedMoveCardStack per physics step while its scale follows
    /// scaleCurve applied to the gap to 1.5. On arrival the scale snaps to 1.5, and the loop also
    /// ends after about one second. The cards are then filled in and startLatBai is called.
    /// </summary>
    IEnumerator animaShowCard(int playerId, List<int> listCardIndex, Vector3 posShowCard, bool isMove)
    {
        GameObject cardStack = mapPlayerIdCardStack[playerId];
        Vector3 scaleCurrent = cardStack.transform.localScale;
        Vector3 scaleDes = new Vector3(1.5f, 1.5f, 1);
        if (isMove)
        {
            float time = 0;
            while (time <= 1)
            {
                float scale = scaleCurve.Evaluate(time);
                time = time + Time.deltaTime;
                Vector3 nextPosition = Vector3.MoveTowards(cardStack.transform.position, posShowCard, speedMoveCardStack);
                cardStack.transform.position = nextPosition;

                float scaleDeltaX = Mathf.Abs(scaleDes.x - scaleCurrent.x);
                float scaleDeltaY = Mathf.Abs(scaleDes.y - scaleCurrent.y);
                scaleDeltaX *= scale;
                scaleDeltaY *= scale;
                Vector3 scaleToUp = new Vector3(scaleCurrent.x + scaleDeltaX, scaleCurrent.y + scaleDeltaY, 1);
                cardStack.transform.localScale = scaleToUp;
                yield return new WaitForFixedUpdate();
                if (cardStack.transform.position == posShowCard)
                {
                    cardStack.transform.localScale = scaleDes;
                    break;
                }
            }
            yield return new WaitForFixedUpdate();
        }

        //Chuyen data card cho card stack
        int count = 0;
        foreach (int indexCard in listCardIndex)
        {
            GameObject cardView = cardStack.transform.GetChild(count).gameObject;
            SpriteRenderer spriteRenderer = cardView.GetComponent<SpriteRenderer>();
            spriteRenderer.enabled = true;
            CardModel cardModel = cardView.GetComponent<CardModel>();
            cardModel.cardIndex = indexCard;
            cardModel.isFaceUp = true;
            count++;
        }
        ShanStackCardController shanStackCardController = cardStack.GetComponent<ShanStackCardController>();
        shanStackCardController.startLatBai();
        yield return null;

    }

    /// <summary>
    /// Destroys every tracked flying card and empties the list, including stack children that
    /// animationOneCardNew added.
    /// </summary>
    void clearCardTrash()
    {
        foreach (GameObject cardTrash in listCardTrash)
        {
            Destroy(cardTrash);
        }
        listCardTrash.Clear();
    }
    /// <summary>
    /// Spawns a card copy at sorting order 4 and moves it toward posDes by speedMove per physics
    /// step for about one second; isToMe chooses between scaleCardMe and scaleOtherFaceDown, and
    /// the copy is tilted to -10 degrees once it reaches the target.
    /// </summary>
    IEnumerator animationMoreCardMe(Vector3 posDes, Vector3 scaleDes, bool isToMe)
    {
        GameObject cardCopy = Instantiate(cardPrefab);
        cardCopy.transform.position = posCreateCard;
        CardModel cardModel = cardCopy.GetComponent<CardModel>();
        cardModel.setSortingOrder(4);
        Vector3 scaleTo;
        if (isToMe)
        {
            scaleTo = scaleCardMe;
        }
        else
        {
            scaleTo = scaleOtherFaceDown;
        }

        float time = 0;
        while (time <= 1)
        {
            float scale = scaleCurve.Evaluate(time);
            time = time + Time.deltaTime;
            if (cardCopy != null)
            {
                Vector3 nextPosition = Vector3.MoveTowards(cardCopy.transform.position, posDes, speedMove);
                cardCopy.transform.position = nextPosition;

                float scaleDeltaX = Mathf.Abs(scaleDes.x - 1);
                float scaleDeltaY = Mathf.Abs(scaleDes.y - 1);
                scaleDeltaX *= scale;
                scaleDeltaY *= scale;
                Vector3 scaleToUp = scaleTo;
                cardCopy.transform.localScale = scaleToUp;
                if (cardCopy.transform.position == posDes)
                {
                    cardCopy.transform.eulerAngles = new Vector3(0f, 0f, -10f);
                }
            }
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForFixedUpdate();
    }
    /// <summary>
    /// Spawns a tracked copy that moves toward posDes by speedMove per physics step for about one
    /// second of delta time; its scale is set to the final value on the first step. It is removed
    /// by clearCardTrash or Reset.
    /// </summary>
    IEnumerator animationOneCard(Vector3 posDes, Vector3 scaleDes, bool isToMe)
    {
        GameObject cardCopy = Instantiate(cardPrefab);
        cardCopy.transform.position = posCreateCard;
        CardModel cardModel = cardCopy.GetComponent<CardModel>();
        // Add card vao list clear
        listCardTrash.Add(cardCopy);
        Vector3 scaleTo;
        if (isToMe)
        {
            scaleTo = scaleCardMe;
        }
        else
        {
            scaleTo = scaleOtherFaceDown;
        }

        float time = 0;
        while (time <= 1)
        {
            float scale = scaleCurve.Evaluate(time);
            time = time + Time.deltaTime;
            if (cardCopy != null)
            {
                Vector3 nextPosition = Vector3.MoveTowards(cardCopy.transform.position, posDes, speedMove);
                cardCopy.transform.position = nextPosition;

                float scaleDeltaX = Mathf.Abs(scaleDes.x - 1);
                float scaleDeltaY = Mathf.Abs(scaleDes.y - 1);
                scaleDeltaX *= scale;
                scaleDeltaY *= scale;
                Vector3 scaleToUp = scaleTo;
                cardCopy.transform.localScale = scaleToUp;
            }
            yield return new WaitForFixedUpdate();
        }
    }
    /// <summary>
    /// Flies an existing object from posCreateCard to posDes along ShanUtils.Parabola, with 1 as
    /// its third argument and time as the progress. Scale and tilt are interpolated by the
    /// squared-distance ratio, as in animaShowCardNew. isMoveDone is false during the flight and
    /// true at the end, which is what animaOneMoreCard*New wait on.
    /// </summary>
    IEnumerator animationOneCardNew(GameObject cardCopy, Vector3 posDes, Vector3 scaleDes, float angleRota)
    {
        CardModel cardModel = cardCopy.GetComponent<CardModel>();
        cardModel.isMoveDone = false;
        Vector3 vectorKhoangCachTotal = posDes - posCreateCard;
        float khoangCachTotal = Vector3.SqrMagnitude(vectorKhoangCachTotal);
        // Add card vao list clear
        listCardTrash.Add(cardCopy);
        Vector3 localScaleStart = cardCopy.transform.localScale;

        float time = 0;
        while (time <= 1)
        {
            // Progress grows by delta time × speedMove, so the flight lasts roughly 1 / speedMove
            // seconds.
            time = time + Time.deltaTime* speedMove;
            if (cardCopy != null)
            {
                Vector2 nextPointParabola = ShanUtils.Parabola(posCreateCard, posDes, 1, time);
                cardCopy.transform.position = nextPointParabola;
                Vector3 vectorKhoangCachConDuoi = cardCopy.transform.position - posCreateCard;
                float khoangCachConDuoi = Vector3.SqrMagnitude(vectorKhoangCachConDuoi);
                float ratio = khoangCachConDuoi / khoangCachTotal;
                //Resize scale for card
                float scaleDeltaX = Mathf.Abs(scaleDes.x - localScaleStart.x);
                float scaleDeltaY = Mathf.Abs(scaleDes.y - localScaleStart.y);
                scaleDeltaX *= ratio;
                scaleDeltaY *= ratio;
                Vector3 scaleToUp = Vector3.zero;
                if (scaleDes.x > localScaleStart.x)
                {
                    scaleToUp = new Vector3(localScaleStart.x + scaleDeltaX, localScaleStart.y + scaleDeltaY, localScaleStart.z);

                }
                else
                {
                    scaleToUp = new Vector3(localScaleStart.x - scaleDeltaX, localScaleStart.y - scaleDeltaY, localScaleStart.z);
                }
                cardCopy.transform.localScale = scaleToUp;
                //Resize rota for card
                float angleCur = angleRota;
                float rotaCur = angleCur * ratio;
                // Rotation is about Vector3.back, so the sign of angleRota is reversed compared
                // with an Euler z angle.
                Quaternion rotaCard = Quaternion.AngleAxis(rotaCur, Vector3.back);
                cardCopy.transform.rotation = rotaCard;
            }
            yield return new WaitForFixedUpdate();
        }
        cardModel.isMoveDone = true;
    }

    /// <summary>
    /// Unknown players count as zero cards.
    /// </summary>
    public int getCountCardCurrentUser(int playerId)
    {
        if (mapUserCountCard.ContainsKey(playerId))
        {
            return mapUserCountCard[playerId];
        }
        return 0;
    }


    /// <summary>
    /// Replaces any earlier count for the id, so repeated calls keep one entry per player.
    /// </summary>
    public void setCountCardUser(int playerId, int countCard)
    {
        if (mapUserCountCard.ContainsKey(playerId))
        {
            mapUserCountCard.Remove(playerId);
        }

        mapUserCountCard.Add(playerId, countCard);
    }

    /// <summary>
    /// Ends a round's visuals. It destroys every child of trash, the other players' stacks, tracked
    /// flying cards, point views, banners, money and multiplier views and the local stack; clears
    /// all per-player maps; and stops the deal coroutine. Only the deal coroutine is stopped,
    /// because coroutines started by other entry points are not stored. Requires Start to have run
    /// and handSelectCard to be assigned.
    /// </summary>
    public void Reset()
    {
        // Clear trash
        List<GameObject> listChildrenTrash = new List<GameObject>();
        // Children are collected first and then destroyed in a second loop.
        for (int i = 0; i < trash.transform.childCount; i++) {
            GameObject childTrash = trash.transform.GetChild(i).gameObject;
            listChildrenTrash.Add(childTrash);
        }
        foreach (GameObject childTrash in listChildrenTrash) {
            Destroy(childTrash);
        }
        foreach (GameObject cardStackOhter in listStackCardOther)
        {
            Destroy(cardStackOhter);
        }
        listStackCardOther.Clear();
        foreach (GameObject cardTrash in listCardTrash) {
            Destroy(cardTrash);
        }
        listCardTrash.Clear();

        foreach(GameObject pointCardView in mapPlayerPointView.Values)
        {
            Destroy(pointCardView);
        }
        mapPlayerPointView.Clear();

        foreach(GameObject animaWinLose in listAnimaWinLose)
        {
            Destroy(animaWinLose);
        }
        listAnimaWinLose.Clear();

        foreach(GameObject moneyViewAdd in listMoneyViewAdd)
        {
            Destroy(moneyViewAdd);
        }
        listMoneyViewAdd.Clear();

        foreach (GameObject xCountView in listXCountView)
        {
            Destroy(xCountView);
        }
        listXCountView.Clear();

        mapPlayerIdCardStack.Clear();
        Destroy(stackCardMe);

        mapUserCountCard.Clear();
        if (ienumeratorDistributeCard != null)
        {
            StopCoroutine(ienumeratorDistributeCard);
        }
        // Clearing this re-enables the guarded deal entry points.
        ienumeratorDistributeCard = null;
        handSelectCard.SetActive(false);
    }

    /// <summary>
    /// Removes only the result banners and leaves cards and other overlays in place.
    /// </summary>
    public void hideWinCloseAnim()
    {
        foreach (GameObject closeWinAnim in listAnimaWinLose)
        {
            Destroy(closeWinAnim);
        }
        listAnimaWinLose.Clear();
    }

    /// <summary>
    /// Spawns a money result view 0.5 above the point with flags (true, false) for onSetMoneyView;
    /// it is tracked so Reset destroys it.
    /// </summary>
    public void onShowMoneyResultAdd(Vector3 posView, long moneyView)
    {
        GameObject moneyResultCopy = Instantiate(moneyResultAddPrefab);
        posView.y = posView.y + 0.5f;
        moneyResultCopy.transform.position = posView;
        MoneyResultController moneyResult = moneyResultCopy.GetComponent<MoneyResultController>();
        moneyResult.onSetMoneyView(moneyView, true, false);
        listMoneyViewAdd.Add(moneyResultCopy);
    }

    /// <summary>
    /// Same as onShowMoneyResultAdd but passes (false, false) to onSetMoneyView.
    /// </summary>
    public void onShowMoneyResultSub(Vector3 posView, long moneyView)
    {
        GameObject moneyResultCopy = Instantiate(moneyResultAddPrefab);
        posView.y = posView.y + 0.5f;
        moneyResultCopy.transform.position = posView;
        MoneyResultController moneyResult = moneyResultCopy.GetComponent<MoneyResultController>();
        moneyResult.onSetMoneyView(moneyView, false, false);
        listMoneyViewAdd.Add(moneyResultCopy);
    }

    /// <summary>
    /// Same prefab and offset, passing (true, true) to onSetMoneyView.
    /// </summary>
    public void onShowMoneyResultReturn(Vector3 posView, long moneyView)
    {
        GameObject moneyResultCopy = Instantiate(moneyResultAddPrefab);
        posView.y = posView.y + 0.5f;
        moneyResultCopy.transform.position = posView;
        MoneyResultController moneyResult = moneyResultCopy.GetComponent<MoneyResultController>();
        moneyResult.onSetMoneyView(moneyView, true, true);
        listMoneyViewAdd.Add(moneyResultCopy);
    }
}
