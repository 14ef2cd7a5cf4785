/*
 * Drives the game client's login flows end to end through GameSession, then checks what the server
 * and the client ended up with. The scripted input layer presses named handlers and fills named
 * fields. UntilShown and Until wait on the rendered screen text or on a condition. The test then
 * checks the server's accounts and sessions and the values the client kept in UserData and
 * PlayerPrefs. Server state is shared with the server's own threads, so every read or change of it
 * that needs consistency happens under State.Sync. Helpers seed a registered account, start a game
 * with a remembered login, collect server log lines, set a Facebook identity through environment
 * variables, and log the same account in from a second connection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Host;
using Scripts.Network;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using StandInServer;
using TELRINIA.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoginTests
    {
        /// <summary>
        /// These credentials pass every client-side check: the name is at least 6 characters and
        /// the password is 10 letters and digits, so only the server can refuse them.
        /// </summary>
        const string Name = "lan_nguyen", Pass = "matkhau123";
        /// <summary>
        /// Screen line of the lobby's display name when the device guest is signed in; waiting for
        /// it is how a test knows the startup guest sign-in has finished.
        /// </summary>
        const string Guest = "txtDisplayName: Standalone PC";
        /// <summary>
        /// The same dialog text appears when the server is down at start and when an auto login is
        /// refused (see AutoLoginRefusedShowsTheDialogWhoseOkPlaysAsGuest).
        /// </summary>
        const string NoServer = "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!";

        // An account registered earlier (as user/register leaves it).
        static Account Member(GameSession game, string name = Name, string pass = Pass)
        {
            // The server runs on its own threads, so the account is created and its password set
            // under the state lock in one step.
            lock (game.Server.State.Sync)
            {
                var a = game.Server.State.Create(game.Server.Settings, name, name);
                // Stored as the MD5 of the plain password, the same form the client keeps in
                // UserData["password"].
                a.PasswordMd5 = GameServer.Md5(pass);
                return a;
            }
        }

        // A game started on a device where the member signed in before (name and password remembered, auto login on).
        static GameSession MemberGame(Action<ServerSettings> settings = null, string pass = Pass)
        {
            // start: false holds back the first scene, so the account and the remembered login are
            // in place before the client first reads them; LoadFirstScene then starts it.
            var game = new GameSession(settings, start: false);
            Member(game);
            UserData.SetString("uname", Name);
            // The client remembers the hash, not the plain text; passing a pass that differs from
            // the account's gives a remembered login the server refuses.
            UserData.SetString("password", GameServer.Md5(pass));
            UserData.SetString("auto_login", "1");
            EngineHost.LoadFirstScene(Scenes.First);
            return game;
        }

        /// <summary>
        /// Replaces the server's log sink, so only messages logged after this call are collected;
        /// tests install it after the startup sign-in to check which requests a later action made.
        /// </summary>
        static List<string> ServerLog(GameSession game)
        {
            var log = new List<string>();
            // The server calls Log from its threads while the test reads the list, so both sides
            // lock the list.
            game.Server.Log = m => { lock (log) { log.Add(m); } };
            return log;
        }

        static bool Logged(List<string> log, string text)
        {
            lock (log)
            {
                // Substring match, so a request path plus its status (for example
                // "/user/request-glc -> 200") can be looked for without the rest of the line.
                return log.Any(m => m.Contains(text));
            }
        }

        /// <summary>
        /// Single throws unless there is exactly one account, so every caller also asserts that no
        /// second account was created.
        /// </summary>
        static Account Only(GameSession game) => game.Server.State.Accounts.Values.Single();

        static void Ok(GameSession game) => game.Input.Press("ModalDialog", "OkClick");

        // ---- 1. guest ----

        [Fact]
        public void PlayNowSignsInAsTheDeviceGuestAndOpensTheLobby()
        {
            // With nothing remembered on the device, a default session signs in as the device
            // guest at start.
            using var game = new GameSession();
            game.UntilShown(Guest);
            Account guest = Only(game);
            Assert.True(guest.IsGuest);
            Assert.DoesNotContain("panelLogin", game.Screen);

            game.Input.Press("HUDCanvas", "load_scene_login");
            game.Input.Press("login", "PlayNow_Onclick");
            game.Until(() => !game.Screen.Contains("panelLogin"));
            game.UntilShown(Guest);
            // Same object, not just an equal one: Play Now reuses the guest account for this
            // device instead of creating another.
            Assert.Same(guest, Only(game));
            Assert.Equal("1", UserData.GetString("is_login_play_now"));
            Assert.Equal(1, PlayerPrefs.GetInt("PlayNow"));
        }

        [Fact]
        public void PlayNowWithTheServerDownShowsTheConnectionDialog()
        {
            using var game = new GameSession(start: false);
            // Stopped before the first scene loads, so the very first sign-in attempt fails and
            // the client must stay on the Login scene.
            game.Server.Stop();
            EngineHost.LoadFirstScene(Scenes.First);
            game.UntilShown("txtContent: " + NoServer);
            Assert.Contains("txtTitle: Lỗi đăng nhập", game.Screen);
            Assert.Contains("scene: Login", game.Screen);
        }

        // ---- 2. sign-in ----

        [Fact]
        public void SignInOpensTheLobbyAsThePlayerAndRemembersTheLogin()
        {
            using var game = new GameSession();
            // The account is added while the client is already running as guest; the explicit
            // sign-in below must find it on the server.
            Member(game);
            game.UntilShown(Guest);
            game.Input.Press("HUDCanvas", "load_scene_login");
            game.Input.Set("login.txtUserNameLogin", Name);
            game.Input.Set("login.txtPasswordLogin", Pass);
            game.Input.Press("login", "SignIn");
            game.UntilShown("txtDisplayName: " + Name);
            Assert.DoesNotContain("panelLogin", game.Screen);
            Assert.Equal(Name, UserData.GetString("uname"));
            Assert.Equal(GameServer.Md5(Pass), UserData.GetString("password"));
            Assert.Equal("1", UserData.GetString("auto_login"));
            // An explicit sign-in turns off the Play Now flags that the startup guest sign-in had
            // set to "1".
            Assert.Equal("0", UserData.GetString("is_login_play_now"));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayNow"));
            // The next start signs in with what was kept; the login form's password stays empty.
            game.Restart();
            game.UntilShown("txtDisplayName: " + Name);
            game.Input.Press("HUDCanvas", "load_scene_login");
            // Restart signs in again from UserData; the form's password field stays empty even
            // though a password hash is stored.
            Assert.Equal("", HostCommands.TextOf("login.txtPasswordLogin"));
        }

        [Fact]
        public void SignInChecksTheNameAndPasswordBeforeSending()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            // Installed after the guest sign-in, so any "/user/login" line could only come from
            // the three presses below.
            var log = ServerLog(game);
            game.Input.Press("HUDCanvas", "load_scene_login");
            // One case each for an empty name, an empty password and a malformed name; each must
            // be caught before anything is sent.
            foreach (var (name, pass, message) in new[]
            {
                ("", Pass, "Hãy điền tên đăng nhập!"),
                (Name, "", "Hãy điền mật khẩu!"),
                ("_lan..nguyen", Pass, "Tên đăng nhập không hợp lệ"),
            })
            {
                game.Input.Set("login.txtUserNameLogin", name);
                game.Input.Set("login.txtPasswordLogin", pass);
                game.Input.Press("login", "SignIn");
                game.UntilShown("txtContent: " + message);
                Ok(game);
                // Waiting for the dialog to go keeps the next case's UntilShown from matching the
                // previous case's dialog.
                game.Until(() => !game.Screen.Contains(message), 2);
            }
            // The trailing space keeps this from matching other paths that start the same way,
            // such as "/user/login-guest" or "/user/login-by-device".
            Assert.False(Logged(log, "/user/login "));
        }

        [Fact]
        public void SignInWithAWrongPasswordShowsTheServerMessageAndPlaysOnAsGuest()
        {
            using var game = new GameSession();
            Member(game);
            game.UntilShown(Guest);
            // Two accounts exist here, the seeded member and the guest, so the guest is picked by
            // IsGuest instead of with Only.
            Account guest = game.Server.State.Accounts.Values.Single(a => a.IsGuest);
            game.Input.Press("HUDCanvas", "load_scene_login");
            game.Input.Set("login.txtUserNameLogin", Name);
            game.Input.Set("login.txtPasswordLogin", "sai_mat_khau");
            game.Input.Press("login", "SignIn");
            game.UntilShown("txtContent: Mật khẩu không chính xác!");
            Assert.Contains("txtTitle: LỖI ĐĂNG NHẬP", game.Screen);
            Ok(game);
            // A short wait after OK shows that nothing else follows the refusal: the guest stays
            // on screen and its server session stays open.
            game.Input.Wait(0.5f);
            Assert.Contains(Guest, game.Screen);
            Assert.NotNull(game.Server.SessionOf(guest));
            Assert.Equal("1", UserData.GetString("is_login_play_now"));
            // The failed name is not remembered; uname is left as the empty string.
            Assert.Equal("", UserData.GetString("uname"));
        }

        // ---- 3. registration ----

        internal static void OpenRegister(GameSession game)
        {
            // The register HUD button opens the login panel first, and btnDangKy then switches it
            // to the registration form.
            game.Input.Press("HUDCanvas", "load_scene_dangky");
            game.Input.Press("login", "btnDangKy");
        }

        internal static void FillRegister(GameSession game, string name, string pass, string confirm, string captcha = null)
        {
            game.Input.Set("login.txtUserNameRegist", name);
            game.Input.Set("login.txtPasswordRegist", pass);
            game.Input.Set("login.txtPasswordRegistConfirm", confirm);
            // With captcha null, the shown captcha is copied in lower case; registration still
            // succeeds in RegisterWithTheCaptchaOpensTheLobbySignedIn, so the check ignores case.
            // Passing "" leaves the field empty on purpose.
            game.Input.Set("login.txtCaptchaInput", captcha ?? HostCommands.TextOf("login.txtCaptcha").ToLower());
        }

        [Fact]
        public void RegisterWithTheCaptchaOpensTheLobbySignedIn()
        {
            // Tai xiu rounds of one second for betting and one for the result, so a round ends
            // soon after the admin scene opens below.
            using var game = new GameSession(s => s.TaiXiuBetSeconds = s.TaiXiuResultSeconds = 1);
            game.UntilShown(Guest);
            OpenRegister(game);
            Assert.Matches("^[A-Z0-9]{4}$", HostCommands.TextOf("login.txtCaptcha"));
            FillRegister(game, Name, Pass, Pass);
            game.Input.Press("login", "SignUp");
            game.UntilShown("txtDisplayName: " + Name);
            Assert.DoesNotContain("panelDangKy", game.Screen);
            Account a = game.Server.State.ByUsername(Name);
            // The guest's connection is closed: one zone session, the new player's.
            game.Until(() => game.Server.Sessions().Count == 1, 5);
            Assert.Same(a, game.Server.Sessions()[0].Account);
            // On the operator's screen the closed lobby no longer answers a round's end.
            int rounds = game.Server.TaiXiuHistory.Count;
            game.Input.Run("scene " + TaiXiu.AdminScene);
            game.Until(() => { lock (game.Server.State.Sync) { return game.Server.TaiXiuHistory.Count > rounds; } });
            game.Input.Wait(0.5f);
            // Any exception thrown by a handler left over from the closed lobby would show up in
            // EngineHost.Errors.
            Assert.Empty(EngineHost.Errors);
            Assert.Equal(GameServer.Md5(Pass), a.PasswordMd5);
            Assert.Equal(Name, UserData.GetString("uname"));
            Assert.Equal(GameServer.Md5(Pass), UserData.GetString("password"));
            Assert.Equal("1", UserData.GetString("auto_login"));
        }

        [Fact]
        public void RegisterChecksTheFieldsBeforeSending()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            var log = ServerLog(game);
            OpenRegister(game);
            // Six cases in order: empty name, name under 6 characters, password under 6,
            // mismatched confirmation, a special character in the name, and one in the password.
            foreach (var (name, pass, confirm, message) in new[]
            {
                ("", Pass, Pass, "Hãy điền tên đăng nhập!"),
                ("lan", Pass, Pass, "Tên đăng nhập phải dài ít nhất 6 ký tự!"),
                (Name, "12345", "12345", "Mật khẩu phải dài ít nhất 6 ký tự!"),
                (Name, Pass, Pass + "x", "Mật khẩu xác nhận không chính xác!"),
                ("lan nguyen!", Pass, Pass, "Tên đăng ký không được chứa các ký tự đặc biệt!"),
                (Name, "mat khau!", "mat khau!", "Mật khẩu không được chứa các ký tự đặc biệt!"),
            })
            {
                FillRegister(game, name, pass, confirm);
                game.Input.Press("login", "SignUp");
                game.UntilShown("txtContent: " + message);
                Ok(game);
                game.Until(() => !game.Screen.Contains(message), 2);
            }
            // No registration request reached the server for any of the six cases.
            Assert.False(Logged(log, "/user/register"));
        }

        [Fact]
        public void RegisterNeedsTheCaptchaAndAWrongOneMakesANewOne()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            OpenRegister(game);
            // An empty captcha answer is refused on the client with its own message, before the
            // captcha is compared.
            FillRegister(game, Name, Pass, Pass, "");
            game.Input.Press("login", "SignUp");
            game.UntilShown("txtContent: Hãy nhập chuỗi xác minh!");
            Ok(game);

            string captcha = HostCommands.TextOf("login.txtCaptcha");
            // The guess is always different from the shown captcha: if the captcha is "ZZZZ" the
            // guess is "YYYY", otherwise it is "ZZZZ".
            FillRegister(game, Name, Pass, Pass, captcha == "ZZZZ" ? "YYYY" : "ZZZZ");
            game.Input.Press("login", "SignUp");
            game.UntilShown("txtContent: Chuỗi xác minh không chính xác!");
            // The captcha stays the same while the error dialog is open and is replaced only after
            // OK.
            Assert.Equal(captcha, HostCommands.TextOf("login.txtCaptcha"));
            Ok(game);
            game.Until(() => HostCommands.TextOf("login.txtCaptcha") != captcha, 2);
            // Neither attempt reached account creation.
            Assert.Null(game.Server.State.ByUsername(Name));
        }

        [Fact]
        public void RegisterATakenNameShowsTheServerMessageAndANewCaptcha()
        {
            using var game = new GameSession();
            Member(game);
            game.UntilShown(Guest);
            OpenRegister(game);
            // Captured before the send, so the wait below shows that a refusal from the server
            // also replaces the captcha.
            string captcha = HostCommands.TextOf("login.txtCaptcha");
            FillRegister(game, Name, "khac123", "khac123");
            game.Input.Press("login", "SignUp");
            game.UntilShown("txtContent: Tên đăng nhập đã tồn tại!");
            Ok(game);
            game.Until(() => HostCommands.TextOf("login.txtCaptcha") != captcha, 2);
            Assert.Contains("panelDangKy", game.Screen);
            // The taken name keeps its original password; the refused registration with "khac123"
            // changed nothing.
            Assert.Equal(GameServer.Md5(Pass), game.Server.State.ByUsername(Name).PasswordMd5);
        }

        // ---- 4. auto login ----

        [Fact]
        public void AutoLoginAtStartSignsInAsTheRememberedPlayer()
        {
            using var game = MemberGame();
            game.UntilShown("txtDisplayName: " + Name);
            // Auto login signs in as the member directly, so no guest account is ever created.
            Assert.Single(game.Server.State.Accounts);
            Assert.NotNull(game.Server.SessionOf(Only(game)));
        }

        [Fact]
        public void AutoLoginRefusedShowsTheDialogWhoseOkPlaysAsGuest()
        {
            // The remembered hash is of a different password, so the server refuses the auto login
            // and the client shows the connection dialog; OK then falls back to a guest.
            using var game = MemberGame(pass: "mat_khau_cu");
            game.UntilShown("txtContent: " + NoServer);
            Assert.Contains("scene: Login", game.Screen);
            Ok(game);
            game.UntilShown(Guest);
            Assert.Contains(game.Server.State.Accounts.Values, a => a.IsGuest);
        }

        // ---- 5. Facebook ----

        static void AsFacebookUser(string id, string name, Action run)
        {
            // The previous values are saved so the finally block can put them back even if run
            // throws; restoring a null value deletes the variable.
            string oldId = Environment.GetEnvironmentVariable("FB_USER_ID"), oldName = Environment.GetEnvironmentVariable("FB_USER_NAME");
            Environment.SetEnvironmentVariable("FB_USER_ID", id);
            Environment.SetEnvironmentVariable("FB_USER_NAME", name);
            try
            {
                run();
            }
            finally
            {
                Environment.SetEnvironmentVariable("FB_USER_ID", oldId);
                Environment.SetEnvironmentVariable("FB_USER_NAME", oldName);
            }
        }

        [Fact]
        public void FacebookLoginSignsInWithTheFacebookName()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            AsFacebookUser("fb-2001", "Lan Nguyen", () =>
            {
                game.Input.Press("HUDCanvas", "load_scene_login");
                game.Input.Press("login", "btnLoginFacebook");
                game.UntilShown("txtDisplayName: Lan Nguyen");
            });
            // The Facebook id read from FB_USER_ID becomes the account's FacebookId and is also
            // kept client-side in StaticData.SOCIAL_ID.
            Assert.Equal("fb-2001", game.Server.State.ByFacebook("fb-2001").FacebookId);
            Assert.Equal("1", UserData.GetString("is_login_fb"));
            Assert.Equal("fb-2001", StaticData.SOCIAL_ID);
        }

        [Fact]
        public void FacebookDisplayNameCanBeChosenButNotLeftEmpty()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            // The name panel is switched on directly on the found login component instead of
            // through a user flow.
            var lg = game.Find<login>();
            game.Input.Press("HUDCanvas", "load_scene_login");
            lg.fbChangeNamePanel.SetActive(true);
            // Pressing OK with an empty name is refused with a dialog, and the panel stays open
            // for a second try.
            game.Input.Press("login", "Ok_changeNameFB");
            game.UntilShown("txtContent: Hãy điền tên hiển thị!");
            Ok(game);
            game.Input.Set("login.txtnameFB", "Hoa Mai");
            game.Input.Press("login", "Ok_changeNameFB");
            game.Input.Press("login", "close_fbChangeNamePanel");
            Assert.DoesNotContain("fbChangeNamePanel", game.Screen);

            // The Facebook profile name differs from the chosen "Hoa Mai", and the chosen name is
            // the one the account and the lobby get.
            AsFacebookUser("fb-2002", "Lan Nguyen", () =>
            {
                game.Input.Press("login", "btnLoginFacebook");
                game.UntilShown("txtDisplayName: Hoa Mai");
            });
            Assert.Equal("Hoa Mai", game.Server.State.ByFacebook("fb-2002").DisplayName);
        }

        [Fact]
        public void FacebookLoginCancelledStaysAGuest()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            var log = ServerLog(game);
            // An empty id with a null name plays a cancelled Facebook login: the button must
            // become usable again and no request may be sent.
            AsFacebookUser("", null, () => game.Input.Press("login", "btnLoginFacebook"));
            game.Input.Wait(0.5f);
            Assert.Contains(Guest, game.Screen);
            Assert.True(game.Find<login>().btnFaceBook.interactable);
            Assert.False(Logged(log, "login-by-facebook"));
        }

        // ---- 6, 7. forgot password, closing the panels ----

        [Fact]
        public void ForgotPasswordShowsTheHotlineFromTheAppConfig()
        {
            // The hotline comes from the server settings through the app config that the client
            // fetches.
            using var game = new GameSession(s => s.HotLine = "19008888");
            game.UntilShown(Guest);
            // The forgot-password text is built from Config.KW_CONTACT_PHONE, so the form opens
            // only after the config has arrived.
            game.Until(() => Config.KW_CONTACT_PHONE == "19008888");
            game.Input.Press("HUDCanvas", "load_scene_login");
            game.Input.Press("login", "ShowForgotPasswordForm");
            game.UntilShown("txtContent: Hãy liên lạc tới số 19008888 của hệ thống chăm sóc khách hàng để được hỗ trợ!");
        }

        [Fact]
        public void TheLoginAndRegisterPanelsClose()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            game.Input.Press("HUDCanvas", "load_scene_login");
            game.Input.Press("HUDCanvas", "load_scene_dangky");
            // Both panels are open at once, so each close button is checked on its own panel while
            // the other is still open.
            Assert.Contains("open: panelLogin, panelDangKy", game.Screen);
            game.Input.Press("login", "btnCloseDangKy_Onclick");
            Assert.DoesNotContain("panelDangKy", game.Screen);
            game.Input.Press("login", "btnCloseLogin_Onclick");
            Assert.DoesNotContain("panelLogin", game.Screen);
        }

        // ---- 8. logout ----

        [Fact]
        public void LogoutAsksFirstAndOkPlaysOnAsGuest()
        {
            using var game = MemberGame();
            game.UntilShown("txtDisplayName: " + Name);
            Account member = Only(game);
            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("txtContent: Bạn muốn đăng xuất tài khoản?");
            // Cancel must leave the member signed in: the dialog goes away, the name stays, and
            // the server session stays open.
            game.Input.Press("ModalDialog", "CancelClick");
            game.Until(() => !game.Screen.Contains("đăng xuất"), 2);
            Assert.Contains("txtDisplayName: " + Name, game.Screen);
            Assert.NotNull(game.Server.SessionOf(member));

            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("txtContent: Bạn muốn đăng xuất tài khoản?");
            Ok(game);
            // OK signs in a guest on a new session, and the member's session ends; the two
            // conditions are awaited separately because they need not happen in that order.
            game.Until(() => { lock (game.Server.State.Sync) { return game.Server.State.Accounts.Values.Any(a => a.IsGuest && game.Server.SessionOf(a) != null); } });
            game.Until(() => game.Server.SessionOf(member) == null, 5);
            // Logging out turns auto login off, so the next start does not sign the member in
            // again.
            Assert.Equal("0", UserData.GetString("auto_login"));
            Assert.Equal("1", UserData.GetString("is_login_play_now"));
            Assert.DoesNotContain("txtDisplayName: " + Name, game.Screen);

            // Signed in again: one player card, with the name and balance.
            game.Input.Press("HUDCanvas", "load_scene_login");
            game.Input.Set("login.txtUserNameLogin", Name);
            game.Input.Set("login.txtPasswordLogin", Pass);
            game.Input.Press("login", "SignIn");
            game.UntilShown("txtDisplayName: " + Name);
            game.Input.Wait(1);
            // Exactly two avatar lines, the name and the cash, show that signing in again does not
            // add a second player card; the cash is StartBalance formatted by GetFriendlyNumber.
            Assert.Equal(new[] { "HUDCanvas/Avatar/txtDisplayName: " + Name, "HUDCanvas/Avatar/txtCash: " + Syrevia.Commons.GetFriendlyNumber(game.Server.Settings.StartBalance) },
                game.Screen.Split('\n').Where(l => l.Contains("/Avatar/")));
        }

        [Fact]
        public void LogoutFromTheSettingsAlsoClosesThem()
        {
            using var game = MemberGame();
            game.UntilShown("txtDisplayName: " + Name);
            Account member = Only(game);
            game.Input.Press("HUDCanvas", "setting_Click");
            game.Input.Press("HUDCanvas", "DangXuat");
            game.UntilShown("txtContent: Bạn muốn đăng xuất tài khoản?");
            Ok(game);
            game.Until(() => { lock (game.Server.State.Sync) { return game.Server.State.Accounts.Values.Any(a => a.IsGuest && game.Server.SessionOf(a) != null); } });
            game.Until(() => game.Server.SessionOf(member) == null, 5);
            // Logging out from inside the settings dialog also closes that dialog.
            Assert.DoesNotContain("settingDialog", game.Screen);
        }

        // ---- 9. lost connection ----

        // The same account signs in on another device: a web sign-in, then a zone login on a new connection.
        static void SignsInElsewhere(GameSession game, Account a)
        {
            // NewSession and the read of the GameLoginCode it issues happen under one lock, so the
            // code read is the one for this new session.
            string code;
            lock (game.Server.State.Sync)
            {
                game.Server.State.NewSession(a);
                code = a.GameLoginCode;
            }
            // The zone login frame: zone name and user id at the top level, and the login code
            // inside "params", encoded as one line by SfsWire.
            var p = new SFSObject();
            p.PutUtfString("gameLoginCode", code);
            var b = new SFSObject();
            b.PutUtfString("zone", Config.SFS_INIT_ZONE);
            b.PutUtfString("user", a.UserId);
            b.PutSFSObject("params", p);
            using var tcp = new TcpClient();
            tcp.Connect(IPAddress.Loopback, game.Server.SfsPort);
            var io = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            io.WriteLine(SfsWire.Encode("login", b));
            // Reading one reply line makes the helper return only after the server has handled the
            // login; leaving the using scope then closes this extra connection.
            new StreamReader(tcp.GetStream()).ReadLine();
        }

        [Fact]
        public void KickedByALoginElsewhereShowsItsTextAndClosePlaysAsGuest()
        {
            using var game = MemberGame();
            game.UntilShown("txtDisplayName: " + Name);
            SignsInElsewhere(game, Only(game));
            game.UntilShown("txtContent: Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.");
            Assert.Contains("txtTitle: LỖI KẾT NỐI", game.Screen);
            // When the client is kicked it already falls back to Play Now, before OK is pressed.
            Assert.Equal("1", UserData.GetString("is_login_play_now"));
            Ok(game);
            game.Until(() => { lock (game.Server.State.Sync) { return game.Server.State.Accounts.Values.Any(a => a.IsGuest && game.Server.SessionOf(a) != null); } });
        }

        [Fact]
        public void LostConnectionTextsForIdleAndAnyOtherReason()
        {
            // A 0.3 idle limit makes the server drop a client that sends nothing almost at once;
            // the using block disposes this game before the second one starts.
            using (var game = new GameSession(s => s.IdleSeconds = 0.3))
            {
                game.UntilShown("txtContent: Kết nối tới máy chủ bị gián đoạn do người chơi không thực hiện thao tác nào trong thời gian dài. Vui lòng đăng nhập lại");
            }
            using (var game = new GameSession())
            {
                game.UntilShown(Guest);
                // Stopping the server in the middle of a session gives the general lost-connection
                // text, not the idle one.
                game.Server.Stop();
                game.UntilShown("txtContent: Kết nối tới máy chủ bị gián đoạn, vui lòng thử đăng nhập lại.");
            }
        }

        [Fact]
        public void AFailedGameServerConnectionShowsItsDialog()
        {
            using var game = new GameSession(start: false);
            // Binding port 0 gets a free port from the OS; after Stop nothing listens there, so
            // the client's game server connection to that port is refused.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            Config.SFS_DEFAULT_TCP_PORT = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            EngineHost.LoadFirstScene(Scenes.First);
            game.UntilShown("txtContent: Không kết nối được tới máy chủ, vui lòng thử lại sau.");
            // This failure keeps the client on the Games scene with a close button, unlike the
            // Login-scene dialog for a failed web sign-in.
            Assert.Contains("scene: Games", game.Screen);
            Assert.Contains("ĐÓNG", game.Screen);
        }

        // ---- 10. zone login refused ----

        // A member opens a slot game's room list and comes back to the lobby, which logs in to the zone again.
        // Returns once the member is in the zone on a new connection.
        static void ToSlotLobbyAndBack(GameSession game, Account member)
        {
            // Remembered so the wait below can tell the reconnection apart from the session that
            // already existed.
            SfsSession before = game.Server.SessionOf(member);
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("scene: Games");
            // The pattern match needs a non-null session that is a different object from before,
            // which means a new zone login on a new connection.
            game.Until(() => game.Server.SessionOf(member) is SfsSession s && s != before);
        }

        [Fact]
        public void AStaleLoginCodeIsRenewedAndTheZoneLoginRetried()
        {
            using var game = MemberGame();
            game.UntilShown("txtDisplayName: " + Name);
            Account member = Only(game);
            var log = ServerLog(game);
            lock (game.Server.State.Sync)
            {
                // Issuing a new code on the server makes the code the client holds stale, so the
                // next zone login made with it is refused.
                game.Server.State.NewLoginCode(member);
            }
            ToSlotLobbyAndBack(game, member);
            game.UntilShown("txtDisplayName: " + Name);
            // The client renews only the code with request-glc and retries the zone login; it does
            // not repeat the password sign-in.
            Assert.True(Logged(log, "/user/request-glc -> 200"));
            Assert.False(Logged(log, "/user/login "));
            game.Until(() => !game.Screen.Contains("Loading"), 5);
        }

        [Fact]
        public void ASecondZoneLoginFailureShowsTheDialogAndGoesBackToLogin()
        {
            // With the server's zone set to "OtherZone", the zone login keeps failing even after
            // the code is renewed, so the retry also fails and the dialog appears.
            using var game = new GameSession(s => s.Zone = "OtherZone");
            var log = ServerLog(game);
            game.UntilShown("txtContent: Không kết nối được tới máy chủ, vui lòng thử lại sau.");
            Assert.True(Logged(log, "/user/request-glc -> 200"));
            Ok(game);
            // OK after the second failure leads to a guest sign-in, seen as a successful
            // "/user/login-guest" request.
            game.Until(() => Logged(log, "/user/login-guest -> 200"));
        }

        // The web session ended (the code request is refused): the lobby loading again (as after a
        // game, or NetworkSignal after a network change) signs in again the way the player did.
        [Theory]
        [InlineData("password", "/user/login -> 200")]
        [InlineData("facebook", "/user/login-by-facebook -> 200")]
        [InlineData("guest", "/user/login-by-device -> 200")]
        public void ARefusedCodeRequestSignsInAgainTheWayThePlayerDid(string way, string path)
        {
            // The password case starts with a remembered member; the other two start as the device
            // guest, and the Facebook case then signs in through Facebook.
            using var game = way == "password" ? MemberGame() : new GameSession();
            game.UntilShown(way == "password" ? "txtDisplayName: " + Name : Guest);
            if (way == "facebook")
            {
                AsFacebookUser("fb-2003", "Lan Nguyen", () => game.Input.Press("login", "btnLoginFacebook"));
                game.UntilShown("txtDisplayName: Lan Nguyen");
            }
            // The account the client currently believes it is signed in as.
            Account player = game.Server.State.ById(StaticData.user.userId);
            SfsSession before = game.Server.SessionOf(player);
            var log = ServerLog(game);
            lock (game.Server.State.Sync)
            {
                // Clearing both the access token and the login code makes the server refuse the
                // code request, which plays an expired web session.
                player.AccessToken = null;
                player.GameLoginCode = null;
            }
            // Loading the Games scene again starts the lobby's zone login, which first asks for a
            // new code.
            AutoFade.LoadLevel("Games");
            game.Until(() => game.Server.SessionOf(player) is SfsSession s && s != before);
            Assert.True(Logged(log, "Phiên đăng nhập đã hết hạn"));
            // Each way of signing in is repeated with its own request: password, Facebook or
            // device.
            Assert.True(Logged(log, path));
        }

        [Fact]
        public void ZoneLoginErrorSixShowsTheServerMessage()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            var p = SFSObject.NewInstance();
            p.PutUtfString(Syrevia.Params.LOGIN_CODE, StaticData.user.gameLoginCode);
            // A second zone login, sent on the connection that is already logged in and with the
            // current code; the server answers with an error, and its message is shown in the
            // dialog.
            ConnectionManager.Connection.Send(new LoginRequest(StaticData.user.userId, "", Config.SFS_INIT_ZONE, p));
            game.UntilShown("txtContent: Bạn đã đăng nhập rồi.");
            Assert.Contains("txtTitle: LỖI KẾT NỐI", game.Screen);
        }

        // ---- 11. accounts kept across a restart ----

        [Fact]
        public void AfterARestartTheRegisteredPlayerIsSignedInAgainWithBalanceMailAndHistory()
        {
            using var game = new GameSession();
            game.UntilShown(Guest);
            OpenRegister(game);
            FillRegister(game, Name, Pass, Pass);
            game.Input.Press("login", "SignUp");
            game.UntilShown("txtDisplayName: " + Name);
            lock (game.Server.State.Sync)
            {
                // Balance and history are changed under one lock, so the restart below sees both
                // changes.
                game.Server.State.ByUsername(Name).Balance = 12345;
                game.Server.RecordEx(game.Server.State.ByUsername(Name), -37655, "Chơi");
                // An hour online so far, and a card from the shop.
                game.Server.State.ByUsername(Name).OnlineSince -= 3_600_000;
                game.Server.Exchanges.Add(new Exchange { UserId = StaticData.user.userId, Provider = "VT", Commodity = "VT10" });
            }
            game.Restart();
            game.UntilShown("txtDisplayName: " + Name);
            // The cash line shows the saved balance 12345 with a thousands separator.
            game.UntilShown("txtCash: 12,345");
            // Exactly one mail is in the inbox after the restart.
            Assert.Single(game.Server.State.Inbox(StaticData.user.userId));
            Assert.Single(game.Server.History, t => t.UserId == StaticData.user.userId);
            Assert.True(game.Server.State.ByUsername(Name).PlayedMs >= 3_600_000);
            Assert.Single(game.Server.Exchanges, e => e.UserId == StaticData.user.userId && e.Commodity == "VT10");
        }
    }
}
