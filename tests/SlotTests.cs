/*
 * Drives the client end to end against the server that each GameSession holds. Every test builds a
 * session, signs the test account in, presses named handlers on scene objects and waits on the
 * screen text. Server state is changed and read only under State.Sync. Outcomes are fixed
 * beforehand by queuing reel grids, wheel slots or award ids for the requests that follow. Most
 * money checks start from the 50,000 balance the table shows at entry and trace the stake and the
 * win through txtXu, the server balance and the Recorded entries.
 */
using System;
using System.Linq;
using Host;
using StandInServer;
using TELRINIA.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each fact opens its own GameSession with a using declaration, so the session is disposed
    /// when the test returns. Touchable.Got is static, so each test that uses it clears it before
    /// reading.
    /// </summary>
    public class SlotTests
    {
        // A registered player (guests are asked to log in) signed in by auto login, in the lobby.
        static GameSession SignedIn(Action<ServerSettings> settings = null)
        {
            // The session is made with start: false, and the first scene is loaded only at the
            // end, after the server account and the saved login exist, so the auto login can find
            // both on its first pass.
            var game = new GameSession(settings, start: false);
            // Server state is shared with the server's own work, so every change to it and every
            // read of it in these tests holds State.Sync.
            lock (game.Server.State.Sync)
            {
                // The stored password is the same Md5 hash the client saves below. The zone login
                // test later changes this hash to make the web sign-in fail.
                game.Server.State.Create(game.Server.Settings, "caoboi", "Cao Bồi").PasswordMd5 = GameServer.Md5("matkhau1");
            }
            // These are the values the auto login reads: the user name, the hash rather than the
            // plain password, and the auto_login flag set to "1".
            UserData.SetString("uname", "caoboi");
            UserData.SetString("password", GameServer.Md5("matkhau1"));
            UserData.SetString("auto_login", "1");
            EngineHost.LoadFirstScene(Scenes.First);
            // The tests treat the lobby's icon_Diamond as the sign that sign-in has finished.
            game.UntilShown("icon_Diamond");
            return game;
        }

        // The first lobby tile (Diamond), then the slot lobby's play button: the table, signed in to the zone.
        static GameSession AtTable(Action<ServerSettings> settings = null)
        {
            // Goes from the signed-in lobby through the slot lobby to the table, so every table
            // test starts from the same state.
            var game = SignedIn(settings);
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            // The table is ready once txtXu shows 50,000, the new account's balance. Every sum
            // below is counted from it; for example, 20 lines at 100 leave 48,000 after one spin.
            game.UntilShown("txtXu: 50,000");
            return game;
        }

        /// <summary>
        /// Callers may already hold State.Sync. C# locks are re-entrant on the same thread, so
        /// Balance can call Player inside its own lock without blocking.
        /// </summary>
        static Account Player(GameSession game)
        {
            lock (game.Server.State.Sync)
            {
                return game.Server.State.ByUsername("caoboi");
            }
        }

        /// <summary>
        /// This is the server's balance, not the one on screen. The tests compare the two to show
        /// that client and server agree.
        /// </summary>
        static double Balance(GameSession game)
        {
            lock (game.Server.State.Sync)
            {
                return Player(game).Balance;
            }
        }

        // Top row 0 2 3 4 5, middle row five of symbol mid, bottom row 2 3 4 5 0: only line 1 (the middle) wins.
        static int[] MiddleRow(int mid) => new[] { 0, 2, 3, 4, 5, mid, mid, mid, mid, mid, 2, 3, 4, 5, 0 };

        /// <summary>
        /// Opens the payline picker, waits 0.1 s so ChonDongManager is up to take the press,
        /// presses the given button, then closes the picker with Btn_Thoat. The button is one of
        /// Btn_TatCa, Btn_DongChan, Btn_DongLe or Btn_BoChon.
        /// </summary>
        static void Lines(GameSession game, string button)
        {
            game.Input.Press("CowBoyController", "chonDong_OnClick");
            game.Input.Wait(0.1f);
            game.Input.Press("ChonDongManager", button);
            game.Input.Press("ChonDongManager", "Btn_Thoat");
        }

        [Fact]
        public void LobbyTileLeadsThroughTheSlotLobbyToTheTableSignedInToTheSlotZone()
        {
            using var game = AtTable();
            // Scene Diamond with txtMucCuoc at 100 shows that the table opens on the first bet of
            // its 100 → 1,000 → 10,000 cycle.
            Assert.Contains("scene: Diamond", game.Screen);
            Assert.Contains("txtMucCuoc: 100", game.Screen);
            lock (game.Server.State.Sync)
            {
                // A server session for the account shows that the zone login went through.
                Assert.NotNull(game.Server.SessionOf(Player(game)));
            }

            // Back from the game to the slot lobby (HUD), and from there to the lobby.
            game.Input.Press("CowBoyController", "exit_OnCLick");
            // The exit leads back to the lobby, and GameIcon[1] reaches the same slot lobby.
            game.UntilShown("icon_Diamond");
            game.Input.Press("GameIcon[1]", "Click");
            game.UntilShown("scene: SlotLobby");
            // LogoutClick in the slot lobby goes back to scene Games.
            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("scene: Games");
        }

        [Fact]
        public void ZoneLoginRetriesOnceThroughSignInThenGivesUpWithTheErrorDialog()
        {
            using var game = SignedIn();
            // The login code expired: the table signs in again on the web and logs in with the new code.
            lock (game.Server.State.Sync)
            {
                // Replacing the code on the server makes the one the client holds stale, so the
                // client's first zone login is refused.
                game.Server.State.NewLoginCode(Player(game));
            }
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            game.UntilShown("txtXu: 50,000");
            // No connection error may show, because the retry succeeded.
            Assert.DoesNotContain("LỖI KẾT NỐI", game.Screen);
            // After the retry the client holds the server's current code, which it can only have
            // received from the new web sign-in.
            Assert.Equal(Player(game).GameLoginCode, StaticData.user.gameLoginCode);

            // Expired again, and the web sign-in fails too: the error dialog leads back to the lobby.
            game.Input.Press("CowBoyController", "exit_OnCLick");
            game.UntilShown("icon_Diamond");
            lock (game.Server.State.Sync)
            {
                game.Server.State.NewLoginCode(Player(game));
                // Changing the stored hash makes the web sign-in with the saved password fail, so
                // the one retry has nothing to log in with and the error dialog follows.
                Player(game).PasswordMd5 = GameServer.Md5("matkhaumoi");
            }
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            game.UntilShown("Không kết nối được tới máy chủ, vui lòng thử lại sau.");
            // Pressing OK on the error dialog leads to scene Games, not to the table.
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("scene: Games");
        }

        [Fact]
        public void LostConnectionOrAnEmptyLoginCodeGoesBackToTheLobby()
        {
            using var game = AtTable();
            lock (game.Server.State.Sync)
            {
                // Closing the account's server session with "kick" makes the client show the
                // other-device message; pressing OK then takes it to scene Games.
                game.Server.SessionOf(Player(game)).Close("kick");
            }
            game.UntilShown("Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("scene: Games");

            // Without a login code the table does not connect.
            game.UntilShown("icon_Diamond");
            // The code is emptied on the client only. The play button then sends the player
            // straight back to scene Games, with no Loading spinner left in the open list.
            StaticData.user.gameLoginCode = "";
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            game.UntilShown("scene: Games");
            Assert.DoesNotContain("Loading", Open(game));
        }

        [Fact]
        public void PaylinesAndBetSetTheTotalStake()
        {
            using var game = AtTable();
            // No lines are chosen when the table opens, so the total stake txtDat is 0 whatever
            // the bet is.
            Assert.Contains("txtDat: 0", game.Screen);
            // Btn_DongChan picks 10 lines, so the total is 10 × 100 = 1,000, and Btn_Thoat leaves
            // no ChonDongPanel on screen.
            Lines(game, "Btn_DongChan");
            Assert.Contains("txtSoDong: 10", game.Screen);
            Assert.Contains("txtDat: 1,000", game.Screen);
            Assert.DoesNotContain("ChonDongPanel", game.Screen);

            // Each press of cuoc_OnClick steps the bet 100 → 1,000 → 10,000 and then back to 100.
            // With 10 lines the totals are 10,000 and then 100,000.
            game.Input.Press("CowBoyController", "cuoc_OnClick");
            Assert.Contains("txtMucCuoc: 1,000", game.Screen);
            Assert.Contains("txtDat: 10,000", game.Screen);
            game.Input.Press("CowBoyController", "cuoc_OnClick");
            Assert.Contains("txtDat: 100,000", game.Screen);
            game.Input.Press("CowBoyController", "cuoc_OnClick");
            Assert.Contains("txtMucCuoc: 100", game.Screen);

            // Btn_TatCa picks every line. 2,000 at a bet of 100 means 20 lines.
            Lines(game, "Btn_TatCa");
            Assert.Contains("txtDat: 2,000", game.Screen);
            Lines(game, "Btn_DongLe");
            Assert.Contains("txtSoDong: 10", game.Screen);
            var chosen = game.Find<CowBoyController>().arrLineSelect;
            Assert.Equal(Enumerable.Range(0, 10).Select(i => 2 * i), chosen);

            // Clearing every line, even the one Btn_BoChon keeps, leaves line 1 chosen and lit.
            game.Input.Press("CowBoyController", "chonDong_OnClick");
            game.Input.Wait(0.1f);
            game.Input.Press("ChonDongManager", "Btn_BoChon");
            // Tapping Dong1 after Btn_BoChon tries to clear the last line as well. The controller
            // still keeps index 0, so txtSoDong shows 1.
            game.Input.Press("Dong1", "Dong_Click");
            game.Input.Press("ChonDongManager", "Btn_Thoat");
            Assert.Contains("txtSoDong: 1", game.Screen);
            Assert.Equal(new[] { 0 }, game.Find<CowBoyController>().arrLineSelect);
            game.Input.Press("CowBoyController", "chonDong_OnClick");
            game.Input.Wait(0.1f);
            // After the picker reopens and has 0.1 s to redraw, the chosen line's button Image
            // must be white.
            Assert.Equal(Color.white, GameObject.Find("Dong1").GetComponent<UnityEngine.UI.Image>().color);
        }

        [Fact]
        public void SpinStopsOnTheServersSymbolsShowsTheWinningLineAndCountsTheWinOnce()
        {
            using var game = AtTable();
            Lines(game, "Btn_TatCa");
            lock (game.Server.State.Sync)
            {
                // MiddleRow(7) puts symbol 7 across the middle row only. With 20 lines at 100 the
                // spin takes 2,000 at once, so 50,000 becomes 48,000.
                game.Server.StackedReels.Enqueue(MiddleRow(7));
            }
            game.Input.Press("CowBoyController", "BtnSpinClick");
            Assert.Contains("txtXu: 48,000", game.Screen);
            // The HUD's back button waits for the spin.
            game.Input.Press("HUDCanvas", "LogoutClick");
            // Line1 appearing shows that the win display reached the winning line. The screen is
            // read once here, so every check below sees the same frame.
            game.UntilShown("Line1: [image] line_1");
            string screen = game.Screen;
            // Cell5 of each reel is the middle row, grid indices 5 to 9. Cell4 is the top row and
            // Cell6 the bottom row, so Reel1/Cell4 is grid index 1 (2) and Reel4/Cell6 is grid
            // index 14 (0).
            for (int j = 0; j < 5; j++)
            {
                Assert.Contains("Reel" + j + "/Cell5/imgIcon: [image] item_7", screen);
            }
            Assert.Contains("Reel1/Cell4/imgIcon: [image] item_2", screen);
            Assert.Contains("Reel4/Cell6/imgIcon: [image] item_0", screen);
            // The line win is 20,000. Line2 is absent because only the middle line wins.
            Assert.Contains("txtThang: 20,000", screen);
            Assert.DoesNotContain("Line2: ", screen);
            // After 3 s the win reaches txtXu: 48,000 + 20,000 = 68,000, the same as on the
            // server. Recorded holds a single 18,000, the win less the 2,000 stake, so the win was
            // counted once.
            game.Input.Wait(3);
            Assert.Contains("txtXu: 68,000", game.Screen);
            Assert.Equal(68000, Balance(game));
            Assert.Equal(new[] { 18000.0 }, game.Recorded("MPS_Slot"));
            Assert.Empty(EngineHost.Errors);
            // With the spin over, this LogoutClick goes on to the slot lobby.
            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("scene: SlotLobby");
        }

        [Fact]
        public void ReopeningTheTableFromTheSlotLobbyShowsTheBalance()
        {
            using var game = AtTable();
            Lines(game, "Btn_TatCa");
            lock (game.Server.State.Sync)
            {
                game.Server.StackedReels.Enqueue(MiddleRow(7));
            }
            var con = game.Find<CowBoyController>();
            game.Input.Press("CowBoyController", "BtnSpinClick");
            // Waiting for isSpining to clear before leaving means the server balance already
            // includes the 20,000 win.
            game.Until(() => !con.isSpining);
            // Back to the slot lobby and in again: the zone connection stays up, so no new zone login.
            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            game.UntilShown("scene: Diamond");
            // The table must show 68,000 on its second opening, even without a new zone login.
            Assert.Contains("txtXu: 68,000", game.Screen);
        }

        [Fact]
        public void ReelsStopOnTheServersSymbolsWhenOneFrameWrapsSeveralCells()
        {
            using var game = AtTable();
            Lines(game, "Btn_TatCa");
            var con = game.Find<CowBoyController>();
            // Long frames (a slow device): one frame wraps the reel past its result and stop counts.
            foreach (float frame in new[] { 0.17f, 0.21f, 0.26f })
            {
                lock (game.Server.State.Sync)
                {
                    game.Server.StackedReels.Enqueue(MiddleRow(7));
                }
                // FrameTime keeps its new value for every following frame, so each spin runs
                // entirely at 0.17, 0.21 or 0.26 s a frame.
                game.Input.FrameTime = frame;
                game.Input.Press("CowBoyController", "BtnSpinClick");
                game.Until(() => !con.isSpining);
                game.Input.Wait(1.5f);
                for (int j = 0; j < 5; j++)
                {
                    Assert.Contains("Reel" + j + "/Cell5/imgIcon: [image] item_7", game.Screen);
                }
            }
        }

        [Fact]
        public void ASpinRefusedForTheBalanceTakesNoStakeOnScreen()
        {
            using var game = SignedIn();
            lock (game.Server.State.Sync)
            {
                // The balance is set before the table opens, so the table shows 1,000 on entry.
                // That is below the 2,000 stake of 20 lines.
                Player(game).Balance = 1000;
            }
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            game.UntilShown("txtXu: 1,000");
            Lines(game, "Btn_TatCa");
            var con = game.Find<CowBoyController>();
            game.Input.Press("CowBoyController", "BtnSpinClick");
            // The server refuses the spin. The client must show the refusal and end the spin, and
            // both screen and server must stay at 1,000, with no stake taken.
            game.UntilShown("Bạn không đủ xu để quay.");
            game.Until(() => !con.isSpining);
            game.Input.Wait(3);
            Assert.Contains("txtXu: 1,000", game.Screen);
            Assert.Equal(1000, Balance(game));
        }

        [Fact]
        public void APressDuringAGoldMinerSpinKeepsTheBonus()
        {
            using var game = AtTable();
            Lines(game, "Btn_TatCa");
            lock (game.Server.State.Sync)
            {
                // Four gold miners (symbol 1) open the middle row and a 3 ends it. The scatter
                // test uses the same grid to open the miner bonus.
                game.Server.StackedReels.Enqueue(new[] { 0, 2, 3, 4, 5, 1, 1, 1, 1, 3, 2, 3, 4, 5, 0 });
            }
            game.Input.Press("CowBoyController", "BtnSpinClick");
            // The second press comes 1 s in, while the reels still turn. txtXu shows 48,000 right
            // after it, so that press took no second stake.
            game.Input.Wait(1);
            game.Input.Press("CowBoyController", "BtnSpinClick");
            Assert.Contains("txtXu: 48,000", game.Screen);
            game.UntilShown("DaoVangPanel");
            // A server balance above 48,000 shows that the miner bonus was kept despite the extra
            // press.
            Assert.True(Balance(game) > 48000);
        }

        [Fact]
        public void AutoSpinRepeatsWithQuickSpinUntilTurnedOffAndQuickSpinStopsSooner()
        {
            using var game = AtTable();
            // Btn_BoChon leaves a single line, so each spin stakes 100.
            Lines(game, "Btn_BoChon");
            // The middle row 1 2 3 4 5 and the other rows form no winning line, so each spin only
            // takes its stake.
            var noWin = new[] { 0, 1, 2, 3, 4, 1, 2, 3, 4, 5, 2, 3, 4, 5, 0 };
            lock (game.Server.State.Sync)
            {
                // The spin, the quick auto spin and the one auto spin after it.
                for (int i = 0; i < 3; i++)
                {
                    game.Server.StackedReels.Enqueue(noWin);
                }
            }
            var con = game.Find<CowBoyController>();
            // Time.time before and after one ordinary spin gives the reference length for the
            // quick-spin check.
            float start = Time.time;
            game.Input.Press("CowBoyController", "BtnSpinClick");
            game.Until(() => !con.isSpining);
            float normal = Time.time - start;

            game.Input.Press("CowBoyController", "BtnAuToSpin_OnClick");
            // The last screen line that starts with "open:" lists what is open. One press of
            // BtnAuToSpin_OnClick turns on both Auto and Quick.
            Assert.Contains("Auto", game.Screen.Split('\n').Last(l => l.StartsWith("open:")));
            Assert.Contains("Quick", game.Screen.Split('\n').Last(l => l.StartsWith("open:")));
            start = Time.time;
            game.Input.Wait(0.1f);
            game.Until(() => !con.isSpining);
            // A quick spin must take less than 60% of the ordinary one; if the ordinary spin took
            // 3 s, it must finish under 1.8 s. The message reports both times if the check fails.
            Assert.True(Time.time - start < normal * 0.6f, "quick " + (Time.time - start) + " s, normal " + normal + " s");
            game.Input.Wait(7.5f);
            game.Until(() => !con.isSpining);
            // The three queued spins at 100 each leave 50,000 − 300 = 49,700.
            Assert.Equal(49700, Balance(game));

            // The second press turns Auto and Quick off. The balance is still 49,700 after 10 s,
            // so no spin ran after that.
            game.Input.Press("CowBoyController", "BtnAuToSpin_OnClick");
            string open = game.Screen.Split('\n').Last(l => l.StartsWith("open:"));
            Assert.DoesNotContain("Auto", open);
            Assert.DoesNotContain("Quick", open);
            game.Input.Wait(10);
            Assert.Equal(49700, Balance(game));
        }

        [Fact]
        public void ScattersGiveFreeSpinsAndGoldMinersOpenTheMinerBonus()
        {
            using var game = AtTable();
            Lines(game, "Btn_TatCa");
            // Five scatters on the middle line: 15 free spins; the next spin costs nothing on the server.
            lock (game.Server.State.Sync)
            {
                // Five scatters on the middle line still cost the 2,000 stake, so the balance is
                // 48,000, and they grant 15 free spins.
                game.Server.StackedReels.Enqueue(MiddleRow(GameServer.Scatter));
                // The four-miner grid is queued behind it for the following spin.
                game.Server.StackedReels.Enqueue(new[] { 0, 2, 3, 4, 5, 1, 1, 1, 1, 3, 2, 3, 4, 5, 0 });
            }
            var con = game.Find<CowBoyController>();
            game.Input.Press("CowBoyController", "BtnSpinClick");
            game.Until(() => !con.isSpining);
            Assert.Equal(48000, Balance(game));
            lock (game.Server.State.Sync)
            {
                Assert.Equal(15, game.Server.PlayerOf(Player(game)).FreeSpins);
            }

            // Four gold miners: five digs (PLAY_GOLD_MINER), the miner panel, then the miner's cash is added once.
            game.Input.Press("CowBoyController", "BtnSpinClick");
            // That spin is free, so txtXu stays at 48,000 and FreeSpins drops from 15 to 14.
            Assert.Contains("txtXu: 48,000", game.Screen);
            game.UntilShown("DaoVangPanel");
            // The server pays the miner bonus before the client shows it. The balance kept here is
            // the figure the screen must reach.
            double balance = Balance(game);
            Assert.True(balance > 48000);
            lock (game.Server.State.Sync)
            {
                Assert.Equal(14, game.Server.PlayerOf(Player(game)).FreeSpins);
            }
            // getUserWinCash adds the miner's cash on screen. txtXu must then equal the server
            // balance and txtThang the gain over 48,000, both written with the N0 format.
            game.Input.Press("CowBoyController", "getUserWinCash");
            game.Input.Wait(1.5f);
            Assert.Contains("txtXu: " + balance.ToString("N0"), game.Screen);
            Assert.Contains("txtThang: " + (balance - 48000).ToString("N0"), game.Screen);
        }

        [Fact]
        public void SettingsTopUpAndAnAcceptedInvitationJoinTheRoom()
        {
            using var game = AtTable();
            // setting_Onclick opens settingDialog. napthe_Onclick then opens panelNapDoiChuyen and
            // napTienDialog together, on the first tab.
            game.Input.Press("CowBoyController", "setting_Onclick");
            Assert.Contains("settingDialog", game.Screen.Split('\n').Last(l => l.StartsWith("open:")));
            game.Input.Press("CowBoyController", "napthe_Onclick");
            Assert.Contains("panelNapDoiChuyen, napTienDialog", Open(game));
            Assert.Contains("Tab0/Text: NẠP SAO", game.Screen);

            lock (game.Server.State.Sync)
            {
                // The invitation is for room 7, with "abc" as its fourth argument and no zone.
                // Accepting it makes the server record a (user id, room) pair in RoomJoins.
                game.Server.SendInvitation(Player(game), "Bạn Tư mời bạn chơi Diamond tại phòng 7", 7, "abc");
            }
            game.UntilShown("Bạn Tư mời bạn chơi Diamond tại phòng 7");
            game.Input.Press("ModalDialog", "OkClick");
            // RoomJoins is filled by the server, so it is read under State.Sync.
            game.Until(() => { lock (game.Server.State.Sync) { return game.Server.RoomJoins.Count > 0; } });
            game.Input.Wait(0.2f);
            Assert.Equal((Player(game).UserId, 7), game.Server.RoomJoins[0]);
            // The short wait lets the join finish; no Loading spinner may stay in the open list
            // after it.
            Assert.DoesNotContain("Loading", game.Screen.Split('\n').Last(l => l.StartsWith("open:")));

            // A table of another zone is not joined from here, and no spinner is left up.
            lock (game.Server.State.Sync)
            {
                // This invitation passes an empty fourth argument and the server's Settings.Zone.
                game.Server.SendInvitation(Player(game), "Bạn Năm mời bạn chơi tại phòng 8", 8, "", game.Server.Settings.Zone);
            }
            game.UntilShown("Bạn Năm mời bạn chơi tại phòng 8");
            game.Input.Press("ModalDialog", "OkClick");
            game.Input.Wait(2);
            lock (game.Server.State.Sync)
            {
                // A single entry shows that accepting room 8 added no join.
                Assert.Single(game.Server.RoomJoins);
            }
            Assert.DoesNotContain("Loading", game.Screen.Split('\n').Last(l => l.StartsWith("open:")));
        }

        /// <summary>
        /// Returns the last screen line that starts with "open:". LINQ's Last throws if there is no
        /// such line, so the test fails loudly rather than passing on an empty string.
        /// </summary>
        static string Open(GameSession game) => game.Screen.Split('\n').Last(l => l.StartsWith("open:"));

        [Fact]
        public void MiniSlotFromTheHudMenuSpinsToTheServersSymbolsAndShowsTheWin()
        {
            using var game = SignedIn();
            // Opens the mini slot from the HUD menu; the test goes on once a TrungPhatLoc exists.
            game.Input.Press("HUD", "btnMiniSlotOnclick", "btnMiniSlot");
            game.Until(() => game.Find<TrungPhatLoc>() != null);
            lock (game.Server.State.Sync)
            {
                // The grid is 3 × 3 in rows of three, and only the middle row, 4 4 4, wins. Cell5
                // of each Strip is the middle row and Cell6 the bottom row, so Reel2/Strip/Cell6
                // is grid index 8 (1).
                game.Server.StackedReels.Enqueue(new[] { 0, 1, 2, 4, 4, 4, 5, 0, 1 });
            }
            game.Input.Press("TrungPhatLoc", "Quay_OnClick");
            game.UntilShown("txtThang: 2,000");
            string screen = game.Screen;
            for (int j = 0; j < 3; j++)
            {
                Assert.Contains("Reel" + j + "/Strip/Cell5/imgIcon: [image] trung_4", screen);
            }
            Assert.Contains("Reel2/Strip/Cell6/imgIcon: [image] trung_1", screen);
            // The 2,000 win less the stake is the recorded 1,900, and 50,000 + 1,900 = 51,900. The
            // stake is therefore 100.
            Assert.Equal(51900, Balance(game));
            Assert.Equal(new[] { 1900.0 }, game.Recorded("MPS_SlotMini3x3"));
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void MiniSlotReelsStopEvenWhenTheyPassTheStopPointInOneFrame()
        {
            using var game = SignedIn();
            game.Input.Press("HUD", "btnMiniSlotOnclick", "btnMiniSlot");
            game.Until(() => game.Find<TrungPhatLoc>() != null);
            // The controller is kept so its reels and btnQuay can be reached directly.
            var slot = game.Find<TrungPhatLoc>();
            foreach (var reel in slot.arrSlot)
            {
                // At speed 4600 on every reel, a single frame carries a reel past its stop point.
                reel.speed = 4600;
            }
            // At this speed the reels pass count 20 with cell 6 still high; they must scroll on and stop.
            for (int i = 0; i < 2; i++)
            {
                game.Input.Press("TrungPhatLoc", "Quay_OnClick");
                game.Input.Wait(0.5f);
                // btnQuay becomes usable again only when the spin ends, so two completed waits,
                // with 20 passed as the limit, show that both spins stopped.
                game.Until(() => slot.btnQuay.interactable, 20);
            }
        }

        [Fact]
        public void MiniSlotRefusesAStakeAboveTheBalanceAndCloseGivesTheHudBack()
        {
            using var game = SignedIn();
            lock (game.Server.State.Sync)
            {
                // A balance of 50 is below the mini slot's stake.
                Player(game).Balance = 50;
            }
            game.Input.Press("HUD", "btnMiniSlotOnclick", "btnMiniSlot");
            game.Until(() => game.Find<TrungPhatLoc>() != null);
            game.Input.Wait(0.5f);
            // While the mini slot is open the HUD canvas is scaled to zero, and Close_OnClick
            // scales it back to one.
            Assert.Equal(Vector3.zero, Syrevia.HUDCanvas.Instance.transform.localScale);
            game.Input.Press("TrungPhatLoc", "Quay_OnClick");
            game.UntilShown("Bạn không đủ xu để quay.");
            // After the refusal btnQuay stays usable, so the player can try again.
            Assert.True(game.Find<TrungPhatLoc>().btnQuay.interactable);
            game.Input.Press("ModalDialog", "OkClick");
            game.Input.Press("TrungPhatLoc", "Close_OnClick");
            game.Input.Wait(0.1f);
            // After Close_OnClick no minislot text is left on screen.
            Assert.DoesNotContain("minislot", game.Screen);
            Assert.Equal(Vector3.one, Syrevia.HUDCanvas.Instance.transform.localScale);
        }

        [Fact]
        public void LuckyWheelTurnsToTheServersSlotShowsThePrizeAndRefusesWithoutSpinsLeft()
        {
            using var game = SignedIn();
            // A new account has one spin: the wheel opens by itself at login, with its badge.
            game.Until(() => Open(game).Contains("vongQuayDialog"));
            game.Input.Wait(0.1f);
            Assert.Contains("notiIconVongQuay: 1", game.Screen);
            lock (game.Server.State.Sync)
            {
                // Wheel slot 3 is queued. The test expects the 20.000 Sao prize text, the loop
                // turned to 90° about z, and a server balance of 50,000 + 20,000 = 70,000.
                game.Server.StackedWheel.Enqueue(3);
            }
            game.Input.Press("RoulleteButtoncontrol", "ButtonSelect");
            game.UntilShown("Bạn đã quay được 20.000 Sao");
            Assert.Contains("txtCardxu: 20.000 Sao", game.Screen);
            Assert.Contains("panelTB", Open(game));
            Assert.Equal(90f, RoulleteGamecontrol.instance.loop.transform.localEulerAngles.z, 1);
            Assert.Equal(70000, Balance(game));
            // One MPS_VQMM entry of 20,000 shows that the prize was recorded once. With the one
            // spin used, the badge is gone.
            Assert.Equal(new[] { 20000.0 }, game.Recorded("MPS_VQMM"));
            Assert.DoesNotContain("notiIconVongQuay", game.Screen);

            // ButtonNext with no spins left shows the no-spins message and leaves panelTB closed.
            game.Input.Press("RoulleteButtoncontrol", "ButtonNext");
            game.UntilShown("Bạn đã hết lượt quay.");
            Assert.DoesNotContain("panelTB", Open(game));
            game.Input.Press("ModalDialog", "OkClick");
            // ButtonGet and then ButtonBackClick take vongQuayDialog out of the open list.
            game.Input.Press("RoulleteButtoncontrol", "ButtonGet");
            game.Input.Press("RoulleteButtoncontrol", "ButtonBackClick");
            Assert.DoesNotContain("vongQuayDialog", Open(game));
        }

        [Fact]
        public void PrizeWheelLoadsItsConfigRollsOnceAndTenTimesAndTellsEveryoneOfAMajorPrize()
        {
            using var game = SignedIn();
            // Show loads the prize wheel's config. It is ready once txtPlayerCash shows 50,000.
            game.Input.Press("QuaySoManager", "Show");
            game.UntilShown("txtPlayerCash: 50,000");
            string screen = game.Screen;
            Assert.Contains("Award1/txtTitle: 1,000 Krao", screen);
            Assert.Contains("Award3/txtTitle: Chúc may mắn", screen);
            Assert.Contains("Award15/txtTitle: 100,000 Krao", screen);
            // One roll costs 1,000 and ten cost 9,000, so rolling ten at once saves 10 × 1,000 −
            // 9,000 = 1,000.
            Assert.Contains("txt1LanCash: 1,000/1 lượt", screen);
            Assert.Contains("txt10LanCash: 9,000/10 lượt", screen);
            Assert.Contains("txtFreeRemain: 1", screen);
            Assert.Contains("imgPlayerCoin: [image] Krao", screen);
            // Each icon and its "_inactive" twin are kept, so the next load reads them from the cache.
            Assert.True(PlayerPrefs.HasKey(game.Server.ApiUrl + "quayso/icon?id=RUB15.png"));
            Assert.True(PlayerPrefs.HasKey(game.Server.ApiUrl + "quayso/icon?id=RUB15_inactive.png"));

            // One free roll, shown slowly; the major prize is told to everyone in the recent-winner list.
            lock (game.Server.State.Sync)
            {
                // RUB15 is the award shown as Award15, 100,000 Krao. The roll is the free one
                // (txtFreeRemain 1), so 50,000 becomes 150,000.
                game.Server.StackedAwards.Enqueue("RUB15");
            }
            game.Input.Press("QuaySoManager", "Quay1Lan_OnClick");
            // btnQuay1Lan is off from the press until the slow showing ends, which the wait with
            // 60 as its limit allows for.
            Assert.False(game.Find<Syrevia.QuaySo.QuaySoManager>().btnQuay1Lan.interactable);
            game.UntilShown("Result/txtTitle: 100,000 Krao", 60);
            // A major prize goes into the recent list at Recent9, under the account's display
            // name.
            game.UntilShown("Recent9/Text: 100,000 Krao");
            Assert.Contains("Recent9/Name: Cao Bồi", game.Screen);
            // The button becomes usable again and the free roll is used up, so txtFreeRemain drops
            // to 0.
            game.Until(() => game.Find<Syrevia.QuaySo.QuaySoManager>().btnQuay1Lan.interactable);
            game.UntilShown("txtPlayerCash: 150,000");
            Assert.Contains("txtFreeRemain: 0", game.Screen);

            // Ten paid rolls, shown fast, one tile each.
            lock (game.Server.State.Sync)
            {
                // Ten RUB3 awards are queued. The ten rolls cost 9,000 and 150,000 falls to
                // exactly 141,000, so RUB3 pays nothing.
                for (int i = 0; i < 10; i++)
                {
                    game.Server.StackedAwards.Enqueue("RUB3");
                }
            }
            game.Input.Press("QuaySoManager", "Quay10Lan_OnClick");
            game.UntilShown("Result9/txtTitle: Chúc may mắn", 60);
            game.UntilShown("txtPlayerCash: 141,000");
            Assert.Equal(141000, Balance(game));
            // Recorded holds the 100,000 gain and the −9,000 paid for ten rolls. The free roll
            // adds no cost entry.
            Assert.Equal(new[] { 100000.0, -9000 }, game.Recorded("MPS_QuaySo"));

            // Siling: no coin, no free roll.
            game.Input.Press("QuaySoManager", "LoadConfig", "KMS");
            game.UntilShown("imgPlayerCoin: [image] Silling");
            Assert.Contains("txt1LanCash: 100/1 lượt", game.Screen);
            // Hide removes the panel, so txtPlayerCash is gone within 0.5 s.
            game.Input.Press("QuaySoManager", "Hide");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("txtPlayerCash", game.Screen);
        }

        [Fact]
        public void PrizeWheelKeepsNoIconWhoseDownloadFailed()
        {
            using var game = SignedIn();
            lock (game.Server.State.Sync)
            {
                // MissingIcons makes the server fail only the download of RUB15.png.
                game.Server.MissingIcons.Add("RUB15.png");
            }
            game.Input.Press("QuaySoManager", "Show");
            game.UntilShown("txtPlayerCash: 50,000");
            // The next load asks for it again; the others are kept.
            Assert.False(PlayerPrefs.HasKey(game.Server.ApiUrl + "quayso/icon?id=RUB15.png"));
            Assert.True(PlayerPrefs.HasKey(game.Server.ApiUrl + "quayso/icon?id=RUB15_inactive.png"));
            Assert.Contains("Award15/txtTitle: 100,000 Krao", game.Screen);
        }

        [Fact]
        public void PrizeWheelWithoutEnoughCoinShowsTheMessageAndKeepsItsButtons()
        {
            using var game = SignedIn();
            game.Input.Press("QuaySoManager", "Show");
            game.UntilShown("txtPlayerCash: 50,000");
            var qs = game.Find<Syrevia.QuaySo.QuaySoManager>();

            // The coin was spent elsewhere: the server refuses the ten rolls.
            lock (game.Server.State.Sync)
            {
                // The server balance drops to 100 after the client loaded 50,000. The client
                // therefore sends the 9,000 ten-roll request and the server refuses it.
                Player(game).Balance = 100;
            }
            game.Input.Press("QuaySoManager", "Quay10Lan_OnClick");
            game.UntilShown("Không đủ coin để quay!!!");
            // After the refusal the ten-roll and coin-select buttons stay usable and the balance
            // stays at 100.
            Assert.True(qs.btnQuay10Lan.interactable && qs.btnKraoSelect.interactable);
            Assert.Equal(100, Balance(game));

            // Siling: the client sees no coin and says so without asking.
            game.Input.Press("QuaySoManager", "Show");
            // After Show and the KMS config, a 1.2 s wait lets it load. Quay1Lan_OnClick then
            // shows the message without asking the server.
            game.Input.Press("QuaySoManager", "LoadConfig", "KMS");
            game.Input.Wait(1.2f);
            game.Input.Press("QuaySoManager", "Quay1Lan_OnClick");
            game.UntilShown("Không đủ coin để quay!!!");
            Assert.True(qs.btnQuay1Lan.interactable);

            // A tap on the background closes the message; asked again at once, it stays open.
            game.Input.Press("ModalPanel", "ClosePanelTrigger");
            // Show followed at once by another roll must reopen the message and keep it up 0.5 s
            // later.
            game.Input.Press("QuaySoManager", "Show");
            game.Input.Press("QuaySoManager", "Quay1Lan_OnClick");
            game.Input.Wait(0.5f);
            Assert.Contains("Không đủ coin để quay!!!", game.Screen);
        }

        [Fact]
        public void JackpotDialogShowsTheRulesJoinsAndShowsTheAward()
        {
            // JackpotPlayers = 1 lets a single player fill the pot, so the award follows the join
            // at once.
            using var game = SignedIn(s => s.JackpotPlayers = 1);
            game.Input.Press("JackPot", "Open_OnClick");
            // The rules tab opens first. Tab_Change with "1" lights the history tab image and
            // unlights the rules tab.
            game.UntilShown("Mỗi lượt tham gia góp 1,000 xu vào Hũ vàng.");
            Assert.Contains("ThamGiaPanel", Open(game));
            Assert.Contains("tabLuatChoi: [image] ppu-tab3-L-active", game.Screen);
            game.Input.Press("JackPot", "Tab_Change", "1");
            Assert.Contains("tabLichSu: [image] ppu-tab3-R-active", game.Screen);
            Assert.Contains("tabLuatChoi: [image] ppu-tab3-L", game.Screen);

            // Joining: the fee goes to the pot; alone in it, the player wins it at once.
            game.Input.Press("JackPot", "ThamGia_OnClick");
            // The 1,000 fee goes in and the whole 1,000 pot comes back. The balance stays 50,000,
            // Recorded shows a net 0, and ThamGia is usable again.
            game.UntilShown("Bạn đã tham gia Hũ vàng thành công!");
            game.UntilShown("txtAward: Cao Bồi đã trúng Hũ vàng 1,000 xu!");
            Assert.True(game.Find<Syrevia.JackPot>().btnThamGia.interactable);
            Assert.Equal(50000, Balance(game));
            Assert.Equal(new[] { 0.0 }, game.Recorded("MPS_HuVang"));
            // After 4 s the award line is no longer on screen.
            game.Input.Wait(4);
            Assert.DoesNotContain("txtAward", game.Screen);

            // Another player's award: a message for everyone else.
            lock (game.Server.State.Sync)
            {
                // A second account is created on the server. With JackpotTotal at 5,000,
                // AwardJackpot pays that account and the others see a message with its name and
                // the sum.
                var other = game.Server.State.Create(game.Server.Settings, "bantu", "Bạn Tư");
                game.Server.JackpotTotal = 5000;
                game.Server.AwardJackpot(other);
            }
            game.UntilShown("Bạn Tư đã trúng Hũ vàng 5,000 xu!");

            // Both awards head the history tab; a tap outside the box closes the dialog.
            game.Input.Press("JackPot", "Open_OnClick");
            game.Input.Wait(0.5f);
            game.Input.Press("JackPot", "Tab_Change", "1");
            game.Input.Wait(0.5f);
            // With the history tab chosen, txtLuatChoi is gone and both award rows show.
            Assert.DoesNotContain("txtLuatChoi", game.Screen);
            Assert.Contains("JackPotItem(Clone)/txtDisplayName: Bạn Tư", game.Screen);
            Assert.Contains("JackPotItem(Clone)/txtDisplayName: Cao Bồi", game.Screen);
            // The pointer is moved to (5000, 5000), away from the dialog box, so Close_OnClick
            // counts the press as outside it.
            EngineHost.MousePosition = new Vector3(5000, 5000, 0);
            game.Input.Press("JackPot", "Close_OnClick");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("ThamGiaPanel", Open(game));

            // At the slot table (a new connection) the server's history replaces the rows, once each.
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            // The table still shows 50,000, since the jackpot left the balance unchanged.
            game.UntilShown("txtXu: 50,000");
            game.Input.Press("JackPot", "Open_OnClick");
            game.Input.Wait(0.5f);
            game.Input.Press("JackPot", "Tab_Change", "1");
            game.Input.Wait(0.5f);
            game.UntilShown("JackPotItem(Clone)/txtDisplayName: Cao Bồi");
            // Read in screen order, the history rows must be exactly the two names, each once,
            // with no copies left from the client's earlier rows.
            Assert.Equal(new[] { "Bạn Tư", "Cao Bồi" }, game.Screen.Split('\n').Where(l => l.Contains("JackPotItem(Clone)/txtDisplayName: ")).Select(l => l.Split(": ")[1]));
        }

        [Fact]
        public void SmallPiecesOfTheTableKeepTheirChoicesTabsAndCoins()
        {
            using var game = AtTable();
            // Create-table options: only the listed values are kept.
            game.Input.Press("TaoBanController", "SetXu", "50");
            game.Input.Press("TaoBanController", "SetXu", "70");
            game.Input.Press("TaoBanController", "SetNguoi", "6");
            Assert.Equal(50, PlayerPrefs.GetInt("SoXu"));
            Assert.Equal(6, PlayerPrefs.GetInt("SoLuongNguoi"));
            // CloseTaoBan with "TaoBan" destroys that object, so Find returns null.
            game.Input.Press("TaoBanController", "CloseTaoBan", "TaoBan");
            Assert.Null(GameObject.Find("TaoBan"));

            // Tab bar: the tab flagged Selected is lit from the start; a tap moves the light.
            var tabs = game.Find<TabHeader>();
            // picked holds the last id passed to OnTabSelect.
            string picked = null;
            tabs.OnTabSelect = id => picked = id;
            // BuildTab calls OnTabSelect for the tab flagged Selected, so picked is "b" before any
            // tap.
            tabs.BuildTab(new System.Collections.Generic.List<TabItemInfo>
            {
                new TabItemInfo { TabID = "a", Text = "Luật chơi" }, new TabItemInfo { TabID = "b", Text = "Lịch sử", Selected = true },
            });
            var items = tabs.GetComponentsInChildren<TabItem>();
            Assert.Equal("b", picked);
            Assert.True(items[1].Selected && items[1].IconSelected.gameObject.activeSelf && !items[0].Selected);
            // OnSelect on tab "a" moves the selection there and hides b's IconSelected.
            items[0].OnSelect();
            Assert.Equal("a", picked);
            Assert.True(items[0].Selected && !items[1].Selected && !items[1].IconSelected.gameObject.activeSelf);

            // Profile tabs, the free-xeng panel and the fan page.
            game.Input.Press("SelectMenu", "chienCong");
            var menu = game.Find<SelectMenu>();
            Assert.True(menu.rank.activeSelf && !menu.personal.activeSelf && menu.chiencong.color == Config.HIGHLIGHT_COLOR);
            var xeng = game.Find<GetXengController>();
            // XengFreeOnClick is given its XengFree child and opens it. OpenFanpage then adds
            // Config.KW_FANPAGE to OpenedUrls, and Close takes XengFree out of the open list.
            xeng.XengFreeOnClick(xeng.transform.Find("XengFree").gameObject);
            Assert.Contains("XengFree", Open(game));
            game.Input.Press("GetXengController", "OpenFanpage");
            Assert.Contains(Config.KW_FANPAGE, EngineHost.OpenedUrls);
            game.Input.Press("GetXengController", "Close");
            Assert.DoesNotContain("XengFree", Open(game));

            // The coin shower: twenty coins that go after their time; the picker opens on top.
            Assert.Empty(EngineHost.Errors);
            // After 2.5 s no CoinChild is left, so every coin of the shower removed itself.
            game.Input.Wait(2.5f);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<CoinChild>());
            game.Input.Press("CowBoyController", "chonDong_OnClick");
            var panel = game.Find<CowBoyController>().ChonDongPanel.transform;
            // The picker panel must be the last child of its parent, so it is drawn over its
            // siblings.
            Assert.Equal(panel.parent.childCount - 1, panel.GetSiblingIndex());
            // The configured half centimetre at 96 dpi.
            Assert.Equal(18, UnityEngine.Object.FindObjectOfType<UnityEngine.EventSystems.EventSystem>().pixelDragThreshold);
            // The main camera's orthographicSize must be 3.6 to three decimal places.
            Assert.Equal(3.6f, Camera.main.orthographicSize, 3);
        }

        // Stands for a sprite of the scene that takes MouseClick's messages.
        class Touchable : MonoBehaviour
        {
            /// <summary>
            /// Each Touchable adds "name down", "name drag" or "name up" here. The list is static
            /// and shared by every instance, so Click clears it before each gesture.
            /// </summary>
            public static readonly System.Collections.Generic.List<string> Got = new System.Collections.Generic.List<string>();
            /// <summary>
            /// Each handler logs its event under the object's name; the hit argument is not read.
            /// </summary>
            void MouseDown(MouseClick.GetFrontmostRaycastHitResult hit) => Got.Add(name + " down");
            void MouseDrag(MouseClick.GetFrontmostRaycastHitResult hit) => Got.Add(name + " drag");
            void MouseUp(MouseClick.GetFrontmostRaycastHitResult hit) => Got.Add(name + " up");
        }

        [Fact]
        public void MouseClickGivesPressDragAndReleaseToTheFrontmostSprite()
        {
            using var game = AtTable();
            Touchable.Got.Clear();
            var pieces = GameObject.Find("MouseClick").transform.parent;
            // Each box is 100 × 100 and centred on its x, so back covers −50..50, front −10..90,
            // hidden 10..110, low 250..350 and high 290..390. back and front overlap, as do low
            // and high.
            foreach (var (name, x, order) in new[] { ("back", 0f, 5), ("front", 40f, 9), ("hidden", 60f, 2), ("low", 300f, -5), ("high", 340f, -1) })
            {
                var go = new GameObject(name);
                go.transform.SetParent(pieces, false);
                go.transform.position = new Vector3(x, 0, 0);
                go.AddComponent<SpriteRenderer>().sortingOrder = order;
                go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
                go.AddComponent<Touchable>();
            }
            // hidden, with order 2, is turned off so it can never be picked.
            GameObject.Find("hidden").SetActive(false);

            // A press at one point, held for a frame while the pointer goes to another, then released.
            string[] Click(Vector3 at, Vector3 releaseAt)
            {
                Touchable.Got.Clear();
                EngineHost.MousePosition = at;
                EngineHost.SetMouseButton(0, true);
                // Each 0.1 s wait lets frames run, so MouseClick sees the press, the move and the
                // release in turn. Distinct folds the drag entries repeated across frames into
                // one.
                game.Input.Wait(0.1f);
                EngineHost.MousePosition = releaseAt;
                game.Input.Wait(0.1f);
                EngineHost.SetMouseButton(0, false);
                game.Input.Wait(0.1f);
                return Touchable.Got.Distinct().ToArray();
            }

            // Over both: the higher order takes the press, and keeps the drag and release off it.
            Assert.Equal(new[] { "front down", "front drag", "front up" }, Click(new Vector3(20, 10, 0), new Vector3(-45, 0, 0)));
            // Negative orders: still the higher one.
            Assert.Equal(new[] { "high down", "high drag", "high up" }, Click(new Vector3(320, 0, 0), new Vector3(320, 0, 0)));
            // Outside every box nothing is picked.
            Assert.Empty(Click(new Vector3(500, 500, 0), new Vector3(500, 500, 0)));

            // Two sorting layers, the one of id 4 drawn in front of the one of id 9: the front layer wins.
            SortingLayer.Ids.AddRange(new[] { 9, 4 });
            // top is on layer 4 with order 0, and under is on layer 9 with order 50. top must
            // still win, so layers are compared before orders.
            foreach (var (name, layer, order) in new[] { ("top", 4, 0), ("under", 9, 50) })
            {
                var go = new GameObject(name);
                go.transform.SetParent(pieces, false);
                go.transform.position = new Vector3(700, 0, 0);
                var sprite = go.AddComponent<SpriteRenderer>();
                sprite.sortingLayerID = layer;
                sprite.sortingOrder = order;
                go.AddComponent<BoxCollider2D>().size = new Vector2(100, 100);
                go.AddComponent<Touchable>();
            }
            Assert.Equal(new[] { "top down", "top drag", "top up" }, Click(new Vector3(700, 0, 0), new Vector3(700, 0, 0)));
        }

        [Fact]
        public void PolygonImageDrawsTheSpritesOwnMeshInsideTheImage()
        {
            using var game = AtTable();
            var image = GameObject.Find("Polygon").GetComponent<UnityEngine.UI.Image>();
            // The expected positions put the rect's corners at (±100, ±50), a centred 200 × 100
            // rect.
            image.rectTransform.sizeDelta = new Vector2(200, 100);
            // The 40 × 20 sprite covers the whole texture. Until its geometry is overridden it is
            // a quad, and the image keeps 4 vertices.
            var sprite = Sprite.Create(new Texture2D(40, 20), new Rect(0, 0, 40, 20), new Vector2(0.5f, 0.5f));
            image.sprite = sprite;
            // A plain quad sprite keeps the image's quad.
            Assert.Equal(4, image.GenerateMesh().currentVertCount);

            // A triangle: its corners land at the same spots of the image's rect, with the sprite's uv.
            sprite.OverrideGeometry(new[] { new Vector2(0, 0), new Vector2(40, 0), new Vector2(20, 20) }, new ushort[] { 0, 1, 2 });
            // Each sprite point maps by its share of the sprite's size. For (20, 20), half across
            // and full height: x = −100 + 0.5 × 200 = 0, y = −50 + 1 × 100 = 50, and the uv is
            // (20/40, 20/20) = (0.5, 1).
            var mesh = image.GenerateMesh();
            var verts = new System.Collections.Generic.List<UIVertex>();
            // GetUIVertexStream yields one vertex per triangle corner in index order, three here.
            mesh.GetUIVertexStream(verts);
            Assert.Equal(new[] { new Vector3(-100, -50, 0), new Vector3(100, -50, 0), new Vector3(0, 50, 0) }, verts.Select(v => v.position));
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0.5f, 1) }, verts.Select(v => (Vector2)v.uv0));

            // Only a simple image is reshaped.
            image.type = UnityEngine.UI.Image.Type.Sliced;
            // A Sliced image keeps its 4 vertices even though the sprite is a triangle.
            Assert.Equal(4, image.GenerateMesh().currentVertCount);
        }

        [Fact]
        public void FiveGoldMinersMultiplyTheWinBy8000Once()
        {
            using var game = AtTable();
            Lines(game, "Btn_TatCa");
            lock (game.Server.State.Sync)
            {
                // Middle row five gold miners (50 stakes), no other winning line.
                game.Server.StackedReels.Enqueue(new[] { 2, 3, 4, 5, 0, 1, 1, 1, 1, 1, 4, 5, 0, 2, 3 });
            }
            // The win is 50 stakes of 100 times 8000, which is 40,000,000 in txtThang. Added once
            // to the 48,000 left after the 2,000 stake, it gives 40,048,000 on screen and on the
            // server.
            game.Input.Press("CowBoyController", "BtnSpinClick");
            game.UntilShown("txtThang: 40,000,000");
            game.UntilShown("txtXu: 40,048,000", 10);
            Assert.Equal(40048000, Balance(game));
        }
    }
}
