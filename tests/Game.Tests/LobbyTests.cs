/*
 * Preload, lobby and connection: the lobby scenarios of example/ and their branches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    public class LobbyTests
    {
        /// <summary>
        /// Ext builds a one-event server reply: a JSON array holding one extensionResponse whose
        /// params carry cmd and, nested, the given params. paramsJson is spliced in as raw text, so
        /// it must itself be valid JSON, and cmd must not contain a quote. Tests assign the result
        /// to json["server"][cmd], which replaces the scenario's own reply for that command. For
        /// example, Ext("getProfile", "{\"err_code\": 2}") yields
        /// [{"type":"extensionResponse","params":{"cmd":"getProfile","params":{"err_code":2}}}].
        /// </summary>
        static JsonNode Ext(string cmd, string paramsJson)
        {
            return JsonNode.Parse("[{\"type\": \"extensionResponse\", \"params\": {\"cmd\": \"" + cmd + "\", \"params\": " + paramsJson + "}}]");
        }

        /// <summary>
        /// Returns the user variables object of the first event in the scenario's login reply, so
        /// that tests can overwrite fields such as countryCode or vip in place. If any level of
        /// that path is missing, or is not an object, this throws instead of returning.
        /// </summary>
        static JsonObject LoginVars(JsonObject json)
        {
            return json["server"]["login"][0]["params"]["user"]["variables"].AsObject();
        }

        /// <summary>
        /// Appends the parsed steps after every step the scenario already has, so they run once the
        /// scenario's own steps are done.
        /// </summary>
        static void AddSteps(JsonObject json, string stepsJson)
        {
            // ToList copies the array first, so that removing each step from the parsed array does
            // not change the collection being enumerated.
            foreach (JsonNode step in JsonNode.Parse(stepsJson).AsArray().ToList())
            {
                // A JsonNode can have only one parent. Each step is detached from the parsed array
                // here, because adding it while still attached makes Add throw
                // InvalidOperationException.
                step.Parent.AsArray().Remove(step);
                json["steps"].AsArray().Add(step);
            }
        }

        [Fact]
        public void PreloadReadsConfigTopVipAndPaymentChannelsThenOpensLobby()
        {
            string output = Host.Run("lobby-preload.json");
            Assert.Contains("[web] https://config.fabrikam.example/config/2.0.0/rs.json", output);
            Assert.Contains("[send] getProfile {\"ClientIP\":\"127.0.0.1\"}", output);
            Assert.Contains("[web] https://api.playhub.example/top-vip", output);
            // The top VIP list arrives through the web request asserted above, not through a
            // socket command.
            Assert.DoesNotContain("[send] getTopVip", output);
            Assert.Contains("[web] https://api.playhub.example/bm-config?uid=42&v=2.0.0", output);
            Assert.Contains("[print] Preload/loadingBar Slider.value: 40", output);
            // [\s\S]* also matches newlines, so this checks only that getEnableChanel is sent
            // somewhere before the LobbyScene load, with any amount of output between them.
            Assert.Matches(@"\[send\] getEnableChanel \{\}[\s\S]*\[scene\] LobbyScene", output);
            // Host.Static returns dynamic, and extension methods cannot bind on a dynamic
            // receiver. The keys are therefore cast and passed to Enumerable.ToArray as a plain
            // static call. The expected order, 2 then 1, is the key order left in the channel
            // dictionary after preload.
            Assert.Equal(new[] { 2, 1 }, Enumerable.ToArray((IEnumerable<int>)Host.Static("LobbyManager", "Instance").BomMauChanelInfos.Keys));
            Assert.True(Host.Static("LobbyManager", "Instance").IsNewBuddyNotice);
        }

        [Fact]
        public void PreloadGoesOnAfterTopVipErrorAndWaitsOnAnEmptyGameList()
        {
            // An error code on the top VIP reply does not stop preload: the lobby still opens,
            // only without the "Big Winner" content.
            string output = Host.Run("boot-to-lobby.json", json => json["server"]["getTopVip"] = Ext("getTopVip", "{\"err_code\": 5}"));
            Assert.Contains("[scene] LobbyScene", output);
            Assert.DoesNotContain("Big Winner", output);

            // A second, separate run: an empty games array leaves preload waiting after
            // getListGame is sent, so LobbyScene never loads.
            output = Host.Run("boot-to-lobby.json", json => json["server"]["getListGame"] = Ext("getListGame", "{\"err_code\": 0, \"data\": {\"games\": []}}"));
            Assert.Contains("[send] getListGame {}", output);
            Assert.DoesNotContain("[scene] LobbyScene", output);
        }

        [Fact]
        public void PreloadShowsTheConnectionErrorWhenTheProfileReplyFails()
        {
            // A non-zero err_code on getProfile ends preload with the connection error, and the
            // lobby is never reached.
            string output = Host.Run("lobby-preload.json", json => json["server"]["getProfile"] = Ext("getProfile", "{\"err_code\": 2}"));
            Assert.Contains("[text] textMessage: Can't Connect to the Internet", output);
            Assert.DoesNotContain("[scene] LobbyScene", output);
        }

        [Fact]
        public void PreloadDropsTheShopWhenTheChannelReplyFails()
        {
            // A failed channel reply still opens the lobby, but without the shop bar and with an
            // empty channel dictionary.
            string output = Host.Run("lobby-preload.json", json => json["server"]["getEnableChanel"] = Ext("getEnableChanel", "{\"err_code\": 3}"));
            Assert.Contains("[scene] LobbyScene", output);
            // CR characters are stripped and "\n" is matched, so that this line matches the name
            // bottomBar by itself and not bottomBarNoShop, which starts with the same text.
            Assert.Contains("[hide] bottomBar\n", output.Replace("\r", ""));
            Assert.Empty(Host.Static("LobbyManager", "Instance").BomMauChanelInfos);
        }

        [Fact]
        public void PreloadWithTheClientGoneShowsTheConnectionErrorAndGoesBackToBoot()
        {
            string output = Host.Run("boot-to-lobby.json", json =>
            {
                // The connectionLost event is appended to the login reply, so the client drops
                // during preload. The added step closes the error popup that results.
                json["server"]["login"].AsArray().Add(JsonNode.Parse("{\"type\": \"connectionLost\", \"params\": {\"reason\": \"idle\"}}"));
                AddSteps(json, "[{\"call\": \"PopupErrorScript.OnCloseClicked\", \"path\": \"mainCanvas/popNoticePrefab(Clone)\"}]");
            });
            Assert.Contains("[text] textMessage: Can't Connect to the Internet", output);
            Assert.DoesNotContain("[send] getReqBuddy", output);
            // Searching only the output that comes after the PreloadScene load checks that this
            // AwakeScene load follows preload, not the one seen at boot. If PreloadScene never
            // appears, IndexOf returns -1 and Substring throws, which fails the test.
            Assert.Contains("[scene] AwakeScene", output.Substring(output.IndexOf("[scene] PreloadScene")));
        }

        [Fact]
        public void LobbyStartShowsBadgesVipGamesTopVipRowsAndTheShopBar()
        {
            string output = Host.Run("lobby-preload.json");
            Assert.Contains("[text] bottomBar/ButtonParentInbox/ButtonInbox/NotificationInbox/TextNumber: 1", output);
            Assert.Contains("[text] bottomBar/ButtonFreeChip/NotificationFreeChip/TextNumber: 2", output);
            Assert.Contains("[sprite] imageAvatar: avatarSprites1", output);
            Assert.Contains("[sprite] imageVipIcon: vipIconSprites1", output);
            Assert.Contains("[sprite] imageGameName: gameNameSprites3", output);
            // The rank 2 is printed with an enlarged size tag and an "nd" suffix.
            Assert.Contains("[text] textTop: <size=+10>2</size>nd", output);
            Assert.Contains("[text] textMoney: 5.4M", output);
            Assert.Contains("[text] textName: Second Place", output);
            // For this player the shop variant bottomBar stays and bottomBarNoShop is hidden, the
            // reverse of the no-shop case below.
            Assert.Contains("[hide] bottomBarNoShop", output);
            Assert.True(Host.Static("LobbyManager", "Instance").HasSound);
        }

        [Fact]
        public void LobbyForAVietnamPlayerHasNoShopAndKeepsMusicOff()
        {
            // The prefs object replaces the scenario's prefs whole, so a music setting of 0 is the
            // only saved pref in this run.
            string output = Host.Run("lobby-preload.json", json =>
            {
                LoginVars(json)["countryCode"] = "VN";
                json["prefs"] = new JsonObject { ["SELRILIA.Music"] = 0 };
            });
            // The same "\n" match as the failed-channel test: it hides bottomBar itself, not
            // bottomBarNoShop.
            Assert.Contains("[hide] bottomBar\n", output.Replace("\r", ""));
            Assert.Contains("[hide] btn_Fanpage", output);
            Assert.False(Host.Static("LobbyManager", "Instance").HasSound);
        }

        [Fact]
        public void GameTileSubscribesAutoJoinsAndLoadsTheGameScene()
        {
            string output = Host.Run("lobby-open-game.json");
            Assert.Contains("[send] subscribeGroup {\"groupId\":\"bugyi\"}", output);
            Assert.Contains("[send] autoJoin {}", output);
            Assert.Contains("[scene] BugyiScene", output);
        }

        [Fact]
        public void BauCuaTapLeavesTheLobbyForItsTable()
        {
            string output = Host.Run("lobby-open-game.json", json =>
            {
                // All three edits are needed together: the subscribe reply and the second autoJoin
                // event must both name the baucua group, and the fourth scenario step is swapped
                // for the Bau Cua tap.
                json["server"]["subscribeGroup"] = Ext("subscribeGroup", "{\"err_code\": 0, \"data\": {\"groupId\": \"baucua\"}}");
                json["server"]["autoJoin"][1]["params"]["room"]["groupId"] = "baucua";
                json["steps"][3] = JsonNode.Parse("{\"call\": \"LobbySceneController.OnClickBauCuaGame\", \"path\": \"LobbySceneController\"}");
            });
            Assert.Contains("[send] subscribeGroup {\"groupId\":\"baucua\"}", output);
            Assert.Contains("[scene] BauCuaScene", output);
        }

        [Fact]
        public void GameAboveTheAutoJoinVipGoesToTheGameLobby()
        {
            string output = Host.Run("lobby-open-game.json", json =>
            {
                // Raising vip to 3 together with a hilo subscribe reply makes the tile skip
                // autoJoin and load the game's own lobby scene.
                LoginVars(json)["vip"] = 3;
                json["server"]["subscribeGroup"] = Ext("subscribeGroup", "{\"err_code\": 0, \"data\": {\"groupId\": \"hilo\"}}");
            });
            Assert.DoesNotContain("[send] autoJoin", output);
            Assert.Contains("[scene] HiloLobbyScene", output);
        }

        [Fact]
        public void SubscribeErrorShowsTheErrorText()
        {
            string output = Host.Run("lobby-open-game.json", json =>
                json["server"]["subscribeGroup"] = Ext("subscribeGroup", "{\"err_code\": 9, \"err_msg\": \"Game closed\"}"));
            Assert.Contains("[text] textMessage: Game closed", output);
            Assert.DoesNotContain("[send] autoJoin", output);
        }

        [Fact]
        public void NotEnoughChipsBelowTheShopLevelOffersFreeChips()
        {
            string output = Host.Run("lobby-open-game.json", json =>
            {
                // err_code 20 on autoJoin at the login vip: the group is unsubscribed, and closing
                // the error popup through the added step leads to a freeChipInfo request.
                json["server"]["autoJoin"] = Ext("autoJoin", "{\"err_code\": 20, \"data\": {\"groupId\": \"bugyi\"}}");
                AddSteps(json, "[{\"call\": \"PopupErrorScript.OnCloseClicked\", \"path\": \"canvasMain/popupError(Clone)\"}]");
            });
            Assert.Contains("[send] unsubscribeGroup {\"groupId\":\"bugyi\"}", output);
            Assert.Contains("[text] textMessage: Get more chips to continue", output);
            Assert.Contains("[send] freeChipInfo {}", output);
        }

        [Fact]
        public void NotEnoughChipsAtTheShopLevelAsksToBuyChips()
        {
            string output = Host.Run("lobby-open-game.json", json =>
            {
                // With vip 3 the same err_code 20 opens the common popup instead; its positive
                // "Buy chip" button, pressed by the added step, also sends freeChipInfo.
                LoginVars(json)["vip"] = 3;
                json["server"]["autoJoin"] = Ext("autoJoin", "{\"err_code\": 20, \"data\": {\"groupId\": \"bugyi\"}}");
                AddSteps(json, "[{\"call\": \"PopupCommonScript.OnPositiveClicked\", \"path\": \"canvasMain/popupCommonPrefab(Clone)\"}]");
            });
            Assert.Contains("[text] textMessage: Buy chip to continue", output);
            Assert.Contains("[text] textPositive: Buy chip", output);
            Assert.Contains("[send] freeChipInfo {}", output);
        }

        [Fact]
        public void AutoJoinErrorShowsTheErrorTextThenTheGameLobby()
        {
            string output = Host.Run("lobby-open-game.json", json =>
            {
                // Any other autoJoin error shows err_msg; closing that popup then loads
                // HiloLobbyScene.
                json["server"]["autoJoin"] = Ext("autoJoin", "{\"err_code\": 4, \"err_msg\": \"No free table\"}");
                AddSteps(json, "[{\"call\": \"PopupErrorScript.OnCloseClicked\", \"path\": \"canvasMain/popupError(Clone)\"}]");
            });
            Assert.Contains("[text] textMessage: No free table", output);
            Assert.Contains("[scene] HiloLobbyScene", output);
        }

        [Fact]
        public void LoginWithTheLastRoomFlagRejoinsThatRoom()
        {
            string output = Host.Run("lobby-rejoin.json");
            Assert.Contains("[send] autoJoinLastRoom {}", output);
            Assert.Contains("[scene] HiloScene", output);
            // A second run of boot-to-lobby checks that autoJoinLastRoom is sent only when the
            // login reply carries the last-room flag, as lobby-rejoin's does.
            Assert.DoesNotContain("autoJoinLastRoom", Host.Run("boot-to-lobby.json"));
        }

        [Fact]
        public void ProfilePanelChangesAvatarAndName()
        {
            string output = Host.Run("lobby-profile.json");
            // avatarsSprite5 is the pick shown inside the panel. avatarSprites5, asserted after
            // the changeAvatar send, is the lobby avatar updated from the reply.
            Assert.Contains("[sprite] imageAvatar: avatarsSprite5", output);
            Assert.Contains("[send] changeAvatar {\"avatarType\":5}", output);
            Assert.Contains("[sprite] imageAvatar: avatarSprites5", output);
            Assert.Contains("[send] changeName {\"name\":\"Lucky Eight\"}", output);
            Assert.Contains("[text] textPlayerName: Lucky Eight", output);
            // The new name is kept in the profile object as well as shown on screen.
            Assert.Equal("Lucky Eight", Host.Static("LobbyManager", "Instance").UserProfile.fullName);
        }

        [Fact]
        public void ChangeNameErrorShowsTheErrorText()
        {
            string output = Host.Run("lobby-profile.json", json =>
                json["server"]["changeName"] = Ext("changeName", "{\"err_code\": 12, \"err_msg\": \"Name taken\"}"));
            Assert.Contains("[text] textMessage: Name taken", output);
            Assert.DoesNotContain("[text] textPlayerName: Lucky Eight", output);
        }

        [Fact]
        public void InboxListsMailsShowsOneAndClaimsItsChips()
        {
            string output = Host.Run("lobby-inbox.json");
            // The list row shows the message cut short with "...", while the detail view below
            // shows it in full.
            Assert.Contains("[text] textMailContent: Good luck at the table tonight...", output);
            Assert.Contains("[hide] imageChip", output);
            Assert.Contains("[text] textDetailMsg: Good luck at the table tonight!", output);
            Assert.Contains("[text] textDetailChip: 5,000", output);
            Assert.Contains("[send] receiveSafe {\"safeId\":31}", output);
            Assert.Contains("[text] textMessage: You have received 5,000 chips", output);
            // Split on n occurrences gives n + 1 pieces, so this asserts exactly two
            // getSafeFromFriend sends: the first list request and a second one after the claim.
            Assert.Equal(2, output.Split("[send] getSafeFromFriend").Length - 1);
        }

        [Fact]
        public void EmptyInboxAndFailedClaimShowNothing()
        {
            string output = Host.Run("lobby-inbox.json", json =>
            {
                // Three edits: the list reply is empty, the fifth scenario step is removed, and
                // the claim reply fails with err_code 7.
                json["server"]["getSafeFromFriend"] = Ext("getSafeFromFriend", "{\"err_code\": 0, \"data\": {\"listSafe\": []}}");
                json["steps"].AsArray().RemoveAt(4);
                json["server"]["receiveSafe"] = Ext("receiveSafe", "{\"err_code\": 7}");
            });
            Assert.DoesNotContain("[text] textFromUser", output);
            // With no mail picked, the claim goes out with safeId 0, and the failed reply shows no
            // received message.
            Assert.Contains("[send] receiveSafe {\"safeId\":0}", output);
            Assert.DoesNotContain("You have received", output);
        }

        [Fact]
        public void BannerIsDownloadedShownOpensItsLinkAndClosesByTappingOutside()
        {
            string output = Host.Run("lobby-banner.json");
            Assert.Contains("[web] https://api.playhub.example/banner?uid=42", output);
            Assert.Contains("[web] http://cdn.playhub.example/banners/weekend.png", output);
            Assert.Contains("[sprite] bnImgBtn", output);
            Assert.Contains("[url] https://event.example/weekend?uid=42", output);
            // EndsWith checks that showing and then hiding the banner panel are the last two
            // output lines, after the link was opened.
            Assert.EndsWith("[show] panelBanner\n[hide] panelBanner\n", output.Replace("\r", ""));
            // After the run the saved banner-request flag reads 0.
            Assert.Equal(0, Host.Pref("SELRILIA.NeedRequestBn", "GetInt"));
        }

        [Fact]
        public void LobbyPushesRepliesAndNavigation()
        {
            string output = Host.Run("lobby-pushes.json");
            Assert.Contains("[text] textContent: Server maintenance at midnight", output);
            Assert.Contains("[text] textMessage: You have received 20,000 chips", output);
            Assert.Contains("[text] textFreeChip: 1,500", output);
            Assert.Contains("[text] textMessage: You have received 3,000 chips", output);
            Assert.Contains("[url] https://fanpage.example/en", output);
            Assert.Contains("[url] https://group.example/game", output);
            Assert.Contains("[scene] BuddyScene", output);
        }

        [Fact]
        public void GameListArrowScrollsUntilReleased()
        {
            // The steps press the right arrow, hold it for 0.2 s, release the pointer on
            // btnScrollRight, wait 1 s, and then print the scroll position.
            string output = Host.Run("boot-to-lobby.json", json => AddSteps(json, "[{\"call\": \"LobbySceneController.OnPointerDownArrowRight\", \"path\": \"LobbySceneController\"}, {\"wait\": 0.2}, {\"pointer\": \"up\", \"path\": \"btnScrollRight\"}, {\"wait\": 1}, "
                + "{\"print\": \"ScrollRect.horizontalNormalizedPosition\", \"path\": \"hScrollViewGameList\"}]"));
            // The exact value fixes how far the list moved while the arrow was held. If scrolling
            // went on through the 1 s wait after release, the printed position would differ.
            Assert.Contains("[print] hScrollViewGameList ScrollRect.horizontalNormalizedPosition: 0.2399", output);
        }

        [Fact]
        public void SafeButtonOpensTheSafeScene()
        {
            string output = Host.Run("boot-to-lobby.json", json =>
                AddSteps(json, "[{\"call\": \"LobbySceneController.OnButtonSafeClicked\", \"path\": \"LobbySceneController\"}, {\"wait\": 0.1}]"));
            Assert.Contains("[scene] SafeScene", output);
        }

        [Fact]
        public void ConnectionUpkeepFollowsVariablesBuddiesAdsNoticesAndALostConnection()
        {
            // CR characters are removed so that the multi-line expectations below can use "\n"
            // alone.
            string output = Host.Run("lobby-connection.json").Replace("\r", "");
            Assert.Contains("[text] textCurrentChip: 126,250", output);
            Assert.Contains("[text] textCurrentChip: 150,000", output);
            Assert.Contains("[text] bottomBarNoShop/ButtonParentInbox/ButtonInbox/NotificationInbox/TextNumber: 4", output);
            Assert.Contains("[sprite] imageVipIcon: vipIconSprites2", output);
            // The two ad sends must be adjacent lines: reporting a finished video is followed
            // directly by the remaining-count request.
            Assert.Contains("[send] rewardVideoAdsFinished {}\n[send] rewardVideoAdsRemaining {}", output);
            Assert.Contains("[log] OnConnectionRetry\n[log] OnConnectionResume", output);
            Assert.Contains("[log] OnConnectionLost\n[scene] LoginScene", output);
        }

        [Fact]
        public void QuitDisconnectsThenTheWatchdogAndResumeGoBack()
        {
            // First run: 20 s in the lobby, then quit and a 61 s wait. The watchdog logs its 60
            // countdown and then loads LoginScene.
            string output = Host.Run("boot-to-lobby.json", json => AddSteps(json,
                "[{\"wait\": 20}, {\"call\": \"SmartFoxConnection.OnApplicationQuit\", \"path\": \"SmartFoxConnection\"}, {\"wait\": 61}]"));
            Assert.Contains("[log] count down ping pong time out:60\n[scene] LoginScene", output.Replace("\r", ""));

            // Second run: quit followed straight away by a resume (pause with false). The resume
            // loads AwakeScene, which the Substring places after the lobby load.
            output = Host.Run("boot-to-lobby.json", json => AddSteps(json,
                "[{\"call\": \"SmartFoxConnection.OnApplicationQuit\", \"path\": \"SmartFoxConnection\"}, {\"call\": \"SmartFoxConnection.OnApplicationPause\", \"path\": \"SmartFoxConnection\", \"args\": [false]}]"));
            Assert.Contains("[log] on Application rerun and call sceen Awake", output);
            Assert.Contains("[scene] AwakeScene", output.Substring(output.IndexOf("[scene] LobbyScene")));
        }

        [Fact]
        public void LostConnectionStopsTheWatchdogOfTheOldClient()
        {
            // The connection drops at 16 s, and quit is called 6 s later. The lobby loads again
            // after OnConnectionLost, and through the final 61 s no countdown is logged, so the
            // dropped client's watchdog is not running.
            string output = Host.Run("boot-to-lobby.json", json => AddSteps(json, "[{\"wait\": 16}, {\"push\": {\"type\": \"connectionLost\", \"params\": {\"reason\": \"idle\"}}}, {\"wait\": 6}, "
                + "{\"call\": \"SmartFoxConnection.OnApplicationQuit\", \"path\": \"SmartFoxConnection\"}, {\"wait\": 61}]"));
            Assert.Contains("[scene] LobbyScene", output.Substring(output.IndexOf("[log] OnConnectionLost")));
            Assert.DoesNotContain("count down ping pong time out", output);
        }

        [Fact]
        public void WebLogoutClearsTheSessionAndOpensLogin()
        {
            // OnLogout is called with a null argument, and the 0.1 s wait gives the logout request
            // and scene change time to run.
            string output = Host.Run("boot-to-lobby.json", json => AddSteps(json,
                "[{\"call\": \"ServerConnection.OnLogout\", \"path\": \"ServerConnection\", \"args\": [null]}, {\"wait\": 0.1}]"));
            Assert.Contains("[web] https://passport.contoso.example/logout/?session=s-42", output);
            Assert.Contains("[scene] LoginScene", output.Substring(output.IndexOf("[scene] LobbyScene")));
            // The saved session pref reads back as an empty string once logout clears it.
            Assert.Equal("", Host.Pref("TVP.LoginSession"));
        }

        [Fact]
        public void AnnouncementBarScrollsQueuedMessagesAndChipBarCounts()
        {
            string output = Host.Run("lobby-notify-bar.json");
            // Only output after the bar is shown is searched, so both queued messages must appear
            // after it, in queue order.
            string bar = output.Substring(output.IndexOf("[show] notifyBar"));
            Assert.Matches("Welcome to the tables![\\s\\S]*Bugyi tournament at 8 pm", bar);
            Assert.Contains("[hide] notifyBar", bar);
            // The chip bar's final value is 125,019.
            Assert.Contains("[text] textCurrentChip: 125,019", output);
        }

        [Fact]
        public void BarsTurnedOffAndOnAgainStillFollowTheirEvents()
        {
            string output = Host.Run("lobby-notify-bar.json", json =>
            {
                // Four set_enabled steps are inserted at positions 3 to 6, in this order:
                // ServerNotify off, ServerNotify on, MoneyBar off, MoneyBar on. The path is the
                // script name without "Script". The scenario's later steps shift back, so the bar
                // events still fire after the scripts are re-enabled.
                int at = 3;
                foreach (string script in new[] { "ServerNotifyScript", "MoneyBarScript" })
                    foreach (string on in new[] { "false", "true" })
                        json["steps"].AsArray().Insert(at++, JsonNode.Parse("{\"call\": \"" + script + ".set_enabled\", \"path\": \"" + script.Replace("Script", "") + "\", \"args\": [" + on + "]}"));
            });
            Assert.Contains("[show] notifyBar", output);
            Assert.Contains("[text] textCurrentChip: 125,019", output);
        }

        [Fact]
        public void ChipShopShowsChannelsPackagesTabsAndNotices()
        {
            string output = Host.Run("lobby-shop.json");
            // Only output after the BomMauScene load is checked, so the lobby's own texts cannot
            // satisfy these assertions.
            string shop = output.Substring(output.IndexOf("[scene] BomMauScene"));
            Assert.Contains("[text] textChanelName: Bank", shop);
            Assert.Contains("[text] textChip: 600,000", shop);
            Assert.Contains("[text] textPromoteChip: 500,000 +20%", shop);
            Assert.Contains("[text] textPrice: 2.50 USD", shop);
            // The Wallet channel from the reply is not listed.
            Assert.DoesNotContain("Wallet", shop);
            Assert.Contains("[sprite] imageAvatar: avatarSprites1", shop);
            Assert.Contains("[text] textPrice: 10,000 MMK", shop);
            Assert.Contains("[text] textContent: Double chips weekend!", shop);
        }

        [Fact]
        public void ChipShopTileBuysItsStoreItemAndStaysUnpaid()
        {
            // Removing the second-to-last step leaves the store purchase as the end of the flow.
            // The purchase is logged as unpaid, and no chip update follows it.
            string output = Host.Run("lobby-shop.json", json => json["steps"].AsArray().RemoveAt(json["steps"].AsArray().Count - 2));
            Assert.Contains("[log] Purchase of chips_100k unpaid: billing unavailable", output);
            Assert.DoesNotContain("[text] textCurrentChip: ", output.Substring(output.IndexOf("[log] Purchase")));
        }
    }
}
