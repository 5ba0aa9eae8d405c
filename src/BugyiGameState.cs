/*
 * Runs the client side of a card-game table over a SmartFoxServer connection. Awake takes the
 * shared connection, or loads "AwakeScene" if there is none, then subscribes to extension
 * responses and asks the server for the table state. Update pumps the connection's event queue,
 * and OnExtensionResponse routes each command to a handler. Each handler reads the SFSObject
 * payload and drives singleton managers for players, chips, cards, sound and animation, using
 * coroutines where animations must be spaced out in time. The player's ordered cards go back to
 * the server through onSendConformCard, and the server's confirmation redraws the hand.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BugyiGameState : MonoBehaviour
{
    /// <summary>
    /// Set in Awake to the most recently awakened component, so other scripts can reach
    /// onSendConformCard.
    /// </summary>
    public static BugyiGameState Instance;
    /// <summary>
    /// Stays null when no initialized connection existed at Awake; OnDestroy and Update check for
    /// that before touching it.
    /// </summary>
    SmartFox sfs;
    /// <summary>
    /// Holds the card order last sent by onSendConformCard.
    /// </summary>
    List<int> listCardIndexRound;
    void Awake()
    {
        Instance = this;

        if (SmartFoxConnection.IsInitialized)
        {
            sfs = SmartFoxConnection.Connection;
        }
        else
        {
            // Returning here skips registering the listener and sending the request, so this
            // component then does nothing.
            SceneManager.LoadScene("AwakeScene");
            return;
        }
        // The listener is registered before the request is sent so that the reply cannot arrive
        // unhandled.
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        sfs.Send(new ExtensionRequest(BugyiConstant.SEND_DECK_GETTABLEINFO, new SFSObject(), sfs.LastJoinedRoom));

    }

    void Start()
    {

    }

    void OnDestroy()
    {
        if (sfs != null)
        {
            // The connection is shared through SmartFoxConnection, so without this the handler
            // would keep being called after this component is destroyed.
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnExtensionResponse);
        }
    }

    void Update()
    {
        if (sfs != null)
        {
            // Queued server events are dispatched from here, so every handler below runs inside
            // Update on Unity's main thread.
            sfs.ProcessEvents();
        }
    }

    void OnExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        ISFSObject dataObject = (SFSObject)evt.Params["params"];
        int err_code = dataObject.GetInt("err_code");
        // A response with a nonzero err_code is dropped without any handling, whatever its
        // command.
        if (err_code == 0)
        {
            if (cmd == BugyiConstant.MSG_CHANGE_STATE_GAME)
            {
                SFSObject dataSFS = (SFSObject)dataObject.GetSFSObject("data");
                int gameState = dataSFS.GetInt(PokdengUtils.PARAM_GAMESTATE);
                int downTime = dataSFS.GetInt(PokdengUtils.PARAM_DOWNTIME);
                // Of the state changes, only start-game does any work here.
                if (gameState == BugyiConstant.STATE_MSG_STARTGAME)
                {
                    StartCoroutine(startGame());
                }
                else if (gameState == BugyiConstant.STATE_MSG_PLAYER_BET)
                {

                }
                else if (gameState == BugyiConstant.STATE_MSG_DEAL_CARD)
                {
                }
            }
            else if (cmd == BugyiConstant.MSG_ALL_PLAYER_BET)
            {
                StartCoroutine(onPlayerBet(dataObject));
            }
            else if (cmd == ShanUtils.CMD_DECK_TABLEINFO)
            {
                onViewTableInfo(dataObject);
            }
            else if (cmd == ShanUtils.CMD_DECK_DEALING)
            {
                StartCoroutine(distribuCard(dataObject));
            }
            else if (cmd == BugyiConstant.MSG_START_SWIP_CARD)
            {
            }
            else if (cmd == BugyiConstant.SEND_DECK_CONFIRM_CARD)
            {
                onResponseConform(dataObject);
            }
            else if (cmd == BugyiConstant.MSG_DECK_SHOW_ALL)
            {
                showAllUserAndPayback(dataObject);
            }
            else if (cmd == HiloUtils.CMD_DECK_USER_SUGGEST)
            {
                // Player suggestions are passed straight to InviteController with the whole
                // payload.
                InviteController.Instance.onGetUserSuggest(dataObject);
            } else if (cmd == BugyiConstant.CMD_DECK_CLEAR_GAME)
            {
                // Clearing the game resets only the card distribution, not the chips or the bank
                // display.
                BugyiDistributeCard.Instance.Reset();
            }
        }
    }


    /// <summary>
    /// Redraws the local player's own stack from their user variable first, then parses every
    /// player's end-of-round result and hands the valid ones to the payout coroutine.
    /// </summary>
    void showAllUserAndPayback(ISFSObject dataObject)
    {
        List<int> listCardMe = BugyiFunction.Instance.getListCardVariable(sfs.MySelf);
        if (listCardMe != null)
        {
            BugyiDistributeCard.Instance.onReViewStackCardMe(listCardMe);
        }
        SFSObject dataSFS = (SFSObject)dataObject.GetSFSObject("data");
        SFSArray listSFSEndGame = (SFSArray)dataSFS.GetSFSArray("endGameArrInfo");
        int playerIdWin = dataSFS.GetInt("winnerPlayerId");
        List<PlayerEndInfoBugyi> listEndInfo = new List<PlayerEndInfoBugyi>();
        for (int i = 0; i < listSFSEndGame.Size(); i++)
        {
            SFSObject itemSFSEndGame = (SFSObject)listSFSEndGame.GetElementAt(i);
            PlayerEndInfoBugyi playerEndInfo = new PlayerEndInfoBugyi(itemSFSEndGame);
            // Entries that failed to parse or carry player id 0 are skipped, so they are neither
            // revealed nor animated.
            if (!playerEndInfo.isError && playerEndInfo.playerId != 0) {
                listEndInfo.Add(playerEndInfo);
            }
        }
        StartCoroutine(payBackAllUser(listEndInfo, playerIdWin));

    }


    /// <summary>
    /// Plays the end of a round on a timeline: the compare animation at 0s, all hands revealed in
    /// parallel at 0.5s, the win icon at about 1.5s, and chips paid to the winner at about 2.5s. A
    /// playerIdWin of 0 or less still reveals the hands but skips the icon, payout and bank reset.
    /// </summary>
    IEnumerator payBackAllUser(List<PlayerEndInfoBugyi> listEndInfo, int playerIdWin)
    {
        BugyiAnimationManager.Instance.onShowCompareCard();
        yield return new WaitForSeconds(0.5f);
        
        foreach (PlayerEndInfoBugyi playerIfo in listEndInfo)
        {
            // Each reveal runs as its own coroutine, so all hands open at the same time rather
            // than one after another.
            StartCoroutine(showCardUser(playerIfo));
        }
        yield return new WaitForSeconds(1.0f);
        if (playerIdWin > 0)
        {
            // Other winners get the icon at their avatar position; the local winner gets it at
            // their card position. A zero vector is treated as no position and skips the
            // animation.
            Vector3 posWinning = BugyiPlayerManager.Instance.getPosPlayerByPlayerId(playerIdWin);
            bool isMe = false;
            //show icon
            if (playerIdWin == sfs.MySelf.PlayerId)
            {
                posWinning = BugyiPlayerManager.Instance.getPosCardByPlayerId(playerIdWin);
                BugyiSoundManager.Instance.onPlayeyWin();
                isMe = true;
            }
            if (posWinning!= Vector3.zero)
            {
                BugyiAnimationManager.Instance.onShowWin(posWinning, isMe);
            }
            
        }
        yield return new WaitForSeconds(1.0f);
        if (playerIdWin > 0)
        {
            //chip flow to user
            Vector3 posPayback = BugyiPlayerManager.Instance.getPosCardByPlayerId(playerIdWin);
            if (posPayback != Vector3.zero)
            {
                BugyiChipManager.Instance.onPayBackToUser(posPayback);
                // Money is refreshed only when a payout position was found.
                BugyiPlayerManager.Instance.updateMoneyUser(playerIdWin);
            }
        
            //sound 
            if (playerIdWin == sfs.MySelf.PlayerId)
            {
                BugyiSoundManager.Instance.onPlayChipPayBack();
            }
            //remove money on bank
            BugyiButtonController.Instance.onViewMoneyBank(0);
        }
        

        yield return null;
    }

    /// <summary>
    /// Reveals one player's hand at their avatar position. After 0.3s it shows a result marker,
    /// moved to the card position for the local player. Example: pointCard 20 gives 20 % 10 = 0, so
    /// the bugyi icon shows. pointCard 17 with pointCard3 13 shows the fail marker. pointCard 17
    /// with pointCard3 30 shows nothing.
    /// </summary>
    IEnumerator showCardUser(PlayerEndInfoBugyi playerEndInfo)
    {
        bool isMe = false;
        if (playerEndInfo.playerId == sfs.MySelf.PlayerId)
        {
            isMe = true;
        }
        Vector3 posCardShow = BugyiPlayerManager.Instance.getPosPlayerByPlayerId(playerEndInfo.playerId);
        BugyiDistributeCard.Instance.onShowCardEnd(playerEndInfo.playerId, playerEndInfo.listCardIndex, posCardShow, isMe);
        yield return new WaitForSeconds(0.3f);
        if (isMe)
        {
            posCardShow = BugyiPlayerManager.Instance.getPosCardByPlayerId(playerEndInfo.playerId);
        }
        
        if (playerEndInfo.pointCard % 10 == 0)
        {
            //show icon bugyi
            if (posCardShow != Vector3.zero)
            {
                BugyiAnimationManager.Instance.onShowBugyi(posCardShow, isMe);
            }
            
        } else
        {
            if (playerEndInfo.pointCard3 % 10 != 0)
            {
                BugyiDistributeCard.Instance.onShowCardFail(playerEndInfo.playerId, isMe);
            }
        }
        yield return null;
    }

    /// <summary>
    /// The server echoes the confirmed order under "cardsOrdered", and the local stack is redrawn
    /// from that echo rather than from the list that was sent.
    /// </summary>
    void onResponseConform(ISFSObject dataObject)
    {
        SFSObject dataSFS = (SFSObject)dataObject.GetSFSObject("data");
        int[] cardsOrderedCompleted = dataSFS.GetIntArray("cardsOrdered");
        List<int> listCardIndex = new List<int>(cardsOrderedCompleted);
        BugyiDistributeCard.Instance.onReViewStackCardMe(listCardIndex);
    }
    /// <summary>
    /// For each bet, chips fly from the player's avatar to the bank when a position is found, while
    /// that player's money is updated either way. One sound plays for the whole batch. After 1.5s
    /// the bank total is read from the room and shown.
    /// </summary>
    IEnumerator onPlayerBet(ISFSObject dataObject)
    {
        SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
        SFSArray arrayBetSFS = (SFSArray)data.GetSFSArray("arrBet");
        for (int i = 0; i < arrayBetSFS.Size(); i++ )
        {
            SFSObject itemData = (SFSObject)arrayBetSFS.GetElementAt(i);
            long amount = itemData.GetLong("amount");
            int playerId = itemData.GetInt("playerId");
            Vector3 posPlayer = BugyiPlayerManager.Instance.getPosPlayerByPlayerId(playerId);
            if (posPlayer!= Vector3.zero)
            {
                BugyiChipManager.Instance.onBetChipToBank(amount, posPlayer);
            }
            BugyiPlayerManager.Instance.updateMoneyUser(playerId);
        }
        //sound bet
        BugyiSoundManager.Instance.onPlayChipToDeck();
        yield return new WaitForSeconds(1.5f);
        //update bank
        long moneyBankRound = BugyiFunction.Instance.getMoneyBank(sfs.LastJoinedRoom);
        BugyiButtonController.Instance.onViewMoneyBank(moneyBankRound);
    }
    /// <summary>
    /// Shows the bank amount and draws its chips, then plays the waiting animation only when the
    /// local player is not in the round, and updates which users are dimmed.
    /// </summary>
    void onViewTableInfo(ISFSObject dataObject)
    {
        SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
        long moneyBankRound = data.GetLong("bankAccount");
        BugyiButtonController.Instance.onViewMoneyBank(moneyBankRound);

        BugyiChipManager.Instance.onDrawChipOnBank(moneyBankRound);

        if (!BugyiFunction.Instance.isPlaying(sfs.MySelf))
        {
            BugyiAnimationManager.Instance.startAniWaiting();
        }
        else
        {
            BugyiAnimationManager.Instance.stopAniWaiting();
        }

        BugyiPlayerManager.Instance.processDimUserOnDeck();
        
    }
 
    /// <summary>
    /// Clears the previous round's cards and sort state before showing users. The start-game banner
    /// and sound play only for a player who is in the round.
    /// </summary>
    IEnumerator startGame()
    {
        //clear all
        ResetRound();
        BugyiPlayerManager.Instance.viewUserOtherOnDeck();
        if (!BugyiFunction.Instance.isPlaying(sfs.MySelf))
        {
            BugyiAnimationManager.Instance.startAniWaiting();
        }
        else
        {
            BugyiAnimationManager.Instance.stopAniWaiting();
            BugyiAnimationManager.Instance.onShowStartGame();
            BugyiSoundManager.Instance.onPlayStartGame();
        }

        BugyiPlayerManager.Instance.processDimUserOnDeck();
        yield return null;
    }
    /// <summary>
    /// Only the local player's card values arrive, under "cards". They are dealt with animation to
    /// every playing user's card position in seat order, and the sort countdown starts from
    /// orderCardsCountDownInSeconds, which is read as an int and stored as a float.
    /// </summary>
    IEnumerator distribuCard(ISFSObject dataObject)
    {
        SFSObject data = (SFSObject)dataObject.GetSFSObject("data");
        SFSArray listCard = (SFSArray)data.GetSFSArray("cards");
        int pointPlayer = data.GetInt("total");
        float timeCountDown = data.GetInt("orderCardsCountDownInSeconds");
        List<int> listCardIndex = new List<int>();
        for (int i = 0; i < listCard.Size(); i++)
        {
            SFSObject itemSFS = (SFSObject)listCard.GetElementAt(i);
            int index = itemSFS.GetInt("value");
            listCardIndex.Add(index);
        }

        //get list player;
        List<User> listUserPlaying = getListUserPlaying();
        Vector3 posDesPlayerMe = BugyiPlayerManager.Instance.getPosCardByPlayerId(sfs.MySelf.PlayerId);
        Dictionary<int, Vector3> mapPlayerAndPosCard = getMapPosUserDistribu(listUserPlaying);
        BugyiDistributeCard.Instance.animationDistributeCardSort(listCardIndex, sfs.MySelf.PlayerId, mapPlayerAndPosCard);
        SortCardController.Instance.onStartCountDown(timeCountDown);
        yield return null;
    }

    /// <summary>
    /// Keeps only room players whose "playerInfo" variable has isPlaying set. A player without that
    /// variable is left out.
    /// </summary>
    List<User> getListUserPlaying()
    {
        List<User> listUserAll = sfs.LastJoinedRoom.PlayerList;
        List<User> listUserPlaying = new List<User>();
        foreach (User itemUser in listUserAll)
        {
            if (itemUser.ContainsVariable("playerInfo"))
            {
                SFSObject playerInfo = (SFSObject)itemUser.GetVariable("playerInfo").Value;
                bool isPlaying = playerInfo.GetBool("isPlaying");
                if (isPlaying)
                {
                    listUserPlaying.Add(itemUser);
                }
            }
        }
        return listUserPlaying;
    }

    /// <summary>
    /// order of dealing: start from the seat after me, go round the table
    /// </summary>
    Dictionary<int, Vector3> getMapPosUserDistribu(List<User> listUser)
    {
        //out put map
        Dictionary<int, Vector3> mapPlayerAndPosCard = new Dictionary<int, Vector3>();
        //current player will distribu
        int playerIdMe = sfs.MySelf.PlayerId;
        foreach (User itemUser in listUser)
        {
            Vector3 posCardInfoPlayer = BugyiPlayerManager.Instance.getPosCardByPlayerId(itemUser.PlayerId);
            // Dictionary.Add throws on a repeated player id, as it does for a repeated seat index
            // below.
            mapPlayerAndPosCard.Add(itemUser.PlayerId, posCardInfoPlayer);
        }

        int seatIndexMe = BugyiPlayerManager.Instance.getSeatIndexByPlayerId(playerIdMe);
        Dictionary<int, int> mapSeatAndPlayer = new Dictionary<int, int>();
        foreach (int playerId in mapPlayerAndPosCard.Keys)
        {
            int seatIndexUserPlaying = BugyiPlayerManager.Instance.getSeatIndexByPlayerId(playerId);
            mapSeatAndPlayer.Add(seatIndexUserPlaying, playerId);
        }
        List<int> listSeatSorted = new List<int>();
        // Walks the seats once, starting after the local player's seat and wrapping at
        // MaxUserOnDeck. Example: with 5 seats, the local seat 3 and playing seats 0, 1 and 3, the
        // loop visits 4, 0, 1, 2, 3 and keeps 0, 1, 3, so the local player is dealt last.
        for (int i = 0; i < BugyiPlayerManager.Instance.MaxUserOnDeck; i++)
        {
            int seatIndex = seatIndexMe + i + 1;
            if (seatIndex >= BugyiPlayerManager.Instance.MaxUserOnDeck)
            {
                seatIndex -= BugyiPlayerManager.Instance.MaxUserOnDeck;
            }
            if (mapSeatAndPlayer.ContainsKey(seatIndex))
            {
                if (!listSeatSorted.Contains(seatIndex))
                {
                    listSeatSorted.Add(seatIndex);
                }
            }
        }

        // Entries are added in seat order, so the dictionary's insertion order carries the dealing
        // sequence.
        Dictionary<int, Vector3> mapSortedOut = new Dictionary<int, Vector3>();
        for (int i = 0; i < listSeatSorted.Count; i++)
        {
            int seatIndex = listSeatSorted[i];
            int playerIdInSeat = mapSeatAndPlayer[seatIndex];
            Vector3 posCardItem = mapPlayerAndPosCard[playerIdInSeat];
            mapSortedOut.Add(playerIdInSeat, posCardItem);
        }

        return mapSortedOut;


    }

    /// <summary>
    /// Stores the chosen order and sends it as an int array under "cardsOrdered". The server's
    /// reply to the same command is handled by onResponseConform.
    /// </summary>
    public void onSendConformCard(List<int> listCard)
    {
        Debug.Log("send to server conform card");
        listCardIndexRound = listCard;
        SFSObject data = new SFSObject();
        data.PutIntArray("cardsOrdered", listCard.ToArray());
        sfs.Send(new ExtensionRequest(BugyiConstant.SEND_DECK_CONFIRM_CARD, data, sfs.LastJoinedRoom));
    }

    /// <summary>
    /// Called at the start of each game so that cards and sort state from the last round are
    /// cleared before the new round begins.
    /// </summary>
    void ResetRound()
    {
        BugyiDistributeCard.Instance.Reset();
        SortCardController.Instance.Reset();
    }

}
