/*
 * Wires a card table to a SmartFox connection. InitGame stores the client, finds the User and
 * GameManager scene objects, subscribes to server events and sends a ready request, then fills the
 * room labels and seats. The room is always read from LastJoinedRoom, so InitGame must run after a
 * room has been joined. User count changes refresh the waiting notice and the seats, while
 * extension responses are only logged.
 */
using System;
using System.Collections.Generic;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

public class TienLenGame
{
    private SmartFox sfs;
    private UserController userController;
    private GameManager gameManager;

    public void InitGame(SmartFox smartFox)
    {
        sfs = smartFox;

        userController = GameObject.Find("User").GetComponent<UserController>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
        sfs.AddEventListener(SFSEvent.USER_COUNT_CHANGE, OnUserCountChange);

        ISFSObject obj = new SFSObject();
        sfs.Send(new ExtensionRequest("ready", obj, sfs.LastJoinedRoom));

        viewRoomInfo(sfs.LastJoinedRoom);
        viewUserOndeck(sfs.LastJoinedRoom);
    }

    private void OnRoomVariablesUpdate(BaseEvent evt)
    {
    }

    private void OnUserCountChange(BaseEvent evt)
    {
        Room roomCurrent = this.sfs.LastJoinedRoom;
        changeNotiRoom(roomCurrent);
        viewUserOndeck(roomCurrent);
    }

    public void OnExtensionResponse(BaseEvent evt)
    {
        // cmd names the server command; only sendCards and start produce anything, as log lines.
        string cmd = (string)evt.Params["cmd"];
        SFSObject dataObj = (SFSObject)evt.Params["params"];

        switch (cmd)
        {
            case "sendCards":
                Debug.Log("chia bai");
                break;
            case "start":
                Debug.Log("gamestart!");
                break;
            case "ready":
                break;
        }
    }

    private void viewRoomInfo(Room roomCurrent)
    {
        RoomVariable roomVariableM = roomCurrent.GetVariable(ConstantData.ROOM_VARIABLE_MONEY);
        // The money room variable is cast straight to int, so it has to be stored on the server as
        // an int.
        int money = (int)roomVariableM.Value;
        Text move_money = GameObject.Find("tx_room_type").GetComponent<Text>();
        move_money.text = "Cược : " + money + "";

        int roomId = roomCurrent.Id;
        Text room_id = GameObject.Find("tx_room_id").GetComponent<Text>();
        room_id.text = "Bàn : " + roomId + "";

        changeNotiRoom(roomCurrent);
    }

    private void changeNotiRoom(Room roomCurrent)
    {
        Text txNoti = GameObject.Find("tx_noti").GetComponent<Text>();
        // Shows the waiting-for-players notice only while the room's game state equals the
        // wait-user constant; any other state clears it.
        String roomGameState = (string)roomCurrent.GetVariable(ConstantData.ROOM_VARIABLE_GAMESTATE).Value;
        if (roomGameState == ConstantData.GAMESTATE_WAIT_USER)
        {
            txNoti.text = "Xin đợi người khác vào chơi!";
        }
        else
        {
            txNoti.text = string.Empty;
        }
    }

    private void viewUserOndeck(Room roomCurrent)
    {
        // Indexes players by their place in PlayerList and remembers the local player's index; the
        // local player's own panel is filled through userController.
        List<User> userOnDecks = roomCurrent.PlayerList;
        Dictionary<int, User> positionPlayers = new Dictionary<int, User>();
        int fromPosition = 0;
        for (int i = 0; i < userOnDecks.Count; i++)
        {
            User player = userOnDecks[i];
            if (player.IsItMe)
            {
                userController.viewUserInfo(player);
                fromPosition = i;
                positionPlayers.Add(i, player);
            }
            else
            {
                positionPlayers.Add(i, player);
            }
        }
        int maxPlayer = positionPlayers.Keys.Count;
        // Walks seats from the one after the local player, wrapping once: with four players and
        // the local one at index 1, pos runs 2, 3, 0, 1, so the others are added in the order 2,
        // 3, 0 and the local seat is skipped.
        for (int i = 0; i < maxPlayer; i++)
        {
            int pos = fromPosition + 1 + i;
            if (pos >= userOnDecks.Count)
            {
                pos -= userOnDecks.Count;
            }
            if (!positionPlayers[pos].IsItMe)
            {
                gameManager.addPlayer(positionPlayers[pos]);
            }
        }
    }
}
