/*
 * Drives the Tai Xiu mini-game end to end against the in-process server of a GameSession. Tests
 * press panel buttons through scripted input and change server state directly, most of it under
 * the State.Sync lock. They then assert on the rendered screen text, on panel fields and on the
 * server's accounts. Helpers seed extra accounts, server-side bets and finished history rounds, so
 * that snapshots, session details and the leaderboard have known contents, and a scripted Dice
 * fixes the faces of live rounds. Phase lengths come from the settings given to Start: long phases
 * keep a round in betting, while short ones let a test wait through close, result and the next
 * round.
 */
using System;
using System.Linq;
using Host;
using Sfs2X.Entities.Data;
using StandInServer;
using Syrevia;
using Syrevia.Game;
using Syrevia.TaiXiuMini;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // Tai Xiu: the panel from the HUD's menu or the lobby tile, the server's rounds on its timer (real seconds,
    // as settings), bets, balancing, results, history, statistics, leaderboard, chat and the operator panel.
    public class TaiXiuTests
    {
        // Dice the server draws, in order.
        class Dice : System.Random
        {
            /// <summary>
            /// Faces are returned in turn. next counts the draws and, taken modulo the length,
            /// wraps back to the first face, so Dice(6, 5, 4) yields 6, 5, 4, 6, 5, ...
            /// </summary>
            readonly int[] faces;
            int next;
            public Dice(params int[] faces) => this.faces = faces;
            /// <summary>
            /// The min and max bounds are ignored, so each draw is the scripted face as given;
            /// Random's other overloads are not overridden and keep System.Random's values.
            /// </summary>
            public override int Next(int min, int max) => faces[next++ % faces.Length];
        }

        // Rounds that stay in betting (or in waiting) unless a test shortens them.
        static GameSession Start(double bet = 90, double result = 90, Action<ServerSettings> more = null) =>
            new GameSession(s => { s.TaiXiuBetSeconds = bet; s.TaiXiuResultSeconds = result; more?.Invoke(s); });

        /// <summary>
        /// Unity's FindObjectOfType skips inactive objects, so this is null before the panel is
        /// shown and again after Btn_Close deactivates it; callers therefore poll it instead of
        /// keeping a reference.
        /// </summary>
        static MiniTaiXiuController Tx => UnityEngine.Object.FindObjectOfType<MiniTaiXiuController>();

        // Opens Tai Xiu from the HUD's mini-game menu and waits for its first snapshot.
        static MiniTaiXiuController Open(GameSession game)
        {
            // Waits for the balance label first, so the menu is pressed only once the signed-in
            // lobby is on screen.
            game.UntilShown("txtCash: ");
            game.Input.Press("HUD", "Menu_OnClick");
            game.Input.Press("HUD", "btnTaiXiuOnClick", "btnMiniTaiXiu");
            // A session label starting with '#' is taken as the sign that a snapshot has been
            // applied; the close test blanks the label so that this wait cannot pass on the old
            // text.
            game.Until(() => Tx != null && Tx.txtSession.text.StartsWith("#"));
            return Tx;
        }

        /// <summary>
        /// The signed-in player is the first server session that has an account; First throws if
        /// none has one yet, which is why callers wait for the balance before calling this.
        /// </summary>
        static Account Player(GameSession game) => game.Server.Sessions().First(s => s.Account != null).Account;

        /// <summary>
        /// Adds an account straight into server state, without a client session, so it takes part
        /// only through Bet and Round; its name is what detail rows and the leaderboard display.
        /// </summary>
        static Account Other(GameSession game, string name)
        {
            lock (game.Server.State.Sync)
            {
                return game.Server.State.Create(game.Server.Settings, null, name);
            }
        }

        /// <summary>
        /// Places a bet on the server for any account, bypassing the panel; a non-null return from
        /// TaiXiuPlace fails the test. The totals show side 1 as Tài and side 2 as Xỉu.
        /// </summary>
        static void Bet(GameSession game, Account a, int side, double amount)
        {
            lock (game.Server.State.Sync)
            {
                Assert.Null(game.Server.TaiXiuPlace(a, side, amount));
            }
        }

        // A finished round kept in the server's history.
        static TaiXiuRound Round(GameSession game, long session, int[] dice, params (Account a, int side, double amount, double refund)[] bets)
        {
            // Every bet shares the round's timestamp; the caller picks the session number, and the
            // opening test shows the live round taking the next one (#1001 after 1000).
            var r = new TaiXiuRound { Session = session, Dice = dice, Time = GameState.NowMs };
            foreach (var (a, side, amount, refund) in bets)
            {
                // Refund is the part of the stake handed back, which the session detail shows in
                // its refund column.
                r.Bets.Add(new TaiXiuBet { Account = a, Side = side, Amount = amount, Refund = refund, Time = r.Time });
            }
            lock (game.Server.State.Sync)
            {
                // Tests seed rounds before calling Open, so the panel's first snapshot already
                // carries them.
                game.Server.TaiXiuHistory.Add(r);
            }
            return r;
        }

        static string Text(Text t) => t.text;
        /// <summary>
        /// A missing sprite reads as an empty string, so assertions can compare sprite names
        /// directly without a null check.
        /// </summary>
        static string Sprite(Image i) => i.sprite == null ? "" : i.sprite.name;

        static void CloseDialog(GameSession game)
        {
            game.Input.Press("ModalDialog", "OkClick");
            // The half-second wait gives the dialog time to close before the test's next press.
            game.Input.Wait(0.5f);
        }

        // ---- 1. open and sync ----

        [Fact]
        public void OpeningShowsTheRoundSnapshotAndRestoresTheOwnBet()
        {
            using var game = Start();
            game.UntilShown("txtCash: ");
            var me = Player(game);
            // Round 999 rolls 1+2+3 = 6 (Xỉu) and round 1000 rolls 6+5+4 = 15 (Tài); they fill the
            // first two history icons, read below as xiu then tai, and the third icon stays
            // hidden.
            Round(game, 999, new[] { 1, 2, 3 });
            Round(game, 1000, new[] { 6, 5, 4 });
            Bet(game, Other(game, "Bình"), 2, 2000);
            Bet(game, me, 1, 1000);             // placed before a reconnect
            var tx = Open(game);

            // Waiting on the Xỉu total, which only the other account bet on, shows that the
            // snapshot carries bets placed before the panel opened.
            game.UntilShown("SoTienTatCaBetXiuTxt: 2,000");
            string screen = game.Screen;
            Assert.Contains("txtSession: #1001", screen);
            Assert.Contains("SoTienTatCaBetTaiTxt: 1,000", screen);
            Assert.Contains("TongSoUserTaiTxt: 1", screen);
            Assert.Contains("TongSoUserXiuTxt: 1", screen);
            Assert.Contains("SoTienUserBetTaiTotal: 1,000", screen);
            // The countdown is only checked for shape, mm:ss with a leading zero in the minutes,
            // because the 90-second round keeps running during the test.
            Assert.Matches("TimeDown: 0[0-9]:[0-9]{2}", screen);
            // Chip labels abbreviate thousands: the values 100 to 50,000 read as 100, 500, 1K, 5K,
            // 10K and 50K.
            Assert.Equal(new[] { "100", "500", "1K", "5K", "10K", "50K" }, tx.ListBtnCuoc.Select(b => b.GetComponentInChildren<Text>().text));
            // Only the Tài button stays visible, because the restored 1,000 Tài bet ties the
            // player to that side for the session, as the server's one-side refusal in the stake
            // test also shows.
            Assert.True(tx.btnCuocTai.gameObject.activeSelf);
            Assert.False(tx.btnCuocXiu.gameObject.activeSelf);
            Assert.Equal(new[] { "xiu", "tai" }, tx.ListHistory.Take(2).Select(Sprite));
            Assert.False(tx.ListHistory[2].gameObject.activeSelf);
            // StaticData.listHistoryData holds the two kept rounds the snapshot brought, matching
            // the two visible icons.
            Assert.Equal(2, StaticData.listHistoryData.Count);
        }

        [Fact]
        public void WithoutAnAnswerThePanelAsksAgainEveryFourSecondsWhileBetting()
        {
            using var game = Start();
            var tx = Open(game);
            // The first snapshot's zero Xỉu total is awaited, so that the later wait sees a real
            // change.
            game.UntilShown("SoTienTatCaBetXiuTxt: 0");
            // The keypad shown hides the chips, whose labels the snapshot still writes.
            game.Input.Press("MiniTaiXiuController", "Btn_CuocNhanhOnClick");
            // The six-second limit leaves room for one four-second re-request; a panel that never
            // asked again would stay at 0 and time out.
            Bet(game, Other(game, "Bình"), 2, 3000);
            // The totals of other players come with the next snapshot.
            game.UntilShown("SoTienTatCaBetXiuTxt: 3,000", 6);
        }

        [Fact]
        public void APausedGameShowsTheServerNoticeAndNoBetting()
        {
            // One-second phases let the stopped game reach TxPreparing quickly; the test waits up
            // to 60 s for it.
            using var game = Start(bet: 1, result: 1);
            game.UntilShown("txtCash: ");
            lock (game.Server.State.Sync)
            {
                // The flag is cleared under the lock. The panel is opened only after the server is
                // in TxPreparing, so its snapshot shows the paused notice and neither side button.
                game.Server.TaiXiuRunning = false;
            }
            game.Until(() => game.Server.TaiXiuPhase == GameServer.TxPreparing, 60);
            game.Input.Wait(0.5f);
            var tx = Open(game);
            game.UntilShown("Tài Xỉu đang tạm dừng, mời bạn quay lại sau!");
            Assert.False(tx.btnCuocTai.gameObject.activeSelf);
            Assert.False(tx.btnCuocXiu.gameObject.activeSelf);
        }

        // ---- 2. the round's pushes and the lobby tile ----

        [Fact]
        public void ARoundClosesBalancesTheSidesRefundsAndPaysTheWinner()
        {
            // Three seconds of betting and six of result keep a whole round inside the waits
            // below; the Dice script the faces 6, 5, 4.
            using var game = Start(bet: 3, result: 6);
            game.Server.TaiXiuDice = new Dice(6, 5, 4);
            var tx = Open(game);
            var me = Player(game);
            var other = Other(game, "Bình");
            // A fresh round: its bets while it runs.
            long first = game.Server.TaiXiuCurrent.Session;
            // Waits for a round that began after the panel opened and is already shown on it, so
            // the bets below fall at the start of a round rather than near the end of the one
            // running at opening.
            game.Until(() => game.Server.TaiXiuCurrent.Session > first && tx.txtSession.text == "#" + game.Server.TaiXiuCurrent.Session, 60);
            string session = tx.txtSession.text;
            // The other account's 500 on Xỉu meets the player's 1,000 on Tài: balancing keeps 500
            // in play on each side and returns the player's unmatched 500.
            Bet(game, other, 2, 500);
            // Side 1 (Tài), then chip index 2, which the opening test labels 1K, then confirm: a
            // 1,000 Tài stake.
            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "1");
            game.Input.Press("MiniTaiXiuController", "DatCuoc_OnClick", "2");
            game.Input.Press("MiniTaiXiuController", "btn_XacNhanOnClick");
            game.UntilShown("SoTienUserBetTaiTotal: 1,000");

            // CAN_CUA closes the bets, TRA_TIEN_CAN_CUA shows the 500 accepted, KQ the dice 6 5 4 = 15: TÀI.
            game.UntilShown("txtResult: 15", 60);
            // After balancing, this label shows the 500 left in play, while SoTienUserBetTaiTotal
            // showed the full 1,000 placed.
            Assert.Equal("500", Text(tx.SoTienUserBetTaiTxt));
            Assert.False(tx.btnCuocTai.gameObject.activeSelf);
            Assert.All(tx.ListBtnCuoc, b => Assert.False(b.interactable));
            // Each dice animator ends in a state named after its rolled face, in draw order.
            Assert.Equal(new[] { "Dice6", "Dice5", "Dice4" }, tx.ScoreAnimation.Select(a => a.CurrentState));
            // 50,000 - 1,000 + 500 refunded + 500 * 1.98 won.
            game.UntilShown("coinReceived: 990", 3);
            // Worked: 50,000 − 1,000 = 49,000, plus the 500 refund = 49,500, plus the 990 win =
            // 50,490. The other account loses only its matched 500 and ends at 49,500.
            game.UntilShown("txtCash: 50,490", 5);
            Assert.Equal(50490, me.Balance);
            Assert.Equal(49500, other.Balance);
            // The recorded values are the player's net changes: −500 at the close (1,000 staked,
            // 500 returned) and +490 at the result (990 paid for the 500 in play).
            Assert.Equal(new[] { -500.0, 490 }, game.Recorded("MPS_TaiXiuMini"));
            game.Until(() => tx.ListHistory[0].gameObject.activeSelf, 5);
            Assert.Equal("tai", Sprite(tx.ListHistory[0]));
            Assert.Contains("TaiXiuImgShow: [image] taiShowImg", game.Screen);
            // The jar of 10 equals the 1,000 matched across both sides less the 990 paid out.
            Assert.Equal(10, game.Server.TaiXiuJar);
            // The newest history icon is the round just played.
            game.Input.Press("MiniTaiXiuController", "btnChiTietPhienClick", "1");
            // The detail lists one row on each side, the player's Tài bet and the other account's
            // Xỉu bet, and shows the session number without its '#'.
            game.Until(() => tx.SessionDetail.TaiTransform.childCount == 1 && tx.SessionDetail.XiuTransform.childCount == 1, 5);
            Assert.Equal(session.Substring(1), Text(tx.SessionDetail.txtSessionID));

            // MINI_TAI_XIU_START: the next round.
            game.Until(() => tx.txtSession.text != session, 60);
            // The next round restores both side buttons, resets the player's total to 0 and shows
            // the countdown again.
            Assert.True(tx.btnCuocTai.gameObject.activeSelf && tx.btnCuocXiu.gameObject.activeSelf);
            Assert.Equal("0", Text(tx.SoTienUserBetTaiTotal));
            Assert.True(tx.TimeDown.gameObject.activeSelf);
        }

        [Fact]
        public void AStateRefreshAfterBetsCloseKeepsTheSideButtonsHidden()
        {
            using var game = Start(bet: 3, result: 6);
            var tx = Open(game);
            long first = game.Server.TaiXiuCurrent.Session;
            game.Until(() => game.Server.TaiXiuCurrent.Session > first && tx.txtSession.text == "#" + game.Server.TaiXiuCurrent.Session, 60);
            // Balanced by another player's Xỉu, 500 of the Tài stake stays in the round.
            Bet(game, Other(game, "Bình"), 2, 500);
            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "1");
            game.Input.Press("MiniTaiXiuController", "DatCuoc_OnClick", "2");
            game.Input.Press("MiniTaiXiuController", "btn_XacNhanOnClick");
            game.UntilShown("SoTienUserBetTaiTotal: 1,000");
            // The result label appearing marks a round that is past its betting phase.
            game.UntilShown("txtResult: ", 60);
            // The state the panel asks for (its 4-second refresh, or on opening) carries the bet, not the side buttons.
            tx.GetState();
            // Input.Until reports whether the condition came true within the second, so the assert
            // needs the Tài button to stay hidden for that whole second.
            Assert.False(game.Input.Until(() => tx.btnCuocTai.gameObject.activeSelf, 1));
        }

        [Fact]
        public void TheLobbyTileFollowsTheTotalsAndTheSideThatWon()
        {
            // Dice 1, 2, 3 total 6, a Xỉu result, so the tile's result image is expected to show
            // the Xỉu sprite.
            using var game = Start(bet: 3, result: 5);
            game.Server.TaiXiuDice = new Dice(1, 2, 3);
            game.UntilShown("txtCash: ");
            // The fourth entry of the lobby's game list is the Tai Xiu tile, which the chat test
            // also opens as GameIcon[3]; its labels update here without the panel ever being
            // opened.
            var tile = UnityEngine.Object.FindObjectOfType<TELRINIA.UI.Game.GamesController>().PanelGameList.GetChild(3).GetComponent<TELRINIA.UI.Prefaps.GameIcon>();
            long first = game.Server.TaiXiuCurrent.Session;
            game.Until(() => game.Server.TaiXiuCurrent.Session > first, 60);
            Bet(game, Other(game, "Bình"), 1, 1500);
            // The other account's 1,500 on Tài reaches the tile's Tài total within five seconds.
            game.Until(() => tile.txtTai.text == "1,500", 5);
            // Once betting closes, the tile's time label switches to the balancing notice.
            game.Until(() => tile.txtTime.text == "Chờ cân cửa...", 60);
            game.Until(() => tile.TaiXiuImgShow.gameObject.activeSelf, 10);
            Assert.Equal("xiuSHowImg", Sprite(tile.TaiXiuImgShow));
        }

        // ---- 3. betting ----

        [Fact]
        public void APlayerBuildsAStakeWithChipsOrTheKeypadAndConfirmsIt()
        {
            using var game = Start();
            var tx = Open(game);
            // Waits for the Xỉu button's label before pressing anything on the panel.
            game.UntilShown("btnCuocXiu/Text: XỈU");

            // Choosing side 2 opens the stake panel; chip 1 (500) pressed twice gives 1,000, so
            // chip values add up rather than replace each other.
            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "2");
            Assert.True(tx.panelDatCuoc.activeSelf);
            game.Input.Press("MiniTaiXiuController", "DatCuoc_OnClick", "1");
            game.Input.Press("MiniTaiXiuController", "DatCuoc_OnClick", "1");
            game.UntilShown("SoTienUserBetXiuTxt: 1,000", 2);
            // Cancel drops the pending stake and brings back both side buttons without sending
            // anything.
            game.Input.Press("MiniTaiXiuController", "Btn_HuyCUoc");
            Assert.False(tx.panelDatCuoc.activeSelf);
            Assert.Equal("", Text(tx.SoTienUserBetXiuTxt));
            Assert.True(tx.btnCuocTai.gameObject.activeSelf && tx.btnCuocXiu.gameObject.activeSelf);

            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "2");
            // The quick-bet button swaps the chips for the keypad; typing 2, 5, 0, 0 gives 2500,
            // and delete drops the last digit to leave 250.
            game.Input.Press("MiniTaiXiuController", "Btn_CuocNhanhOnClick");
            Assert.True(tx.ChonDatCUocThuongPanel.activeSelf);
            foreach (string digit in new[] { "2", "5", "0", "0" })
            {
                game.Input.Press("MiniTaiXiuController", "Btn_CuocThuongOnCLick", digit);
            }
            game.Input.Press("MiniTaiXiuController", "Btn_DelOnCLick");
            Assert.Equal("250", Text(tx.SoTienUserBetXiuTxt));
            game.Input.Press("MiniTaiXiuController", "btn_XacNhanOnClick");
            // Once confirmed, 250 is taken from 50,000, leaving 49,750 both on screen and on the
            // server's account, and only the chosen Xỉu button remains.
            game.UntilShown("SoTienUserBetXiuTotal: 250");
            game.UntilShown("txtCash: 49,750");
            Assert.Equal(49750, Player(game).Balance);
            Assert.False(tx.panelDatCuoc.activeSelf);
            Assert.False(tx.btnCuocTai.gameObject.activeSelf);
            Assert.True(tx.btnCuocXiu.gameObject.activeSelf);
        }

        [Fact]
        public void StakesAreCheckedBeforeSendingAndTheServerRefusalIsShown()
        {
            // A 5,000 balance puts 999,999,999 far out of reach while keeping 100 affordable.
            using var game = Start(more: s => s.StartBalance = 5000);
            var tx = Open(game);
            game.UntilShown("btnCuocXiu/Text: XỈU");

            // No side chosen: a chip only prompts (the logos pulse), nothing is staked.
            game.Input.Press("MiniTaiXiuController", "DatCuoc_OnClick", "0");
            // With no side chosen, the confirm button stays hidden and the Tài logo is checked for
            // its red pulse.
            Assert.False(tx.BtnXacNhan.activeSelf);
            game.Until(() => tx.TaiLogoIma.color == new Color(1, 0, 0, 1), 2);

            // Nothing typed, then confirmed.
            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "1");
            // Confirming an empty stake brings the invalid-stake dialog, which CloseDialog
            // dismisses before the next step.
            game.Input.Press("MiniTaiXiuController", "btn_XacNhanOnClick");
            game.UntilShown("Mức đặt cược không hợp lệ!", 2);
            CloseDialog(game);

            // More than the balance, typed (a tenth digit is ignored); deleting the last digit shows 0.
            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "1");
            game.Input.Press("MiniTaiXiuController", "Btn_CuocNhanhOnClick");
            // Two of the eleven presses are dropped, leaving nine digits shown with separators;
            // confirming that amount against the 5,000 balance brings the insufficient-balance
            // dialog.
            for (int i = 0; i < 11; i++)
            {
                game.Input.Press("MiniTaiXiuController", "Btn_CuocThuongOnCLick", "9");
            }
            Assert.Equal("999,999,999", Text(tx.SoTienUserBetTaiTxt));
            game.Input.Press("MiniTaiXiuController", "btn_XacNhanOnClick");
            game.UntilShown("Số Sao còn lại của bạn không đủ", 2);
            CloseDialog(game);
            // Back to the chips: the refused stake is gone, the 100 chip stakes 100.
            game.Input.Press("MiniTaiXiuController", "Btn_CuocNhanhOnClick");
            // Back on the chips, chip 0 stakes 100 and does not add to the refused amount.
            game.Input.Press("MiniTaiXiuController", "DatCuoc_OnClick", "0");
            game.Until(() => Text(tx.SoTienUserBetTaiTxt) == "100", 2);
            game.Input.Press("MiniTaiXiuController", "Btn_CuocNhanhOnClick");
            // On the Xỉu side, typing 5 and then deleting it leaves the label at 0 rather than
            // empty.
            game.Input.Press("MiniTaiXiuController", "Btn_Cuoc_Tai_Xiu", "2");
            game.Input.Press("MiniTaiXiuController", "Btn_CuocThuongOnCLick", "5");
            game.Input.Press("MiniTaiXiuController", "Btn_DelOnCLick");
            Assert.Equal("0", Text(tx.SoTienUserBetXiuTxt));

            // The server's refusal: this round's TÀI bet came from another device.
            Bet(game, Player(game), 1, 100);
            // After the server-side Tài bet of 100 (5,000 → 4,900), the typed Xỉu stake is refused
            // by the server, and the balance stays at 4,900.
            game.Input.Press("MiniTaiXiuController", "Btn_CuocThuongOnCLick", "3");
            game.Input.Press("MiniTaiXiuController", "btn_XacNhanOnClick");
            game.UntilShown("Bạn chỉ được đặt một cửa trong mỗi phiên!");
            Assert.Equal(4900, Player(game).Balance);
        }

        // ---- 4. nặn, close, drag ----

        [Fact]
        public void TheBowlModeHoldsTheDiceUnderTheBowl()
        {
            // Two seconds of betting bring the roll soon after the bowl is switched on; eight
            // seconds of result leave time to check the bowl.
            using var game = Start(bet: 2, result: 8);
            var tx = Open(game);
            game.Input.Press("MiniTaiXiuController", "Btn_NanTaiXiu");
            Assert.Equal("nan_on", Sprite(tx.BtnNan.GetComponent<Image>()));
            game.Until(() => tx.BatNanTaiXiu.activeSelf, 60);
            game.Until(() => tx.DiceAnimation.activeSelf, 10);
            // Four seconds is past the ordinary delay but short of the bowl's, so the bowl must
            // still be up and the result still hidden.
            game.Input.Wait(4);
            // With the bowl on, the result and the strip wait for it (18 s instead of 3).
            Assert.True(tx.BatNanTaiXiu.activeSelf);
            Assert.False(tx.objResult.activeSelf);
            // A second press turns the mode off, which shows in the button's sprite.
            game.Input.Press("MiniTaiXiuController", "Btn_NanTaiXiu");
            Assert.Equal("nan_off", Sprite(tx.BtnNan.GetComponent<Image>()));
        }

        [Fact]
        public void ClosingHidesThePanelAndGivesTheHudBackAndDraggingMovesIt()
        {
            using var game = Start();
            var tx = Open(game);
            var root = tx.gameObject;

            // The pointer goes down at (100, 100) and drags to (160, 140), so the panel moves by
            // the same (60, 40) from its starting position.
            EngineHost.MousePosition = new Vector3(100, 100, 0);
            Vector3 start = root.transform.position;
            game.Input.Press("MiniTaiXiuController", "OnPointerDown", "minitaixiu-active(Clone)");
            EngineHost.MousePosition = new Vector3(160, 140, 0);
            game.Input.Press("MiniTaiXiuController", "Panel_OnDrag", "minitaixiu-active(Clone)");
            Assert.Equal(start + new Vector3(60, 40, 0), root.transform.position);
            game.Input.Press("MiniTaiXiuController", "Panel_OnEndDrag", "minitaixiu-active(Clone)");
            // After the drag has ended, another drag event moves nothing, and the panel stays at
            // its offset.
            EngineHost.MousePosition = new Vector3(300, 300, 0);
            game.Input.Press("MiniTaiXiuController", "Panel_OnDrag", "minitaixiu-active(Clone)");
            Assert.Equal(start + new Vector3(60, 40, 0), root.transform.position);

            // Closing deactivates the panel, restores the HUD's unit scale, clears its mini-game
            // flag and clears CheckActive.
            game.Input.Press("MiniTaiXiuController", "Btn_Close", "minitaixiu-active(Clone)");
            Assert.False(root.activeSelf);
            Assert.False(HUDCanvas.Instance.isDisplayMiniGame);
            Assert.Equal(Vector3.one, HUDCanvas.Instance.transform.localScale);
            Assert.False(MiniTaiXiuController.CheckActive);
            // Opened again from the menu: the same panel, synced again.
            tx.txtSession.text = "";
            Open(game);
            // Assert.Same shows that the panel object is reused, not created again.
            Assert.Same(root, Tx.gameObject);
        }

        // ---- 5. guide, statistics, player history ----

        [Fact]
        public void TheStatisticsShowTheRoundsKeptAsTableOrChart()
        {
            using var game = Start();
            game.UntilShown("txtCash: ");
            // The kept rounds total 13, 6 and 12, so the statistics count two Tài and one Xỉu.
            Round(game, 998, new[] { 6, 6, 1 });
            Round(game, 999, new[] { 1, 2, 3 });
            Round(game, 1000, new[] { 4, 4, 4 });
            var tx = Open(game);
            // The third history icon being shown means all three kept rounds arrived.
            game.Until(() => tx.ListHistory[2].gameObject.activeSelf);

            game.Input.Press("MiniTaiXiuController", "btn_ThongKeTaiXiu");
            game.UntilShown("/ThongKeTaiXiu/Text: THỐNG KÊ", 1);
            Assert.Equal("2", Text(tx.cauTaiXiu.txtSoTai));
            Assert.Equal("1", Text(tx.cauTaiXiu.txtSoXiu));
            Assert.Equal(new[] { "tai", "xiu", "tai" }, tx.cauTaiXiu.listCau.Take(3).Select(Sprite));
            var tk = tx.ThongKeTaiXiu.GetComponent<ThongKeTaiXiuController>();
            // Next switches to the chart and disables itself; Back returns to the table,
            // re-enabling Next and disabling Back.
            game.Input.Press("ThongKeTaiXiuController", "btnNextClick");
            Assert.Contains("objChart/Text: BIỂU ĐỒ", game.Screen);
            Assert.False(tk.objThongKe.activeSelf);
            Assert.False(tk.btnNext.interactable);
            game.Input.Press("ThongKeTaiXiuController", "btnBackClick");
            Assert.True(tk.objThongKe.activeSelf && !tk.objChart.activeSelf && tk.btnNext.interactable && !tk.btnBack.interactable);
            game.Input.Press("ThongKeTaiXiuController", "btnCloseClick");
            Assert.DoesNotContain("THỐNG KÊ", game.Screen);

            // The guide is closed with CloseGuide before the player history opens; after the
            // history's own close button, neither title is on screen.
            game.Input.Press("MiniTaiXiuController", "GuideOnClick");
            Assert.Contains("Guide/Text: HƯỚNG DẪN", game.Screen);
            game.Input.Press("MiniTaiXiuController", "CloseGuide");
            game.Input.Press("MiniTaiXiuController", "btn_LichSUTaiXiu");
            Assert.Contains("LichSuNguoiCHoiTaiXiu/Text: LỊCH SỬ", game.Screen);
            game.Input.Press("MiniTaiXiuController", "Btn_Close_LSTaiXiu");
            Assert.DoesNotContain("HƯỚNG DẪN", game.Screen);
            Assert.DoesNotContain("LỊCH SỬ", game.Screen);
        }

        // ---- 6. session detail ----

        [Fact]
        public void AHistoryIconShowsTheSessionDetailAndStepsBetweenSessions()
        {
            using var game = Start();
            game.UntilShown("txtCash: ");
            var binh = Other(game, "Bình");
            var an = Other(game, "An");
            // Round 998 rolls 5 with one Xỉu bet (300 staked, 100 refunded), round 999 rolls 4
            // with one Tài bet of 700, and round 1000 rolls 15 with 2,000 on Tài (500 refunded)
            // and 1,500 on Xỉu.
            Round(game, 998, new[] { 1, 2, 2 }, (binh, 2, 300, 100));
            Round(game, 999, new[] { 1, 1, 2 }, (an, 1, 700, 0));
            Round(game, 1000, new[] { 6, 5, 4 }, (binh, 1, 2000, 500), (an, 2, 1500, 0));
            var tx = Open(game);
            var d = tx.SessionDetail;

            // Icon 1 opens round 1000; its date reads today in dd/MM/yyyy because the round was
            // stamped with the current time.
            game.Input.Press("MiniTaiXiuController", "btnChiTietPhienClick", "1");
            game.Until(() => d.TaiTransform.childCount == 1 && d.XiuTransform.childCount == 1);
            Assert.Equal("1000", Text(d.txtSessionID));
            Assert.Equal("15", Text(d.txtResultPoint));
            Assert.Equal(new[] { "dice6", "dice5", "dice4" }, d.Dices.GetComponentsInChildren<Image>().Select(Sprite));
            Assert.Equal(DateTime.Now.ToString("dd/MM/yyyy"), Text(d.txtTime));
            // Each side lists a row per bettor with stake and refund; the Xỉu total is the single
            // 1,500 bet.
            var row = d.TaiTransform.GetChild(0).GetComponent<ChiTietPhienItem>();
            Assert.Equal("Bình", Text(row.txtName));
            Assert.Equal("2,000", Text(row.txtDat));
            Assert.Equal("500", Text(row.txtHoan));
            Assert.Equal("1,500", Text(d.txtTongDatXiu));

            // BackSession steps to the older session 999, whose point total of 4 is what the wait
            // keys on.
            game.Input.Press("ChiTietPhienTXController", "BackSession");
            game.Until(() => Text(d.txtResultPoint) == "4");
            game.Until(() => d.TaiTransform.childCount == 1 && d.XiuTransform.childCount == 0);
            Assert.Equal("999", Text(d.txtSessionID));
            // A side with no bettors totals 0, not the round seen before.
            Assert.Equal(new[] { "700", "0", "0", "0" }, new[] { d.txtTongDatTai, d.txtTongHoanTai, d.txtTongDatXiu, d.txtTongHoanXiu }.Select(Text));
            // Back again reaches 998 (5 points, with only the Xỉu side at 300 and 100); Next then
            // returns to 999.
            game.Input.Press("ChiTietPhienTXController", "BackSession");
            game.Until(() => Text(d.txtResultPoint) == "5");
            Assert.Equal(new[] { "0", "0", "300", "100" }, new[] { d.txtTongDatTai, d.txtTongHoanTai, d.txtTongDatXiu, d.txtTongHoanXiu }.Select(Text));
            game.Input.Press("ChiTietPhienTXController", "NextSession");
            game.Until(() => Text(d.txtResultPoint) == "4");

            // The session being played has no detail yet.
            game.Input.Press("ChiTietPhienTXController", "NextSession");
            // From 999, the first Next reaches 1000 and the second reaches 1001, the live round,
            // which brings the error dialog.
            game.Input.Press("ChiTietPhienTXController", "NextSession");
            game.UntilShown("Phiên bạn chọn không đúng hoặc đã hết hạn!");
            Assert.Contains("txtTitle: CÓ LỖI", game.Screen);
            CloseDialog(game);
            // Close_Popup hides the detail view itself.
            game.Input.Press("ChiTietPhienTXController", "Close_Popup");
            Assert.False(d.gameObject.activeSelf);
        }

        // ---- 7. leaderboard ----

        [Fact]
        public void TheLeaderboardListsTheBiggestWinners()
        {
            using var game = Start();
            game.UntilShown("txtCash: ");
            var binh = Other(game, "Bình");
            var an = Other(game, "An");
            // Round 999 rolls 18, so the Tài bet of 1,000 wins; round 1000 rolls 3, so the Xỉu bet
            // of 500 wins.
            Round(game, 999, new[] { 6, 6, 6 }, (binh, 1, 1000, 0), (an, 2, 1000, 0));
            Round(game, 1000, new[] { 1, 1, 1 }, (binh, 1, 500, 0), (an, 2, 500, 0));
            var tx = Open(game);
            game.Input.Press("MiniTaiXiuController", "LoadTopUser");
            game.Until(() => tx.lsXepHang.Count == 2);
            var rows = tx.lsXepHang.Select(r => r.GetComponent<ItemTopUser>()).ToList();
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => Text(r.txtTime)));
            Assert.Equal(new[] { "Bình", "An" }, rows.Select(r => Text(r.txtUser)));
            // 980 is 1,000 × 0.98 and 490 is 500 × 0.98, the same rate as the 1.98 payout in the
            // round test; rows are ordered highest first, and the rank number sits in txtTime.
            Assert.Equal(new[] { "980 SAO", "490 SAO" }, rows.Select(r => Text(r.txtThang)));
            Assert.Contains("TopUserTaiXiu/Text: XẾP HẠNG", game.Screen);
            // Opened again: the rows are not stacked.
            game.Input.Press("MiniTaiXiuController", "LoadTopUser");
            game.Until(() => tx.lsXepHang.Count == 2 && tx.panelTopUser.childCount == 2, 3);
            game.Input.Press("MiniTaiXiuController", "Btn_Close_XepHang", "TopUserTaiXiu");
            Assert.DoesNotContain("XẾP HẠNG", game.Screen);
        }

        [Fact]
        public void TheRankPopupShowsARankingAndPadsItToTenRows()
        {
            using var game = Start();
            game.UntilShown("txtCash: ");
            // The popup is fed an SFSArray built by hand, with avatar, display name and cash for
            // each entry.
            var rank = new GameObject("TaiXiuRank").AddComponent<TaiXiuMiniRank>();
            var list = new SFSArray();
            foreach (var (name, cash) in new[] { ("Bình", 25000.0), ("An", 12000.0) })
            {
                var o = new SFSObject();
                o.PutUtfString("userAvatar", "Sprites/avatar/avatar_01");
                o.PutUtfString("displayName", name);
                o.PutDouble("userCashAffect", cash);
                list.AddSFSObject(o);
            }
            rank.Show(list);
            game.Input.Wait(0.5f);
            var rows = rank.goRankContent.transform.GetChild(0);
            // Two entries fill the first two rows, and the rest up to ten are placeholders whose
            // name reads '------'.
            Assert.Equal(10, rows.childCount);
            // Within a row, child 0 is the rank image, child 2 the name and child 3 the cash with
            // separators.
            Assert.Equal("Bình", rows.GetChild(0).GetChild(2).GetComponent<Text>().text);
            Assert.Equal("25,000", rows.GetChild(0).GetChild(3).GetComponent<Text>().text);
            Assert.Equal("ppup-xephang-2", Sprite(rows.GetChild(1).GetChild(0).GetComponent<Image>()));
            Assert.Equal("------", rows.GetChild(9).GetChild(2).GetComponent<Text>().text);
            // After the half-second wait, the panel's first child has reached unit scale.
            Assert.Equal(Vector3.one, rank.goRankPanel.transform.GetChild(0).localScale);
        }

        // ---- 8. a history entry's bets (TAIXIU_HISTORY_DETAIL) ----

        [Fact]
        public void AHistoryEntryFetchesItsBetsOnceAndShowsThem()
        {
            using var game = Start();
            game.UntilShown("txtCash: ");
            Round(game, 1000, new[] { 6, 5, 4 }, (Other(game, "Bình"), 1, 2000, 500), (Other(game, "An"), 2, 1500, 0));
            // The detail view is built by hand: three dice images under its Dices object and six
            // face sprites, then it is hidden until an entry opens it.
            var detail = new GameObject("HistoryDetail").AddComponent<HistoryDetailManager>();
            for (int i = 0; i < 3; i++)
            {
                new GameObject("Dice" + i, typeof(Image)).transform.SetParent(detail.Dices.transform, false);
            }
            // Index i − 1 holds the sprite for face i, loaded from Sprites/TaiXiu/dice1 to dice6.
            detail.list_value_dices = Enumerable.Range(1, 6).Select(i => Resources.Load<Sprite>("Sprites/TaiXiu/dice" + i)).ToArray();
            detail.gameObject.SetActive(false);
            // An entry of a strip built before, destroyed since, takes no reply.
            var gone = new GameObject("Phien1000", typeof(Image)).AddComponent<TaiXiuMiniHistory>();
            gone.Init(1000, "20:15", "654", detail);
            // Unity destroys the object at the end of the frame, so the short wait lets the first
            // entry be gone before the click; its bet list staying empty later shows that the
            // reply reached only the live entry.
            UnityEngine.Object.Destroy(gone.gameObject);
            game.Input.Wait(0.1f);
            var entry = new GameObject("Phien1000", typeof(Image)).AddComponent<TaiXiuMiniHistory>();
            entry.Init(1000, "20:15", "654", detail);
            Assert.Equal("DongXuSap", Sprite(entry.GetComponent<Image>()));

            // The click fetches round 1000's bets and fills the view: 15 points, the given time
            // label, the Tài row with 2,000 and 500, and the 1,500 Xỉu total, with no waiting
            // indicator left.
            game.Input.Press("Phien1000", "ViewDetail_OnClick");
            game.Until(() => detail.gameObject.activeSelf);
            Assert.Equal("15", Text(detail.txtResultPoint));
            Assert.Equal("20:15", Text(detail.txtTime));
            Assert.Equal("Bình", detail.TaiTransform.GetChild(0).GetComponent<ChiTietPhienItem>().txtName.text);
            Assert.Equal("2,000", Text(detail.txtTongDatTai));
            Assert.Equal("500", Text(detail.txtTongHoanTai));
            Assert.Equal("1,500", Text(detail.txtTongDatXiu));
            Assert.DoesNotContain("Waiting", game.Screen);
            Assert.Empty(gone.taiCuocList);
            // Shown again from what was fetched.
            lock (game.Server.State.Sync)
            {
                // With the server's history cleared, the second view can only be filled from what
                // the entry already stored; its single Tài bet shows the reply was kept once, not
                // added twice.
                game.Server.TaiXiuHistory.Clear();
            }
            game.Input.Press("HistoryDetail", "Close_Popup");
            game.Input.Press("Phien1000", "ViewDetail_OnClick");
            game.Input.Wait(0.2f);
            Assert.True(detail.gameObject.activeSelf);
            Assert.Single(entry.taiCuocList);
        }

        // ---- 9. chat ----

        static GameSession MemberGame(string name)
        {
            // The session is created without starting, so the account and the saved login exist
            // before the first scene loads and the client signs in by auto-login.
            var game = new GameSession(s => s.TaiXiuBetSeconds = 90, start: false);
            lock (game.Server.State.Sync)
            {
                var a = game.Server.State.Create(game.Server.Settings, name, name);
                // The server stores the MD5 of the password, and the client saves that same hash.
                a.PasswordMd5 = GameServer.Md5("matkhau123");
            }
            UserData.SetString("uname", name);
            UserData.SetString("password", GameServer.Md5("matkhau123"));
            UserData.SetString("auto_login", "1");
            EngineHost.LoadFirstScene(Scenes.First);
            return game;
        }

        [Fact]
        public void TheChatLoadsItsHistoryAndSendsToEveryoneInIt()
        {
            using var game = MemberGame("lan_nguyen");
            lock (game.Server.State.Sync)
            {
                // A chat line seeded before sign-in is expected back with the chat history when
                // the chat panel opens.
                game.Server.TaiXiuChat.Add(new System.Text.Json.Nodes.JsonObject { ["Sender"] = "Bình", ["Time"] = "20:00", ["SenderType"] = "0", ["Content"] = "Tài đi anh em" });
            }
            game.UntilShown("txtDisplayName: lan_nguyen");
            // A member opens Tai Xiu from its lobby tile.
            game.Input.Press("GameIcon[3]", "Click");
            game.Until(() => Tx != null && Tx.txtSession.text.StartsWith("#"));
            game.Input.Press("MiniTaiXiuController", "open_chat_panel");
            // Chat lines are rich text: the sender in #FFD800 followed by a colon, the message in
            // white, and the time in its own label.
            game.UntilShown("<color=#FFD800>Bình: </color><color=#FFFFFF>Tài đi anh em</color>");
            Assert.Contains("datetime: (20:00)", game.Screen);
            Assert.False(Tx.btnChat.gameObject.activeSelf);

            // An empty message is not sent.
            game.Input.Press("ChatPopupManager", "Send_OnClick");
            // Only the second send carries text; the server then holds two lines, the seeded one
            // and this one, so the empty press added nothing, and the input is cleared after
            // sending.
            game.Input.Set("ChatPopupManager.txtMessage", "Xỉu nhé");
            game.Input.Press("ChatPopupManager", "Send_OnClick");
            // The player's own line is matched from the name onwards, with two spaces after the
            // colon as it is rendered.
            game.UntilShown("lan_nguyen:  </color><color=#FFFFFF>Xỉu nhé</color>");
            Assert.Equal("", Tx.chatPopup.txtMessage.text);
            Assert.Equal(2, game.Server.TaiXiuChat.Count);

            // Hide_Popup_Click hides the chat panel and swaps the hide button back for the chat
            // button.
            game.Input.Press("ChatPopupManager", "Hide_Popup_Click");
            Assert.False(Tx.ChatPanel.activeSelf);
            Assert.True(Tx.btnChat.gameObject.activeSelf && !Tx.btnHideChat.gameObject.activeSelf);
            // Hide (the HUD's mini-game manager's) tells the server the chat is left.
            game.Input.Press("MiniTaiXiuController", "open_chat_panel");
            // Reopening registers the player as the one chatter; Hide then unregisters it and
            // shrinks the popup to zero scale.
            Assert.Single(game.Server.TaiXiuChatters);
            game.Input.Press("ChatPopupManager", "Hide");
            game.Until(() => game.Server.TaiXiuChatters.Count == 0, 3);
            game.Until(() => Tx.chatPopup.transform.localScale == Vector3.zero, 1);
        }

        [Fact]
        public void ChatLinesKeepTheirBraces()
        {
            using var game = MemberGame("lan_nguyen");
            lock (game.Server.State.Sync)
            {
                game.Server.TaiXiuChat.Add(new System.Text.Json.Nodes.JsonObject { ["Sender"] = "Bình", ["Time"] = "20:00", ["SenderType"] = "0", ["Content"] = "Tài {x2} nhé" });
                game.Server.TaiXiuChat.Add(new System.Text.Json.Nodes.JsonObject { ["Sender"] = "Hùng", ["Time"] = "20:01", ["SenderType"] = "0", ["Content"] = "Xỉu" });
            }
            Open(game);
            game.Input.Press("MiniTaiXiuController", "open_chat_panel");
            // Braces in seeded and sent lines come through as typed, and no engine error is logged
            // along the way.
            game.UntilShown("<color=#FFD800>Bình: </color><color=#FFFFFF>Tài {x2} nhé</color>");
            game.UntilShown("<color=#FFD800>Hùng: </color><color=#FFFFFF>Xỉu</color>");
            game.Input.Set("ChatPopupManager.txtMessage", "{ok}");
            game.Input.Press("ChatPopupManager", "Send_OnClick");
            game.UntilShown("lan_nguyen:  </color><color=#FFFFFF>{ok}</color>");
            Assert.Empty(EngineHost.Errors);
        }

        [Fact]
        public void AGuestIsAskedToLogInToChat()
        {
            using var game = Start();
            Open(game);
            game.Input.Press("MiniTaiXiuController", "open_chat_panel");
            game.Input.Set("ChatPopupManager.txtMessage", "Xin chào");
            // A guest's send brings the log-in notice, and nothing reaches the server's chat.
            game.Input.Press("ChatPopupManager", "Send_OnClick");
            game.UntilShown("Bạn cần đăng nhập tài khoản để sử dụng chức năng này!");
            Assert.Empty(game.Server.TaiXiuChat);
        }

        // ---- 10. operator panel ----

        static King7TaiXiuController Admin(GameSession game, bool op = true)
        {
            game.UntilShown("txtCash: ");
            if (op)
            {
                // The signed-in player's username becomes the only operator before the admin scene
                // opens; with op false nobody is added, so the scene shows the no-permission
                // alert.
                game.Server.Settings.TaiXiuOperators = new[] { Player(game).Username };
            }
            game.Input.Run("scene " + TaiXiu.AdminScene);
            game.UntilShown("scene: " + TaiXiu.AdminScene);
            return UnityEngine.Object.FindObjectOfType<King7TaiXiuController>();
        }

        [Fact]
        public void TheOperatorLoadsChangesAndSavesTheRoomConfiguration()
        {
            using var game = Start(bet: 45, result: 12);
            var k = Admin(game);
            // The loaded form shows the six chips as a comma list and the phase times given to
            // Start, 45 and 12.
            game.UntilShown("inputCashList: [input] 100,500,1000,5000,10000,50000");
            Assert.Contains("inputBetTime: [input] 45", game.Screen);
            Assert.Contains("inputResultTime: [input] 12", game.Screen);
            Assert.Contains("btnGameState/Text: Tạm dừng", game.Screen);

            // The state button toggles the server's running flag: the label reads Bắt đầu while
            // stopped and Tạm dừng while running.
            game.Input.Press("King7TaiXiuController", "BtnGameState_Click");
            game.UntilShown("btnGameState/Text: Bắt đầu");
            Assert.False(game.Server.TaiXiuRunning);
            game.Input.Press("King7TaiXiuController", "BtnGameState_Click");
            game.UntilShown("btnGameState/Text: Tạm dừng");

            game.Input.Set("King7TaiXiuController.inputBetTime", "30");
            // Cancel puts the saved 45 back in place of the unsaved 30.
            game.Input.Press("King7TaiXiuController", "BtnCancel_Click");
            Assert.Equal("45", k.inputBetTime.text);
            game.Input.Set("King7TaiXiuController.inputCashList", "1000,2000,5000,10000,20000,50000");
            game.Input.Set("King7TaiXiuController.inputBetTime", "30");
            game.Input.Set("King7TaiXiuController.inputResultTime", "10");
            // Saving sends the chips and both times; the server keeps the chip string as typed and
            // takes the new seconds into its settings.
            game.Input.Press("King7TaiXiuController", "BtnSaveConfig_Click", "0");
            game.UntilShown("alertText: Cập nhật thành công");
            Assert.Equal("1000,2000,5000,10000,20000,50000", game.Server.TaiXiuChips);
            Assert.Equal(30, game.Server.Settings.TaiXiuBetSeconds);
            Assert.Equal(10, game.Server.Settings.TaiXiuResultSeconds);

            // Fewer values than the six chips: refused.
            game.Input.Set("King7TaiXiuController.inputCashList", "1000,2000,3000");
            // A list of three chips is refused by the server, and the saved six stay.
            game.Input.Press("King7TaiXiuController", "BtnSaveConfig_Click", "0");
            game.UntilShown("alertText: Danh sách mức cược phải có ít nhất 6 mức!");
            Assert.Equal("1000,2000,5000,10000,20000,50000", game.Server.TaiXiuChips);

            // Checked before sending.
            game.Input.Set("King7TaiXiuController.inputCashList", "1000,,5000");
            // An empty item between commas is caught before sending. A single chip passes that
            // check, so the next alert is about the empty result time, leaving the six-chip rule
            // to the server.
            game.Input.Press("King7TaiXiuController", "BtnSaveConfig_Click", "0");
            game.UntilShown("alertText: Tiền cược không đúng định dạng");
            game.Input.Set("King7TaiXiuController.inputCashList", "1000");
            game.Input.Set("King7TaiXiuController.inputResultTime", "");
            game.Input.Press("King7TaiXiuController", "BtnSaveConfig_Click", "0");
            game.UntilShown("alertText: Thời gian hiện kết quả không được trống");
        }

        [Fact]
        public void TheOperatorSendsAMessageAndAwardsTheJackpot()
        {
            using var game = Start();
            var k = Admin(game);
            var binh = Other(game, "Bình");
            game.UntilShown("inputBetTime: [input] 90");

            // The notice typed here appears on screen within three seconds, and the message panel
            // closes by itself.
            game.Input.Press("King7TaiXiuController", "BtnThongBao_OnClick");
            game.Input.Set("King7TaiXiuController.inputMessageIngame", "Bảo trì lúc 23h");
            game.Input.Press("King7TaiXiuController", "SendMessageIngame");
            game.UntilShown("Bảo trì lúc 23h", 3);
            game.Until(() => !k.panelMessageIngame.activeSelf, 2);

            lock (game.Server.State.Sync)
            {
                // The jar is set to 5,000 under the lock, and the award dialog repeats that amount
                // in its question and amount fields.
                game.Server.TaiXiuJar = 5000;
            }
            game.Input.Press("King7TaiXiuController", "BtnTraoHu_OnClick");
            game.UntilShown("txtJarMessage: Bạn sẽ trao 5,000 cho user ?");
            Assert.Contains("txtJarAmt: 5,000", game.Screen);
            // An empty ID and then an unknown ID 999999 each bring their own alert before the real
            // award.
            game.Input.Press("King7TaiXiuController", "SendTraoHu_Click");
            game.UntilShown("alertText: ID không được trống");
            game.Input.Set("King7TaiXiuController.inputJarUserID", "999999");
            game.Input.Press("King7TaiXiuController", "SendTraoHu_Click");
            game.UntilShown("alertText: Không tìm thấy người chơi có ID 999999!");

            game.Input.Press("King7TaiXiuController", "BtnTraoHu_OnClick");
            // The award panel is opened again and waited for before the valid ID is entered.
            game.Until(() => k.panelTraoHu.activeSelf, 2);
            game.Input.Set("King7TaiXiuController.inputJarUserID", binh.UserId);
            game.Input.Press("King7TaiXiuController", "SendTraoHu_Click");
            game.UntilShown("alertText: Trao thưởng thành công");
            // Worked: the other account's 50,000 start balance plus the 5,000 jar gives 55,000,
            // and the shown jar then drops to 0.
            Assert.Equal(55000, binh.Balance);
            // The room variable jarAmt follows the jar.
            game.UntilShown("txtJarAmt: 0");
        }

        [Fact]
        public void OnlyAnOperatorMayConfigureAndTheScreenLeavesToTheLobby()
        {
            using (var game = Start())
            {
                // Without operator rights the scene shows the no-permission alert, and its back
                // button leads to the Games lobby.
                Admin(game, op: false);
                game.UntilShown("alertText: Bạn không có quyền quản trị phòng Tài Xỉu!");
                game.Input.Press("King7TaiXiuController", "BackLoginScreen_Click");
                game.UntilShown("scene: Games");
            }
            using (var game = Start())
            {
                Admin(game);
                game.UntilShown("inputBetTime: [input] 90");
                // The connection is lost: back to the lobby.
                game.Server.SessionOf(Player(game)).Close(null);
                game.UntilShown("scene: Games");
            }
        }

        [Fact]
        public void TheHudsLogoutButtonLeavesTheOperatorScreenForTheSlotLobby()
        {
            // The member is named as an operator in the settings, so Admin adds nothing; the HUD's
            // logout button is visible on the operator screen and leads to SlotLobby with no
            // engine errors.
            using var game = GameSession.Member("vanhanh", "matkhau1", settings: s => s.TaiXiuOperators = new[] { "vanhanh" });
            Admin(game, op: false);
            game.UntilShown("inputBetTime: [input] ");
            Assert.True(HUDCanvas.Instance.btnDangXuat.activeInHierarchy);
            game.Input.Press("HUDCanvas", "LogoutClick");
            game.UntilShown("scene: SlotLobby");
            Assert.Empty(EngineHost.Errors);
        }
    }
}
