/*
 * Boot and login: what boot saves and where it ends, the login screen's start, play now,
 * email, Facebook and register sign-in, the game-server login result, and the form switches.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Each test runs a login or boot scenario through Host.Run, optionally editing its JSON first,
    /// then checks the printed output and saved prefs.
    /// </summary>
    public class LoginTests
    {
        // Starts at the login screen against a passport that refuses every sign-in.
        static void RefusingPassport(JsonObject json)
        {
            // The run starts at LoginScene, and prefs is replaced whole, so the KeyHash value that
            // the boot test shows boot saving is preset here directly.
            json["scene"] = "LoginScene";
            json["webRoot"] = "web/login-fail";
            json["prefs"] = new JsonObject { ["TVP.KeyHash"] = "74583x657x8930x903536" };
        }

        static JsonArray Steps(JsonObject json) { return json["steps"].AsArray(); }

        [Fact]
        public void BootSavesLanguageDeviceIdSpritesAndServerAddress()
        {
            // The steps are replaced with a short wait, a print of the loading slider, and a 3 s
            // wait, which is enough for boot to reach LoginScene.
            string output = Host.Run("login-email.json", json => json["steps"] = JsonNode.Parse(
                "[{\"wait\": 0.1}, {\"print\": \"Slider.value\", \"path\": \"ResourceManager/sliderLoading\"}, {\"wait\": 3}]"));
            Assert.Contains("[print] ResourceManager/sliderLoading Slider.value: 9.09", output);
            Assert.Contains("[web] http://cdn.playhub.example/config/jsonTextTranslate.json", output);
            Assert.Contains("[web] http://loc.sdk.playhub.example/getloc?ip=127.0.0.1", output);
            Assert.Contains("[web] https://cdn.contoso.example/assetbundle/lang_en", output);
            Assert.Equal("en", Host.Pref("SELRILIA.systemLanguage"));
            Assert.Equal("gen-0001", Host.Pref("SELRILIA.GENERATEDID"));
            Assert.Equal("74583x657x8930x903536", Host.Pref("TVP.KeyHash"));
            // A downloaded sprite is stored as a file under the persistent data path, in a folder
            // named after the language.
            Assert.True(File.Exists(Path.Combine((string)Host.Static("Application", "persistentDataPath"), "en", "logo.png")));
            Assert.Contains("[scene] LoginScene", output);
            // The login screen opens with both sign-in forms and the loading panel hidden. Nothing
            // signs in, because no session is saved.
            Assert.Contains("[hide] _loginEmailForm\n[hide] _registerForm\n[hide] panelLoading", output);
            Assert.DoesNotContain("[send] login", output);
        }

        [Fact]
        public void BootWithASavedLanguageSkipsTheIpLookup()
        {
            string output = Host.Run("login-email.json", json =>
            {
                // With a language already saved, boot skips the location lookup and loads that
                // language's asset bundle directly.
                json["prefs"] = new JsonObject { ["SELRILIA.systemLanguage"] = "my" };
                json["steps"] = new JsonArray(new JsonObject { ["wait"] = 3 });
            });
            Assert.DoesNotContain("getloc", output);
            Assert.Contains("[web] https://cdn.contoso.example/assetbundle/lang_my", output);
            Assert.Contains("[scene] LoginScene", output);
        }

        [Fact]
        public void BootShowsTheConnectionErrorPopupWhenAHostFails()
        {
            foreach (string root in new[] { "web/none", "web/boot-nosprites", "web/boot-noconfig" })
            {
                // Each web root makes a different boot request fail, and every one of them ends at
                // the connection error without reaching LoginScene.
                string output = Host.Run("boot-closed.json", json => json["webRoot"] = root);
                Assert.Contains("[text] textMessage: Can't Connect to the Internet", output);
                Assert.DoesNotContain("[scene] LoginScene", output);
            }
            // boot-noconfig: its one sprite answers 404, and nothing is saved in its place
            Assert.False(File.Exists(Path.Combine((string)Host.Static("Application", "persistentDataPath"), "en", "logo.png")));
        }

        [Fact]
        public void BootInMaintenanceLoadsTheMaintenanceScene()
        {
            string output = Host.Run("boot-closed.json");
            Assert.Contains("[scene] maintenance", output);
            Assert.DoesNotContain("[scene] LoginScene", output);
        }

        [Fact]
        public void BootOfAnOldVersionAsksForTheUpdateAndOpensTheStore()
        {
            string output = Host.Run("boot-closed.json", json =>
            {
                // An older version number gets the update popup instead of the maintenance scene.
                // Closing the popup through the added step opens the store URL and then
                // AwakeScene.
                json["version"] = "0.9.0";
                Steps(json).Add(new JsonObject { ["call"] = "PopupErrorScript.OnCloseClicked", ["path"] = "canvas_popup/popupInfoPrefab(Clone)" });
            });
            Assert.Contains("[text] textMessage: you must update your game to continue playing.", output);
            Assert.DoesNotContain("[scene] maintenance", output);
            Assert.Contains("[url] https://store.example/game\n[scene] AwakeScene", output.Replace("\r", ""));
        }

        [Fact]
        public void SavedSessionLogsInAutomaticallyAndKeepsRoleAndLastRoom()
        {
            string output = Host.Run("login-auto.json");
            // A connectivity check request is made before the saved session is used.
            Assert.Contains("[web] http://www.google.com", output);
            Assert.Contains("[send] login {\"userName\":\"player42\",\"password\":\"\",\"zoneName\":\"ProjectG\",\"params\":{\"session\":\"s-42\"", output);
            Assert.Contains("[scene] PreloadScene", output);
            // RoleId and the last-room flag are taken from the login reply.
            Assert.Equal(3, Host.Static("SmartFoxConnection", "RoleId"));
            Assert.True(Host.Static("ServerConnection", "Instance").IsLastJoinedRoom);
        }

        [Fact]
        public void FailedInternetCheckShowsTheNoInternetPopup()
        {
            string output = Host.Run("login-auto.json", json =>
            {
                // Starting at LoginScene with the boot-closed web root makes the connectivity
                // check fail, so the no-internet popup appears and no login is sent.
                json["scene"] = "LoginScene";
                json["webRoot"] = "web/boot-closed";
            });
            Assert.Contains("[text] textTitle: ERROR", output);
            Assert.Contains("[text] textMessage: There is no Internet connection", output);
            Assert.DoesNotContain("[send] login", output);
        }

        [Fact]
        public void PlayNowSendsTheDeviceRequestAndSavesTheSession()
        {
            // The third scenario step is removed for this play-now run.
            string output = Host.Run("boot-to-lobby.json", json => Steps(json).RemoveAt(2));
            // The assertion stops at "timecurrent=", so the time value may be anything. The
            // playnow id asserted next is the generated device id that boot saved.
            Assert.Contains("[web] https://passport.contoso.example/login-now/?device_id=&timecurrent=", output);
            Assert.Contains("&playnow_id=gen-0001", output);
            Assert.Contains("[send] login {\"userName\":\"player42\"", output);
            // On success the passport session, login name, device id and user id are all saved as
            // prefs.
            Assert.Equal("s-42", Host.Pref("TVP.LoginSession"));
            Assert.Equal("player42", Host.Pref("TVP.LoginName"));
            Assert.Equal("dev-1", Host.Pref("TVP.DeviceId"));
            Assert.Equal("42", Host.Pref("TVP.UserId"));
        }

        [Fact]
        public void EmailLoginSignsInThroughThePassportAndTheGameServer()
        {
            // The inserted call runs as the second step, before any sign-in, and returns a vip of
            // 0.
            string output = Host.Run("login-email.json", json => Steps(json).Insert(1, JsonNode.Parse("{\"call\": \"ServerConnection.GetUserVip\", \"path\": \"ServerConnection\"}")));
            Assert.Contains("[return] ServerConnection.GetUserVip: 0", output);
            Assert.Contains("[hide] _baseForm\n[show] _loginEmailForm", output.Replace("\r", ""));
            Assert.Contains("[web] https://passport.contoso.example/login-sdk/?appid=YOUR_APP_ID&email=ann%40mail.example&pass=", output);
            Assert.Contains("[send] login {\"userName\":\"mail43\",\"password\":\"\",\"zoneName\":\"ProjectG\",\"params\":{\"session\":\"s-43\"", output);
            Assert.Contains("[scene] PreloadScene", output);
            Assert.Equal("s-43", Host.Pref("TVP.LoginSession"));
        }

        [Fact]
        public void EmailLoginWithAnEmptyPasswordSendsNothing()
        {
            // With the fourth scenario step removed, the password stays empty, and neither the
            // passport request nor a login is sent.
            string output = Host.Run("login-email.json", json => Steps(json).RemoveAt(3));
            Assert.DoesNotContain("login-sdk", output);
            Assert.DoesNotContain("[send] login", output);
        }

        [Fact]
        public void RefusedEmailLoginShowsLoginFailure()
        {
            string output = Host.Run("login-email.json", RefusingPassport);
            Assert.Contains("[web] https://passport.contoso.example/login-sdk/", output);
            Assert.Contains("[text] textMessage: Login Failure", output);
            Assert.DoesNotContain("[send] login", output);
        }

        [Fact]
        public void FacebookLoginSendsTheTokenAndSignsIn()
        {
            string output = Host.Run("login-facebook.json");
            Assert.Contains("[web] https://passport.contoso.example/login-fb/?token=fb-token-1&appid=YOUR_APP_ID&sig=", output);
            Assert.Contains("[send] login {\"userName\":\"fb44\"", output);
            Assert.Contains("[scene] PreloadScene", output);
        }

        [Fact]
        public void CancelledFacebookLoginSendsNothing()
        {
            // A null token stands for a cancelled Facebook sign-in: no passport request and no
            // login follow.
            string output = Host.Run("login-facebook.json", json => json["facebookToken"] = null);
            Assert.DoesNotContain("login-fb", output);
            Assert.DoesNotContain("[send] login", output);
        }

        [Fact]
        public void RegisterShowsSuccessAndDeletingPlayerRefsClearsSavedData()
        {
            string output = Host.Run("login-register.json");
            Assert.Contains("[hide] _baseForm\n[show] _registerForm", output.Replace("\r", ""));
            // The regex requires that the password goes in the form body, not the query string,
            // and the next assertion checks that it does not appear in the output.
            Assert.Matches(@"\[web\] https://passport.contoso.example/register/\?email=bob%40mail.example&device_id=&sig=\S+ \(form: password\)", output);
            Assert.DoesNotContain("password=secret2", output);
            Assert.Contains("[text] textTitle: Register\n[text] textMessage: Your account have been successfully registered!\n[show] _baseForm\n[hide] _registerForm", output.Replace("\r", ""));
            // Deleting the saved player prefs leaves both KeyHash and the saved language reading
            // as empty strings.
            Assert.Equal("", Host.Pref("TVP.KeyHash"));
            Assert.Equal("", Host.Pref("SELRILIA.systemLanguage"));
        }

        [Fact]
        public void RefusedRegisterShowsFailure()
        {
            string output = Host.Run("login-register.json", RefusingPassport);
            Assert.Contains("[text] textMessage: Failure to register", output);
        }

        [Fact]
        public void LoginErrorCodeClearsTheSavedSession()
        {
            // A non-zero err_code in the login reply's data returns to the base login form and
            // clears the saved session and name.
            string output = Host.Run("login-auto.json", json => json["server"]["login"][0]["params"]["data"]["err_code"] = 5);
            Assert.Contains("[hide] _loginEmailForm\n[hide] _registerForm", output.Replace("\r", ""));
            Assert.DoesNotContain("[scene] PreloadScene", output);
            Assert.Equal("", Host.Pref("TVP.LoginSession"));
            Assert.Equal("", Host.Pref("TVP.LoginName"));
        }

        [Fact]
        public void LoginErrorEventClearsTheSavedSession()
        {
            // A loginError event takes the place of the reply and clears the saved session in the
            // same way.
            string output = Host.Run("login-auto.json", json => json["server"]["login"] = JsonNode.Parse("[{\"type\": \"loginError\", \"params\": {\"errorMessage\": \"bad session\"}}]"));
            Assert.Contains("[hide] _loginEmailForm\n[hide] _registerForm", output.Replace("\r", ""));
            Assert.DoesNotContain("[scene] PreloadScene", output);
            Assert.Equal("", Host.Pref("TVP.LoginSession"));
        }
    }
}
