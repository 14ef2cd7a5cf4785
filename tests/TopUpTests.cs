/*
 * Drives a signed-in lobby session through the HUD's top-up, exchange, transfer and agent screens,
 * then checks both the drawn screen and the session's server state. Each test builds a fresh
 * GameSession through Lobby, sometimes changing ServerSettings first, and disposes it with using.
 * Controls are pressed by path or by object and handler name, inputs are set by name, and
 * UntilShown waits for text to appear on the screen before the next step. Balances are read back
 * through Player, and Server.Exchanges and Recorded rows show whether a trade reached the server.
 * Captcha fields are filled with the captcha text read back from the screen.
 */
using System;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

namespace Tests
{
    // Top-up (card, SMS, in-app: every payment refused as unpaid), reward exchange (web API and shop),
    // star transfer and agents, through the HUD's "Nạp / Đổi / Chuyển" panel.
    public class TopUpTests
    {
        // A signed-in guest in the lobby (50,000 stars unless the settings say otherwise).
        static GameSession Lobby(Action<ServerSettings> settings = null)
        {
            // The settings callback may be null, which leaves the defaults; the session is
            // returned still open, so each caller owns it and disposes it with using.
            var game = new GameSession(settings);
            // The cash label appears only once the lobby shows a balance, so later presses go to a
            // drawn HUD rather than to the sign-in screens.
            game.UntilShown("txtCash: ");
            // Half a second more after the lobby appears, before any test acts.
            game.Input.Wait(0.5f);
            return game;
        }

        /// <summary>
        /// First() throws if the server holds no account. The transfer tests add a second account
        /// after Lobby and still expect this to return the signed-in guest.
        /// </summary>
        static Account Player(GameSession game) => game.Server.State.Accounts.Values.First();

        // ---- job 1: the panel and its tabs ----

        [Fact]
        public void TopUpOpensOnTheCardTabAndItsTabsSwitchBetweenCardSmsAndInApp()
        {
            using var game = Lobby();
            // The two-argument Press pairs an object name with a handler on it, as here; the
            // one-argument form used below presses a control found by its path.
            game.Input.Press("HUDCanvas", "NapTien_Click");
            // The first card rate row showing 50,000 VND is the sign that the card list has
            // loaded.
            game.UntilShown("RecCardContent/btnSmsEntity(Clone)/txtTienThuc: 50,000 VND");
            // The open panels are listed on one screen line, so the card holder being among them
            // shows the card tab was chosen by default.
            Assert.Contains("open: PanelCardHolder, panelNapDoiChuyen, napTienDialog", game.Screen);

            // Tabs/Visa brings up the rows under RecSmsContent, which is the SMS list.
            game.Input.Press("Tabs/Visa");
            game.UntilShown("RecSmsContent/btnSmsEntity(Clone)/txtTienGame: 8,000 Xu");
            // The card rows must be gone, not just covered, after the switch.
            Assert.DoesNotContain("RecCardContent", game.Screen);
            game.Input.Press("Tabs/IAP");
            game.UntilShown("RecInAppContent/btnInAppEntity(Clone)/txtTienThuc: 109,000 VND");

            // The exchange and transfer tabs of the same panel, and the HUD's exchange buttons.
            game.Input.Press("Tab2");
            // The transfer tab shares the same panel; its rules note opens with "Quy định:".
            game.UntilShown("ChuyenKhoan/txtGhiChu: Quy định:");
            game.Input.Press("panelNapDoiChuyen/btnClose");
            // The HUD's exchange button opens the exchange dialog on its card form, which first
            // asks for a network.
            game.Input.Press("HUDCanvas", "BtnDoiThuong");
            game.UntilShown("doiThuongDialog/DoiThePanel/txtNhaMang: Chọn nhà mạng ...");
        }

