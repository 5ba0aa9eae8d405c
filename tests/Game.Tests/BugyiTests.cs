/*
 * The Bugyi table: bugyi-table.json taps the bugyi game in the lobby, joins the table and
 * plays one round. Each test runs it up to a step, with other steps or values where its branch
 * needs them.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    public class BugyiTests
    {
        // The scenario up to (not including) the first step whose JSON holds `cut`, then the steps in `extra`.
        static string Run(string cut, string extra = "", Action<JsonObject> change = null)
        {
            return Host.Run("bugyi-table.json", json =>
            {
                JsonArray steps = json["steps"].AsArray();
                // FindIndex matches each step's serialized JSON as a plain substring, so the cut
                // lands on the first step that mentions cut anywhere, as a command name, a path or
                // a value; that step and all after it are dropped, and null keeps every step.
                int end = cut == null ? steps.Count : steps.ToList().FindIndex(s => s.ToJsonString().Contains(cut));
                while (steps.Count > end) steps.RemoveAt(end);
                // extra is a comma-separated list of step objects wrapped in brackets so it parses
                // as one array; each step is deep-cloned because a System.Text.Json node that
                // still has a parent cannot be added to another array.
                foreach (JsonNode step in JsonNode.Parse("[" + extra + "]").AsArray()) steps.Add(step.DeepClone());
                // change runs after cutting and appending, so it sees and can edit only the steps
                // that remain.
                if (change != null) change(json);
            });
        }

        /// <summary>
        /// Picks the room object in the params of the second autoJoin entry of the server script;
        /// the tests set its users and maxUsers through it.
        /// </summary>
        static JsonNode Room(JsonObject json) { return json["server"]["autoJoin"][1]["params"]["room"]; }

        static string Push(string cmd, string data, int err = 0)
        {
            // cmd and data are pasted in unescaped, so data must already be JSON text: cmd
            // userSuggest with data {"listUser": []} yields a step whose push list holds one
            // extensionResponse carrying err_code 0 and that data.
            return "{\"push\": [{\"type\": \"extensionResponse\", \"params\": {\"cmd\": \"" + cmd + "\", \"params\": {\"err_code\": " + err + ", \"data\": " + data + "}}}]}";
        }

        [Fact]
        public void TappingBugyiJoinsTheTableWithSeatsBankJoinsAndLeaves()
        {
            string output = Run("changeState");
            Assert.Contains("[send] subscribeGroup {\"groupId\":\"bugyi\"}\n[send] autoJoin {}\n[scene] BugyiScene\n[send] getTableInfo {}", output);
            Assert.Contains("[hide] panelSeat7\n[hide] panelSeat9\n[text] txtName: Lucky Seven\n[text] txtMoney: 5,000", output);
            Assert.Contains("[text] txtName: Ann Lee\n[text] txtMoney: 3,000", output);
            Assert.Contains("[text] textNumber: 1,500", output);
            Assert.Contains("[text] txtName: Bo Win", output);
            // The \n joins require that player_other_9 is placed and then removed with no print
            // between them.
            Assert.Contains("[look] player_other_9: (-2.4, 2.7, 0)\n[look] player_other_9: gone", output);
        }

        [Fact]
        public void RoundStartsAndBetsFlyToTheBank()
        {
            // Both players lose 100 when the round starts (5,000 to 4,900 and 3,000 to 2,900), and
            // the bank text goes from 1,500 to 1,700, which is 1,500 plus the two bets.
            string output = Run("dealing");
            Assert.Contains("[sprite] img_bg_3_card: sprite_bg_3_Red", output);
            Assert.Contains("[text] txtMoney: 4,900\n[text] txtMoney: 2,900", output);
            Assert.Contains("[text] textNumber: 1,700", output);
        }

        [Fact]
        public void DealShowsMyCardsInTheSortPanelWithItsCountdown()
        {
            // Cutting at the first pointer step leaves the hand as dealt, with faces 5, 1, 16, 26,
            // 46 in that order and the countdown at 15.
            string output = Run("pointer");
            Assert.Contains("[text] txCountDown: 15", output);
            Assert.Contains("[sprite] imgCard: listCardFace5\n[sprite] imgCard: listCardFace1\n[sprite] imgCard: listCardFace16\n"
                + "[sprite] imgCard: listCardFace26\n[sprite] imgCard: listCardFace46\n[text] tx_point_3: 5 ", output);
            Assert.Contains("[text] tx_point_2: 1 ", output);
            Assert.Contains("[look] SortCardController: (0, 0, 0)", output);
        }

        [Fact]
        public void DraggingSwapsTwoCardsAndTheButtonConfirmsTheHand()
        {
            // The scripted drag swaps the first and fourth cards, so the confirmed order reads 26,
            // 1, 16, 5, 46 against the dealt 5, 1, 16, 26, 46, and both point texts change.
            string output = Run("resultAllShowdown");
            Assert.Contains("[text] tx_point_3: 10 ", output);
            Assert.Contains("[text] tx_point_2: 6 ", output);
            Assert.Contains("[sprite] img_bg_3_card: sprite_bg_3_Green\n[sprite] img_bg_2_card: sprite_bg_2_Green", output);
            Assert.Contains("[send] playerConfirmHand {\"cardsOrdered\":[26,1,16,5,46]}", output);
            Assert.Contains("[look] trash/stackCardPrefab(Clone)/Child0: (0, -1, 0) sprite listCardFace26", output);
        }

        [Fact]
        public void SecondTouchOnAnotherCardDuringADragIsIgnored()
        {
            // Card0 is picked up and dragged, and Card1 gets a down and an up while the drag is
            // still open; the confirmed order equals the one from the scripted drag, so the second
            // touch changed nothing.
            string output = Run("pointer", "{\"pointer\": \"down\", \"path\": \"SortCardController/transformListCard/Card0\"}, "
                + "{\"pointer\": \"drag\", \"path\": \"SortCardController/Card0\", \"position\": [3, 0]}, "
                + "{\"pointer\": \"down\", \"path\": \"SortCardController/transformListCard/Card1\"}, {\"pointer\": \"up\", \"path\": \"SortCardController/transformListCard/Card1\"}, "
                + "{\"print\": \"SortCardController.IsSelectOneCard\", \"path\": \"SortCardController\"}, {\"wait\": 2}, {\"pointer\": \"up\", \"path\": \"SortCardController/Card0\"}, "
                + "{\"call\": \"SortCardController.onClickConformCard\", \"path\": \"SortCardController\"}");
            Assert.Contains("[print] SortCardController SortCardController.IsSelectOneCard: True", output);
            Assert.Contains("[send] playerConfirmHand {\"cardsOrdered\":[26,1,16,5,46]}", output);
        }

        [Fact]
        public void TimeRunningOutConfirmsTheHandAsItLies()
        {
            // Waiting 16 seconds outlasts the 15-second countdown, so the hand goes out in the
            // dealt order.
            string output = Run("pointer", "{\"wait\": 16}");
            Assert.Contains("[text] txCountDown: 0", output);
            Assert.Contains("[log] send to server conform card\n[send] playerConfirmHand {\"cardsOrdered\":[5,1,16,26,46]}", output);
        }

        [Fact]
        public void ShowdownPaysMeAsWinnerAndClearGameClearsTheTable()
        {
            // Cutting at the setting-deck call keeps showdown and clearGame; the money text ends
            // at 5,090 and the bank text at 0.
            string output = Run("BugyiPlayerManager.onClickSettingDeck");
            Assert.Contains("[look] winPrefabs(Clone): (0, 0.5, 0)", output);
            Assert.Contains("[text] txtMoney: 5,090", output);
            Assert.Contains("[text] textNumber: 0\n", output);
            Assert.Contains("[look] trash/stackCardPrefab(Clone): gone", output);
        }

        [Fact]
        public void ShowdownPaysAnotherWinner()
        {
            string output = Run("clearGame", "", json =>
            {
                Room(json)["users"][1]["playerId"] = 3;
                JsonArray steps = json["steps"].AsArray();
                steps.Insert(steps.ToList().FindIndex(s => s.ToJsonString().Contains("winPrefabs")) + 1, JsonNode.Parse("{\"look\": \"trashChip/chipPrefab(Clone)\"}"));
                // Inserted at the same index as the look, so this wait ends up ahead of it and the
                // chip is printed one second after the win effect.
                steps.Insert(steps.ToList().FindIndex(s => s.ToJsonString().Contains("winPrefabs")) + 1, JsonNode.Parse("{\"wait\": 1}"));
                // The showdown's user, its winner and the second end-game entry all get playerId
                // 3, the id given to users[1] above, so the win goes to that seat and the 5,090
                // payout never appears.
                JsonNode showdown = json["steps"].AsArray().First(s => s.ToJsonString().Contains("resultAllShowdown"))["push"];
                showdown[0]["params"]["user"] = JsonNode.Parse("{\"id\": 8, \"playerId\": 3, \"variables\": {\"playerInfo\": {\"isPlaying\": true, \"moneyIngame\": 3090}}}");
                showdown[1]["params"]["params"]["data"]["winnerPlayerId"] = 3;
                showdown[1]["params"]["params"]["data"]["endGameArrInfo"][1]["playerId"] = 3;
            });
            Assert.Contains("[look] winPrefabs(Clone): (2.4, 4.2, 0)", output);
            Assert.Contains("[look] trashChip/chipPrefab(Clone): (1, 0.4, 0)", output);
            Assert.Contains("[text] txtMoney: 3,090", output);
            Assert.DoesNotContain("txtMoney: 5,090", output);
        }

        [Fact]
        public void MenuReservesLeavingInvitesAndSoundGoesOffThenLeaves()
        {
            // null keeps every step, so the run goes through the menu, invite, sound and leave
            // steps as far as the lobby scene.
            string output = Run(null);
            Assert.Contains("[show] DeckMenu/panelMenu\n[show] DeckMenu/imgReserveQuit\n[hide] DeckMenu/panelMenu\n[send] requestExitRoom {}", output);
            Assert.Contains("[text] Invite/contentList/itemUserPrefab(Clone)/txtName: Bob Tan\n"
                + "[text] Invite/contentList/itemUserPrefab(Clone)/txtMoney: 42,000\n[show] Invite/panelInvite", output);
            Assert.Contains("[return] AudioAllManager.get_IsAudioOn: false", output);
            Assert.Contains("[scene] HiloLobbyScene", output);
        }

        [Fact]
        public void LeftTableNoLongerHearsTheServer()
        {
            // The dealing push arrives after the scene has changed to HiloLobbyScene, and only the
            // output after that scene line is searched, so countdowns printed earlier do not
            // count.
            string output = Run(null, Push("dealing", "{\"cards\": [{\"value\": 5}], \"orderCardsCountDownInSeconds\": 15}") + ", {\"wait\": 1}");
            Assert.DoesNotContain("txCountDown", output.Substring(output.IndexOf("[scene] HiloLobbyScene")));
        }

        [Fact]
        public void SecondQuitCancelsLeavingEmptyInviteAndSoundBackOn()
        {
            // Quit is pressed a second time after the scenario's own quit, then an empty invite
            // list arrives and sound is toggled twice, off and back on, before the background
            // source is asked whether it plays.
            string output = Run("userSuggest", "{\"call\": \"DeckMenu.onClickQuit\", \"path\": \"DeckMenu\"}, " + Push("userSuggest", "{\"listUser\": []}")
                + ", {\"call\": \"BugyiSoundManager.onChangeOnOffSoundNew\", \"path\": \"BugyiSoundManager\"}"
                + ", {\"call\": \"BugyiSoundManager.onChangeOnOffSoundNew\", \"path\": \"BugyiSoundManager\"}"
                + ", {\"call\": \"AudioSource.get_isPlaying\", \"path\": \"sourceBackground\"}");
            Assert.Contains("[send] requestExitRoom {}\n[hide] DeckMenu/imgReserveQuit\n[send] requestCancelExitRoom {}", output);
            Assert.Contains("[show] Invite/txtEmpty\n[show] Invite/panelInvite", output);
            Assert.Contains("[return] AudioSource.get_isPlaying: true", output);
        }

        [Fact]
        public void PlayerNotPlayingWaitsDimmed()
        {
            // Only the first user's isPlaying flag is cleared, and the look step added after the
            // cut prints where the waiting marker sits.
            string output = Run("changeState", "{\"look\": \"waitingPrefabs(Clone)\"}",
                json => Room(json)["users"][0]["variables"]["playerInfo"]["isPlaying"] = false);
            Assert.Contains("[show] BugyiPlayerManager/player/dimView\n[hide] dimView", output);
            Assert.Contains("[look] waitingPrefabs(Clone): (0, 0, 0)", output);
        }

        [Fact]
        public void BetOfAnUnknownPlayerMovesNoSeat()
        {
            // This push takes the place of the scenario's own allPlayerBet and bets for player 5,
            // so no money text may fall to 4,9… and the bank stays at 0.
            string output = Run("allPlayerBet", Push("allPlayerBet", "{\"arrBet\": [{\"playerId\": 5, \"amount\": 100}]}") + ", {\"wait\": 2}");
            Assert.DoesNotContain("[text] txtMoney: 4,9", output);
            Assert.Contains("[text] textNumber: 0\n", output);
        }

        [Fact]
        public void ReplyWithAnErrorCodeIsIgnored()
        {
            // err_code 3 on the dealing push must leave both the cards and the countdown unshown,
            // even after three seconds.
            string output = Run("dealing", Push("dealing", "{\"cards\": [{\"value\": 5}], \"orderCardsCountDownInSeconds\": 15}", 3) + ", {\"wait\": 3}");
            Assert.DoesNotContain("listCardFace5", output);
            Assert.DoesNotContain("txCountDown", output);
        }

        [Fact]
        public void SevenAndNineSeatTablesShowTheirPanel()
        {
            // Each size hides the other two seat panels: 7 hides panelSeat5 and panelSeat9, and 9
            // hides panelSeat5 and panelSeat7.
            string seven = Run("userEnterRoom", "", json => Room(json)["maxUsers"] = 7);
            Assert.Contains("[hide] panelSeat5\n[hide] panelSeat9", seven);
            string nine = Run("userEnterRoom", "", json => Room(json)["maxUsers"] = 9);
            Assert.Contains("[hide] panelSeat5\n[hide] panelSeat7", nine);
        }
    }
}
