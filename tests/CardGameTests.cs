/*
 * Drives the card mini games end to end through a GameSession. Each test starts a session with a
 * chosen starting balance and Cao Thấp round length, then opens a game the way a player does,
 * through the HUD menu and a launcher button. It presses named handlers through game.Input, queues
 * the cards the server should deal, and checks the rendered screen text, component fields and the
 * server-side account. The shared helpers set the required order: Start, then Open, then Stack
 * before the press that deals. Amounts in the assertions are traced from the stakes and payouts
 * that each test sets up.
 */
using System;
using System.Linq;
using StandInServer;
using Syrevia;
using TELRINIA.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
    // The card mini games opened from the HUD's mini-game menu: Mini Poker, Mini 3 Cây, Cao Thấp, the bare poker panel.
    public class CardGameTests
    {
        // Card ids for Poker and 3 Cây: rank index * 4 + suit (0 ace .. 12 king; 0 bích, 1 tép, 2 cơ, 3 rô).
        static readonly int[] LosingPokerHand = { 0, 9, 18, 27, 32 };       // A♠ 3♣ 5♥ 7♦ 9♠
        static readonly int[] TwoPairs = { 0, 2, 48, 49, 27 };              // A♠ A♥ K♠ K♣ 7♦: pays 5 stakes

        /// <summary>
        /// The settings callback sets the starting balance and the Cao Thấp round length in
        /// seconds. The defaults of 50,000 and 120 s produce the figures asserted below, for
        /// example txtCash 49,000 after a 1000 Cao Thấp stake, and txtTime 1:58 two seconds into a
        /// round.
        /// </summary>
        static GameSession Start(double balance = 50000, double caoThapSeconds = 120) =>
            new GameSession(s => { s.StartBalance = balance; s.CaoThapSeconds = caoThapSeconds; });

        // Opens a mini game as the player does: the HUD's menu, then its launcher (the bundle is downloaded once).
        static T Open<T>(GameSession game, string handler, string launcher) where T : UnityEngine.Object
        {
            // The HUD's icon must be shown before the menu is pressed, because the menu handler is
            // invoked on the HUD object.
            game.UntilShown("icon_TaiXiu");
            game.Input.Press("HUD", "Menu_OnClick");
            // handler is the HUD method and launcher is the button it is pressed on. The same pair
            // reopens a game that is already loaded.
            game.Input.Press("HUD", handler, launcher);
            // The component exists only after the launcher has finished, so the lookup is repeated
            // until it succeeds. The second Find then returns that instance.
            game.Until(() => game.Find<T>() != null);
            return game.Find<T>();
        }

        /// <summary>
        /// The player is the account on the first server session that has one. Tests read Plays and
        /// read or set Balance here, which is the balance the server checks a bet against.
        /// </summary>
        static Account Player(GameSession game) => game.Server.Sessions().First(s => s.Account != null).Account;

        static void Stack(GameSession game, params int[] cards)
        {
            foreach (int c in cards)
            {
                // Cards are queued in the order given and the assertions expect them to be dealt
                // in that order. A Stack call therefore has to come before the press that deals.
                game.Server.StackedCards.Enqueue(c);
            }
        }

        static void CloseDialog(GameSession game, string text)
        {
            // Presses OK on the modal, then waits up to 3 s for the given text to leave the
            // screen, so a later check cannot see the old dialog.
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => !game.Screen.Contains(text), 3);
        }

        // ---- Mini Poker ----

        [Fact]
        public void MiniPokerOpensFromTheHudMenuWithStakeLabelsAndJackpot()
        {
            using var game = Start();
            Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            // The stake labels are read only once the jackpot label has its value.
            game.UntilShown("HuTxt: 100,000");
            string screen = game.Screen;
            Assert.Contains("Btn100/Text: 100", screen);
            Assert.Contains("Btn1K/Text: 1K", screen);
            Assert.Contains("Btn10K/Text: 10K", screen);
            // Opening a mini game sets the HUD's flag and shrinks the HUD to zero scale within 2
            // s. Closing the game later restores Vector3.one.
            Assert.True(HUDCanvas.Instance.isDisplayMiniGame);
            game.Until(() => HUDCanvas.Instance.transform.localScale == Vector3.zero, 2);
        }

        [Fact]
        public void MiniPokerSpinDealsFiveCardsRunsTheReelsAndShowsTheWin()
        {
            using var game = Start();
            var poker = Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            // TwoPairs at the default 100 stake wins 5 × 100 = 500, so cash becomes 50,000 − 100 +
            // 500 = 50,400, as checked below.
            Stack(game, TwoPairs);
            // While the reply is still out, a second press sends no second bet.
            lock (game.Server.State.Sync)
            {
                game.Input.Press("MiniPokerCardManager", "Quay");
                game.Input.Wait(0.2f);
                game.Input.Press("MiniPokerCardManager", "Quay");
            }
            // Waits until the last reel has started, so the loop below samples reel 0 during a
            // live spin.
            game.Until(() => poker.CardAniQuay[4].time > 0, 5);
            // A reel loops its three cards: on every frame of the spin one of them is in the middle.
            var reel = poker.CardAniQuay[0];
            // Each 1/30 s step requires some card of reel 0 to lie within 50 units of the reel's
            // centre, so no frame shows an empty window.
            while (reel.time > 0)
            {
                game.Input.Wait(1 / 30f);
                Assert.Contains(reel.ListCard, c => Mathf.Abs(c.localPosition.y) <= 50);
            }
            game.UntilShown("coinReceived: 500", 10);
            string screen = game.Screen;
            // Card0 to Card4 are checked against the sprites of the stacked A♠ A♥ K♠ K♣ 7♦, in
            // order.
            Assert.Contains("Card0/GiaTri: [image] atden", screen);
            Assert.Contains("Card0/HinhDaiDien: [image] bichto", screen);
            Assert.Contains("Card1/GiaTri: [image] atdo", screen);
            Assert.Contains("Card2/HinhDaiDien: [image] quankden", screen);
            Assert.Contains("Card3/Chat: [image] tepbe", screen);
            Assert.Contains("Card4/GiaTri: [image] 7do", screen);
            Assert.Contains("Card4/Chat: [image] robe", screen);
            // After the single 100 spin the jackpot label is expected to read 100,002.
            game.UntilShown("HuTxt: 100,002");
            game.UntilShown("txtCash: 50,400");
            // A Plays count of 1 confirms that the second press inside the lock sent no bet.
            Assert.Equal(1, Player(game).Plays);
            // Waits for the spin to finish before the session is disposed.
            game.Until(() => !poker.DangQuay, 5);
        }

        [Fact]
        public void MiniPokerRefusalsReachThePlayer()
        {
            using var game = Start();
            var poker = Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            // The server holds less than the stake: its refusal is shown, no cards are dealt.
            Player(game).Balance = 50;
            game.Input.Press("MiniPokerCardManager", "Quay");
            game.UntilShown("Số dư của bạn không đủ để đặt cược!");
            Assert.DoesNotContain("Card0/GiaTri", game.Screen);
            CloseDialog(game, "Số dư của bạn không đủ");
            // The balance the client knows is below the stake: nothing is sent.
            game.Until(() => !poker.DangQuay, 2);
            // Now the client's own balance is 50, below the 100 stake. The client refuses before
            // sending, so Plays is still 0 half a second later.
            StaticData.baseUser.balances.RUB = 50;
            game.Input.Press("MiniPokerCardManager", "Quay");
            game.UntilShown("Số tiền còn lại của bạn không đủ!");
            game.Input.Wait(0.5f);
            Assert.Equal(0, Player(game).Plays);
        }

        [Fact]
        public void MiniPokerFaceCardPictureIsEnlargedAndPutBackOnTheNextCard()
        {
            using var game = Start();
            var poker = Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            // The picture's resting position is read after a short wait, and the offset checked
            // below is measured from it.
            game.Input.Wait(0.2f);
            var picture = poker.cardNumber[0].HinhDaiDien.rectTransform;
            Vector3 start = picture.localPosition;
            // K♠ (48) is placed first so that slot 0 holds a face card. The other four are 3♣ 5♥
            // 7♦ 9♠.
            Stack(game, 48, 9, 18, 27, 32);
            game.Input.Press("MiniPokerCardManager", "Quay");
            game.UntilShown("Card0/HinhDaiDien: [image] quankden");
            // A face picture is scaled to 1.2 and moved by (−3, 5) from its resting place.
            Assert.Equal(1.2f, picture.localScale.x);
            Assert.Equal(start + new Vector3(-3, 5, 0), picture.localPosition);
            game.Until(() => !poker.DangQuay, 10);
            Stack(game, LosingPokerHand);
            game.Input.Press("MiniPokerCardManager", "Quay");
            // On the next spin slot 0 holds A♠, and the picture must be back at scale 1 and its
            // start position.
            game.UntilShown("Card0/HinhDaiDien: [image] bichto");
            Assert.Equal(1f, picture.localScale.x);
            Assert.Equal(start, picture.localPosition);
        }

        [Fact]
        public void MiniPokerAutoSpinStopsOnLowBalanceAndTurnsItsToggleOff()
        {
            // With 250 at 100 per spin, two losing spins leave 50, which is below the stake. Auto
            // therefore stops after exactly two plays.
            using var game = Start(balance: 250);
            var poker = Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            Stack(game, LosingPokerHand);
            // By the card formula these are 2♠ 4♣ 6♥ 8♦ 10♠, a second losing hand.
            Stack(game, 4, 13, 22, 31, 36);
            game.Input.Press("MiniPokerCardManager", "AutoBtn", "MiniPokerCardManager.checkAuto");
            Assert.True(poker.checkAuto.activeSelf);
            game.UntilShown("Số tiền còn lại của bạn không đủ!", 15);
            Assert.Equal(2, Player(game).Plays);
            Assert.Equal(50, Player(game).Balance);
            // Stopping for low balance turns off both the toggle's marker and the checkAutoSpin
            // flag.
            Assert.False(poker.checkAuto.activeSelf);
            Assert.False(poker.checkAutoSpin);
            // One press switches it on again (and it stops again at once).
            CloseDialog(game, "Số tiền còn lại");
            // The balance is still 50, below the stake, so auto switched on again stops within 2 s
            // with the same message.
            game.Input.Press("MiniPokerCardManager", "AutoBtn", "MiniPokerCardManager.checkAuto");
            game.UntilShown("Số tiền còn lại của bạn không đủ!", 2);
        }

        [Fact]
        public void MiniPokerStakeButtonTagsTheJackpotForItsPushAndReloads()
        {
            using var game = Start();
            var poker = Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            var price = game.Find<PokerPriceButton>();
            // Button "1" picks the 1000 stake. The jackpot label shows that stake's 1,000,000, its
            // tag takes the _1000 suffix, and the second price marker replaces the first.
            game.Input.Press("PokerPriceButton", "BtnMucTien", "1");
            game.UntilShown("HuTxt: 1,000,000");
            Assert.Equal("txtHuMiniPoker_1000", poker.HuTxt.tag);
            Assert.True(price.ListPrice[1].activeSelf && !price.ListPrice[0].activeSelf);
            // The jackpot push of the chosen stake reaches the label; another stake's does not.
            game.Server.Jackpots["poker_1000"] = 2000000;
            game.Server.Jackpots["poker_100"] = 3000000;
            // Both pushes go out under the server lock so they arrive together. The 100-stake
            // value of 3,000,000 comes first and must not reach the label.
            lock (game.Server.State.Sync)
            {
                game.Server.PushJackpot("poker", "txtHuMiniPoker_", 100);
                game.Server.PushJackpot("poker", "txtHuMiniPoker_", 1000);
            }
            game.UntilShown("HuTxt: 2,000,000");
            // After 1.5 s the label still reads 2,000,000, so the other stake's push never
            // overwrote it.
            game.Input.Wait(1.5f);
            Assert.Contains("HuTxt: 2,000,000", game.Screen);
            // A spin takes the chosen stake; the stake cannot change until the spin is over.
            Stack(game, LosingPokerHand);
            game.Input.Press("MiniPokerCardManager", "Quay");
            // This press comes during the spin, so MucDatCuoc stays 1000 and cash drops by 1000,
            // from 50,000 to 49,000.
            game.Input.Press("PokerPriceButton", "BtnMucTien", "2");
            Assert.Equal(1000, price.MucDatCuoc);
            game.UntilShown("txtCash: 49,000");
            // The stake panel follows the pointer from where it was grabbed, until released.
            Vector3 at = price.transform.position;
            // The pointer goes down at (100, 100) and is dragged to (160, 140), so the panel moves
            // by the difference, (60, 40), from where it stood.
            EngineHost.MousePosition = new Vector3(100, 100, 0);
            game.Input.Press("PokerPriceButton", "OnPointerDown");
            EngineHost.MousePosition = new Vector3(160, 140, 0);
            game.Input.Press("PokerPriceButton", "Panel_OnDrag");
            Assert.Equal(at + new Vector3(60, 40, 0), price.transform.position);
            game.Input.Press("PokerPriceButton", "Panel_OnEndDrag");
            // After the drag has ended, a drag to the origin leaves the panel where it is.
            EngineHost.MousePosition = new Vector3(0, 0, 0);
            game.Input.Press("PokerPriceButton", "Panel_OnDrag");
            Assert.Equal(at + new Vector3(60, 40, 0), price.transform.position);
        }

        [Fact]
        public void MiniPokerTopWinnersHelpHistoryAndClose()
        {
            using var game = Start();
            var poker = Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            Stack(game, TwoPairs);
            game.Input.Press("MiniPokerCardManager", "Quay");
            game.UntilShown("coinReceived: 500", 10);
            game.Input.Press("MiniPokerCardManager", "Btn_ThanhTichOnclick");
            // The list is read after the two-pair win of 500 at the 100 stake, and its row shows
            // that bet, win and hand name.
            game.UntilShown("Won: 500 Xu");
            string screen = game.Screen;
            Assert.Contains("THÀNH TÍCH", screen);
            Assert.Contains("User: " + Player(game).DisplayName, screen);
            Assert.Contains("Bet: 100 Xu", screen);
            Assert.Contains("Desc: Hai đôi", screen);
            // Opened again: the rows are replaced, not stacked.
            game.Input.Press("MiniPokerCardManager", "Btn_ThanhTichOnclick");
            game.Input.Wait(1);
            // After a second opening there is still one row.
            Assert.Single(poker.lsXepHang);

            game.Input.Press("MiniPokerCardManager", "Btn_HuongDanOnclick");
            Assert.Contains("HƯỚNG DẪN", game.Screen);
            // Closing help is delayed: the panel is still active right after the press and
            // inactive 0.2 s later.
            game.Input.Press("MiniPokerCardManager", "CloseBtn_Onclick", "HuongDan");
            Assert.True(poker.HuongDan.activeSelf);
            game.Input.Wait(0.2f);
            Assert.False(poker.HuongDan.activeSelf);
            game.Input.Press("MiniPokerCardManager", "btnLichSu");
            Assert.Contains("LỊCH SỬ", game.Screen);
            game.Input.Press("MiniPokerCardManager", "CLoseBtn", "LichSuPopup");
            Assert.False(poker.LichSuPopup.activeSelf);

            // Closing gives the HUD back; the launcher shows the game again without a download.
            game.Until(() => !poker.DangQuay, 10);
            game.Input.Press("MiniPokerCardManager", "BtnCloseClick");
            // After 0.6 s the game is hidden and the HUD is back at full scale with its flag
            // cleared.
            game.Input.Wait(0.6f);
            Assert.False(poker.gameObject.activeSelf);
            Assert.False(HUDCanvas.Instance.isDisplayMiniGame);
            Assert.Equal(Vector3.one, HUDCanvas.Instance.transform.localScale);
            // Pressing the launcher again reactivates the same instance at once, with no Until
            // needed.
            game.Input.Press("HUD", "btnPokerOnClick", "btnMiniPoker");
            Assert.True(poker.gameObject.activeSelf);

            // The list cannot be read without its server.
            Config.WEB_API_BLAZE = "http://127.0.0.1:9/";
            game.Input.Press("MiniPokerCardManager", "Btn_ThanhTichOnclick");
            game.UntilShown("Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        }

        // ---- Mini 3 Cây ----

        [Fact]
        public void Mini3CayOpensAndDealsThreeCardsWithTheWin()
        {
            using var game = Start();
            Open<Mini3CayCardManager>(game, "btnBaCayOnClick", "btnMini3Cay");
            game.UntilShown("HuTxt: 100,000");
            Assert.Contains("Btn1K/Text: 1K", game.Screen);
            // 9♠ K♥ 10♣: 9 points, pays 3 stakes. While the reply is still out, a second press sends no second bet.
            Stack(game, 32, 50, 37);
            lock (game.Server.State.Sync)
            {
                game.Input.Press("Mini3CayCardManager", "Quay");
                game.Input.Wait(0.2f);
                game.Input.Press("Mini3CayCardManager", "Quay");
            }
            game.UntilShown("coinReceived: 300", 10);
            Assert.Equal(1, Player(game).Plays);
            string screen = game.Screen;
            Assert.Contains("Card0/GiaTri: [image] 9den", screen);
            Assert.Contains("Card1/HinhDaiDien: [image] quankdo", screen);
            Assert.Contains("Card2/GiaTri: [image] 10den", screen);
            Assert.Contains("Card2/Chat: [image] tepbe", screen);
            game.UntilShown("txtCash: 50,200");
            // The server's refusal reaches the player.
            game.Until(() => !game.Find<Mini3CayCardManager>().DangQuay, 10);
            // With the server balance at 0, the server's refusal is what appears.
            Player(game).Balance = 0;
            game.Input.Press("Mini3CayCardManager", "Quay");
            game.UntilShown("Số dư của bạn không đủ để đặt cược!");
        }

        [Fact]
        public void Mini3CayAutoStakeTopWinnersBackCloseAndDrag()
        {
            // With 1150 and the 1000 stake, the jackpot spin leaves 1,150 − 1,000 + 1,000,020 =
            // 1,000,170.
            using var game = Start(balance: 1150);
            var bacay = Open<Mini3CayCardManager>(game, "btnBaCayOnClick", "btnMini3Cay");
            game.UntilShown("HuTxt: 100,000");
            game.Input.Press("Mini3CayPriceButton", "BtnMucTien", "1");
            game.UntilShown("HuTxt: 1,000,000");
            Assert.Equal("txtHuMini3Cay_1000", bacay.HuTxt.tag);
            // K♠ K♥ K♣ wins the jackpot; auto deals on until the balance is below the stake.
            Stack(game, 48, 50, 49);
            game.Input.Press("Mini3CayCardManager", "AutoBtn", "Mini3CayCardManager.CheckAuToSpinImage");
            game.UntilShown("coinReceived: 1,000,020", 10);
            game.UntilShown("txtCash: 1,000,170");
            // Both the server and client balances become 500, below the 1000 stake. Auto stops
            // with its low-balance message, and the jackpot label reads 1,000,000 again after the
            // win.
            Player(game).Balance = StaticData.baseUser.balances.RUB = 500;
            game.UntilShown("Số Sao còn lại của bạn không đủ!", 5);
            Assert.False(bacay.checkAutoSpin);
            Assert.False(bacay.CheckAuToSpinImage.activeSelf);
            Assert.Contains("HuTxt: 1,000,000", game.Screen);
            CloseDialog(game, "Số Sao còn lại");

            game.Input.Press("Mini3CayCardManager", "BtnThanhTich_OnCLick");
            game.UntilShown("Desc: Sáp - Nổ hũ");
            Assert.Contains("Won: 1,000,020 Xu", game.Screen);
            // The row count is kept, and opening the list again must not change it.
            int rows = bacay.lsXepHang.Count;
            game.Input.Press("Mini3CayCardManager", "BtnThanhTich_OnCLick");
            game.Input.Wait(1);
            Assert.Equal(rows, bacay.lsXepHang.Count);
            // Going back hides the panel and empties the row list.
            game.Input.Press("Mini3CayCardManager", "BtnBack_Onclick", "ThanhTich");
            Assert.False(bacay.ThanhTich.activeSelf);
            Assert.Empty(bacay.lsXepHang);
            // Help and history can be open at the same time.
            game.Input.Press("Mini3CayCardManager", "BtnHuongDan_Onclick");
            game.Input.Press("Mini3CayCardManager", "btnLichSu");
            Assert.True(bacay.HuongDan.activeSelf && bacay.LichSuBacayPopup.activeSelf);

            // The pointer goes down at (10, 10) and is dragged to (30, 0), so the panel moves by
            // (20, −10). The result is checked after the drag ends.
            Vector3 at = bacay.transform.position;
            EngineHost.MousePosition = new Vector3(10, 10, 0);
            game.Input.Press("Mini3CayCardManager", "OnPointerDown");
            EngineHost.MousePosition = new Vector3(30, 0, 0);
            game.Input.Press("Mini3CayCardManager", "Panel_OnDrag");
            game.Input.Press("Mini3CayCardManager", "Panel_OnEndDrag");
            Assert.Equal(at + new Vector3(20, -10, 0), bacay.transform.position);

            game.Input.Press("Mini3CayCardManager", "BtnCloseClick");
            game.Input.Wait(0.6f);
            // Closing hides the HUD's 3 Cây object and clears the mini-game flag.
            Assert.False(HUDCanvas.Instance.obj3CayMini.activeSelf);
            Assert.False(HUDCanvas.Instance.isDisplayMiniGame);
        }

        [Fact]
        public void Mini3CayShowsWinsAgainAfterClosingDuringTheWinText()
        {
            using var game = Start();
            var bacay = Open<Mini3CayCardManager>(game, "btnBaCayOnClick", "btnMini3Cay");
            game.UntilShown("HuTxt: 100,000");
            // Records where the win label rests before any win.
            Vector3 at = bacay.coinReceived.transform.localPosition;
            Stack(game, 32, 50, 37);
            game.Input.Press("Mini3CayCardManager", "Quay");
            game.UntilShown("coinReceived: 300", 10);
            game.Until(() => !bacay.DangQuay, 5);
            // The game is closed after the first win has shown, then reopened from the launcher
            // without a download.
            game.Input.Press("Mini3CayCardManager", "BtnCloseClick");
            game.Input.Wait(0.6f);
            game.Input.Press("HUD", "btnBaCayOnClick", "btnMini3Cay");
            // 28 is 8♠, 48 is K♠ and 36 is 10♠, so stake 100 wins 200.
            Stack(game, 28, 48, 36);    // 8 points: 2 stakes
            game.Input.Press("Mini3CayCardManager", "Quay");
            game.UntilShown("coinReceived: 200", 10);
            // The amount rises from the label's place and goes back there.
            game.Until(() => !bacay.coinReceived.gameObject.activeSelf, 5);
            // Once hidden, the win label is back at the position recorded before the first win.
            Assert.Equal(at, bacay.coinReceived.transform.localPosition);
        }

        // ---- the bare poker panel ----

        [Fact]
        public void MiniBaCayPanelShowsTheJackpotAndAHandInDialogs()
        {
            using var game = Start();
            game.UntilShown("icon_TaiXiu");
            // This panel is pressed directly rather than through the menu. Its popup shows the
            // jackpot as a plain number.
            game.Input.Press("MiniBaCayManager", "ShowPopup");
            game.UntilShown("Số tiền trong hũ: 200000 SAO");
            CloseDialog(game, "Số tiền trong hũ");
            Stack(game, TwoPairs);
            game.Input.Press("MiniBaCayManager", "Quay_OnClick");
            // The dialog shows the hand name followed by the dealt ids.
            game.UntilShown("Hai đôi / 0,2,48,49,27,");
            // Stake 200 and two pairs at 5 stakes give 50,000 − 200 + 1,000.
            Assert.Equal(50000 - 200 + 1000, Player(game).Balance);
            // Closed, it no longer shows Mini Poker's replies.
            CloseDialog(game, "Hai đôi");
            // After the panel's close button, Mini Poker is opened and given 0.5 s, and no jackpot
            // dialog from this panel appears.
            game.Input.Press("MiniBaCay/btnClose");
            Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            game.UntilShown("HuTxt: 100,000");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("Số tiền trong hũ", game.Screen);
        }

        // ---- Cao Thấp (ids rank * 4 + suit, rank 2..14, 14 = ace) ----

        [Fact]
        public void CaoThapOpensWithTheSavedStakeItsJackpotAndNoCard()
        {
            using var game = Start();
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            // No stake saved yet: 1000.
            Assert.Equal(1000, PlayerPrefs.GetInt("MucCuocCaoThap"));
            // The jackpot label's tag follows the saved stake, and the first stake button carries
            // the selected sprite.
            Assert.Equal("txtHuMiniCaoThap_1000", ct.txtHuCaoThap.tag);
            game.UntilShown("txtTienDat: 1000");
            Assert.Contains("btnPlay/Text: CHƠI", game.Screen);
            Assert.Equal("mucCuocChon", ct.listMucCuoc[0].GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void CaoThapRoundStartsGuessesHigherAndTakesTheWinnings()
        {
            using var game = Start();
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            float x = ct.listLichSu.localPosition.x;
            // 28 is 7♠ (7 × 4 + 0) and 42 is 10♥ (10 × 4 + 2).
            Stack(game, 28, 42);    // 7♠, then 10♥
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.UntilShown("txtTienAnCao: 1,857");     // 1000 * 13 / 7 higher ranks
            // Below 7 are ranks 2..6, five of them, so the lower payout is 1000 × 13 / 5 = 2,600.
            Assert.Contains("txtTienAnThap: 2,600", game.Screen);
            Assert.Contains("giaTri: [image] 7den", game.Screen);
            game.UntilShown("txtCash: 49,000");
            // With the default 120 s round, the timer reads 1:58 two seconds in.
            game.UntilShown("txtTime: 1:58");
            // The new-round button stays disabled until a guess has been won.
            Assert.False(ct.btnLuotMoi.interactable);

            game.Input.Press("CaoThapController", "btnCao_Onclick");
            // After a right guess the stake becomes the higher payout, 1,857.
            game.UntilShown("txtTienDat: 1,857");
            game.Until(() => ct.btnLuotMoi.interactable, 5);
            string screen = game.Screen;
            Assert.Contains("giaTri: [image] 10do", screen);
            Assert.Contains("ItemCaoThap(Clone)/giaTri: 7", screen);
            Assert.Contains("ItemCaoThap(Clone)/giaTri: 10", screen);
            // The history holds one row per card shown: 7 and 10.
            Assert.Equal(2, ct.listLichSu.childCount);
            // Rebuilt for each state, the row is 10 to the left for each of its cards.
            Assert.Equal(x - 20, ct.listLichSu.localPosition.x);

            game.Input.Press("CaoThapController", "btnChoiMoi_Onclick");
            // 49,000 + 1,857 = 50,857.
            game.UntilShown("txtCash: 50,857");
            // 857 is recorded, which is the 1,857 taken minus the 1000 stake.
            Assert.Equal(new[] { 857.0 }, game.Recorded("MPS_CaoThapMini"));
            // The board resets: history is emptied, Play is shown and the stake returns to 1000.
            game.Until(() => ct.listLichSu.childCount == 0, 5);
            Assert.True(ct.btnPlay.activeSelf);
            Assert.Contains("txtTienDat: 1000", game.Screen);
        }

        [Fact]
        public void CaoThapAceAllowsOnlyLowerAndTwoOnlyHigher()
        {
            using var game = Start();
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            // 56 is 14 × 4, A♠; 8 is 2 × 4, 2♠.
            Stack(game, 56, 8);     // A♠, then 2♠
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.UntilShown("giaTri: [image] atden");
            // With an ace only lower is enabled. Pressing higher anyway opens nothing, so the
            // round still has one card.
            game.Until(() => ct.btnThap.interactable, 5);
            Assert.False(ct.btnCao.interactable);
            game.Input.Press("CaoThapController", "btnCao_Onclick");
            game.Input.Wait(0.5f);
            Assert.Single(game.Server.CaoThapRounds.Values.Single().Opened);

            game.Input.Press("CaoThapController", "btnThap_Onclick");
            game.UntilShown("giaTri: [image] 2den");
            // With a 2 only higher is enabled. A lower press leaves the round at two cards.
            game.Until(() => ct.btnCao.interactable, 5);
            Assert.False(ct.btnThap.interactable);
            game.Input.Press("CaoThapController", "btnThap_Onclick");
            game.Input.Wait(0.5f);
            Assert.Equal(2, game.Server.CaoThapRounds.Values.Single().Opened.Count);
            Assert.True(ct.aaa[0].activeSelf && !ct.aaa[1].activeSelf);
        }

        [Fact]
        public void CaoThapWrongGuessLosesAndTheThirdAceWinsTheJackpot()
        {
            using var game = Start();
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            Stack(game, 28, 20);    // 7♠, then 5♠ on "higher"
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.Until(() => ct.btnCao.interactable);
            game.Input.Press("CaoThapController", "btnCao_Onclick");
            game.UntilShown("giaTri: [image] 5den");
            // The wrong guess ends the round: the server holds no round and the 1000 stake is
            // lost, leaving 49,000.
            game.Until(() => ct.btnPlay.activeSelf);
            Assert.Empty(game.Server.CaoThapRounds);
            Assert.Equal(49000, Player(game).Balance);

            // A♠, lower 5♠, higher A♥, lower 6♠, higher A♦: the third ace.
            Stack(game, 56, 20, 58, 24, 59);
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            foreach (string guess in new[] { "btnThap_Onclick", "btnCao_Onclick", "btnThap_Onclick", "btnCao_Onclick" })
            {
                // Each guess waits until some button is enabled, which shows the previous reply
                // has arrived.
                game.Until(() => ct.btnLuotMoi.interactable || ct.btnCao.interactable || ct.btnThap.interactable);
                game.Input.Press("CaoThapController", guess);
                game.Input.Wait(0.1f);
            }
            game.UntilShown("animJackpot/Text: NỔ HŨ", 5);
            Assert.Empty(game.Server.CaoThapRounds);
            // More than 1,049,000 shows that a jackpot of over 1,000,000 was paid on top of the
            // balance left after the lost round.
            Assert.True(Player(game).Balance > 49000 + 1000000);
            game.Until(() => ct.btnPlay.activeSelf, 10);
        }

        [Fact]
        public void CaoThapResumesTheRoundWhenReopened()
        {
            using var game = Start();
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            Stack(game, 28, 42);
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.Until(() => ct.btnCao.interactable, 5);
            game.Input.Press("CaoThapController", "btnCao_Onclick");
            game.Until(() => ct.btnLuotMoi.interactable, 5);

            game.Input.Press("CaoThapController", "btnThanhTich_Onclick");
            game.Input.Press("CaoThapController", "btnHuongDan_Onclick");
            game.Input.Press("CaoThapController", "btnLichSu_Onclick");
            // Achievements, help and history can all be open at once. Help and achievements close
            // on their own buttons.
            Assert.True(ct.thanhTich.activeSelf && ct.huongDan.activeSelf && ct.lichSu.activeSelf);
            game.Input.Press("CaoThapController", "btnCloseHuongDan");
            game.Input.Press("CaoThapController", "btnCloseThanhTich");
            Assert.False(ct.huongDan.activeSelf || ct.thanhTich.activeSelf);
            game.Input.Press("CaoThapController", "btnClose_Onclick");
            // Closing the game also hides history and gives the HUD back.
            Assert.False(ct.gameObject.activeSelf || ct.lichSu.activeSelf);
            Assert.False(HUDCanvas.Instance.isDisplayMiniGame);

            game.Input.Press("HUD", "btnCaoThapOnclick", "btnMiniCaoThap");
            // On reopening the history is first emptied, then rebuilt to two rows from the round
            // that is still running.
            game.Until(() => ct.listLichSu.childCount == 0, 1);
            game.UntilShown("txtTienAnCao: 6,035", 5);      // 1857 * 13 / 4 higher ranks than 10
            // Below 10 are ranks 2..9, eight of them: 1,857 × 13 / 8 = 3,017.6, which is shown as
            // 3,018.
            Assert.Contains("txtTienAnThap: 3,018", game.Screen);
            Assert.Contains("txtTienDat: 1,857", game.Screen);
            Assert.Contains("giaTri: [image] 10do", game.Screen);
            game.Until(() => ct.listLichSu.childCount == 2, 3);
            Assert.False(ct.btnPlay.activeSelf);

            Vector3 at = ct.transform.position;
            EngineHost.MousePosition = new Vector3(0, 0, 0);
            // The pointer goes down at the origin on the game's clone and is dragged to (−40, 25),
            // moving the game by that much.
            game.Input.Press("CaoThapController", "OnPointerDown", "minicaothap(Clone)");
            EngineHost.MousePosition = new Vector3(-40, 25, 0);
            game.Input.Press("CaoThapController", "Panel_OnDrag", "minicaothap(Clone)");
            game.Input.Press("CaoThapController", "Panel_OnEndDrag");
            Assert.Equal(at + new Vector3(-40, 25, 0), ct.transform.position);
        }

        [Fact]
        public void CaoThapStakeChoiceAndRefusals()
        {
            // A balance of 5000 is below a 10000 stake, and rounds last 0 s.
            using var game = Start(balance: 5000, caoThapSeconds: 0);
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            // Choosing 10000 saves it, shows that stake's 10,000,000 jackpot and marks the second
            // stake button.
            game.Input.Press("CaoThapController", "btnChonMucCuoc_Onclick", "10000");
            game.UntilShown("txtHuCaoThap: 10,000,000");
            Assert.Equal(10000, PlayerPrefs.GetInt("MucCuocCaoThap"));
            Assert.Equal("mucCuocChon", ct.listMucCuoc[1].GetComponent<UnityEngine.UI.Image>().sprite.name);
            // The server refuses a stake above the balance; the stake buttons work again.
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.UntilShown("Số dư của bạn không đủ để đặt cược!");
            // After the refusal every stake button is usable again.
            Assert.True(ct.listMucCuoc.All(b => b.GetComponent<UnityEngine.UI.Button>().interactable));
            CloseDialog(game, "Số dư của bạn không đủ");

            game.Input.Press("CaoThapController", "btnChonMucCuoc_Onclick", "1000");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            // 7♠ is the first card of the round.
            Stack(game, 28);
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.Until(() => ct.btnCao.interactable, 5);
            // No stake change during a round.
            game.Input.Press("CaoThapController", "btnChonMucCuoc_Onclick", "50000");
            Assert.Equal(1000, PlayerPrefs.GetInt("MucCuocCaoThap"));
            // The round's time (0 s here) is up: the server has paid the winnings, a guess gets the ended round.
            game.Input.Press("CaoThapController", "btnCao_Onclick");
            game.Until(() => ct.btnPlay.activeSelf, 6);
            Assert.DoesNotContain("Bạn chưa bắt đầu lượt chơi!", game.Screen);
            // The balance is 5000 again: the 1000 stake was taken and then paid back as the ended
            // round's winnings.
            Assert.Equal(5000, Player(game).Balance);
        }

        [Fact]
        public void CaoThapRoundWhoseTimeRunsOutIsPaidAndANewOneStarts()
        {
            // The round lasts 1 s. No card is stacked, because only the stake and timeout are
            // checked.
            using var game = Start(caoThapSeconds: 1);
            var ct = Open<CaoThapController>(game, "btnCaoThapOnclick", "btnMiniCaoThap");
            game.UntilShown("txtHuCaoThap: 1,000,000");
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.UntilShown("txtCash: 49,000");
            // Past 00:00, with no press: the winnings so far (the stake) are paid and the round ends on screen.
            game.UntilShown("txtCash: 50,000", 60);
            game.Until(() => ct.btnPlay.activeSelf && ct.listLichSu.childCount == 0, 10);
            // Later rounds last 120 s, so the new round is still open when it is checked, and the
            // server holds exactly one.
            game.Server.Settings.CaoThapSeconds = 120;
            Stack(game, 28);
            game.Input.Press("CaoThapController", "btnPlay_Onclick");
            game.Until(() => ct.btnCao.interactable);
            Assert.Single(game.Server.CaoThapRounds);
        }

        // ---- helpers these files offer ----

        [Fact]
        public void HelpersCardRowDownloadStateAndTimestamp()
        {
            using var game = Start();
            game.UntilShown("scene: Games");
            var item = GameObject.Find("btnMiniPoker").GetComponent<MiniGameItem>();
            // Before download the item's status is Update and its status image is shown. After
            // opening it is Ready and the image is hidden.
            Assert.Equal(MiniGameStatus.Update, item.gameStatus);
            Assert.True(item.imgStatus.gameObject.activeSelf);
            Open<MiniPokerCardManager>(game, "btnPokerOnClick", "btnMiniPoker");
            Assert.Equal(MiniGameStatus.Ready, item.gameStatus);
            Assert.False(item.imgStatus.gameObject.activeSelf);

            // A bundle the server does not have leaves a later item waiting, its button off.
            bool done = false;
            // Loads an unknown bundle as a coroutine on the HUD. The callback sets done when it
            // receives null.
            HUDCanvas.Instance.StartCoroutine(GameResourcesManager.instance.loadBundle("nosuchgame", b => done = b == null));
            game.Until(() => done, 5);
            // An item created after that failed load is Waiting within 0.1 s, with its button
            // disabled.
            var other = new GameObject("other", typeof(UnityEngine.UI.Button)).AddComponent<MiniGameItem>();
            other.bundleName = "nosuchgame";
            game.Input.Wait(0.1f);
            Assert.Equal(MiniGameStatus.Waiting, other.gameStatus);
            Assert.False(other.GetComponent<UnityEngine.UI.Button>().interactable);

            var row = new GameObject("row").AddComponent<CardDetailItem>();
            // setData takes a face value, a percentage and a total, and formats them with
            // thousands separators and their suffixes.
            row.setData(100000, 10, 110000);
            Assert.Equal("100,000 VNĐ|10%|110,000 SAO", row.txtMenhGia.text + "|" + row.txtKhuyenMai.text + "|" + row.txtTongSao.text);

            // The argument is a string of milliseconds since the Unix epoch: 86,400,000 ms is one
            // day, and 1000 ms is one second in the 3 Cây class's conversion.
            Assert.Equal(new DateTime(1970, 1, 2), MiniPokerCardManager.ConvertUnixTimeStamp("86400000"));
            Assert.Equal(new DateTime(1970, 1, 1, 0, 0, 1), Mini3CayCardManager.ConvertUnixTimeStamp("1000"));
        }
    }
}