        [Fact]
        public void SwitchedOffTopUpMethodsAndExchangeAreHidden()
        {
            // One setting, CardEnabled set to false, is all it takes here to hide the card, SMS
            // and card-entry tabs and to switch the exchange off.
            using var game = Lobby(s => s.CardEnabled = false);
            game.Input.Press("HUDCanvas", "NapTien_Click");
            // Only the in-app tab is left, and the panel opens on it.
            game.UntilShown("btnInAppEntity(Clone)/txtTienGame: 20,000 Xu");
            // Tabs/Card, Tabs/Visa and Tab1 are checked one by one, so each of the three must be
            // absent.
            Assert.DoesNotContain("Tabs/Card", game.Screen);
            Assert.DoesNotContain("Tabs/Visa", game.Screen);
            Assert.DoesNotContain("Tab1", game.Screen);
            // The exchange is off: its button opens the top-up tab instead.
            game.Input.Press("panelNapDoiChuyen/btnClose");
            // The exchange is opened through GamesController rather than the HUD, and the panel
            // falls back to the in-app top-up.
            game.Input.Press("GamesController", "btnDoiThuong_Onclick");
            game.Input.Wait(0.2f);
            Assert.Contains("open: PanelInAppHolder, panelNapDoiChuyen, napTienDialog", game.Screen);
        }

        // ---- job 2: card top-up ----

        [Fact]
        public void CardTopUpListsTheChosenNetworksRatesAndTheServerRefusesTheCard()
        {
            using var game = Lobby();
            game.Input.Press("HUDCanvas", "NapTien_Click");
            game.UntilShown("txtTienThuc: 50,000 VND");
            // Choosing a network replaces the rate list; its first row becomes 100,000 VND.
            game.Input.Press("btnCardVT");
            game.UntilShown("txtTienThuc: 100,000 VND");
            game.Input.Wait(0.1f);
            // The short wait lets the old rows go, so no 50,000 VND row from the first network is
            // left.
            Assert.DoesNotContain("50,000 VND", game.Screen);

            // A rate row opens the entry; an empty code is stopped by the client.
            game.Input.Press("RecCardContent/btnSmsEntity(Clone)/button[0]");
            // Only the serial is filled, so the code is empty when the button is pressed.
            game.Input.Set("txtSerial", "10000123456");
            game.Input.Press("btnNapThe");
            game.UntilShown("alertText: Bạn chưa nhập đủ số serial và mã thẻ!");

            // With both fields filled, the request reaches the server, which answers every card as
            // unpaid.
            game.Input.Set("txtCode", "123456789012");
            game.Input.Press("btnNapThe");
            game.UntilShown("alertText: Thẻ chưa được thanh toán hoặc không hợp lệ. Nạp thẻ không thành công!");
            // A refused card also closes the entry panel.
            Assert.DoesNotContain("PanelNapTheHolder", game.Screen);
            // The default balance of 50,000 is unchanged after the refusal.
            Assert.Equal(50000, Player(game).Balance);
        }

        // ---- job 3: SMS top-up ----

        [Fact]
        public void SmsTopUpWritesTheChosenNetworksTextToTheTopUpNumber()
        {
            using var game = Lobby();
            // The user id is read before the panel opens because it ends the expected SMS body.
            string id = Player(game).UserId;
            game.Input.Press("HUDCanvas", "NapTien_Click");
            game.Input.Press("Tabs/Visa");
            game.UntilShown("RecSmsContent/btnSmsEntity(Clone)/txtTienThuc: 20,000 VND");
            game.Input.Press("btnSmsVT");
            game.Input.Press("RecSmsContent/btnSmsEntity(Clone)/button[1]");
            // %20 are encoded spaces in the URL's body, so the text is three words ending in the
            // user id, sent to 8771; nothing reaches the server, which is why the balance below
            // stays the same.
            Assert.Contains("sms:8771?body=PPL%20NAP20%20" + id, EngineHost.OpenedUrls);
            // The phone sends it (or not): nothing is paid here.
            game.Input.Wait(0.5f);
            Assert.Equal(50000, Player(game).Balance);
        }

        // ---- job 4: in-app purchase ----

        [Fact]
        public void InAppPurchaseIsAnsweredUnpaidByTheStore()
        {
            using var game = Lobby();
            game.Input.Press("HUDCanvas", "NapTien_Click");
            game.Input.Press("Tabs/IAP");
            game.UntilShown("btnInAppEntity(Clone)/txtTienGame: 100,000 Xu");
            game.Input.Press("RecInAppContent/btnInAppEntity(Clone)/button[1]");
            // The purchase is refused by the store with this alert, and no stars are added.
            game.UntilShown("alertText: Giao dịch chưa được thanh toán, tài khoản của bạn không được cộng sao!");
            Assert.Equal(50000, Player(game).Balance);
        }

