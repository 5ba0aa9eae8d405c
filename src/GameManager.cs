/*
 * Drives the table scene over the shared SmartFoxServer connection. Awake sends the player back to
 * the login scene if no connection exists. Otherwise it subscribes to server events and shows the
 * room's stake, id, status notice and the other players. Start then tells the server the client is
 * ready, and OnDestroy removes the listeners added in Awake. Extension responses are dispatched by
 * their "cmd" string, and a deal only refreshes the notice so far.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using Sfs2X.Core;

public class GameManager : MonoBehaviour {
	private SmartFox sfs;//chứa smartfox dùng chung
    public GameObject playerPrefab;
    /// <summary>
    /// Seated player views keyed by user name; the count also picks the next free seat.
    /// </summary>
    private Dictionary<string, GameObject> listPlayer;

    /// <summary>
    /// Seat positions in order; players beyond this count get no seat.
    /// </summary>
    public List<Transform> listPosPlayer;

    private UserController userController;

    void Awake() {
        listPlayer = new Dictionary<string, GameObject>();

        //kiểm tra xem đã kết nối vs server chưa nếu chưa thì quay trở về trang login
        if (SmartFoxConnection.IsInitialized)
        {
            sfs = SmartFoxConnection.Connection;
        }
        else
        {
            // sfs stays null on this path, which Start and OnDestroy check before using it.
            SceneManager.LoadScene("LoginScene");
            return;
        }

        // Needs a scene object named "User" carrying a UserController.
        userController = GameObject.Find("User").GetComponent<UserController>();

        //đăng kí sự kiện khi được gửi từ server
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
        sfs.AddEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
        sfs.AddEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);

        viewRoomInfo(sfs.LastJoinedRoom);
        viewUserOndeck(sfs.LastJoinedRoom);
        changeNotiRoom(sfs.LastJoinedRoom);
    }

    // Use this for initialization
    void Start () {
        if (sfs == null)
        {
            return;
        }
        //gui goi tin de bao ket noi vao room
        ISFSObject parram = new SFSObject();

        // The empty parameter object sends the "ready" command with no payload, scoped to the last
        // joined room.
        ExtensionRequest request = new ExtensionRequest("ready", parram, sfs.LastJoinedRoom);

        //gửi request sử dụng API
        sfs.Send(request);
    }

    void OnDestroy()
    {
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
            sfs.RemoveEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
            sfs.RemoveEventListener(SFSEvent.USER_EXIT_ROOM, OnUserExitRoom);
            sfs.RemoveEventListener(SFSEvent.USER_ENTER_ROOM, OnUserEnterRoom);
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    // Bắt sự kiện update biến phòng cua room
    void OnRoomVariablesUpdate(BaseEvent evt)
    {

    }
    //bắt sự kiện khi user khác thoát
    void OnUserExitRoom(BaseEvent evt)
    {
        Room currentRoom = this.sfs.LastJoinedRoom;
        Debug.Log("user exit room");
    }
    //bắt sự kiện khi user khác vào
    void OnUserEnterRoom(BaseEvent evt)
    {
        Room currentRoom = this.sfs.LastJoinedRoom;
        Debug.Log("user join room");
    }




    // Bắt sự kiện client nhận gói tin switch from server
    public void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        // Cast to SFSObject without a check; no case below reads it yet.
        SFSObject dataObj = (SFSObject)evt.Params["params"];

        if (cmd != null)
        {
            switch (cmd)
            {
                // gói tin phát bài
                case "sendCards":
                    chiaBai();
                    break;
                case "start":
                    Debug.Log("gamestart!");
                    break;
                case "ready":
                    break;

                default:
                    break;
            }
        }
    }

    void chiaBai()
    {
        changeNotiRoom(sfs.LastJoinedRoom);
    }

    void viewRoomInfo(Room roomCurrent) {
        RoomVariable money = roomCurrent.GetVariable(ConstantData.ROOM_VARIABLE_MONEY);
        // The stake room variable must hold an int, or this cast throws.
        int money_int = (int)money.Value;
        Text tx_money = GameObject.Find("tx_room_type").GetComponent<Text>();
        tx_money.text = "Cược : " +money_int;

        int roomID = roomCurrent.Id;
        Text tx_roomID = GameObject.Find("tx_room_id").GetComponent<Text>();
        tx_roomID.text = "Bàn : "+ roomID;

        changeNotiRoom(roomCurrent);
    }

    //thay đổi text thông báo
    void changeNotiRoom(Room roomCurrent) {
        Text t = GameObject.Find("tx_noti").GetComponent<Text>();
        // The notice shows the waiting message only in the wait-for-users state, and is blank in
        // every other state.
        string state = (string)roomCurrent.GetVariable(ConstantData.ROOM_VARIABLE_GAMESTATE).Value;
        if (state == ConstantData.GAMESTATE_WAIT_USER)
        {
            t.text = "Xin đợi người khác vào chơi!";

        }
        else
        {
            t.text = string.Empty;
        }
    }

    //hiển thị thông tin user
    void viewUserOndeck(Room roomCurrent) {
        // Seats other players in turn order starting after the local user, so everyone sees
        // themselves in their own spot.
        List<User> listUserInRoom = roomCurrent.PlayerList;
        Dictionary<int, User> listPlayersNext = new Dictionary<int, User>();
        int indexBeginNext = 0;
        for (int i = 0; i < listUserInRoom.Count; i++)
        {

            User userSmart = listUserInRoom[i];
            if (userSmart.IsItMe)
            {
                userController.viewUserInfo(userSmart);
                indexBeginNext = i;

            }
            // Keys are 0 to n-1, so every index computed below exists in the dictionary.
            listPlayersNext.Add(i, userSmart);
        }

        for (int j = 0; j < listPlayersNext.Keys.Count; j++)
        {
            // With four players and the local user at index 2, the order is 3, 0, 1, and 2 is
            // skipped as itself. If the local user is missing, the start stays 0 and the order
            // begins at 1.
            int indexNext = (indexBeginNext + 1 + j) % listUserInRoom.Count;
            if (!listPlayersNext[indexNext].IsItMe)
            {
                addPlayer(listPlayersNext[indexNext]);
            }
        }

    }



    //hàm thêm player view ( bot or userreal) vào bàn
    public void addPlayer(User playerSmart)
    {
        string key = playerSmart.Name;
        // A name already seated is ignored, so repeated calls for the same user add no duplicate.
        if (!listPlayer.ContainsKey(key))
        {
            GameObject pl_new = Instantiate(playerPrefab) as GameObject;

            int index = listPlayer.Count;

            // With no seat left, the object is still created and recorded, but it keeps its prefab
            // position and its PlayerController is never filled in.
            if (listPosPlayer.Count > index) {
                pl_new.transform.position = listPosPlayer[index].transform.position;
                PlayerController playerController = pl_new.GetComponent<PlayerController>();
                playerController.PlayerSmartFox = playerSmart;
                playerController.viewInfo();
            }

            listPlayer.Add(key, pl_new);
        }
    }
}
