/*
 * The Tien Len table, the shared pieces and the Facebook example menus.
 */
using System.Text.Json.Nodes;
using Sfs2X.Entities.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SharedPiecesTests
    {
        /// <summary>
        /// Walks from the scenario root to the room object inside the first autoJoinLastRoom
        /// reply's params, so the tests can edit the room before the run; if any key on that path
        /// is absent the indexer yields null and the next index throws NullReferenceException.
        /// </summary>
        static JsonNode Room(JsonObject json) { return json["server"]["autoJoinLastRoom"][0]["params"]["room"]; }

        /// <summary>
        /// Replaces the scenario's whole step list with the parsed array, so none of the scenario's
        /// own steps run; malformed JSON in steps throws from JsonNode.Parse.
        /// </summary>
        static void Steps(JsonObject json, string steps) { json["steps"] = JsonNode.Parse(steps); }

        [Fact]
        public void TienLenTableShowsRoomSeatsAndAnswersServer()
        {
            // The scenario runs unedited; several expected strings contain \n, so those lines must
            // appear consecutively and in that order in the log.
            string output = Host.Run("tienlen-table.json");
            Assert.Contains("[text] tx_room_type: Cược : 1000", output);
            Assert.Contains("[text] tx_room_id: Bàn : 12", output);
            Assert.Contains("[text] tx_noti: Xin đợi người khác vào chơi!", output);
            // Name, then money with a "$ " prefix, then the avatar image load must follow each
            // other directly, so a reordering inside the own info panel fails here.
            Assert.Contains("[text] User/Info/tx_user_name: Me\n[text] User/Info/tx_user_money: $ 5000\n[web] http://cdn.playhub.example/avatar/me.png", output);
            // The seat money uses thousands separators: 800 stays as is and 2500 prints as
            // "2,500".
            Assert.Contains("[text] txtName: Bob\n[text] txtMoney: 800\n[text] txtName: Ann\n[text] txtMoney: 2,500", output);
            // Two seat clones share a name, so the second shows with the "#1" suffix; the two
            // seats sit at different positions.
            Assert.Contains("[look] playerPrefab(Clone): (4, 0, 0)\n[look] playerPrefab(Clone)#1: (0, 3, 0)", output);
            Assert.Contains("[send] ready {}", output);
            Assert.Contains("[log] gamestart!", output);
            // The notice text is set to empty directly before the seat for Cat is filled, so the
            // wait notice clears when that player arrives.
            Assert.Contains("[text] tx_noti: \n[text] txtName: Cat", output);
            Assert.Contains("[log] user exit room", output);
            Assert.Contains("[log] chia bai", output);
        }

        [Fact]
        public void TienLenTableInPlayShowsNoWaitNotice()
        {
            // With the room variable gameState changed to "play", the wait notice must never
            // appear, while the table number is still written.
            string output = Host.Run("tienlen-table.json", json => Room(json)["variables"]["gameState"] = "play");
            Assert.DoesNotContain("Xin đợi", output);
            Assert.Contains("[text] tx_room_id: Bàn : 12", output);
        }

        [Fact]
        public void TienLenSeatWithoutVariablesShowsLoginName()
        {
            string output = Host.Run("tienlen-table.json", json =>
            {
                // The first user loses all variables and the second gets an empty avatar, covering
                // both missing and blank values.
                Room(json)["users"][0].AsObject().Remove("variables");
                Room(json)["users"][1]["variables"]["avatar"] = "";
            });
            // A seat with no variables falls back to the login name in lower case and a money of
            // 0.
            Assert.Contains("[text] txtName: ann\n[text] txtMoney: 0", output);
            // An empty avatar value must stop the avatar load that the default run shows.
            Assert.DoesNotContain("avatar/me.png", output);
        }

        [Fact]
        public void TienLenCountChangeSeatsNewPlayersFromMySeat()
        {
            // Step 6's push becomes a join to room 13 with three users, where the own user "me" is
            // listed last, followed by a user count change for that room.
            string output = Host.Run("tienlen-table.json", json => json["steps"][6]["push"] = JsonNode.Parse(@"[{""type"": ""roomJoin"", ""params"": {""room"":
                {""id"": 13, ""groupId"": ""tienlen"", ""isGame"": true, ""variables"": {""gameState"": ""waitUser""}, ""users"": [{""id"": 4, ""name"": ""cat""},
                {""id"": 5, ""name"": ""dan""}, {""id"": 1, ""name"": ""me""}]}}}, {""type"": ""userCountChange"", ""params"": {""room"": {""id"": 13}}}]"));
            // cat and dan must be seated in that order, directly one after the other.
            Assert.Contains("[text] txtName: cat\n[text] txtMoney: 0\n[text] txtName: dan", output);
        }

        [Fact]
        public void PiecesFlySlideRelayTabLabelAndMail()
        {
            string output = Host.Run("pieces.json");
            // The chip ends at (3.5, 1.21, 0) and carries the first sprite from its list.
            Assert.Contains("[look] Chip: (3.5, 1.21, 0) sprite listSprite0", output);
            // The emoji reaches (10, 0, 0) and is then removed, logged as "gone".
            Assert.Contains("[look] Emoji: (10, 0, 0)\n[look] Emoji: gone", output);
            // The panel goes from y 750 to 0 and back to 750, one toggle at a time.
            Assert.Contains("[look] panel: (0, 750, 0)\n[look] panel: (0, 0, 0)\n[look] panel: (0, 750, 0)", output);
            // Start and end events alternate, each with its two numbers; the first line is matched
            // without its "[event]" prefix.
            Assert.Contains("eventStartAnim 0 1\n[event] PopopAnimController.eventEndAnim 1 1\n"
                + "[event] PopopAnimController.eventStartAnim 1 2\n[event] PopopAnimController.eventEndAnim 0 0", output);
            // Switching tabs hides one scroll view and shows the other, and swaps the enabled and
            // disabled sprites between the two buttons.
            Assert.Contains("[hide] scrollView_Emoji\n[look] bt_chat: (0, 0, 0) sprite spriteBTEnable\n[sprite] bt_emoticon: spriteBTEnable\n"
                + "[show] scrollView_Emoji\n[sprite] bt_chat: spriteBTDisable\n[hide] scrollView_Chat", output);
            // Ranks 1 to 3 get the suffixes st, nd and rd, while rank 4 gets none; every rank
            // number is wrapped in a size tag.
            Assert.Contains("[text] textTop: <size=+10>1</size>st\n[text] textTop: <size=+10>2</size>nd\n"
                + "[text] textTop: <size=+10>3</size>rd\n[text] textTop: <size=+10>4</size>\n", output);
            Assert.Contains("[text] textChip: 5,000\n[text] textFromUser: Ann", output);
            Assert.Contains("[hide] imageChip\n[text] textFromUser: Bob", output);
            // Opening a mail hides the list and then fills sender, date, chip amount and message
            // in that order.
            Assert.Contains("[hide] scrollView\n[text] textDetailFromUser: Ann\n[text] textDetailDate: 10:00\n"
                + "[text] textDetailChip: 5,000\n[text] textDetailMsg: For you", output);
        }

        [Fact]
        public void MailWithoutChipsClearsTheChipText()
        {
            // A click on the second mail item, the clone with suffix #1, is appended after the
            // scenario's own steps.
            string output = Host.Run("pieces.json", json => json["steps"].AsArray().Add(JsonNode.Parse(@"{""pointer"": ""click"", ""path"": ""transformListMail/mailItemPrefab(Clone)#1""}")));
            // That mail has no chips, so the detail chip text is written as empty and not left
            // showing the amount from the mail opened before.
            Assert.Contains("[text] textDetailDate: 11:00\n[text] textDetailChip: \n", output);
        }

        [Fact]
        public void PanelIgnoresToggleWithinHalfSecond()
        {
            // The second toggle comes 0.2 seconds after the first, so it is ignored; after one
            // more second the panel is still at y 0.
            string output = Host.Run("pieces.json", json => Steps(json, @"[
                {""call"": ""SlidePanel.TogglePanel"", ""path"": ""Panel""}, {""wait"": 0.2},
                {""call"": ""SlidePanel.TogglePanel"", ""path"": ""Panel""}, {""wait"": 1}, {""look"": ""panel""}]"));
            Assert.Contains("[look] panel: (0, 0, 0)", output);
        }

        [Fact]
        public void SelectedTabChangesNothing()
        {
            // Index 0 is the tab already shown, so no scroll view is shown or hidden and bt_chat
            // keeps its position.
            string output = Host.Run("pieces.json", json => Steps(json, @"[
                {""call"": ""TabController.onClickChangeTab"", ""path"": ""Tabs"", ""args"": [0]}, {""look"": ""bt_chat""}]"));
            Assert.DoesNotContain("scrollView", output);
            Assert.Contains("[look] bt_chat: (0, 0, 0)\n", output);
        }

        [Fact]
        public void EmojiShortOfItsTargetStays()
        {
            // The target x is 50, but after 7 seconds the emoji is still near x 35, so it neither
            // arrives nor is removed.
            string output = Host.Run("pieces.json", json => Steps(json, @"[
                {""call"": ""EmojiMoveController.onMoveEmoji"", ""path"": ""Emoji"", ""args"": [{""x"": 50, ""y"": 0, ""z"": 0}]},
                {""wait"": 7}, {""look"": ""Emoji""}]"));
            // Only the "(35" prefix is matched, so the fractional part of the position is not
            // checked.
            Assert.Contains("[look] Emoji: (35", output);
        }

        [Fact]
        public void MailWithoutChipsCannotBeClaimed()
        {
            // The single mail has money 0; opening it must hide the chip image, write no chip text
            // at all and leave the receive button not interactable.
            string output = Host.Run("pieces.json", json => Steps(json, @"[
                {""call"": ""MailScript.SetData"", ""path"": ""Mail"", ""args"": [[{""safeId"": 8, ""fromUser"": ""Bob"", ""note"": ""Hi"", ""time"": ""11:00"", ""money"": 0}]]},
                {""pointer"": ""click"", ""path"": ""transformListMail/mailItemPrefab(Clone)""},
                {""print"": ""Button.interactable"", ""path"": ""buttonReceive""}]"));
            Assert.Contains("[hide] imageChip", output);
            Assert.Contains("[text] textDetailFromUser: Bob", output);
            Assert.DoesNotContain("textChip", output);
            Assert.DoesNotContain("textDetailChip", output);
            Assert.Contains("[print] buttonReceive Button.interactable: False", output);
        }

        [Fact]
        public void AssetBundleSpriteFoundByItsKey()
        {
            // The key used by the scenario resolves to the loaded sprite named logo.
            string output = Host.Run("asset-sprite.json");
            Assert.Contains("[return] CommonData.GetAssetBundleSprite: logo", output);
        }

        [Fact]
        public void AssetBundleSpriteMissingOrUnmappedIsNull()
        {
            // Both lookups run after a 5-second wait; one key is mapped to art that is missing and
            // the other is not mapped at all.
            string output = Host.Run("asset-sprite.json", json => Steps(json, @"[{""wait"": 5},
                {""call"": ""CommonData.GetAssetBundleSprite"", ""path"": ""Managers"", ""args"": [""missing_art""]},
                {""call"": ""CommonData.GetAssetBundleSprite"", ""path"": ""Managers"", ""args"": [""no_such_key""]}]"));
            // Both cases must return null, on consecutive lines.
            Assert.Contains("[return] CommonData.GetAssetBundleSprite: null\n[return] CommonData.GetAssetBundleSprite: null", output);
        }

        [Fact]
        public void BuddyEntityFromDataOrNothing()
        {
            // The fields come from an SFSObject built from JSON.
            BuddyEntity buddy = BuddyEntity.Create(SFSObject.NewFromJsonData("{\"userId\": 5, \"fullName\": \"Ann\", \"accountName\": \"ann\"}"));
            Assert.Equal(5, buddy.userId);
            Assert.Equal("Ann", buddy.fullName);
            // The cast picks the ISFSObject overload; null input yields an entity with userId -1,
            // so this call does not throw.
            Assert.Equal(-1, BuddyEntity.Create((ISFSObject)null).userId);
        }

        [Fact]
        public void FindDeepChildSearchesTheWholeTree()
        {
            // c sits under b, one level below root, so a search of direct children only would not
            // reach it.
            GameObject root = new GameObject("root"), a = new GameObject("a"), b = new GameObject("b"), c = new GameObject("c");
            a.transform.SetParent(root.transform, false);
            b.transform.SetParent(root.transform, false);
            c.transform.SetParent(b.transform, false);
            Assert.Equal(c.transform, root.transform.FindDeepChild("c"));
            // A name that is absent from the tree gives null and does not throw.
            Assert.Null(root.transform.FindDeepChild("d"));
        }

        [Fact]
        public void FacebookMenusRefreshTokenAndGetAppLinks()
        {
            string output = Host.Run("facebook-menus.json");
            Assert.Contains("[log] Result: {\"access_token\":\"fb-token-1\",\"user_id\":\"1\"}", output);
            // The same link result must be logged twice in a row.
            Assert.Contains("[log] Result: {\"url\":\"https://playhub.example/invite\"}\n[log] Result: {\"url\":\"https://playhub.example/invite\"}", output);
        }
    }
}