        // ---- job 5: reward exchange over the web API ----

        [Fact]
        public void ExchangeBuysAPhoneCardForStarsAndHandsBackItsCodeAndSerial()
        {
            using var game = Lobby();
            game.Input.Press("HUDCanvas", "LoadDoiThuongDialog");
            game.Input.Wait(0.5f);
            game.Input.Press("DoiThuongController", "open_chon_menhgia");
            // Picking a value before a network only brings up this prompt, which OkClick
            // dismisses.
            game.UntilShown("txtContent: Bạn nên chọn nhà mạng trước!");
            game.Input.Press("ModalDialog", "OkClick");

            game.Input.Press("DoiThuongController", "open_chon_nhamang");
            game.Input.Press("PanelNhaMang/btnVT");
            // The 55,000 SAO row appears once the Viettel card list has arrived.
            game.UntilShown("list/PrefabItem(Clone)/txtTongSao: 55,000 SAO");
            Assert.Contains("txtNhaMang: VIETTEL", game.Screen);
            // The needle spans two screen lines, so it matches only if a row ending "11,000 SAO"
            // is directly followed by another row's 11,000 total; its absence shows no repeated
            // 11,000 rows.
            Assert.DoesNotContain("11,000 SAO\nHUDCanvas/panelNapDoiChuyen/doiThuongDialog/DoiThePanel/list/PrefabItem(Clone)/txtTongSao: 11,000", game.Screen);
            game.Input.Press("DoiThuongController", "open_chon_menhgia");
            game.Input.Wait(0.1f);
            // The second value row is the 20,000 VND card, sold for 22,000 stars.
            game.Input.Press("CardDoiThuongInfo[1]", "ButtonClick");
            Assert.Contains("txtMenhGia: 20,000 VND", game.Screen);
            Assert.Contains("txtGiaBan: 22,000", game.Screen);

            // The captcha: a wrong one is refused and renewed.
            game.Input.Set("DoiThuongController.txtInputCapcha", "XXXXX");
            // A wrong captcha is reported in txtReport, and a new captcha is drawn.
            game.Input.Press("btnThanhToan");
            game.UntilShown("txtReport: Mã xác minh vừa nhập không chính xác !!!");
            // The captcha is read again after the refusal, so this is the new one; lowercasing it
            // still passes, so case does not matter to the check.
            game.Input.Set("DoiThuongController.txtInputCapcha", Host.HostCommands.TextOf("DoiThuongController.txtCapcha").ToLower());
            game.Input.Press("btnThanhToan");
            game.UntilShown("txtContent: Bạn có muốn đổi 22,000 lấy thẻ VIETTEL 20,000 VND?");
            game.Input.Press("ModalDialog", "OkClick");

            // 50,000 - 22,000 = 28,000 stars left after the trade.
            game.UntilShown("txtCash: 28,000");
            // Single throws unless the server holds exactly one exchange.
            var e = game.Server.Exchanges.Single();
            // The commodity pairs the network with the card value, VT and 20, and the server
            // balance matches the HUD.
            Assert.Equal(("VT20", 28000.0), (e.Commodity, Player(game).Balance));
            // The profile's withdraw row carries the card's face value.
            Assert.Equal(new[] { 20000.0 }, game.Recorded("withdraw"));
            // The reply's card is shown too, in a dialog of its own or in the one the pushed message then takes over.
            string card = "txtContent: Đổi thẻ thành công! / Mệnh giá: 20,000 VND / Seri: " + e.Serial + " / Mã thẻ: " + e.Code + " / Hạn sử dụng: " + e.Expiry;
            bool cardShown = false;
            // The |= assignment keeps cardShown true once the card text has been seen at any
            // check, because the pushed message may later take over that same dialog; the && then
            // waits until the pushed text is on screen.
            game.Until(() => (cardShown |= game.Screen.Contains(card)) && game.Screen.Contains("txtContent: Bạn đã đổi Thẻ Viettel 20,000 VND. Mã thẻ: " + e.Code + ", Serial: " + e.Serial));
        }

