using System;
using System.Linq;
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

        static GameSession Member(Action<GameServer, Account> setup = null, Action<ServerSettings> settings = null) =>
            GameSession.Member(Name, Pass, setup, settings);

        static Account Me(GameSession game) => game.Server.State.ByUsername(Name);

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
            var rows = HostCommands.Live().Where(g => g.name == "MailItem(Clone)").ToList();
            return "MailItem(Clone)[" + rows.FindIndex(g => g.GetComponent<MailItem>().titleMail.text == title) + "]";
        }

        static void OpenMailbox(GameSession game, int rows)
        {
            game.Input.Press("HUDCanvas", "btnMailBox_Onclick");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == rows);
            game.Input.Wait(0.1f);
        }

        [Fact]
        public void MailboxListsTheInboxAndTheMarkerShowsWhileMailIsUnread()
        {
            using var game = Member((s, a) =>
            {
                s.State.AddMail(a.UserId, "Quà tân thủ", "Bạn nhận được 1 lượt quay.");
                s.State.AddMail("[all]", "Bảo trì", "Máy chủ bảo trì lúc 2 giờ.");
            });
            game.Until(() => MarkerShown(game));

            OpenMailbox(game, 2);
            Assert.Contains("Quà tân thủ", game.Screen);
            Assert.Contains("Máy chủ bảo trì lúc 2 giờ.", game.Screen);
            Assert.Contains("open: MailBoxDialog", game.Screen.Replace("red_icon_mail, ", ""));
            // Reopening lists the same mail once: the ids are those of the rows shown.
            game.Input.Press("MailDialogControl", "ExitMail");
            OpenMailbox(game, 2);
            Assert.Equal(2, game.Find<MailDialogControl>().idMail.Count);
            Assert.Equal(2, game.Find<MailDialogControl>().idMail.Distinct().Count());
        }

        [Fact]
        public void GuestIsAskedToLogInForMailAndGiftCodes()
        {
            using var game = new GameSession();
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
            game.Until(() => OnServer(game, s => s.State.Mails[0].StateFor(Me(game).UserId)) == 1);
            Assert.Contains("MailContent/titleText: Quà tân thủ", game.Screen);
            Assert.Contains("MailContent/contentText: Bạn nhận được 1 lượt quay.", game.Screen);

            game.Input.Press("MailContent", "ClickBack");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 1);
            Assert.DoesNotContain("MailContent/", game.Screen);
            game.Input.Press("MailDialogControl", "ExitMail");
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
                s.State.AddMail("[all]", "Thông báo chung", "Cho mọi người");
            });
            OpenMailbox(game, 5);
            // Mail to everyone has no delete button.
            Assert.Equal("Thông báo chung", Assert.Single(UnityEngine.Object.FindObjectsOfType<MailItem>(), r => !r.deleteItemMail.activeSelf).titleMail.text);

            game.Input.Press(Row("Thư 1"), "DeleteMail");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 4);
            Assert.DoesNotContain("Thư 1", game.Screen);

            game.Input.Press(Row("Thư 2"), "ViewMail");
            game.Input.Press("MailContent", "DeleteMail");
            game.Until(() => OnServer(game, s => s.State.Mails.Count) == 3);
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 3);
            Assert.DoesNotContain("Thư 2", game.Screen);

            game.Input.Press("MailItem", "DeleteAllMail");
            game.Until(() => UnityEngine.Object.FindObjectsOfType<MailItem>().Length == 0);
            Assert.Equal(new[] { "Thông báo chung" }, OnServer(game, s => s.State.Mails.Select(m => m.Subject).ToArray()));
        }
    
        [Fact]
        public void SmartFoxMailboxShowsNewsAndMailAndReadsDeletesAndMarksAllRead()
        {
            using var game = Member((s, a) =>
            {
                for (int i = 1; i <= 4; i++)
                {
                    s.State.AddMail(a.UserId, "Thư " + i, "Nội dung " + i);
                }
            }, st => st.News = new[] { "Sự kiện mới|Nạp thẻ nhận quà" });
            int updates = 0;
            game.Input.Press("MiniGameManager", "btnMailBox");
            game.Find<King7HopThu>().updateEmailCount = () => updates++;

            // No unread mail given: it opens on the news.
            game.Input.Press("King7HopThu", "Show", "0");
            game.UntilShown("NewsEntity(Clone)/txtTitle: Sự kiện mới");
            Assert.Contains("txtTitle: THÔNG TIN", game.Screen);
            game.Input.Press("NewsEntity(Clone)");
            Assert.Contains("thongBaoNoiDung: Nạp thẻ nhận quà", game.Screen);
            game.Input.Press("King7HopThu", "backToList");
            Assert.DoesNotContain("thongBaoNoiDung", game.Screen);

            game.Input.Press("King7HopThu", "BtnTab_OnClick", "2");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 4);
            Assert.Contains("txtTitle: HỘP THƯ", game.Screen);
            Assert.Contains("EmailEntity(Clone)/txtNguoiGui: Hệ thống", game.Screen);

            // Read one: the row opens its mail and the server marks it read.
            game.Input.Press("EmailEntity(Clone)[0]");
            Assert.Contains("emailNguoiGui: Người gửi : Hệ thống", game.Screen);
            game.Until(() => updates == 1);
            Assert.Equal(1, OnServer(game, s => s.State.Mails.Count(m => m.StateFor(Me(game).UserId) == 1)));

            // Delete the mail open, after the confirmation; then one from its row.
            game.Input.Press("King7HopThu", "ConfirmDeleteEmailDetail");
            game.UntilShown("Bạn có chắc chắn muốn xóa email này?");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 3);
            game.Input.Press("btnDel[0]");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 2);
            Assert.Equal(3, updates);

            game.Input.Press("King7HopThu", "MarkAllEmailReadClick");
            game.Until(() => updates == 4);
            Assert.Equal(2, OnServer(game, s => s.State.Mails.Count(m => m.StateFor(Me(game).UserId) == 1)));

            game.Input.Press("King7HopThu", "ConfirmDeleteAllEmail");
            game.UntilShown("Bạn có chắc chắn muốn xóa toàn bộ email?");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => HostCommands.Live().Count(g => g.name == "EmailEntity(Clone)") == 0);
            Assert.Equal(0, OnServer(game, s => s.State.Mails.Count));

            game.Input.Press("King7HopThu", "Close_OnClick");
            game.Until(() => !HostCommands.Open().Contains("PanelHolder"));
        }
    }
}
