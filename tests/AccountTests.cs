/*
 * Runs the client against an in-process server through GameSession and checks the account screens
 * end to end. The tests change the player's server account under the state lock, press UI handlers
 * by object and method name, and wait on the text dump of the screen (game.Screen) or on component
 * state. Lobby gives a guest who is logged in when the session starts. Member first creates an
 * account and the saved credentials, then loads the first scene so that auto login signs in. The
 * tests cover the profile, password and phone changes, gift codes, VIP exchange, avatars, the
 * history tabs and row options, friends and invitations, and history written by a real round.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Host;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Requests;
using StandInServer;
using Syrevia.Game;
using TELRINIA.UI.Game;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Name is the login for both the seeded account and the saved credentials. Pass only ever
        /// reaches the server and UserData as its MD5 hash.
        /// </summary>
        const string Name = "nguoi_choi", Pass = "matkhau1";

        // A guest in the lobby.
        static GameSession Lobby()
        {
            var game = new GameSession();
            // A non-empty display name shows that login has finished and the user data has
            // arrived.
            game.Until(() => !string.IsNullOrEmpty(StaticData.baseUser.displayName));
            // The player card takes the login's avatar once the HUD shows it.
            game.Input.Wait(1);
            return game;
        }

        // A member who signed in on this device before (auto login); setup runs on the server first.
        static GameSession Member(Action<GameServer, Account> setup = null)
        {
            // With start: false the scene is not loaded yet, so the account and the saved login
            // can be put in place first; LoadFirstScene below then starts the client with uname,
            // password and auto_login already set.
            var game = new GameSession(start: false);
            lock (game.Server.State.Sync)
            {
                // The account is created and the setup callback runs inside the same lock, so the
                // server sees the account only once it is complete.
                var me = game.Server.State.Create(game.Server.Settings, Name, "Lan Anh");
                me.PasswordMd5 = GameServer.Md5(Pass);
                setup?.Invoke(game.Server, me);
            }
            UserData.SetString("uname", Name);
            // The saved password is the MD5 hash, the same value the server keeps in PasswordMd5.
            UserData.SetString("password", GameServer.Md5(Pass));
            UserData.SetString("auto_login", "1");
            EngineHost.LoadFirstScene(Scenes.First);
            game.Until(() => !string.IsNullOrEmpty(StaticData.baseUser.displayName));
            // The player card takes the login's avatar once the HUD shows it.
            game.Input.Wait(1);
            return game;
        }

        /// <summary>
        /// Finds the player's server account by the user id the client got at login; callers must
        /// hold the state lock.
        /// </summary>
        static Account Me(GameSession game) => game.Server.State.ById(StaticData.user.userId);

        /// <summary>
        /// Creates another account whose login and display name are both name; the caller must hold
        /// the state lock.
        /// </summary>
        static Account Other(GameServer server, string name) => server.State.Create(server.Settings, name, name);

        /// <summary>
        /// Runs the change on the player's account under the state lock, so it cannot interleave
        /// with the server's own handling.
        /// </summary>
        static void OnServer(GameSession game, Action<GameServer, Account> change)
        {
            lock (game.Server.State.Sync)
            {
                change(game.Server, Me(game));
            }
        }

        /// <summary>
        /// Reads from the player's account under the same lock and returns the result to the test
        /// thread.
        /// </summary>
        static T OnServer<T>(GameSession game, Func<Account, T> read)
        {
            lock (game.Server.State.Sync)
            {
                return read(Me(game));
            }
        }

        static void OpenProfile(GameSession game)
        {
            game.Input.Press("HUD", "profile_Click");
            // The UID line appears only once the profile is filled in with this player's id.
            game.UntilShown("txt_UID: " + StaticData.user.userId);
        }

        // The profile's avatar picker, with its 21 avatars listed.
        static void OpenAvatarPicker(GameSession game)
        {
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "ChangeAvaOnClick");
            // Counts screen lines that show an avatar image; the picker is ready only once all 21
            // are listed.
            game.Until(() => game.Screen.Split('\n').Count(l => l.Contains("AvatarItem(Clone)/ImaAvatar: [image] avatar_")) == 21);
        }

        /// <summary>
        /// Waits for a dialog with this text, dismisses it with OK, then gives the UI 0.2 s to
        /// settle before the next step.
        /// </summary>
        static void Ok(GameSession game, string text)
        {
            game.UntilShown(text);
            game.Input.Press("ModalDialog", "OkClick");
            game.Input.Wait(0.2f);
        }

        // ---- profile ----

        [Fact]
        public void ProfileShowsNameIdBalanceVipPlayTimeAndResults()
        {
            using var game = Lobby();
            // 3,000,000,000 ms of play is more than an int holds.
            OnServer(game, (s, me) => { me.VipPoints = 150; me.PlayedMs = 3_000_000_000; me.Plays = 4; me.Wins = 1; });
            OpenProfile(game);
            string screen = game.Screen;
            Assert.Contains("txt_name: Standalone PC", screen);
            Assert.Contains("txt_Money: 50,000", screen);
            Assert.Contains("txt_Vip: 1", screen);
            // 3,000,000,000 ms / 60,000 = 50,000 minutes, shown as 833 hours 20 minutes, since 833
            // × 60 + 20 = 50,000.
            Assert.Contains("total_time_play: 833 Giờ 20 Phút", screen);
            // 1 win out of 4 plays gives 25.0%.
            Assert.Contains("win_percent: 25.0%", screen);
            // BiggestWin has not been set yet, so it shows as 0.
            Assert.Contains("max_win: 0 Sao", screen);
            // The guest has no phone stored yet, so the update button is shown.
            Assert.True(game.Find<PlayerInfoController>().btnUpdate.activeSelf);

            // The profile reads the server again on each open, so after close and reopen the new
            // biggest win shows without a new login.
            OnServer(game, (s, me) => me.BiggestWin = 12000);
            game.Input.Press("PlayerInfoController", "Close");
            game.Input.Press("HUD", "profile_Click");
            game.UntilShown("max_win: 12,000 Sao");
            game.Input.Press("PlayerInfoController", "ChiTietVip_Click");
            // HostCommands.Open lists the open dialogs; the VIP detail popup must appear there and
            // leave the list when closed.
            game.Until(() => HostCommands.Open().Contains("ChiTietVipPopup"));
            game.Input.Press("PlayerInfoController", "btnCloseChiTietVip");
            Assert.DoesNotContain("ChiTietVipPopup", HostCommands.Open());
        }

        [Fact]
        public void ChangingThePasswordSignsInWithTheNewOneAndKeepsTheMemberSession()
        {
            using var game = Member();
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "btnChangePass_Click");
            game.Input.Set("txtOldPass", Pass);
            game.Input.Set("txtNewPass", "matkhaumoi");
            game.Input.Set("txtRetypePass", "matkhaumoi");
            // Sends the old, new and retyped passwords from the three fields set just above.
            game.Input.Press("PlayerInfoController", "btnChangePass_Onclick");
            Ok(game, "Đổi mật khẩu thành công!!!");
            // The server now holds the MD5 of the new password.
            Assert.Equal(GameServer.Md5("matkhaumoi"), OnServer(game, me => me.PasswordMd5));
            Assert.DoesNotContain("ChangePassPanel", game.Screen);
            // Still a member: the mailbox opens instead of asking to sign in.
            game.Input.Press("HUD", "btnMailBox_Onclick");
            game.Until(() => HostCommands.Open().Contains("MailBoxDialog"));
        }

        [Fact]
        public void ChangePasswordRefusesAnEmptyFieldAMismatchAndAWrongOldPassword()
        {
            using var game = Member();
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "btnChangePass_Click");
            // The button is fetched once, so the same button can be checked as disabled after each
            // refused attempt and enabled again within two seconds.
            var button = game.Find<PlayerInfoController>().btnChangPass;
            game.Input.Set("txtOldPass", Pass);
            // Only the old password is set, so the empty new fields are refused with the generic
            // check-your-input message.
            game.Input.Press("PlayerInfoController", "btnChangePass_Onclick");
            Ok(game, "Vui lòng kiểm tra lại thông tin!!!");
            // The button locks as soon as a request is sent and must come back on its own before
            // the next try.
            Assert.False(button.interactable);
            game.Until(() => button.interactable, 2);

            // The new and retyped values differ, so the mismatch message is shown.
            game.Input.Set("txtNewPass", "matkhaumoi");
            game.Input.Set("txtRetypePass", "matkhaukhac");
            game.Input.Press("PlayerInfoController", "btnChangePass_Onclick");
            Ok(game, "Mật khẩu xác nhận không chính xác!!!");

            game.Until(() => button.interactable, 2);
            // The new values now match but the old password is wrong, so the refusal comes back
            // and the stored hash stays the one for Pass.
            game.Input.Set("txtOldPass", "saimatkhau");
            game.Input.Set("txtRetypePass", "matkhaumoi");
            game.Input.Press("PlayerInfoController", "btnChangePass_Onclick");
            Ok(game, "Mật khẩu cũ không chính xác!");
            Assert.Equal(GameServer.Md5(Pass), OnServer(game, me => me.PasswordMd5));
        }

        [Fact]
        public void UpdatingThePhoneStoresItAndHidesTheUpdateButton()
        {
            using var game = Lobby();
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "UpdatePhoneNumberOnClick");
            // Six digits are refused with a notify line and not a dialog, and Phone on the server
            // stays empty.
            game.Input.Set("txtPhone", "091234");
            game.Input.Press("PlayerInfoController", "UpdateOnClick");
            game.UntilShown("Notify: Vui lòng kiểm tra lại số điện thoại!!");
            Assert.Equal("", OnServer(game, me => me.Phone));

            // A ten-digit number is accepted and stored, and it closes the profile dialog.
            game.Input.Set("txtPhone", "0912345678");
            game.Input.Press("PlayerInfoController", "UpdateOnClick");
            Ok(game, "Cập nhật số điện thoại thành công!!!");
            Assert.Equal("0912345678", OnServer(game, me => me.Phone));
            Assert.DoesNotContain("playerInfoDialog", game.Screen);
            game.Input.Press("HUD", "profile_Click");
            game.UntilShown("txt_phone: 0912345678");
            // Once a phone is stored, the update button stays hidden on the next open.
            Assert.False(game.Find<PlayerInfoController>().btnUpdate.activeSelf);
        }

        [Fact]
        public void GiftCodeFromTheProfileCreditsOnceAndNeedsACode()
        {
            using var game = Lobby();
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "btnGiftCode_Click");
            // Sending with the field still empty shows the enter-a-code dialog.
            game.Input.Press("PlayerInfoController", "btnGifCode_Onclick");
            Ok(game, "Vui lòng nhập mã Gift Code");

            game.Input.Set("PlayerInfoController.txtGifCode", "TANTHU");
            game.Input.Press("PlayerInfoController", "btnGifCode_Onclick");
            // Only the end of the success text is matched; the code credits 10,000, taking the
            // balance from 50,000 to 60,000.
            Ok(game, "từ Gift Code!");
            Assert.Equal(60000, OnServer(game, me => me.Balance));
            // The field is cleared after a successful redeem, but after the refusal below it keeps
            // the typed code.
            Assert.Equal("", TextOfGiftCode());
            game.Input.Set("PlayerInfoController.txtGifCode", "TANTHU");
            game.Input.Press("PlayerInfoController", "btnGifCode_Onclick");
            // A second use of the same code is refused, and the balance does not move.
            game.UntilShown("Bạn đã sử dụng mã Gift Code này rồi!");
            Assert.Equal(60000, OnServer(game, me => me.Balance));
            Assert.Equal("TANTHU", TextOfGiftCode());
        }

        static string TextOfGiftCode() => HostCommands.TextOf("PlayerInfoController.txtGifCode");

        // ---- VIP ----

        [Fact]
        public void VipPanelShowsLevelProgressAndTableAndExchangesPoints()
        {
            using var game = Lobby();
            OnServer(game, (s, me) => me.VipPoints = 150);
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "ChiTietVip_Click");
            // 150 of the 1,000 needed for the next level; the fill bar is 150 / 1000 = 0.15,
            // compared to three decimals.
            game.UntilShown("vipDetails: (150/1000)");
            Assert.Contains("txt_Vip_inside: 1", game.Screen);
            Assert.Equal(0.15f, game.Find<VIPController>()._percent.fillAmount, 3);
            // The VIP table is ready once its five rows are listed.
            game.Until(() => game.Screen.Split('\n').Count(l => l.Contains("VipItem(Clone)/txtVip:")) == 5);
            Assert.Contains("VipItem(Clone)/txtLine2: Cần 1,000 điểm VIP", game.Screen);

            // Exchanging 50 points leaves 100 of 150 and credits 5,000 (50,000 to 55,000), so here
            // one point is worth 100.
            game.Input.Set("VIPController.txtVipPoint", "50");
            game.Input.Press("VIPController", "UpOnClick");
            Ok(game, "Đổi điểm VIP thành công");
            game.UntilShown("vipDetails: (100/1000)");
            Assert.Equal(55000, OnServer(game, me => me.Balance));
            // Reloading after the exchange does not add rows: the table still has five.
            Assert.Equal(5, game.Screen.Split('\n').Count(l => l.Contains("VipItem(Clone)/txtVip:")));
            // The HUD cash also updates to the new balance.
            game.UntilShown("txtCash: 55,000");
        }

        [Fact]
        public void VipExchangeRefusesZeroTooManyAndNoPoints()
        {
            using var game = Lobby();
            OnServer(game, (s, me) => me.VipPoints = 150);
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "ChiTietVip_Click");
            game.UntilShown("vipDetails: (150/1000)");
            // Zero, more than the 150 held, and a non-number are each refused with the same input
            // message, and no points leave the account.
            foreach (string points in new[] { "0", "151", "abc" })
            {
                game.Input.Set("VIPController.txtVipPoint", points);
                game.Input.Press("VIPController", "UpOnClick");
                Ok(game, "Bạn cần nhập điểm VIP trao đổi hợp lệ!");
            }
            Assert.Equal(150, OnServer(game, me => me.VipPoints));

            // With no points the panel shows (0/100), the first level's target; asking for 1 point
            // is then refused with the not-enough-points message instead of the input message.
            OnServer(game, (s, me) => me.VipPoints = 0);
            game.Input.Press("VIPController", "CloseOnClick");
            game.Input.Press("PlayerInfoController", "ChiTietVip_Click");
            game.UntilShown("vipDetails: (0/100)");
            game.Input.Set("VIPController.txtVipPoint", "1");
            game.Input.Press("VIPController", "UpOnClick");
            Ok(game, "Điểm VIP của bạn không đủ để thực hiện giao dịch");
        }

        // ---- avatars ----

        [Fact]
        public void AvatarPickerChangesTheAvatarOnTheServerTheHudAndTheProfile()
        {
            using var game = Lobby();
            OpenAvatarPicker(game);
            // Swapping before anything is picked shows a notify line and not a dialog.
            game.Input.Press("ListAvatar", "SwapOnClick");
            game.UntilShown("txtNotify: Bạn chưa chọn ảnh!");

            // The fifth button holds sprite 5, avatar_06.
            game.Input.Press("AvatarItem(Clone)[4]");
            game.Input.Press("ListAvatar", "SwapOnClick");
            Ok(game, "Đổi Avatar thành công !!!");
            Assert.Equal("res://6", OnServer(game, me => me.AvatarUri));
            game.Until(() => game.Find<Syrevia.HUDCanvas>().IconAvatar.sprite?.name == "avatar_06");
            Assert.DoesNotContain("ListAvatar", game.Screen);
            game.Input.Press("PlayerInfoController", "Close");
            game.Input.Press("HUD", "profile_Click");
            game.UntilShown("img_avatar_a: [image] avatar_06");
        }

        [Fact]
        public void AvatarPickerSelectsTheNextAvatarAfterOneIsDeselected()
        {
            using var game = Lobby();
            OpenAvatarPicker(game);
            // The fifth is picked and unpicked, then the sixth (sprite 6, avatar_07) is picked.
            game.Input.Press("AvatarItem(Clone)[4]");
            game.Input.Press("AvatarItem(Clone)[4]");
            game.Input.Press("AvatarItem(Clone)[5]");
            game.Input.Press("ListAvatar", "SwapOnClick");
            Ok(game, "Đổi Avatar thành công !!!");
            Assert.Equal("res://7", OnServer(game, me => me.AvatarUri));
        }

        [Fact]
        public void FixedImagesPickerSendsTheSpriteNameAndTheNextSignInLoadsIt()
        {
            using var game = Member();
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "ChangeAvaOnClick");
            // ChangeAvata is the fixed-images picker, separate from ListAvatar; swapping with
            // nothing picked shows the same notify line.
            game.Input.Press("ChangeAvata", "SwapOnClick");
            game.UntilShown("txtNotify: Bạn chưa chọn ảnh!");
            game.Input.Press("ChangeAvata", "Btn", "AnhCoDinh/avatar_04");
            game.Input.Press("ChangeAvata", "SwapOnClick");
            // Waits until the server holds the name and then until the picker closes, before
            // checking the HUD and the profile.
            game.Until(() => OnServer(game, me => me.AvatarUri) == "avatar_04");
            game.Until(() => !game.Screen.Contains("ListAvatar"));
            Assert.Equal("avatar_04", game.Find<Syrevia.HUDCanvas>().IconAvatar.sprite.name);
            Assert.Contains("img_avatar_a: [image] avatar_04", game.Screen);
        }

        [Fact]
        public void HudLoadsTheAvatarGivenAsResourceAsNameOrAsUrl()
        {
            // A 3x2 PNG (the stand-in reads the size from the header) on a local web server.
            var png = new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R', 0, 0, 0, 3, 0, 0, 0, 2, 8, 6, 0, 0, 0 };
            // Binding to port 0 lets the operating system pick a free port, which is read and
            // released so the HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var web = new HttpListener();
            web.Prefixes.Add("http://127.0.0.1:" + port + "/");
            web.Start();
            // Answers every request with the PNG bytes, with status 200 only for /a.png and 404
            // for any other path; the loop asks for no new request once the listener stops
            // listening.
            _ = Task.Run(async () =>
            {
                while (web.IsListening)
                {
                    var ctx = await web.GetContextAsync();
                    ctx.Response.StatusCode = ctx.Request.Url.AbsolutePath == "/a.png" ? 200 : 404;
                    ctx.Response.OutputStream.Write(png);
                    ctx.Response.Close();
                }
            });
            string url = "http://127.0.0.1:" + port + "/a.png";
            foreach (var (avatar, name, width) in new[] { ("res://7", "avatar_07", 1), ("avatar_12", "avatar_12", 1), (url, "", 3) })
            {
                // Each case gets a fresh session whose account already holds the avatar, so the
                // HUD loads it during auto login.
                using var game = Member((s, me) => me.AvatarUri = avatar);
                var hud = game.Find<Syrevia.HUDCanvas>();
                game.Until(() => hud.IconAvatar.sprite != null && hud.IconAvatar.sprite.texture.width == width);
                Assert.Equal(name, hud.IconAvatar.sprite.name);
            }
        }

        // ---- history ----

        static void Played(GameServer s, Account me)
        {
            // Records two game rounds, a deposit, a gift-code exchange and a card withdrawal. The
            // poker round wins 1,900 on a 100 stake; the slot round wins 24,000 on 1,000 and is
            // marked as a jackpot.
            s.RecordGame(me, "MPS_PokerMini", "100", "Thùng", 1900, 100, new JsonObject { ["bet"] = 100, ["cards"] = new JsonArray(0, 4, 8, 12, 16) });
            s.RecordDepo(me, 50000, "Nạp thẻ VT");
            s.RecordEx(me, 10000, "Nhận GiftCode");
            // A card already given, with serial SR123 and code CD456; the pending exchange in the
            // row-options test passes 1 where this passes 0.
            s.RecordWithdraw(me, 100000, "BIT", 0, "SR123", "CD456", "31-12-2030");
            s.RecordGame(me, "MPS_Slot", "1000", "Thắng", 24000, 1000,
                new JsonObject { ["bet"] = 1000, ["betLines"] = 20, ["gameType"] = "MPS_SLOT_DIAMOND" }, jackpot: true);
        }

        /// <summary>
        /// Counts the screen lines that contain where, which gives the number of rows in a list
        /// whose labels match.
        /// </summary>
        static int Rows(GameSession game, string where) => game.Screen.Split('\n').Count(l => l.Contains(where));

        [Fact]
        public void HistoryTabsListGameRoundsTopUpsCardExchangesAndOtherChanges()
        {
            using var game = Lobby();
            OnServer(game, Played);
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "open_LichSuGiaoDich");
            const string row = "LichSuGiaoDichPanel/List/HistoryItem(Clone)/";
            // The first tab lists only the two game rounds; the deposit, the exchange and the
            // withdrawal appear on the other tabs.
            game.Until(() => Rows(game, row + "txtName:") == 2);
            Assert.Contains(row + "txtName: Mini Game Poker", game.Screen);
            // 1,900 is the poker win exactly as it was recorded.
            Assert.Contains(row + "txtMoney: 1,900 Sao", game.Screen);
            Assert.Contains(row + "txtReason: Thắng", game.Screen);
            Assert.Contains("Title3: Loại giao dịch", game.Screen);

            // Tab1 holds top-ups: the single deposit, recorded as VT and shown as Viettel, with
            // the tab's second highlight image switched on.
            game.Input.Press("Tab1");
            game.UntilShown(row + "txtName: Nạp thẻ Viettel");
            Assert.Contains(row + "txtMoney: 50,000 VNĐ", game.Screen);
            Assert.Contains("Title2: Mệnh Giá", game.Screen);
            Assert.Equal(1, Rows(game, row + "txtName:"));
            Assert.True(game.Find<LoadHistory>().img_active[1].gameObject.activeSelf);

            // Tab2 holds card exchanges: the row joins card type, face value, serial and code, and
            // shows the cost of 100,000.
            game.Input.Press("Tab2");
            game.UntilShown(row + "txtSeri: SR123");
            Assert.Contains(row + "txtName: Thẻ Bit /  Mệnh giá: 100000 VNĐ /  Seri: SR123 /  Code: CD456", game.Screen);
            Assert.Contains(row + "txtReason: 100,000 Sao", game.Screen);

            game.Input.Press("Tab3");
            game.UntilShown(row + "txtName: Nhận GiftCode");
            Assert.Contains(row + "txtMoney: 10,000 Sao", game.Screen);
            // The tab buttons lock while a list loads and must all be usable again afterwards.
            game.Until(() => game.Find<LoadHistory>().ButtonTabs.GetComponentsInChildren<Button>().All(b => b.interactable));

            game.Input.Press("LoadHistory", "btnClose");
            Assert.DoesNotContain("LichSuGiaoDichPanel", game.Screen);
        }

        [Fact]
        public void JackpotWinnersAndSlotHistoryOpenFromTheHudAndReloadEachTime()
        {
            using var game = Lobby();
            OnServer(game, Played);
            game.Input.Press("HUD", "open_jackpot_history");
            // The slot jackpot and the poker round that won 19 stakes.
            game.Until(() => Rows(game, "JackpotHistory/List/TopUserItem(Clone)/txtThang:") == 2);
            // The amounts shown are win plus stake: 24,000 + 1,000 = 25,000 for the jackpot and
            // 1,900 + 100 = 2,000 for poker.
            Assert.Contains("JackpotHistory/List/TopUserItem(Clone)/txtThang: 25,000 /  Nổ Hũ", game.Screen);
            Assert.Contains("JackpotHistory/List/TopUserItem(Clone)/txtThang: 2,000", game.Screen);
            Assert.Contains("TopUserItem(Clone)/txtUser: Standalone PC", game.Screen);
            Assert.Contains("TopUserItem(Clone)/txtBanChoi: 1000", game.Screen);
            game.Input.Press("JackpotHistory", "btnClose");

            // A later view loads again (the lock no longer stays on after a jackpot list).
            OnServer(game, (s, me) => s.RecordGame(me, "MPS_SlotMini3x3", "100", "Thắng", 2000, 100, new JsonObject { ["bet"] = 100, ["betLines"] = 9 }));
            game.Input.Press("HUD", "open_jackpot_history");
            // The new round, 2,000 won on a 100 stake, adds a third row showing 2,100.
            game.Until(() => Rows(game, "JackpotHistory/List/TopUserItem(Clone)/txtThang:") == 3);
            Assert.Contains("TopUserItem(Clone)/txtThang: 2,100", game.Screen);
            game.Input.Press("JackpotHistory", "btnClose");
            // The loading flag must be cleared once the list is closed.
            Assert.False(StaticData.isLoadJackpotHistory);

            game.Input.Press("HUD", "open_slot_history");
            // The slot history lists only the slot round, under the slot's title, with its 20 bet
            // lines in the user column and no poker row.
            game.UntilShown("SlotHistory/List/TopUserItem(Clone)/txtBanChoi: TAM QUỐC");
            Assert.Contains("SlotHistory/List/TopUserItem(Clone)/txtThang: 25,000", game.Screen);
            Assert.Contains("SlotHistory/List/TopUserItem(Clone)/txtUser: 20", game.Screen);
            Assert.DoesNotContain("Mini Game Poker", game.Screen);
        }

        [Fact]
        public void HistoryTabsUnlockAfterAFailedRequest()
        {
            using var game = Lobby();
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "open_LichSuGiaoDich");
            // The panel gets time to load its first tab before the server stops, so only the Tab1
            // request fails.
            game.Input.Wait(0.5f);
            game.Server.Stop();
            game.Input.Press("Tab1");
            game.UntilShown("Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            // Even after the failure, every tab button is usable again.
            Assert.All(game.Find<LoadHistory>().ButtonTabs.GetComponentsInChildren<Button>(), b => Assert.True(b.interactable));
        }

        [Fact]
        public void LastRoundsListShowsWithTheProfile()
        {
            using var game = Lobby();
            OnServer(game, Played);
            OpenProfile(game);
            // The last-rounds list under the profile shows the two game rounds and none of the
            // other records from Played.
            game.UntilShown("Presonal/List/HistoryItem(Clone)/txtName: Mini Game Poker");
            Assert.Contains("Presonal/List/HistoryItem(Clone)/txtName: QUAY SLOT", game.Screen);
            Assert.Equal(2, Rows(game, "Presonal/List/HistoryItem(Clone)/txtName:"));
        }

        // ---- history row options ----

        [Fact]
        public void CardRowsCancelAPendingExchangeCopyTheCardAndRefuseLoadingIt()
        {
            using var game = Lobby();
            Trans pending = null;
            OnServer(game, (s, me) =>
            {
                // A card already given and a pending exchange of 50,000; the balance is set to 0
                // so that a refund can be seen.
                s.RecordWithdraw(me, 100000, "VT", 0, "SR123", "CD456", "31-12-2030");
                pending = s.RecordWithdraw(me, 50000, "MB", 1);
                me.Balance = 0;
            });
            OpenProfile(game);
            game.Input.Press("PlayerInfoController", "open_LichSuGiaoDich");
            game.Input.Press("Tab2");
            game.UntilShown("HistoryItem(Clone)/txtName: Đang chờ duyệt");
            game.Until(() => game.Find<LoadHistory>().ButtonTabs.GetComponentsInChildren<Button>().All(b => b.interactable));

            // Newest first: the pending exchange, then the card given.
            game.Input.Press("HistoryItem(Clone)[0]", "open_panel_option");
            game.UntilShown("Thẻ đang chờ được phê duyệt, bạn có muốn hủy giao dịch đổi thẻ này!");
            game.Input.Press("ModalDialog", "OkClick");
            Ok(game, "Hủy giao dịch thành công!");
            // Cancelling sets the pending row's status to 2 and refunds the 50,000.
            Assert.Equal(2, OnServer(game, me => (int)pending.Row["status"]));
            Assert.Equal(50000, OnServer(game, me => me.Balance));
            // The list is not refreshed: cancelling again gets the server's refusal.
            game.Input.Press("HistoryItem(Clone)[0]", "open_panel_option");
            game.Input.Press("ModalDialog", "OkClick");
            Ok(game, "Giao dịch đã được xử lý, không thể hủy!");

            // Row 1 is the card given: its option panel opens, and the copy buttons put its serial
            // and then its code on the clipboard.
            game.Input.Press("HistoryItem(Clone)[1]", "open_panel_option");
            Assert.True(game.Find<LoadHistory>().List.GetChild(1).GetComponent<HistoryIItem>().PanelOption.activeSelf);
            game.Input.Press("HistoryItem(Clone)[1]", "copy_serial");
            Assert.Equal("SR123", UniClipboard.GetText());
            game.Input.Press("HistoryItem(Clone)[1]", "copy_code");
            Assert.Equal("CD456", UniClipboard.GetText());
            // Loading this card into the game is refused, and the balance stays at the refunded
            // 50,000.
            game.Input.Press("HistoryItem(Clone)[1]", "reDepo");
            game.UntilShown("Bạn có chắc chắn nạp thẻ này vào trò chơi?");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("Thẻ chưa được thanh toán hoặc không hợp lệ. Nạp thẻ không thành công!");
            Assert.Equal(50000, OnServer(game, me => me.Balance));
            game.Input.Press("ModalDialog", "OkClick");
            // Closing the options hides that row's panel again.
            game.Input.Press("HistoryItem(Clone)[1]", "close_panel_option");
            Assert.False(game.Find<LoadHistory>().List.GetChild(1).GetComponent<HistoryIItem>().PanelOption.activeSelf);
        }

        // ---- friends ----

        static GameSession WithFriends(out string binh, out string chi, out string dung)
        {
            // Locals catch the ids inside the setup lambda, because a lambda cannot use out
            // parameters.
            string b = null, c = null, d = null;
            var game = Member((s, me) =>
            {
                b = Other(s, "Binh").UserId;
                c = Other(s, "Chi").UserId;
                d = Other(s, "Dung").UserId;
                // Three relations: an accepted request to Binh, an unanswered request to Chi, and
                // a request from Dung waiting for this player's answer.
                s.Friendships.Add(new Friendship { From = me.UserId, To = b, Accepted = true });
                s.Friendships.Add(new Friendship { From = me.UserId, To = c });
                s.Friendships.Add(new Friendship { From = d, To = me.UserId });
            });
            (binh, chi, dung) = (b, c, d);
            // Ready once the client's friend list holds all three entries.
            game.Until(() => UserFriends.USER_FRIENDS.Count == 3);
            return game;
        }

        /// <summary>
        /// Finds the one FriendEntity that shows this username and invokes the chosen button's
        /// click; Single throws if no entity or several entities match.
        /// </summary>
        static void Click(string username, Func<FriendEntity, Button> button) =>
            button(UnityEngine.Object.FindObjectsOfType<FriendEntity>().Single(f => f.username.text == username)).onClick.Invoke();

        [Fact]
        public void FriendsPanelShowsTheFriendServiceListByTabAcceptsRemovesAndCloses()
        {
            using var game = WithFriends(out string binh, out string chi, out string dung);
            // Each relation maps to its own relation type, and an unknown id counts as not a
            // friend.
            Assert.Equal(UserFriends.RELATION_TYPE_FRIEND, UserFriends.IsFriend(binh));
            Assert.Equal(UserFriends.RELATION_TYPE_REQUEST_AWAIT, UserFriends.IsFriend(chi));
            Assert.Equal(UserFriends.RELATION_TYPE_NOT_FRIEND, UserFriends.IsFriend("999999"));
            // Dung's request is the only one waiting for this player to accept, and Dung is
            // offline.
            Assert.Single(UserFriends.GetFriendsByRelationTypeAndState(UserFriends.RELATION_TYPE_ACCEPT_AWAIT, UserFriends.USER_STATE_OFFLINE));

            // A request is waiting, so the panel opens on that tab.
            game.Input.Press("Friends", "Show");
            game.UntilShown("FriendEntity(Clone)/username: Dung");
            Assert.Equal(1, Rows(game, "FriendEntity(Clone)/username:"));
            // Accepting takes Dung off this tab, which leaves it empty, and marks the friendship
            // accepted on the server.
            Click("Dung", f => f.btnAccept);
            game.UntilShown("PanelNoItem/txtMessNoItem: Danh sách trống");
            game.Until(() => OnServer(game, me => game.Server.Friendships.Single(f => f.From == dung).Accepted));

            // Tab 0 lists friends, which are now Binh and Dung.
            game.Input.Press("King7Friends", "BtnTab_OnClick", "0");
            game.Input.Wait(0.1f);
            Assert.Contains("FriendEntity(Clone)/username: Binh", game.Screen);
            Assert.Contains("FriendEntity(Clone)/username: Dung", game.Screen);
            Assert.Contains("btnRemove/Text: Bỏ kết bạn", game.Screen);
            // Removing Binh deletes that friendship on the server.
            Click("Binh", f => f.btnRemove);
            game.Until(() => !game.Screen.Contains("username: Binh"));
            Assert.False(OnServer(game, me => game.Server.Friendships.Any(f => f.To == binh)));

            // Tab 1 holds the outgoing request to Chi; removing it empties the tab.
            game.Input.Press("King7Friends", "BtnTab_OnClick", "1");
            game.Input.Wait(0.1f);
            Click("Chi", f => f.btnRemove);
            game.Until(() => game.Screen.Contains("Danh sách trống"));
            Assert.False(OnServer(game, me => game.Server.Friendships.Any(f => f.To == chi)));

            // A click inside the box keeps it; outside closes it.
            var box = game.Find<King7Friends>().PanelHolder.transform.GetChild(0).GetChild(0).GetChild(0);
            EngineHost.MousePosition = box.position;
            game.Input.Press("King7Friends", "Close_OnClick");
            game.Input.Wait(0.5f);
            Assert.Contains("PanelHolder", game.Screen);
            // A point 5,000 units away lies outside the box, so the close goes through.
            EngineHost.MousePosition = box.position + new Vector3(5000, 5000, 0);
            game.Input.Press("King7Friends", "Close_OnClick");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("PanelHolder", game.Screen);
        }

        [Fact]
        public void RefusedFriendActionKeepsTheFriendAndListFriendClosesThePanel()
        {
            using var game = WithFriends(out string binh, out _, out _);
            game.Input.Press("Friends", "Show");
            game.Input.Press("King7Friends", "BtnTab_OnClick", "0");
            game.UntilShown("FriendEntity(Clone)/username: Binh");
            // The friendship is deleted on the server without the client knowing, so the client's
            // removal is refused and Binh stays listed as a friend.
            lock (game.Server.State.Sync)
            {
                game.Server.Friendships.RemoveAll(f => f.To == binh);
            }
            Click("Binh", f => f.btnRemove);
            game.Input.Wait(1);
            Assert.Contains("FriendEntity(Clone)/username: Binh", game.Screen);
            Assert.Equal(UserFriends.RELATION_TYPE_FRIEND, UserFriends.IsFriend(binh));

            game.Input.Press("ListFriend", "closeOnClick");
            Assert.DoesNotContain("PanelHolder", game.Screen);
        }

        [Fact]
        public void FriendRequestStatePublishAndInviteCheckReachTheFriendService()
        {
            using var game = WithFriends(out string binh, out _, out _);
            string eId;
            lock (game.Server.State.Sync)
            {
                eId = Other(game.Server, "Em").UserId;
            }
            // Sends a request to Em; the client marks it as awaiting at once, and the server gets
            // an unaccepted friendship.
            UserFriends.AddFriends(StaticData.user.userId, Name, eId, "Em", "Em", 0, "");
            Assert.Equal(UserFriends.RELATION_TYPE_REQUEST_AWAIT, UserFriends.IsFriend(eId));
            game.Until(() => OnServer(game, me => game.Server.Friendships.Any(f => f.From == me.UserId && f.To == eId && !f.Accepted)));

            var host = game.Find<GamesController>();
            // Publishes the playing state, which the server stores as state 2 for this player.
            host.StartCoroutine(UserFriends.ChangeState(UserFriends.USER_STATE_PLAYING, "srv1"));
            game.Until(() => OnServer(game, me => game.Server.SocialStates.TryGetValue(me.UserId, out int st) && st == 2));

            // Binh is offline: no invite.
            string answer = null;
            host.StartCoroutine(UserFriends.CheckInviteFriend(binh, a => answer = a));
            game.Until(() => answer != null);
            // An empty answer means the friend cannot be invited.
            Assert.Equal("", answer);
        }

        [Fact]
        public void AFriendOnlineWithEnoughBalanceIsInvitedToTheTable()
        {
            using var game = WithFriends(out string binh, out _, out _);
            string code;
            lock (game.Server.State.Sync)
            {
                var b = game.Server.State.ById(binh);
                // A session gives Binh the game login code that his own client uses below; his
                // 3,000 covers room 8's bet of 2,000 but not room 9's 5,000.
                game.Server.State.NewSession(b);
                b.Balance = 3000;
                code = b.GameLoginCode;
                game.Server.LobbyRooms[8] = ("Bàn thường", "", 2000);
                game.Server.LobbyRooms[9] = ("Bàn VIP", "4321", 5000);
            }
            // Binh is online on his own device.
            var friend = new SmartFox();
            bool online = false;
            Sfs2X.Entities.Invitation.Invitation invite = null;
            var login = new Sfs2X.Entities.Data.SFSObject();
            login.PutUtfString("gameLoginCode", code);
            // On connect, the second client logs in with Binh's code; LOGIN marks him online, and
            // INVITATION keeps the invitation that arrives.
            friend.AddEventListener(SFSEvent.CONNECTION, e => friend.Send(new LoginRequest("", "", game.Server.Settings.Zone, login)));
            friend.AddEventListener(SFSEvent.LOGIN, e => online = true);
            friend.AddEventListener(SFSEvent.INVITATION, e => invite = (Sfs2X.Entities.Invitation.Invitation)e.Params["invitation"]);
            friend.Connect(Config.SFS_DEFAULT_HOST, Config.SFS_DEFAULT_TCP_PORT);
            // The second client handles its events only when ProcessEvents is called, so each wait
            // on it pumps them.
            game.Until(() => { friend.ProcessEvents(); return online; });

            var host = game.Find<GamesController>();
            // Starts the invite check on a coroutine and waits for its callback: an empty answer
            // means Binh cannot be invited, otherwise his id comes back.
            string Check()
            {
                string answer = null;
                host.StartCoroutine(UserFriends.CheckInviteFriend(binh, a => answer = a));
                game.Until(() => answer != null);
                return answer;
            }
            Account me = OnServer(game, a => a);
            // Waits for the lobby before the server moves the player into a room.
            game.UntilShown("icon_TaiXiu");
            game.Server.SendToRoom(me, 9, "4321");
            game.Until(() => ConnectionManager.Connection.LastJoinedRoom?.Name == "Bàn VIP");
            // In room 9, which is locked and bets 5,000, Binh with 3,000 cannot be invited; in
            // room 8 at 2,000 he can.
            Assert.Equal("", Check());
            game.Server.SendToRoom(me, 8, null);
            game.Until(() => ConnectionManager.Connection.LastJoinedRoom?.Name == "Bàn thường");
            Assert.Equal(binh, Check());

            host.StartCoroutine(UserFriends.SendInviteRequest(binh));
            game.Until(() => { friend.ProcessEvents(); return invite != null; });
            friend.Disconnect();
            // The invitation names the inviter, room 8, its name and its bet, and carries the room
            // id and the zone; the server logs one social message from this player.
            Assert.Equal("Lan Anh mời bạn chơi  tại phòng 8: [Bàn thường], cược 2000 Xu", invite.Params.GetUtfString("msg"));
            Assert.Equal(8, invite.Params.GetInt("roomID"));
            Assert.Equal(game.Server.Settings.Zone, invite.Params.GetUtfString("zone_name"));
            lock (game.Server.State.Sync)
            {
                Assert.Equal(me.UserId, (string)game.Server.SocialMessages.Single()["fromUser"]);
            }
        }

        // ---- history written by play ----

        [Fact]
        public void ARoundPlayedShowsInTheLastRoundsAndTheHistoryAndEarnsVipPoints()
        {
            using var game = Lobby();
            // The lobby must be showing before the menu is opened.
            game.UntilShown("icon_TaiXiu");
            game.Input.Press("HUD", "Menu_OnClick");
            game.Input.Press("HUD", "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            // Price button 2 picks a 10,000 stake: a losing spin takes the cash from 50,000 to
            // 40,000.
            game.Input.Press("PokerPriceButton", "BtnMucTien", "2");
            // A losing hand: A♠ 3♣ 5♥ 7♦ 9♠.
            foreach (int c in new[] { 0, 9, 18, 27, 32 })
            {
                game.Server.StackedCards.Enqueue(c);
            }
            // The spin deals the five cards queued on the server above.
            game.Input.Press("MiniPokerCardManager", "Quay");
            game.UntilShown("txtCash: 40,000");
            game.Input.Press("MiniPokerCardManager", "BtnCloseClick");
            OpenProfile(game);
            // The 10,000 lost shows as -10,000 in the last-rounds list.
            game.UntilShown("Presonal/List/HistoryItem(Clone)/txtMoney: -10,000 Sao");
            game.Input.Press("PlayerInfoController", "open_LichSuGiaoDich");
            game.UntilShown("LichSuGiaoDichPanel/List/HistoryItem(Clone)/txtName: Mini Game Poker");
            game.Input.Press("PlayerInfoController", "ChiTietVip_Click");
            // Staking 10,000 earned 10 VIP points, out of the first level's 100.
            game.UntilShown("vipDetails: (10/100)");
        }
    }
}