        [Fact]
        public void ProviderPickedBeforeTheCardListReloadsShowsTheCardPrices()
        {
            using var game = Lobby();
            game.Input.Press("HUDCanvas", "LoadDoiThuongDialog");
            game.Input.Wait(0.5f);
            // The item tab is opened first, so the card list must load again when the card tab
            // comes back.
            game.Input.Press("btnDoiQua");
            game.UntilShown("DoiQuaItem(Clone)/LoaiQuaTxt: Tai nghe Bluetooth");
            // Back to the cards, and Viettel picked before their list comes back.
            game.Input.Press("btnDoiThe");
            game.Input.Press("DoiThuongController", "open_chon_nhamang");
            // Viettel is pressed right after the card tab, before its list comes back.
            game.Input.Press("PanelNhaMang/btnVT");
            game.UntilShown("list/PrefabItem(Clone)/txtTongSao: 55,000 SAO");
            // The card rows still show their face value once the list arrives.
            Assert.Contains("list/PrefabItem(Clone)/txtMenhGia: 20,000 VNĐ", game.Screen);
        }

        [Fact]
        public void ExchangeIsRefusedWithoutEnoughStarsAndBuysAnItemWithThem()
        {
            using var game = Lobby();
            game.Input.Press("HUDCanvas", "LoadDoiThuongDialog");
            game.Input.Wait(0.5f);
            game.Input.Press("DoiThuongController", "open_chon_nhamang");
            // MB is chosen here; the second value costs more than the 50,000 held, so the server
            // refuses it.
            game.Input.Press("PanelNhaMang/btnMB");
            game.Input.Press("DoiThuongController", "open_chon_menhgia");
            game.Input.Wait(0.1f);
            game.Input.Press("CardDoiThuongInfo[1]", "ButtonClick");
            // The captcha is used as shown, without lowercasing.
            game.Input.Set("DoiThuongController.txtInputCapcha", Host.HostCommands.TextOf("DoiThuongController.txtCapcha"));
            game.Input.Press("btnThanhToan");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("txtContent: Số dư của bạn không đủ để thực hiện giao dịch!");
            // A refused exchange leaves no record on the server.
            Assert.Empty(game.Server.Exchanges);

            // The balance is raised on the server's account directly, without going through the
            // client.
            Player(game).Balance = 400000;
            game.Input.Press("btnDoiQua");
            game.UntilShown("DoiQuaItem(Clone)/LoaiQuaTxt: Tai nghe Bluetooth");
            game.Input.Press("DoiQuaItem[0]", "ButtonClick");
            // The item costs 330,000 for a face value of 300,000.
            game.UntilShown("txtContent: Bạn có muốn đổi 330,000 lấy vật phẩm Tai nghe Bluetooth 300,000 VND?");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("txtContent: Bạn đã đổi Tai nghe Bluetooth. Mã nhận quà: ");
            Assert.Contains("Mã nhận quà: " + game.Server.Exchanges.Single().Code, game.Screen);
            // 400,000 - 330,000 = 70,000.
            Assert.Equal(70000, Player(game).Balance);
        }

        /// <summary>
        /// Splitting on the needle gives one piece more than it has matches: "aXbXc" split on "X"
        /// gives 3 pieces, so 2 matches.
        /// </summary>
        static int Count(string screen, string text) => screen.Split(text).Length - 1;

        // ---- job 6: reward exchange with the shop ----

        // The reward dialog's shop tab, opened once the dialog has its settings.
        static void OpenShop(GameSession game)
        {
            // The exchange dialog asks for its settings when it loads.
            game.Input.Press("HUDCanvas", "LoadDoiThuongDialog");
            // The wait gives that reply time to arrive before the shop is opened; the test at the
            // end of this job opens it at once instead.
            game.Input.Wait(0.5f);
            game.Input.Press("btnShop");
        }

