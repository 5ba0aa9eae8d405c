/*
 * Builds and maintains the on-table view of a SmartFox game room. On Awake it reads the room's
 * capacity to pick a 5-, 7- or 9-seat layout, maps each player id to a seat relative to the local
 * player, and spawns an avatar for every other user. Join and exit events from the SmartFox client
 * are dispatched in Update; they add or destroy those avatars and keep ChatController's user list
 * in step. Two maps hold the shared state: player id to seat index, with the local player at seat
 * 0, and user id to avatar object. Other scripts ask it for seat, card and dealer positions, and
 * drive countdowns, money, VIP level and dimming on each player's PlayerController.
 */
using UnityEngine;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Logging;
using Sfs2X.Requests;
using Sfs2X.Util;

public class BugyiPlayerManager : MonoBehaviour
{
    public static BugyiPlayerManager Instance;
    /// <summary>
    /// Stays null when no SmartFox connection existed at Awake; Update then sends the client to the
    /// login scene instead of processing events.
    /// </summary>
    private SmartFox sfs;
    /// <summary>
    /// The local player's avatar, already placed in the scene; only other users get instantiated
    /// copies of playerPrefab.
    /// </summary>
    public GameObject player;

    public GameObject playerPrefab;

    /// <summary>
    /// Avatar anchors for other players in the 9-seat layout, indexed by seat minus one, because
    /// seat 0 belongs to the local player and has no entry here.
    /// </summary>
    public List<Transform> listTransformSeat;

    public List<Transform> listTransformSeat7;

    public List<Transform> listTransformSeat5;
    
    /// <summary>
    /// Card anchors for the 9-seat layout, indexed directly by seat, so entry 0 is the local
    /// player's card spot.
    /// </summary>
    public List<Transform> listTranformCard;

    public List<Transform> listTranformCard7;

    public List<Transform> listTranformCard5;

    /// <summary>
    /// Overwritten in Awake with the room's MaxUsers; it picks both the active panel and which seat
    /// and card lists are used.
    /// </summary>
    private int maxUserOnDeck = 5;

    public GameObject panelSeat9;
    public GameObject panelSeat7;
    public GameObject panelSeat5;

    public ChatController chatController;

    /// <summary>
    /// Key is the server PlayerId (the player slot), value is the seat index on screen; the local
    /// player is always seat 0.
    /// </summary>
    private Dictionary<int, int> mapPlayerIdWithSeat;

    /// <summary>
    /// Keyed by SmartFox User.Id, not PlayerId, so lookups here must use the user's Id.
    /// </summary>
    private Dictionary<int, GameObject> mapUserOther;

    public int MaxUserOnDeck
    {
        get
        {
            return maxUserOnDeck;
        }

        set
        {
            maxUserOnDeck = value;
        }
    }

    void Awake()
     {
        Instance = this;
        // Reference to SmartFox 
        if (SmartFoxConnection.IsInitialized)
        {
            // Without a live connection the scene cannot be built, so the client returns to the
            // awake scene and skips all setup below, leaving sfs null.
            sfs = SmartFoxConnection.Connection;
        }
        else
        {
            SceneManager.LoadScene("AwakeScene");
            return;
         }

        maxUserOnDeck = sfs.LastJoinedRoom.MaxUsers;
         
        // Only 5 and 7 are matched; any other capacity shows the 9-seat panel.
        if(maxUserOnDeck == 5)
        {
            panelSeat5.SetActive(true);
            panelSeat7.SetActive(false);
            panelSeat9.SetActive(false);
        }
        else if(maxUserOnDeck == 7)
        {
            panelSeat5.SetActive(false);
            panelSeat7.SetActive(true);
            panelSeat9.SetActive(false);
        }
        else
        {
            panelSeat5.SetActive(false);
            panelSeat7.SetActive(false);
            panelSeat9.SetActive(true);
        }
         
        // Both maps must exist before viewUserOnDeck runs, because it fills them.
        mapPlayerIdWithSeat = new Dictionary<int, int>();

        mapUserOther = new Dictionary<int, GameObject>();

        // Register callbacks
        sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserJoinRoom);

        sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);

        ServerConnection.Instance.AddConnectionListener();

        // Runs after the listeners are registered, so users who join later go through
        // OnUserJoinRoom while those already present are drawn here.
        viewUserOnDeck();
    }
    // Use this for initialization
    void Start()

     {
       if (sfs != null)
       {
           // The local avatar is handed to the chat in Start, after every Awake has run, so
           // ChatController is expected to be ready by then.
           chatController.addUserToDeck(sfs.MySelf.Id, player);
       }

    }

    void OnDestroy()
    {
        // Removing the same handlers stops a destroyed manager from receiving room events after
        // the scene changes.
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserJoinRoom);
            sfs.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
        }
    }

    void Update()
    {
         if (sfs != null)
        {
            // SmartFox queues incoming events and dispatches them when ProcessEvents is called, so
            // OnUserJoinRoom and OnUserExitRoom run here on Unity's main thread.
            sfs.ProcessEvents();
        }
        else
        {
            processSFSNull();
        }
    }

    public void onClickSettingDeck()
    {
      DeckMenu.Instance.showHidePanel();
    }

    // Click logout
    public void OnClickExitRoom()
    {
        // IsReserveQuit picks the request. When it is false the cancel-exit request is sent, and
        // when it is true the exit request is sent. Both go to the last joined room with an empty
        // SFSObject.
        if(!DeckMenu.Instance.IsReserveQuit)
            sfs.Send(new ExtensionRequest(PokdengUtils.SEND_DECK_REUQEST_CANCEL_EXIT_ROOM, new SFSObject(), sfs.LastJoinedRoom));
        else
            sfs.Send(new ExtensionRequest(PokdengUtils.SEND_DECK_REUQEST_EXIT_ROOM, new SFSObject(), sfs.LastJoinedRoom));
    }

    void OnUserExitRoom(BaseEvent evt)
    { 
        User user = (User)evt.Params["user"]; 

        // The local player leaving a game room returns to the lobby; leaving any other room
        // changes nothing here.
        if (user.IsItMe)
        {
            Room room = (Room)evt.Params["room"];
            if (room.IsGame)
            {
                SceneManager.LoadScene("HiloLobbyScene");
            }
        }
        else
        {

            // Seats need no freeing, because they are derived from the fixed player-id map. Only
            // the avatar, its map entry and its chat entry are removed.
            if (mapUserOther.ContainsKey(user.Id))
            {
                GameObject playerOther = mapUserOther[user.Id];
                if(playerOther != null)
                {
                    PlayerController playerController = playerOther.GetComponent<PlayerController>();
                    int indexSeat = playerController.IndexSeat;
                    if(playerOther != null)
                    {
                        Destroy(playerOther);
                    }

                    mapUserOther.Remove(user.Id);

                    ChatController.Instance.removeUserOnDeck(user.Id);
                }

            }
        }
    }

    /// <summary>
    /// Returns null for unknown ids, so callers must check before using the result.
    /// </summary>
    public GameObject getGameObjectUserOtherById(int id)
    {
        if (mapUserOther.ContainsKey(id))
        {
           return mapUserOther[id];
        }
       
        return null;
    }

    public GameObject getGameObjectPlayerMe()
    {
        return player;
    }

    void OnUserJoinRoom(BaseEvent evt)
    {
        User user = (User)evt.Params["user"];

        // The local player is already set up in viewUserOnDeck, so only other users get an avatar
        // here.
        if (user.IsItMe == false)
        {
            Room room = sfs.LastJoinedRoom;

            int indexSeat = getSeatIndexByPlayerId(user.PlayerId);

            cloneViewOtherPlayer(indexSeat, user);
        }
    }

    void onConnectionLost(BaseEvent e)
    {
        string reason = (string)e.Params["reason"];

        // A manual disconnect is left alone; any other reason clears every SmartFox listener and
        // returns to the login scene.
        if (reason != ClientDisconnectionReason.MANUAL)
        {
            sfs.RemoveAllEventListeners();
            SceneManager.LoadScene("LoginScene");
        }
    }

    void processSFSNull()
    {
        SceneManager.LoadScene("LoginScene");
    }

    /// <summary>
    /// Two passes are needed. The first finds the local player and builds the seat map from its
    /// PlayerId, and the second can only place the others once that map exists. If the local user
    /// is not in PlayerList the map stays empty and every other player resolves to seat 0.
    /// </summary>
    private void viewUserOnDeck()
    {
        Room room = sfs.LastJoinedRoom;
        List<User> listUserOnDeck = room.PlayerList;

        for(int i=0; i < listUserOnDeck.Count ; i++)
        {
            User userSmartFox = listUserOnDeck[i];

            if(userSmartFox.IsItMe == true)
            {
                PlayerController playerController = player.GetComponent<PlayerController>();
                playerController.isMoneyInDeck = true;
                playerController.PlayerSmartFox = userSmartFox;
                playerController.viewInfo();
                player.SetActive(true);

                genMapPlayerIdWithSeat(userSmartFox.PlayerId);
                break;
            }
        }

        for (int i = 0; i < listUserOnDeck.Count; i++)
        {
            User userSmartFox = listUserOnDeck[i];
            if (userSmartFox.IsItMe == false)
            {
                int indexSeat = getSeatIndexByPlayerId(userSmartFox.PlayerId);
                cloneViewOtherPlayer(indexSeat, userSmartFox);
            }
        }
    }

    /// <summary>
    /// Safe to call again. cloneViewOtherPlayer spawns only users it has not seen and just
    /// re-registers existing avatars with the chat.
    /// </summary>
    public  void viewUserOtherOnDeck()
    {
        Room room = sfs.LastJoinedRoom;
        List<User> listUserOnDeck = room.PlayerList;

        for (int i = 0; i < listUserOnDeck.Count; i++)
        {
            User userSmartFox = listUserOnDeck[i];
            if (userSmartFox.IsItMe == false)
            {
                int indexSeat = getSeatIndexByPlayerId(userSmartFox.PlayerId);
                cloneViewOtherPlayer(indexSeat, userSmartFox);
            }
        }
    }

    /// <summary>
    /// Assigns seats clockwise from the local player, wrapping player ids after maxUserOnDeck. For
    /// example, with 5 seats and local id 4 the map becomes 4→0, 5→1, 1→2, 2→3, 3→4. Dictionary.Add
    /// throws on a repeated key, so this expects an empty map and a single call.
    /// </summary>
    private void genMapPlayerIdWithSeat(int playerIdUserMe)
    {
        mapPlayerIdWithSeat.Add(playerIdUserMe, 0);
        for (int i = 1; i < this.maxUserOnDeck; i++)
        {
            
            if(playerIdUserMe == maxUserOnDeck)
            {
                playerIdUserMe = 0;
            }
            mapPlayerIdWithSeat.Add(++playerIdUserMe, i);
        }
    }

    public int getSeatIndexByPlayerId(int playerId)
    {
        int seatIndex = 0;
        // TryGetValue leaves 0 for an unknown id, so an unmapped player falls onto seat 0, the
        // local player's seat.
        mapPlayerIdWithSeat.TryGetValue(playerId, out seatIndex);

        return seatIndex;

    }

    //clone player other
    void cloneViewOtherPlayer(int indexSeat, User userOther)
    {
        // An avatar that already exists is not duplicated; it is only passed to the chat again.
        if (!mapUserOther.ContainsKey(userOther.Id))
        {
            GameObject playerOther = Instantiate(playerPrefab);
            // The user id in the name makes each clone distinct in the hierarchy.
            playerOther.name = "player_other_" + userOther.Id;
            playerOther.transform.position = getPosPlayerOther(indexSeat);
            playerOther.transform.localScale = HiloUtils.Scale_Player_Other;
            PlayerController playerController = playerOther.GetComponent<PlayerController>();
            playerController.isMoneyInDeck = true;
            playerController.IndexSeat = indexSeat;
            playerController.PlayerSmartFox = userOther;
            playerController.viewInfo(); 
            mapUserOther.Add(userOther.Id, playerOther);

            chatController.addUserToDeck(userOther.Id, playerOther);
        }else
        {
            chatController.addUserToDeck(userOther.Id, mapUserOther[userOther.Id]);
        }
    }

    Vector3 getPosPlayerOther(int index)
    {
        Vector3 pos = Vector3.zero;

        // 9 and 7 choose their own lists; every other capacity uses the 5-seat list.
        List<Transform> listSeatnDeck = listTransformSeat5;
        if (maxUserOnDeck == 9)
        {
            listSeatnDeck = listTransformSeat;
        }
        else if (maxUserOnDeck == 7)
        {
            listSeatnDeck = listTransformSeat7;
        }

        // Seat 0 (the local player) and seats beyond the list return Vector3.zero. For example,
        // seat 3 reads entry 2, lowered by Delta_Y_Avatar and flattened to z 0.
        if (index >= 1 && index <= listSeatnDeck.Count)
        {
            pos = listSeatnDeck[index - 1].position;
            pos.y -= HiloUtils.Delta_Y_Avatar;
            pos.z = 0;
        }
        return pos;
    }

    public Vector3 getPosCardByPlayerId(int playerId)
    {
        int indexSeat = 0;
        indexSeat = getSeatIndexByPlayerId(playerId);

        Vector3 pos = Vector3.zero;

        List<Transform> listCardDeck = listTranformCard5;
        if (maxUserOnDeck == 9)
        {
            listCardDeck = listTranformCard;
        }
        else if (maxUserOnDeck == 7)
        {
            listCardDeck = listTranformCard7;
        }

        // Card lists include the local player's slot, so the seat index is used without the
        // minus-one shift; an unknown player id therefore yields the local card position.
        if (indexSeat >= 0 && indexSeat < listCardDeck.Count)
        {
            pos = listCardDeck[indexSeat].position;
            pos.z = 0;
        }
        return pos;
    }

    public Vector3 getPosCardMe()
    {
        Vector3 pos = Vector3.zero;
        List<Transform> listCardDeck = listTranformCard5;
        if (maxUserOnDeck == 9)
        {
            listCardDeck = listTranformCard;
        }
        else if (maxUserOnDeck == 7)
        {
            listCardDeck = listTranformCard7;
        }
        // Entry 0 is read with no bounds check, so the chosen card list must not be empty.
        pos = listCardDeck[0].position;
        pos.z = 0;
        return pos;
    }

    public void startCountDownAllUser(float time)
    {
        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList; 
        foreach (User user_n in listUserOnDeck)
        {
            // Only users whose playerInfo marks them as playing get a countdown. Unlike
            // getPosDealer, this loop reads playerInfo without checking ContainsVariable.
            SFSObject info = (SFSObject)user_n.GetVariable("playerInfo").Value;
            bool isPlaying = info.GetBool("isPlaying");
            if (isPlaying)
            {
                if (user_n.IsItMe)
                {
                    PlayerController playerController = player.GetComponent<PlayerController>();
                    playerController.loadCountDown(time);
                }
                else
                {
                    GameObject playerOther = getGameObjectUserOtherById(user_n.Id);
                    if (playerOther != null)
                    {
                        PlayerController playerController = playerOther.GetComponent<PlayerController>();
                        playerController.loadCountDown(time);
                    }
                }
            }
        }

    }

    void stopCountDown(User user)
    {
        if (user.IsItMe)
        {
            PlayerController playerController = player.GetComponent<PlayerController>();
            playerController.stopCountDown(); 
        }
        else
        {
            GameObject playerOther = getGameObjectUserOtherById(user.Id);
            if (playerOther != null)
            {
                PlayerController playerController = playerOther.GetComponent<PlayerController>();
                playerController.stopCountDown();
            }
        }
    }

    /// <summary>
    /// Linear search of the current room list; returns null when no user holds that PlayerId.
    /// </summary>
    User getUserByPlayerId(int playerId)
    {

        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList;
        foreach (User user_n in listUserOnDeck)
        {
            if(user_n.PlayerId == playerId)
            {
                return user_n;
            }
        }
        return null;
    }

    public void stopCountDownByPlayerId(int playerId)
    {
        User user = getUserByPlayerId(playerId);
        if(user != null)
        {
            stopCountDown(user);
        }
    }

    public void stopCountDownAll()
    {
        // Stops every user in the room, whether playing or not.
        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList;
        foreach (User user_n in listUserOnDeck)
        {
            stopCountDown(user_n);
        }
    }

    /// <summary>
    /// Only a dealer who is also playing counts. If several match, the last one in the list wins,
    /// and Vector3.zero is returned when none do.
    /// </summary>
    public Vector3 getPosDealer()
    {
        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList;
        Vector3 posDealer = Vector3.zero;
        foreach (User user_n in listUserOnDeck)
        {
            if (user_n.ContainsVariable("playerInfo"))
            {
                SFSObject info = (SFSObject)user_n.GetVariable("playerInfo").Value;
                bool isDealer = info.GetBool("isDealer");
                bool isPlaying = info.GetBool("isPlaying");
                if (isDealer)
                {
                    if (isPlaying)
                    {
                        if (user_n.IsItMe)
                        {
                            posDealer = player.transform.position;
                        }
                        else
                        {
                            GameObject playerOther = getGameObjectUserOtherById(user_n.Id);
                            posDealer = playerOther.transform.position;
                        }
                    }

                }
            }

        }
        return posDealer;
    }

    public Vector3 getPosPlayerByPlayerId(int playerId)
    {
        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList;
        Vector3 posPlayer = Vector3.zero;
        foreach (User user_n in listUserOnDeck)
        {
            // Only the first matching PlayerId is used. The position is flattened to z 0, and
            // Vector3.zero is returned when the user or avatar is missing.
            if(playerId == user_n.PlayerId)
            {
                if (user_n.IsItMe)
                {
                    posPlayer = player.transform.position;
                    posPlayer.z = 0;
                }
                else
                {
                    GameObject playerOther = getGameObjectUserOtherById(user_n.Id);
                    if(playerOther != null)
                    {
                        posPlayer = playerOther.transform.position;
                        posPlayer.z = 0;
                    }
                }
                break;
            }
        }
        return posPlayer;
    }

    public void updateMoneyUser(int playerId)
    {
        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList;
        foreach (User user_n in listUserOnDeck)
        {
            if (user_n.PlayerId == playerId)
            {
                // Money comes from playerInfo as a long and the VIP level from its own user
                // variable, cast to int. Both are applied to whichever avatar belongs to the user.
                SFSObject info = (SFSObject)user_n.GetVariable("playerInfo").Value;
                long moneyIngame = info.GetLong("moneyIngame");
                int levelVip = (int)user_n.GetVariable(ConstantData.USER_VARIABLE_VIP).Value;
                if (user_n.IsItMe)
                {
                    PlayerController playerController = player.GetComponent<PlayerController>();
                    playerController.updateMoneyWithAnimation(moneyIngame);
                    playerController.updateVip(levelVip);
                }
                else
                {
                    GameObject playerOther = getGameObjectUserOtherById(user_n.Id);
                    if (playerOther != null)
                    {
                        PlayerController playerController = playerOther.GetComponent<PlayerController>();
                        playerController.updateMoneyWithAnimation(moneyIngame);
                        playerController.updateVip(levelVip);
                    }
                }
                break;
            }
        }
    }

    public void processDimUserOnDeck()
    {

        List<User> listUserOnDeck = sfs.LastJoinedRoom.PlayerList;
        foreach (User user_n in listUserOnDeck)
        {
            SFSObject info = (SFSObject)user_n.GetVariable("playerInfo").Value;
            bool isPlaying = info.GetBool("isPlaying");
            // Non-playing users are dimmed and playing ones restored, so calling this after each
            // state change keeps every avatar in step.
            if(!isPlaying)
            {
                dimPlayer(user_n);
            }else
            {
                unDimPlayer(user_n);
            }
        }
    }

    void dimPlayer(User user)
    {
        if(user != null)
        {
            if (user.IsItMe)
            {
                PlayerController playerController = player.GetComponent<PlayerController>();
                playerController.onDimPlayer();
            }
            else
            {
                GameObject playerOther = getGameObjectUserOtherById(user.Id);
                if (playerOther != null)
                {
                    PlayerController playerController = playerOther.GetComponent<PlayerController>();
                    playerController.onDimPlayer();
                }
            }
        }
    }

    void unDimPlayer(User user)
    {
        if (user != null)
        {
            if (user.IsItMe)
            {
                PlayerController playerController = player.GetComponent<PlayerController>();
                playerController.onUnDimPlayer();
            }
            else
            {
                GameObject playerOther = getGameObjectUserOtherById(user.Id);
                if (playerOther != null)
                {
                    PlayerController playerController = playerOther.GetComponent<PlayerController>();
                    playerController.onUnDimPlayer();
                }
            }
        }
    }

    public void ResetRound()
    {
    }
}
