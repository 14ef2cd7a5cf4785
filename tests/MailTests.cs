/*
 * Checks the lobby's mailbox, gift codes, feedback, support messages and events dialogs against
 * the same GameSession harness used by the login tests. Member builds a signed-in session. Its
 * setup callback seeds server state such as mail and events before play, and its settings callback
 * sets gift codes, gold time and similar values. Tests act through pressed handlers and set
 * fields. They then read the server under State.Sync through OnServer and watch the screen text.
 * The unread marker is checked by looking for "red_icon_mail" among open objects, and Row turns a
 * mail's title into the indexed name the host uses to press that row.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Host;
using StandInServer;
using Syrevia;
using Syrevia.Game;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MailTests
    {
        const string Name = "thu_tin", Pass = "matkhau9";

        /// <summary>
        /// Setup runs with the server and the new account, so mail or events can be added for that
        /// player before the client shows anything.
        /// </summary>
        static GameSession Member(Action<GameServer, Account> setup = null, Action<ServerSettings> settings = null) =>
            GameSession.Member(Name, Pass, setup, settings);

        static Account Me(GameSession game) => game.Server.State.ByUsername(Name);

        /// <summary>
        /// Every read of server state goes through the state lock, because the server changes that
        /// state on its own threads.
        /// </summary>
        static T OnServer<T>(GameSession game, Func<GameServer, T> read)
        {
            lock (game.Server.State.Sync)
            {
                return read(game.Server);
            }
        }

        static bool MarkerShown(GameSession game) => HostCommands.Open().Contains("red_icon_mail");

        // The row (by title) as the host names it: "MailItem(Clone)[i]".
        static string Row(string title)
        {
            // Rows are indexed in the order HostCommands.Live lists them; a title with no matching
            // row gives index -1 and so the name "MailItem(Clone)[-1]".
            var rows = HostCommands.Live().Where(g => g.name == "MailItem(Clone)").ToList();
            return "MailItem(Clone)[" + rows.FindIndex(g => g.GetComponent<MailItem>().titleMail.text == title) + "]";
        }

        static void OpenMailbox(GameSession game, int rows)
        {
            game.Input.Press("HUDCanvas", "btnMailBox_Onclick");
            // Waits for the expected row count, then a short pause so the rows' texts are filled
            // before a test reads them.
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == rows);
            game.Input.Wait(0.1f);
        }

        [Fact]
        public void MailboxListsTheInboxAndTheMarkerShowsWhileMailIsUnread()
        {
            using var game = Member((s, a) =>
            {
                s.State.AddMail(a.UserId, "Quà tân thủ", "Bạn nhận được 1 lượt quay.");
                // Mail addressed to "[all]" goes to every player, so this inbox shows two rows.
                s.State.AddMail("[all]", "Bảo trì", "Máy chủ bảo trì lúc 2 giờ.");
            });
            game.Until(() => MarkerShown(game));

            OpenMailbox(game, 2);
            Assert.Contains("Quà tân thủ", game.Screen);
            Assert.Contains("Máy chủ bảo trì lúc 2 giờ.", game.Screen);
            // The marker's name is removed from the open list so the check does not depend on
            // whether the marker is still lit.
            Assert.Contains("open: MailBoxDialog", game.Screen.Replace("red_icon_mail, ", ""));
            // Reopening lists the same mail once: the ids are those of the rows shown.
            game.Input.Press("MailDialogControl", "ExitMail");
            OpenMailbox(game, 2);
            // Reopening replaces the list of mail ids instead of adding to it: there are still two
            // ids and both are different.
            Assert.Equal(2, game.Find<MailDialogControl>().idMail.Count);
            Assert.Equal(2, game.Find<MailDialogControl>().idMail.Distinct().Count());
        }

        [Fact]
        public void GuestIsAskedToLogInForMailAndGiftCodes()
        {
            using var game = new GameSession();
            // A plain session here is the device guest, and both mail and gift codes ask a guest
            // to sign in first.
            game.UntilShown("scene: Games");
            game.Input.Press("HUDCanvas", "btnMailBox_Onclick");
            game.UntilShown("Bạn cần đăng nhập tài khoản để sử dụng chức năng này!");
            Assert.DoesNotContain("MailBoxDialog", game.Screen);
            game.Input.Press("ModalDialog", "CancelClick");
            game.Input.Press("HUDCanvas", "btnGiftCode");
            game.UntilShown("Bạn cần đăng nhập tài khoản để sử dụng chức năng này!");
            Assert.DoesNotContain("GiftCodePanel", game.Screen);
        }

        [Fact]
        public void NewMailPushLightsTheMarker()
        {
            using var game = Member();
            game.Input.Wait(1);
            // After a second of play with an empty inbox the marker is off, so lighting it below
            // can only come from the push.
            Assert.False(MarkerShown(game));
            OnServer(game, s => s.DeliverMail(Me(game).UserId, "Thư mới", "Xin chào"));
            game.Until(() => MarkerShown(game));
        }

        [Fact]
        public void ReadingAMailMarksItReadAndTheMarkerFollowsOnClose()
        {
            using var game = Member((s, a) => s.State.AddMail(a.UserId, "Quà tân thủ", "Bạn nhận được 1 lượt quay."));
            game.Until(() => MarkerShown(game));
            OpenMailbox(game, 1);

            game.Input.Press("MailItem", "ViewMail");
            // A read state of 1 means the server has marked this mail read for this player.
            game.Until(() => OnServer(game, s => s.State.Mails[0].StateFor(Me(game).UserId)) == 1);
            Assert.Contains("MailContent/titleText: Quà tân thủ", game.Screen);
            Assert.Contains("MailContent/contentText: Bạn nhận được 1 lượt quay.", game.Screen);

            game.Input.Press("MailContent", "ClickBack");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 1);
            Assert.DoesNotContain("MailContent/", game.Screen);
            game.Input.Press("MailDialogControl", "ExitMail");
            // The marker goes out only when the mailbox closes, not at the moment the mail is
            // read.
            game.Until(() => !MarkerShown(game));
        }

        [Fact]
        public void DeleteOneFromTheListOrTheMailAndDeleteAllHidesEveryRow()
        {
            using var game = Member((s, a) =>
            {
                for (int i = 1; i <= 4; i++)
                {
                    s.State.AddMail(a.UserId, "Thư " + i, "Nội dung " + i);
                }
                // Four personal mails plus one to everyone make the five rows opened below.
                s.State.AddMail("[all]", "Thông báo chung", "Cho mọi người");
            });
            OpenMailbox(game, 5);
            // Mail to everyone has no delete button.
            Assert.Equal("Thông báo chung", Assert.Single(UnityEngine.Object.FindObjectsOfType<MailItem>(), r => !r.deleteItemMail.activeSelf).titleMail.text);

            // Row finds the row by title, because the list order need not follow the order in
            // which the mails were added.
            game.Input.Press(Row("Thư 1"), "DeleteMail");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 4);
            Assert.DoesNotContain("Thư 1", game.Screen);

            game.Input.Press(Row("Thư 2"), "ViewMail");
            game.Input.Press("MailContent", "DeleteMail");
            // Deleting from the open mail removes it on the server as well; the row count is
            // awaited separately because the list updates after that.
            game.Until(() => OnServer(game, s => s.State.Mails.Count) == 3);
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 3);
            Assert.DoesNotContain("Thư 2", game.Screen);

            game.Input.Press("MailItem", "DeleteAllMail");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 0);
            // Deleting all removes only the player's own mail; the mail to everyone stays on the
            // server.
            Assert.Equal(new[] { "Thông báo chung" }, OnServer(game, s => s.State.Mails.Select(m => m.Subject).ToArray()));
        }
    
        [Fact]
        public void SmartFoxMailboxShowsNewsAndMailAndReadsDeletesAndMarksAllRead()
        {
            // Each news entry is the title and the content joined by '|'.
            using var game = new GameSession(st => st.News = new[] { "Sự kiện mới|Nạp thẻ nhận quà" });
            game.UntilShown("txtDisplayName: Standalone PC");

            // A guest, no marker lit: the menu's button opens it on the news.
            game.Input.Press("MiniGameManager", "btnMailBox");
            game.UntilShown("NewsEntity(Clone)/txtTitle: Sự kiện mới");
            Assert.Contains("txtTitle: THÔNG TIN", game.Screen);
            game.Input.Press("NewsEntity(Clone)");
            Assert.Contains("thongBaoNoiDung: Nạp thẻ nhận quà", game.Screen);
            game.Input.Press("King7HopThu", "backToList");
            Assert.DoesNotContain("thongBaoNoiDung", game.Screen);
            // A click outside the box closes it.
            EngineHost.MousePosition = new Vector3(5000, 5000, 0);
            game.Input.Press("King7HopThu", "Close_OnClick");
            game.Until(() => !HostCommands.Open().Contains("PanelHolder"));

            // Registering logs in on a new connection; the welcome mail and three more light the marker, so it opens on the inbox.
            LoginTests.OpenRegister(game);
            LoginTests.FillRegister(game, Name, Pass, Pass);
            game.Input.Press("login", "SignUp");
            game.UntilShown("txtDisplayName: " + Name);
            lock (game.Server.State.Sync)
            {
                for (int i = 1; i <= 3; i++)
                {
                    game.Server.State.AddMail(Me(game).UserId, "Thư " + i, "Nội dung " + i);
                }
            }
            game.Until(() => MarkerShown(game));
            game.Input.Press("MiniGameManager", "btnMailBox");
            // The three added mails plus the welcome mail from registration make four rows.
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 4);
            Assert.Contains("txtTitle: HỘP THƯ", game.Screen);
            Assert.Contains("EmailEntity(Clone)/txtNguoiGui: Hệ thống", game.Screen);

            // Read one: the row opens its mail and the server marks it read.
            game.Input.Press("EmailEntity(Clone)[0]");
            Assert.Contains("emailNguoiGui: Người gửi : Hệ thống", game.Screen);
            // Opening a row marks exactly one mail as read on the server.
            game.Until(() => OnServer(game, s => s.State.Mails.Count(m => m.StateFor(Me(game).UserId) == 1)) == 1);

            // Delete the mail open, after the confirmation; then one from its row.
            game.Input.Press("King7HopThu", "ConfirmDeleteEmailDetail");
            game.UntilShown("Bạn có chắc chắn muốn xóa email này?");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 3);
            game.Input.Press("btnDel[0]");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 2);
            // The marker stays lit because one of the two mails left is still unread.
            Assert.True(MarkerShown(game));

            // Reading all puts the marker out; new mail lights it, deleting all puts it out again.
            game.Input.Press("King7HopThu", "MarkAllEmailReadClick");
            game.Until(() => !MarkerShown(game));
            // Marking all read sets both remaining mails to read on the server.
            Assert.Equal(2, OnServer(game, s => s.State.Mails.Count(m => m.StateFor(Me(game).UserId) == 1)));
            lock (game.Server.State.Sync)
            {
                game.Server.DeliverMail(Me(game).UserId, "Thư 4", "Nội dung 4");
            }
            game.Until(() => MarkerShown(game));
            game.Input.Press("King7HopThu", "ConfirmDeleteAllEmail");
            game.UntilShown("Bạn có chắc chắn muốn xóa toàn bộ email?");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 0 && !MarkerShown(game));
            // Deleting all, after its confirmation, leaves no mail at all on the server.
            Assert.Equal(0, OnServer(game, s => s.State.Mails.Count));
        }
    
        [Fact]
        public void HudGiftCodeChecksTheCaptchaAndAddsTheAmountOncePerPlayer()
        {
            // The gift code table ignores case, so "tanthu" below is the same code as "TANTHU".
            using var game = Member(settings: st => st.GiftCodes = new(StringComparer.OrdinalIgnoreCase) { ["TANTHU"] = 10000 });
            game.Input.Press("HUDCanvas", "btnGiftCode");
            Assert.Contains("GiftCodePanel", game.Screen);
            game.Input.Press("HUDCanvas", "btnGift_OK_Onclick");
            game.UntilShown("Vui lòng nhập mã Gift Code");
            game.Input.Press("ModalDialog", "OkClick");

            game.Input.Set("HUDCanvas.txtGifCode", "TANTHU");
            string captcha = HostCommands.TextOf("txtGiftCapcha");
            // The answer always differs from the shown captcha: "BBBB" if it shows "AAAA",
            // otherwise "AAAA".
            game.Input.Set("HUDCanvas.txtInputGiftCapcha", captcha == "AAAA" ? "BBBB" : "AAAA");
            game.Input.Press("HUDCanvas", "btnGift_OK_Onclick");
            game.UntilShown("Mã xác nhận không chính xác, vui lòng thử lại!");
            // A wrong answer replaces the captcha, so the next attempt must read the new one.
            Assert.NotEqual(captcha, HostCommands.TextOf("txtGiftCapcha"));
            game.Input.Press("ModalDialog", "OkClick");

            // The answer is read upper-cased.
            game.Input.Set("HUDCanvas.txtInputGiftCapcha", HostCommands.TextOf("txtGiftCapcha").ToLowerInvariant());
            game.Input.Press("HUDCanvas", "btnGift_OK_Onclick");
            game.UntilShown("Chúc mừng bạn đã nhận được 10,000 từ GiftCode!!!");
            // The start balance of 50,000 plus the 10,000 from the code gives 60,000; the code
            // field is cleared after success.
            game.UntilShown("txtCash: 60,000");
            Assert.Equal("", HostCommands.TextOf("txtGifCode"));
            game.Input.Press("ModalDialog", "OkClick");

            game.Input.Set("HUDCanvas.txtGifCode", "tanthu");
            game.Input.Set("HUDCanvas.txtInputGiftCapcha", HostCommands.TextOf("txtGiftCapcha"));
            game.Input.Press("HUDCanvas", "btnGift_OK_Onclick");
            game.UntilShown("Bạn đã sử dụng mã Gift Code này rồi!");
            // A second use by the same player is refused and the balance stays at 60,000.
            Assert.Equal(60000, OnServer(game, s => Me(game).Balance));
            game.Input.Press("ModalDialog", "OkClick");
            game.Input.Press("HUDCanvas", "close_GiftCode");
            Assert.DoesNotContain("GiftCodePanel", game.Screen);
        }

        [Fact]
        public void GiftHubCodePanelRedeemsAKnownCodeAndRefusesAnUnknownOne()
        {
            using var game = Member(settings: st => st.GiftCodes = new(StringComparer.OrdinalIgnoreCase) { ["QUA2024"] = 25000 });
            game.Input.Press("HUDCanvas", "btnGiftClick");
            game.Input.Press("GifDialog", "GiftCodeOnClick");
            game.Input.Press("GiftCode", "AcceptOnClick");
            Assert.Contains("txtNotify: Vui lòng nhập mã Gift Code", game.Screen);

            // "Pass" is the name of this panel's code input field.
            game.Input.Set("Pass", "KHONGCO");
            game.Input.Press("GiftCode", "AcceptOnClick");
            game.UntilShown("Gift code không hợp lệ hoặc đã được sử dụng!!!");
            game.Input.Press("ModalDialog", "OkClick");

            game.Input.Set("Pass", "QUA2024");
            game.Input.Press("GiftCode", "AcceptOnClick");
            game.UntilShown("Chúc mừng bạn đã nhận được 25,000 từ GiftCode!!!");
            // 50,000 plus 25,000 from this code gives 75,000.
            game.UntilShown("txtCash: 75,000");
            Assert.Equal("", HostCommands.TextOf("Pass"));
            game.Input.Press("ModalDialog", "OkClick");

            // The third argument names the panel that ClosePanel closes before the dialog itself
            // is closed.
            game.Input.Press("GifDialog", "ClosePanel", "GiftCodePanel");
            game.Input.Press("GifDialog", "CloseOnClick");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("GiftDialog", game.Screen);
        }

        [Fact]
        public void FeedbackIsSentOverSmartFoxAndAnEmptyOneIsRefused()
        {
            using var game = Member();
            game.Input.Press("HUDCanvas", "setting_Click");
            game.Input.Press("btnGopY");
            Assert.Contains("GopYDialog", game.Screen);
            game.Input.Press("GopYDialog", "BtnSendClick");
            // An empty feedback text is refused on the client with a dialog.
            game.UntilShown("Bạn chưa nhập nội dung góp ý");
            game.Input.Press("ModalDialog", "OkClick");

            game.Input.Set("txtNoiDung", "Nên thêm nhiều trò chơi");
            game.Input.Press("GopYDialog", "BtnSendClick");
            game.UntilShown("Cám ơn bạn đã đóng góp ý kiến");
            game.Until(() => OnServer(game, s => s.Feedback.Count) == 1);
            // The server keeps each feedback as the sender's user id paired with the text.
            Assert.Equal((Me(game).UserId, "Nên thêm nhiều trò chơi"), OnServer(game, s => s.Feedback[0]));
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("GopYDialog", game.Screen);

            // Reopened, a click outside the panel closes it.
            game.Input.Press("btnGopY");
            EngineHost.MousePosition = new Vector3(5000, 5000, 0);
            game.Input.Press("GopYDialog", "ClosePanel");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("GopYDialog", game.Screen);
        }

        [Fact]
        public void MessageToSupportIsSentOnceInTwoMinutesAndSupportAnswersByMail()
        {
            using var game = Member();
            game.Input.Press("HUDCanvas", "btnCSKH");
            game.Input.Set("HeaderMess", "Lỗi nạp thẻ");
            game.Input.Press("SendMessage", "SendOnClick");
            // A subject without content is refused on the client at once, with no request.
            Assert.Contains("txtNotify: Bạn chưa nhập nội dung!!!", game.Screen);

            // Blank content reaches the server, which refuses it.
            game.Input.Set("ContentMess", "   ");
            game.Input.Press("SendMessage", "SendOnClick");
            // Only spaces pass the client's check, but the server refuses them and the panel shows
            // the failure text.
            game.UntilShown("txtNotify: Gửi thất bại.Vui lòng kiểm tra lại!!!");

            game.Input.Set("HeaderMess", "Lỗi nạp thẻ");
            game.Input.Set("ContentMess", "Tôi nạp thẻ nhưng chưa nhận được sao.");
            game.Input.Press("SendMessage", "SendOnClick");
            game.UntilShown("txtNotify: Gửi thư thành công!!!");
            Assert.Equal("", HostCommands.TextOf("ContentMess"));
            var sent = OnServer(game, s => s.SupportMails.Single());
            Assert.Equal(("Lỗi nạp thẻ", "Tôi nạp thẻ nhưng chưa nhận được sao."), (sent.Subject, sent.Body));
            // The support answer arrives as mail and lights the marker.
            game.Until(() => MarkerShown(game));

            game.Input.Set("ContentMess", "Thư thứ hai");
            game.Input.Press("SendMessage", "SendOnClick");
            // A second send right after a success is refused on the client at once, without a
            // request.
            Assert.Contains("txtNotify: Bạn mới gửi tin nhắn.Vui lòng đợi ít phút!!!", game.Screen);
            game.Input.Press("SendMessage", "CloseOnClick");
            Assert.DoesNotContain("SendMess", game.Screen);
        }
    
        // An event with a link ("CHI TIẾT") and no type.
        static JsonObject LinkEvent() => new JsonObject
        {
            ["id"] = "fanpage", ["title"] = "THEO DÕI FANPAGE", ["content"] = "Theo dõi fanpage để nhận quà mỗi tuần.",
            ["eventType"] = null, ["image"] = "Sprites/Event/fanpage", ["url"] = "https://www.facebook.com/", ["priority"] = 1,
        };

        /// <summary>
        /// The two event rows are the gold time event and the link event that setup adds.
        /// </summary>
        [Fact]
        public void EventsDialogListsTheEventsAndShowsOnesDetail()
        {
            // A gold time window from 000000 to 235959 is open at any time of day, so the gold
            // time event is always active.
            using var game = Member((s, a) => s.Events.Add(LinkEvent()), st => st.GoldTime = "000000-235959");
            game.Input.Press("MiniGameManager", "btnEventOnClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EventItem(Clone)") == 2, 5);
            game.Input.Wait(0.5f);
            Assert.Contains("EventItem(Clone)/txtContentEvent: Theo dõi fanpage để nhận quà mỗi tuần.", game.Screen);
            Assert.Contains("EventItem(Clone)/Bg: [image] gio_vang", game.Screen);
            // EventController's own list of five.
            Assert.Equal(5, game.Find<EventController>().content.childCount);

            game.Input.Press("EventItem(Clone)[1]");
            Assert.Contains("EventItemDetail(Clone)/txtTitelDetail: THEO DÕI FANPAGE", game.Screen);
            game.UntilShown("EventItemDetail(Clone)/bgItemDetail: [image] fanpage");
            Assert.DoesNotContain("txtContentEvent", game.Screen);
            game.Input.Press("EventDilog", "backOnClick");
            game.Input.Wait(0.1f);
            Assert.DoesNotContain("EventItemDetail", game.Screen);
            Assert.Contains("txtContentEvent", game.Screen);

            game.Input.Press("MiniGameManager", "LoadEventDetail", "goldtime");
            Assert.Contains("EventItemDetail(Clone)/txtTitelDetail: GIỜ VÀNG", game.Screen);
            game.Input.Press("EventDilog", "CLoseOnClick");
            game.Input.Wait(0.1f);
            Assert.DoesNotContain("EventDialog", game.Screen);
            // Closing the dialog also removes every item from its list.
            Assert.Equal(0, game.Find<MiniGameManager>().EventDialog.GetComponent<EventDilog>().ListItem.childCount);
        }

        [Fact]
        public void GoldTimeBonusIsTakenOncePerFrameAndALinkEventOpensItsPage()
        {
            using var game = Member((s, a) => s.Events.Add(LinkEvent()), st =>
            {
                // With the window always open, a bonus of 5,000 raises the start balance of 50,000
                // to 55,000.
                st.GoldTime = "000000-235959";
                st.GoldTimeBonus = 5000;
            });
            game.UntilShown("ItemGioVang/txtTitle: GIỜ VÀNG");
            game.Input.Press("EvenIconGioVang", "Icon_OnClick");
            Assert.Contains("btnNhanXu/Text: NHẬN SAO", game.Screen);
            game.Input.Press("LoadEventContent.btnNhanXu");
            game.UntilShown("txtCash: 55,000");
            Assert.Equal(55000, OnServer(game, s => Me(game).Balance));

            // The second claim is refused and the balance stays at 55,000.
            game.Input.Press("LoadEventContent.btnNhanXu");
            game.UntilShown("Không trong thời gian sự kiện hoặc bạn không đủ điều kiện nhận xu !");
            game.Input.Press("ModalDialog", "OkClick");
            Assert.Equal(55000, OnServer(game, s => Me(game).Balance));
            game.Input.Press("LoadEventContent", "ExitEventContent");
            Assert.DoesNotContain("EventContenPanal", game.Screen);

            // The link event's banner: its popup button opens the event's page.
            game.Input.Press("BtnAds(Clone)[1]", "ButtonEvent_Onclick");
            Assert.Contains("btnNhanXu/Text: CHI TIẾT", game.Screen);
            game.Input.Press("LoadEventContent.btnNhanXu");
            Assert.Contains("https://www.facebook.com/", EngineHost.OpenedUrls);
        }
    }
}