        [Fact]
        public void ShopListsCardsByProviderTradesACardAndAProductAndShowsTheTrades()
        {
            // 400,000 covers the three trades below: 22,000 + 11,000 + 330,000 = 363,000, leaving
            // 37,000.
            using var game = Lobby(s => s.StartBalance = 400000);
            OpenShop(game);
            // The 55,000 KRAO row shows the card list has loaded, on Mobifone first.
            game.UntilShown("cntDoiThe_CardListHolder/MobileCardEntity(Clone)/txtKrao: 55,000 KRAO");
            // Mobifone first: two cards; the Viettel tab shows Viettel's three.
            Assert.Equal(2, Count(game.Screen, "MobileCardEntity(Clone)/txtVND: "));
            game.Input.Press("tabVT");
            // The counting needle is the row path, so each card row is counted once.
            Assert.Equal(3, Count(game.Screen, "MobileCardEntity(Clone)/txtVND: "));

            // The second Viettel card is the 20,000 VND one, sold for 22,000.
            game.Input.Press("MobileCardEntity[1]");
            game.UntilShown("txtContent: Bạn có chắc chắn muốn dùng 22,000 xu để đổi thẻ Viettel mệnh giá 20,000 VND không?");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("goMobileCardBackground/txtMC_Cash: 20,000 VND");
            var card = game.Server.Exchanges.Single();
            Assert.Contains("txtMC_Serial: Serial: " + card.Serial, game.Screen);
            Assert.Contains("txtMC_Code: Mã thẻ: " + card.Code, game.Screen);
            // 400,000 - 22,000 = 378,000.
            game.UntilShown("txtCash: 378,000");
            game.Input.Press("goMobileCardBackground/btnClose");
            // A Bit card: the confirmation names it and the result shows its art (not the Viettel one of before).
            game.Input.Press("tabBIT");
            // The first Bit card is 10,000 VND for 11,000.
            game.Input.Press("MobileCardEntity[0]");
            game.UntilShown("txtContent: Bạn có chắc chắn muốn dùng 11,000 xu để đổi thẻ Bit mệnh giá 10,000 VND không?");
            game.Input.Press("ModalDialog", "OkClick");
            // The provider image must follow the card just traded, not the earlier Viettel one.
            game.UntilShown("imgMC_Provider: [image] ppup-napkrao-bit");
            game.Input.Press("goMobileCardBackground/btnClose");

            game.Input.Press("tab1");
            game.UntilShown("ProductEntity(Clone)/txtName: Tai nghe Bluetooth");
            game.Input.Press("ProductEntity[0]");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("txtPCode: Mã đổi: ");
            Assert.Contains("txtPName: Tai nghe Bluetooth", game.Screen);
            // 378,000 - 11,000 - 330,000 = 37,000.
            Assert.Equal(37000, Player(game).Balance);

            // The history lists the card trades, padded to six rows.
            game.Input.Press("tab2");
            // The history rows carry the trade's code, type and price.
            game.UntilShown("TradeHistoryItem(Clone)/txtMaThe: " + card.Code);
            Assert.Contains("TradeHistoryItem(Clone)/txtLoaiThe: Viettel", game.Screen);
            Assert.Contains("TradeHistoryItem(Clone)/txtLoaiThe: Bit", game.Screen);
            Assert.Contains("TradeHistoryItem(Clone)/txtKMKCash: 22,000", game.Screen);
        }

        [Fact]
        public void ShopRefusesATradeThatWouldLeaveLessThanTheMinimum()
        {
            // TradeMinCash is the amount that must still be left after a trade.
            using var game = Lobby(s => s.TradeMinCash = 30000);
            OpenShop(game);
            game.UntilShown("MobileCardEntity(Clone)/txtKrao: 11,000 KRAO");
            // 55,000 + 30,000 left over: more than the 50,000 held.
            game.Input.Press("MobileCardEntity[1]");
            // The client adds the card price to the minimum and refuses before any request.
            game.UntilShown("txtContent: Bạn phải có tối thiểu 85,000 xu để đổi thẻ này!!!");
            game.Input.Press("ModalDialog", "OkClick");

            // The shop checks again with the balance it holds (spent meanwhile): its refusal is shown as it says it.
            Player(game).Balance = 35000;
            // The first card is 11,000; 11,000 + 30,000 = 41,000 is more than the 35,000 now held,
            // so the shop's own check refuses it.
            game.Input.Press("MobileCardEntity[0]");
            game.Input.Press("ModalDialog", "OkClick");
            game.UntilShown("txtContent: Số dư của bạn không đủ để đổi thưởng!");
            // Neither attempt created an exchange.
            Assert.Empty(game.Server.Exchanges);
        }

