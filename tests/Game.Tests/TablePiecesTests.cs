/*
 * Hilo table pieces and the Shan dealing, called as their table's game controller
 * would call them: chip buttons, door bet totals, sounds, popup, history, fast-bet counters, the Hilo
 * lobby greeting and table texts; Shan dealing, third cards, points, badges and money results.
 */
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test builds JSON steps that call a piece's methods directly and print members
    /// afterwards, then reads the tagged log lines that result.
    /// </summary>
    public class TablePiecesTests
    {
        /// <summary>
        /// These are seat positions as JSON vectors, used as the own seat and one other seat;
        /// badges and stacks are checked as offsets from them, for example (-5, 1) plus 2 in y
        /// gives (-5, 3).
        /// </summary>
        const string Me = "{\"x\": 0, \"y\": -3, \"z\": 0}", Other = "{\"x\": -5, \"y\": 1, \"z\": 0}";

        /// <summary>
        /// args is pasted raw between the brackets, so callers must pass valid, comma-separated
        /// JSON values; target and path are not escaped and so must not contain quotes.
        /// </summary>
        static string Call(string target, string path, string args = "")
        {
            return "{\"call\": \"" + target + "\", \"path\": \"" + path + "\", \"args\": [" + args + "]}";
        }

        /// <summary>
        /// A print step logs "[print] path member: value" for the object at path.
        /// </summary>
        static string Print(string member, string path)
        {
            return "{\"print\": \"" + member + "\", \"path\": \"" + path + "\"}";
        }

        // Runs a scenario with other steps.
        static string Run(string scenario, params string[] steps)
        {
            // The steps are joined with commas into a single array that replaces the scenario's
            // steps; a step that is not valid JSON makes Parse throw, and no steps at all gives an
            // empty list.
            return Host.Run(scenario, json => json["steps"] = JsonNode.Parse("[" + string.Join(",", steps) + "]"));
        }

        static string Musty(string method, string args) { return Call("HiloMustyManager." + method, "HiloMusty", args); }
        static string Shan(string method, string args = "") { return Call("ShanDistributeCard." + method, "ShanDistributeCard", args); }
        /// <summary>
        /// Wraps bettingInfo in a room object with id 1, so updateMoneyBet reads it from
        /// variables.bettingInfo.
        /// </summary>
        static string Bets(string bettingInfo)
        {
            return Call("HiloMoneyBetManager.updateMoneyBet", "HiloMoneyBet", "{\"id\": 1, \"variables\": {\"bettingInfo\": " + bettingInfo + "}}");
        }

        [Fact]
        public void ChipButtonsSetUpFromMoneyAndChooseAValue()
        {
            // In the default run the four chip buttons use sprites 5 to 8 and button 0 starts
            // selected at 500.
            string output = Host.Run("hilo-table.json");
            Assert.Contains("[sprite] listButtonMustyChip0: listSpriteMustySelect5\n[sprite] listButtonMustyChip1: listSpriteMustyNormal6\n"
                + "[sprite] listButtonMustyChip2: listSpriteMustyNormal7\n[sprite] listButtonMustyChip3: listSpriteMustyNormal8\n"
                + "[print] listButtonMustyChip0 Transform.localScale: (1.5, 1.5, 0.0)\n[print] HiloMusty HiloMustyManager.moneySelectCurrent: 500\n", output);
            // Choosing button 2 returns button 0 to its normal sprite and a scale of (1, 1, 1),
            // enlarges button 2, and sets 5000.
            Assert.Contains("[sprite] listButtonMustyChip0: listSpriteMustyNormal5\n[sprite] listButtonMustyChip2: listSpriteMustySelect7\n"
                + "[print] listButtonMustyChip0 Transform.localScale: (1.0, 1.0, 1.0)\n[print] listButtonMustyChip2 Transform.localScale: (1.5, 1.5, 0.0)\n"
                + "[print] HiloMusty HiloMustyManager.moneySelectCurrent: 5000\n", output);
        }

        [Fact]
        public void AllInBetsAllMoneyAndGivesWayToAChip()
        {
            // With money at 250000, button 4 is all-in, so the selected value becomes the full
            // 250000.
            string output = Run("hilo-table.json", Musty("processMustyByChip", "250000"), Musty("onClickChangeMusty", "4"),
                Print("HiloMustyManager.moneySelectCurrent", "HiloMusty"), Musty("onClickChangeMusty", "1"), Print("HiloMustyManager.moneySelectCurrent", "HiloMusty"));
            Assert.Contains("[sprite] listButtonMustyChip0: listSpriteMustyNormal5\n[sprite] listButtonMustyChip4: spriteAllInSelect\n"
                + "[print] HiloMusty HiloMustyManager.moneySelectCurrent: 250000\n", output);
            // Choosing button 1 next switches all-in back to normal and selects 1000.
            Assert.Contains("[sprite] listButtonMustyChip4: spriteAllInNormal\n[sprite] listButtonMustyChip1: listSpriteMustySelect6\n"
                + "[print] HiloMusty HiloMustyManager.moneySelectCurrent: 1000\n", output);
        }

        [Fact]
        public void LittleMoneyKeepsTheLowestChips()
        {
            // With only 50 in money, button 0 holds 1 and button 3 holds 50.
            string output = Run("hilo-table.json", Musty("processMustyByChip", "50"),
                Print("BtMustyChipController.moneyMusty", "listButtonMustyChip0"), Print("BtMustyChipController.moneyMusty", "listButtonMustyChip3"));
            Assert.Contains("listButtonMustyChip0 BtMustyChipController.moneyMusty: 1\n", output);
            Assert.Contains("listButtonMustyChip3 BtMustyChipController.moneyMusty: 50\n", output);
        }

        [Fact]
        public void MoneyChangeKeepsTheChosenButton()
        {
            // After the money grows to 2,500,000 button 2 stays selected, but its sprite moves
            // from 7 to 9 and its value from 5000 to 50000.
            string output = Run("hilo-table.json", Musty("processMustyByChip", "250000"), Musty("onClickChangeMusty", "2"),
                Musty("processReviewMusty", "2500000"), Print("HiloMustyManager.moneySelectCurrent", "HiloMusty"));
            Assert.Contains("[sprite] listButtonMustyChip2: listSpriteMustySelect9\n[sprite] listButtonMustyChip3: listSpriteMustyNormal10\n"
                + "[print] HiloMusty HiloMustyManager.moneySelectCurrent: 50000\n", output);
        }

        [Fact]
        public void MoneyChangeKeepsAllInAtTheNewMoney()
        {
            // All-in remains selected after the money drops to 100000, and both the manager and
            // button 4 take that new amount.
            string output = Run("hilo-table.json", Musty("processMustyByChip", "250000"), Musty("onClickChangeMusty", "4"), Musty("processReviewMusty", "100000"),
                Print("HiloMustyManager.moneySelectCurrent", "HiloMusty"), Print("BtMustyChipController.moneyMusty", "listButtonMustyChip4"));
            Assert.Contains("moneySelectCurrent: 100000\n[print] listButtonMustyChip4 BtMustyChipController.moneyMusty: 100000\n", output);
        }

        [Fact]
        public void DoorBetTotalsFromBettingInfo()
        {
            string output = Host.Run("hilo-table.json");
            // The three doors show totals of 400, 2,000 and 10, in door order.
            Assert.Contains("[text] tx_viewMoney: 400\n[text] tx_viewMoney: 2,000\n[text] tx_viewMoney: 10\n", output);
        }

        [Fact]
        public void DoorMissingFromBettingInfoStaysHidden()
        {
            // After Reset, only door 0 gets a bet, so door 1's text stays disabled while door 0's
            // is enabled.
            string output = Run("hilo-table.json", Call("HiloMoneyBetManager.Reset", "HiloMoneyBet"),
                Bets("[{\"userId\": 1, \"door\": 0, \"money\": 100, \"count\": 1}]"),
                Print("BetViewMoneyController.tx_viewMoney.enabled", "listMoneyBetView0"), Print("BetViewMoneyController.tx_viewMoney.enabled", "listMoneyBetView1"));
            Assert.Contains("listMoneyBetView0 BetViewMoneyController.tx_viewMoney.enabled: True", output);
            Assert.Contains("listMoneyBetView1 BetViewMoneyController.tx_viewMoney.enabled: False", output);
        }

        [Fact]
        public void HiloSoundsPopupHistoryAndFastBets()
        {
            string output = Host.Run("hilo-table.json");
            // The action source first holds the win clip and then the chip-win clip.
            Assert.Contains("source_action AudioSource.clip: soundYouWin\n[print] source_action AudioSource.clip: soundChipWin", output);
            // At this point in the scenario the ground source is not playing and audio is off.
            Assert.Contains("source_ground AudioSource.isPlaying: False\n[print] Managers AudioAllManager.IsAudioOn: False", output);
            Assert.Contains("[text] textMessage: You are only allowed to place up to 5 times", output);
            // The three history dice sprites are set in dice order.
            Assert.Contains("[sprite] History/Dice0: listSpriteDice1\n[sprite] History/Dice1: listSpriteDice4\n[sprite] History/Dice2: listSpriteDice5", output);
        }

        [Fact]
        public void SoundOffPlaysNothingUntilTurnedOn()
        {
            // The first toggle has no argument and turns sound off, so the win sound leaves the
            // clip null; toggling with true starts the ground source again.
            string output = Run("hilo-table.json", Call("AudioHiloManager.onChangeOnOffSound", "AudioHilo"), Call("AudioHiloManager.startSoundYouWin", "AudioHilo"),
                Print("AudioSource.clip", "source_action"), Call("AudioHiloManager.onChangeOnOffSound", "AudioHilo", "true"), Print("AudioSource.isPlaying", "source_ground"));
            Assert.Contains("source_action AudioSource.clip: null", output);
            Assert.Contains("source_ground AudioSource.isPlaying: True", output);
        }

        [Fact]
        public void MaxBetPopupAlreadyOpenShowsNoOther()
        {
            // The second notice comes while the first is still open, so only the limit of 5 is
            // ever shown.
            string output = Run("hilo-table.json", Call("HiloPopupManager.OnPopupNoticeMaxBet", "HiloPopup", "5"), Call("HiloPopupManager.OnPopupNoticeMaxBet", "HiloPopup", "8"));
            Assert.Contains("up to 5 times", output);
            Assert.DoesNotContain("up to 8 times", output);
        }

        [Fact]
        public void HiloLobbyGreetsThePlayer()
        {
            // The lobby subscribes to the hilo group, and the greeting must be the last line of
            // the whole log.
            string output = Host.Run("hilo-lobby.json");
            Assert.Contains("[send] subscribeGroup {\"groupId\":\"hilo\"}", output);
            Assert.EndsWith("[scene] HiloLobbyScene\n[text] textUserInfo: Hello UserId: player42\n", output);
        }

        [Fact]
        public void HiloLobbyWithoutConnectionGoesToLogin()
        {
            // Starting straight in the lobby with no steps leaves no connection, so the scene
            // switches to login and no greeting is written.
            string output = Host.Run("hilo-lobby.json", json => { json["scene"] = "HiloLobbyScene"; json["steps"] = new JsonArray(); });
            Assert.Contains("[scene] HiloLobbyScene\n[scene] LoginScene", output);
            Assert.DoesNotContain("Hello UserId", output);
        }

        [Fact]
        public void HiloTableTextsAndSpriteFromTheLanguagePacks()
        {
            string output = Host.Run("hilo-language.json");
            // The button texts come from the language pack.
            Assert.Contains("[text] bt_rebet: Rebet\n[text] bt_double_bet: Double\n[text] bt_cancel: Cancel", output);
            // autoJoin is sent before the table scene loads.
            Assert.Contains("[send] autoJoin {}\n[scene] HiloScene\n", output);
            // The background sprite is picked by language.
            Assert.Contains("[sprite] img_bg2: hilo_table_en", output);
        }

        [Fact]
        public void ShanSortedDealThirdCardsRevealAndResults()
        {
            string output = Host.Run("shan-table.json");
            // Only my first card shows its face at first; the next card still shows the back.
            Assert.Contains("StackCardMe/Child0 SpriteRenderer.sprite: listCardFace12\n[print] trash/StackCardMe/Child1 SpriteRenderer.sprite: cardBack", output);
            // Point 4 is written, the point badge is then hidden, and the shan9 badge is enlarged
            // to 1.5.
            Assert.Contains("[text] txtPoint: 4\n[hide] pointCardPrefab(Clone)\n[print] shan9 Transform.localScale: (1.5, 1.5, 1.0)", output);
            Assert.Contains("StackCardMe/Child1 SpriteRenderer.sprite: listCardFace25\n[print] trash/StackCardMe/Child2 SpriteRenderer.sprite: cardBack", output);
            // The third card turns face up right after the point changes to 7.
            Assert.Contains("[text] txtPoint: 7\n[print] trash/StackCardMe/Child2 SpriteRenderer.sprite: listCardFace7", output);
            // The other player's stack sits 1.5 above its seat, and its third card is shown face
            // down before it is revealed.
            Assert.Contains("cardStackPrefab(Clone)/Child2 SpriteRenderer.sprite: cardBack\n[print] trash/cardStackPrefab(Clone) Transform.position: (-5.0, 2.5, 0.0)\n"
                + "[print] trash/cardStackPrefab(Clone)/Child2 SpriteRenderer.sprite: listCardFace3", output);
            // The win and lose badges appear 2 above their seats, and my first card is dimmed to a
            // red channel of 0.5.
            Assert.Contains("youWinPrefab(Clone) Transform.position: (-5.0, 3.0, 0.0)\n[print] youLosePrefab(Clone) Transform.position: (0.0, -1.0, 0.0)\n"
                + "[print] trash/StackCardMe/Child0 SpriteRenderer.color.r: 0.5", output);
            // The x3 multiplier comes before the plus and minus 3,000 results, and everything left
            // under trash is cleared by the end.
            Assert.Contains("[text] txtXCount: x3\n[text] txtMoney: +3,000\n[text] txtMoney: -3,000\n[print] trash Transform.childCount: 0", output);
        }

        [Fact]
        public void ShanNewDealShowsMyTwoCards()
        {
            // After the 2-second wait, the second card of the dealt stack shows face 1 and the
            // deal is reported as done.
            string output = Run("shan-table.json", Shan("animationDistributeCardNew", "[0, 1], " + Me + ", [" + Other + "], [2]"), "{\"wait\": 2}",
                Print("SpriteRenderer.sprite", "trash/cardStackPrefab(Clone)/Child1"), Print("ShanDistributeCard.IsDistributeDone", "ShanDistributeCard"));
            Assert.Contains("Child1 SpriteRenderer.sprite: listCardFace1\n[print] ShanDistributeCard ShanDistributeCard.IsDistributeDone: True", output);
        }

        [Fact]
        public void ShanFirstDealAndThirdCards()
        {
            // The first deal, then a third card for the other seat, then a third card for me at
            // point 5.
            string output = Run("shan-table.json", Shan("animationDistributeCard", "[0, 1], " + Me + ", [" + Other + "], [2]"), "{\"wait\": 2}",
                Print("SpriteRenderer.sprite", "trash/cardStackPrefab(Clone)/Child1"),
                Shan("animationOneMoreCardOther", Other + ", 2"), "{\"wait\": 1}",
                Shan("animationOneMoreCardMe", "[0, 1, 2], " + Me + ", 5, 1"), "{\"wait\": 3}", Print("SpriteRenderer.sprite", "trash/cardStackPrefab(Clone)/Child2"));
            Assert.Contains("Child1 SpriteRenderer.sprite: listCardFace1", output);
            // The third card of the stack ends on face 2.
            Assert.Contains("Child2 SpriteRenderer.sprite: listCardFace2", output);
        }

        [Fact]
        public void TwoCardsAtEightShowTheShanBadge()
        {
            // Dealt to me alone, with empty lists for the others; two cards at point 8 first hide
            // the shan8 badge, then show it at a scale of 2.4, and never write a number.
            string output = Run("shan-table.json", Shan("animationDistributeCardNew", "[0, 1], " + Me + ", [], []"), "{\"wait\": 2}",
                Shan("setCountCardUser", "1, 2"), Shan("viewPointCard", Me + ", 8, true, 1"), Shan("onShowPointMeNow", "1"),
                Print("Transform.localScale", "shan8"));
            Assert.Contains("[hide] shan8\n[show] shan8\n[print] shan8 Transform.localScale: (2.4, 2.4, 1.0)", output);
            Assert.DoesNotContain("txtPoint", output);
        }

        [Fact]
        public void DuplicatePlayerGetsOnePointBadge()
        {
            // User 2's card count is set twice and its point shown twice; only the first point, 5,
            // gets a badge.
            string output = Run("shan-table.json", Shan("animationDistributeCardNew", "[0, 1], " + Me + ", [" + Other + "], [2]"), "{\"wait\": 2}",
                Shan("setCountCardUser", "2, 3"), Shan("setCountCardUser", "2, 2"), Shan("viewPointCard", Other + ", 5, false, 2"), Shan("viewPointCard", Other + ", 6, false, 2"));
            Assert.Contains("[text] txtPoint: 5", output);
            Assert.DoesNotContain("txtPoint: 6", output);
        }

        [Fact]
        public void MultiplierOfOneShowsNoBadge()
        {
            // A multiplier of 1 writes no badge, while 2 writes "x2".
            string output = Run("shan-table.json", Shan("viewXCountChip", Other + ", false, 1"), Shan("viewXCountChip", Me + ", true, 2"));
            Assert.DoesNotContain("x1", output);
            Assert.Contains("[text] txtXCount: x2", output);
        }

        [Fact]
        public void DrawReturnsTheBet()
        {
            // The draw badge sits 2 above the other seat, at (-5, 3), and the returned 3000 shows
            // as +3,000 on the add prefab with a blue channel of 1.
            string output = Run("shan-table.json", Shan("viewYouDraw", Other + ", false"), Shan("onShowMoneyResultReturn", Other + ", 3000"),
                Print("Transform.position", "youDrawPrefab(Clone)"), Print("MoneyResultController.txtMoney.color.b", "moneyResultAddPrefab(Clone)"));
            Assert.Contains("[text] txtMoney: +3,000", output);
            Assert.Contains("youDrawPrefab(Clone) Transform.position: (-5.0, 3.0, 0.0)\n[print] moneyResultAddPrefab(Clone) MoneyResultController.txtMoney.color.b: 1", output);
        }
    }
}