        [Fact]
        public void ShopSaysATradeFailedWhenItsServiceDoesNotAnswer()
        {
            using var game = Lobby(s => s.StartBalance = 400000);
            OpenShop(game);
            game.UntilShown("MobileCardEntity(Clone)/txtKrao: 55,000 KRAO");
            // The shop's web service goes down (the game server stays up): neither trade gets a reply.
            game.Server.StopWeb();
            game.Input.Press("MobileCardEntity[0]");
            game.UntilShown("txtContent: Bạn có chắc chắn muốn dùng 11,000 xu để đổi thẻ Mobifone");
            game.Input.Press("ModalDialog", "OkClick");
            // A trade with no reply is shown as a generic failure.
            game.UntilShown("txtContent: Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
            game.Input.Press("ModalDialog", "OkClick");
            game.Input.Press("tab1");
            game.Input.Press("ProductEntity[0]");
            game.UntilShown("txtContent: Bạn có chắc chắn muốn dùng 330,000 xu để đổi vật phẩm 'Tai nghe Bluetooth' không?");
            game.Input.Press("ModalDialog", "OkClick");
            // The product trade fails in the same way.
            game.UntilShown("txtContent: Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
            Assert.Empty(game.Server.Exchanges);
        }

        [Fact]
        public void ShopOpenedBeforeItsSettingsArriveLoadsItsListsWhenOpenedAgain()
        {
            using var game = Lobby();
            // The shop's button pressed at once, before the reply to the dialog's config request: the lists fail.
            game.Input.Press("HUDCanvas", "LoadDoiThuongDialog");
            // btnShop is pressed without the wait used in OpenShop, so the lists are asked for
            // before the settings reply arrives.
            game.Input.Press("btnShop");
            game.UntilShown("txtContent: Có lỗi trong quá trình giao dịch. Mời bạn thử lại sau!!!");
            game.Input.Press("ModalDialog", "OkClick");
            // The dialog is closed and the settings are given time to arrive before the shop is
            // opened again.
            game.Input.Press("goMainBackground/btnClose");
            game.Input.Wait(0.5f);
            game.Input.Press("btnShop");
            // The second opening loads the cards, and the products tab loads too.
            game.UntilShown("MobileCardEntity(Clone)/txtKrao: 55,000 KRAO");
            game.Input.Press("tab1");
            game.UntilShown("ProductEntity(Clone)/txtName: Tai nghe Bluetooth");
        }

        // ---- job 7: star transfer ----

        [Fact]
        public void TransferSendsStarsToAnotherAccountLessTheFee()
        {
            using var game = Lobby();
            Account friend;
            // The account is created under the state's Sync lock, so the server does not read the
            // state while it changes.
            lock (game.Server.State.Sync)
            {
                // Create takes the same settings, so the friend also starts with the default
                // balance.
                friend = game.Server.State.Create(game.Server.Settings, "banthan01", "Bạn Thân");
            }
            game.Input.Press("HUDCanvas", "NapTien_Click");
            game.Input.Press("Tab2");
            game.UntilShown("ChuyenKhoan/txtGhiChu: Quy định: / \t - Số sao chuyển tối thiểu 10,000 sao");
            Assert.Contains("ChuyenKhoan/txtSoDuSao: 50,000", game.Screen);
            game.Input.Set("ChuyenKhoanController.txtTaiKhoan", "banthan01");
            game.Input.Set("ChuyenKhoanController.txtTaiKhoanNhapLai", "banthan01");
            game.Input.Set("ChuyenKhoanController.txtSoSaoChuyen", "20000");
            // The received amount is computed when this handler runs: 20,000 sent arrives as
            // 19,600, a 2% fee of 400.
            game.Input.Press("ChuyenKhoanController", "change_text_SoSaoNhan");
            Assert.Contains("txtSoSaoNhan: 19,600", game.Screen);
            game.Input.Set("ChuyenKhoanController.txtLyDo", "tặng bạn");
            game.Input.Set("ChuyenKhoanController.txtInputCapcha", Host.HostCommands.TextOf("ChuyenKhoanController.txtCapcha"));
            game.Input.Press("btnChuyen");
            game.UntilShown("txtContent: Chuyển khoản thành công !!!");
            // The wait gives the balance time to come back and redraw both the HUD and the
            // transfer tab.
            game.Input.Wait(1.2f);
            Assert.Contains("txtCash: 30,000", game.Screen);
            Assert.Contains("ChuyenKhoan/txtSoDuSao: 30,000", game.Screen);
            // Sender 50,000 - 20,000 = 30,000; receiver 50,000 + 19,600 = 69,600.
            Assert.Equal((30000.0, 69600.0), (Player(game).Balance, friend.Balance));
            // Two "ex" rows are recorded: the full amount leaving the sender and the amount after
            // the fee reaching the receiver.
            Assert.Equal(new[] { -20000.0, 19600 }, game.Recorded("ex"));
        }

        /// <summary>
        /// The three rows are an empty account name, an amount that is not a number, and 60,000
        /// against a balance of 50,000.
        /// </summary>
        [Theory]
        [InlineData("", "20000", "Bạn cần nhập tên tài khoản chuyển sao !!!")]
        [InlineData("banthan01", "hai vạn", "Số sao bạn nhập không hợp lệ !!!")]
        [InlineData("banthan01", "60000", "Số dư của bạn không đủ để thực hiện giao dịch !!!")]
        public void TransferChecksTheFieldsBeforeSending(string to, string amount, string report)
        {
            using var game = Lobby();
            game.Input.Press("HUDCanvas", "NapTien_Click");
            game.Input.Press("Tab2");
            game.Input.Set("ChuyenKhoanController.txtTaiKhoan", to);
            game.Input.Set("ChuyenKhoanController.txtTaiKhoanNhapLai", to);
            game.Input.Set("ChuyenKhoanController.txtSoSaoChuyen", amount);
            game.Input.Set("ChuyenKhoanController.txtLyDo", "tặng bạn");
            string captcha = Host.HostCommands.TextOf("ChuyenKhoanController.txtCapcha");
            game.Input.Set("ChuyenKhoanController.txtInputCapcha", captcha);
            game.Input.Press("btnChuyen");
            game.UntilShown("txtReport: " + report);
            // Each refusal draws a new captcha.
            Assert.NotEqual(captcha, Host.HostCommands.TextOf("ChuyenKhoanController.txtCapcha"));
            Assert.Equal(50000, Player(game).Balance);
        }

        [Fact]
        public void TransferUnderTheMinimumIsRefusedByTheServerAndAClosedTransferSaysWhy()
        {
            using (var game = Lobby())
            {
                lock (game.Server.State.Sync)
                {
                    game.Server.State.Create(game.Server.Settings, "banthan01", "Bạn Thân");
                }
                game.Input.Press("HUDCanvas", "NapTien_Click");
                game.Input.Press("Tab2");
                // The fields are all valid except the amount: 5,000 is below the 10,000 minimum,
                // so the request reaches the server and the server refuses it.
                foreach (var (field, text) in new[] { ("txtTaiKhoan", "banthan01"), ("txtTaiKhoanNhapLai", "banthan01"), ("txtSoSaoChuyen", "5000"), ("txtLyDo", "tặng") })
                {
                    game.Input.Set("ChuyenKhoanController." + field, text);
                }
                game.Input.Set("ChuyenKhoanController.txtInputCapcha", Host.HostCommands.TextOf("ChuyenKhoanController.txtCapcha"));
                game.Input.Press("btnChuyen");
                game.UntilShown("txtContent: Số sao chuyển tối thiểu là 10,000!");
                Assert.Equal(50000, Player(game).Balance);
            }
            // A second session with transfers switched off; opening the transfer tab is enough to
            // bring up the error dialog.
            using (var game = Lobby(s => s.TransferEnabled = false))
            {
                game.Input.Press("HUDCanvas", "NapTien_Click");
                game.Input.Press("Tab2");
                game.UntilShown("txtTitle: CÓ LỖI");
                Assert.Contains("txtContent: Chức năng chuyển sao đang tạm khóa, mời bạn quay lại sau!", game.Screen);
            }
        }

        // ---- job 8: agents ----

        [Fact]
        public void AgentsButtonListsTheAgentsAndARowCallsItsPhone()
        {
            using var game = Lobby();
            game.Input.Press("btnDaiLy");
            // The agents dialog lists each agent with its number, name and phone.
            game.UntilShown("DaiLyDialog/list/prefab(Clone)/Name: Đại lý Thần Tài");
            Assert.Contains("DaiLyDialog/list/prefab(Clone)/No: 1", game.Screen);
            Assert.Contains("DaiLyDialog/list/prefab(Clone)/Phone: 0901234567", game.Screen);
            game.Input.Press("DaiLyItemController[0]", "call_phone");
            game.Input.Press("DaiLyItemController[1]", "open_fbLink");
            // [^2..] takes the last two opened URLs: the first row's phone as a tel link, then the
            // second row's link.
            Assert.Equal(new[] { "tel://0901234567", "https://www.facebook.com/dailythantai" }, EngineHost.OpenedUrls.ToArray()[^2..]);

            // The exchange dialog's agents tab lists them once, however often it is opened.
            game.Input.Press("HUDCanvas", "LoadDoiThuongDialog");
            // The agents tab is opened twice; two agents listed after both openings means the list
            // was replaced, not added to.
            for (int i = 0; i < 2; i++)
            {
                game.Input.Press("btnTabDaiLy");
                game.Input.Wait(0.5f);
            }
            Assert.Equal(2, Count(game.Screen, "DaiLyItem(Clone)/Name: "));
        }

        // ---- job 9: rows and helpers ----

        [Fact]
        public void AnApprovedRedeemedCardRowOffersToLoadItIntoTheGameOrThePhone()
        {
            using var game = Lobby();
            // The row is built directly as a component, with no panel behind it, and its fields
            // are filled by hand.
            var row = new GameObject("LichSuDoiThuong").AddComponent<LichSuDoiThuongIte>();
            row.seri.text = "10012345678";
            row.pass.text = "512345678901";
            row.status.text = "Đang chờ duyệt";
            // A row still waiting for approval opens nothing.
            game.Input.Press("LichSuDoiThuongIte", "item_Onclick");
            Assert.DoesNotContain("RelidPanel", game.Screen);

            // Only the status text "Duyệt" makes the row open its reload panel.
            row.status.text = "Duyệt";
            game.Input.Press("LichSuDoiThuongIte", "item_Onclick");
            Assert.Contains("RelidPanel", game.Screen);
            game.Input.Press("btnNapVaoDienThoai");
            // Loading into the phone dials a tel code that wraps the card code between *100* and
            // #.
            Assert.Contains("tel://*100*512345678901#", EngineHost.OpenedUrls);

            // Into the game: the top-up opens on the card entry with the card filled in.
            game.Input.Press("HUDCanvas", "NapTien_Click");
            game.Input.Press("Tab1");
            // Pressing btnNapVaoGame with the card tab open fills the entry with the row's serial
            // and code.
            game.Input.Press("btnNapVaoGame");
            game.Input.Wait(0.2f);
            Assert.Contains("PanelNapTheHolder/txtSerial: [input] 10012345678", game.Screen);
            Assert.Contains("PanelNapTheHolder/txtCode: [input] 512345678901", game.Screen);

            var detail = new GameObject("CardDetail").AddComponent<CardDetailItem>();
            // The three numbers are shown as given, with thousands separators and the percent and
            // SAO suffixes; the total of 55,000 is passed in, not worked out from the other two.
            detail.setData(50000, 10, 55000);
            Assert.Equal(("50,000 VNĐ", "10%", "55,000 SAO"), (detail.txtMenhGia.text, detail.txtKhuyenMai.text, detail.txtTongSao.text));
        }
    }
}
