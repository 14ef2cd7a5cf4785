/*
 * Exercises the lobby and the persistent HUD end to end. Each test builds a GameSession with some
 * server settings changed, usually signs in through the HUD login form with SignIn, drives the
 * client with HostCommands presses, sets and simulated waits, then checks the screen dump, static
 * game state and the server's account records. Helpers build ticker lines and login events as the
 * server's JSON, check open panels and read lobby tiles by index. Anything added to server state
 * is done under its Sync lock, and SignIn waits for the guest lobby first, so those additions
 * reach only the player's login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Host;
using Scripts.Network;
using Sfs2X.Core;
using StandInServer;
using Syrevia;
using TELRINIA.UI.Game;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    // The lobby ("Games") and the HUD kept across scenes: tiles, server settings, balance, ticker, news, events,
    // jackpots, wheel badge, online gift, mini-game menu, table join, HUD buttons, spinner and signal watcher.
    public class LobbyTests
    {
        /// <summary>
        /// An expression-bodied property, so HUDCanvas.Instance is read again on every use; after
        /// game.Restart or a scene change the tests see whichever HUD instance is current rather
        /// than one captured earlier.
        /// </summary>
        static HUDCanvas Hud => HUDCanvas.Instance;

        // A registered player signs in through the HUD's login form and reaches the lobby.
        static Account SignIn(GameSession game, Action<Account> before = null, string name = "player01", string pass = "secret01")
        {
            Account a;
            // After the guest's start, so what before adds to the server reaches only this login.
            game.UntilShown("icon_TaiXiu");
            // Creating the account and running before happen under one hold of the server's Sync
            // lock, so the tickers, news or account fields a caller adds are all in place before
            // the login request arrives.
            lock (game.Server.State.Sync)
            {
                a = game.Server.State.Create(game.Server.Settings, name, name);
                // The server keeps the hash from GameServer.Md5 while the form below gets the
                // plain password, so the sign-in only succeeds if the password check ends up
                // comparing the same MD5.
                a.PasswordMd5 = GameServer.Md5(pass);
                before?.Invoke(a);
            }
            // Opens the login panel from the HUD, fills its two fields by their panel.field paths
            // and presses SignIn, the order a player would use.
            game.Input.Press("HUD", "load_scene_login");
            game.Input.Set("login.txtUserNameLogin", name);
            game.Input.Set("login.txtPasswordLogin", pass);
            game.Input.Press("login", "SignIn");
            // Sign-in counts as done once the HUD card shows the display name; Until throws with
            // the screen and engine errors if that takes more than 30 simulated seconds.
            game.UntilShown("txtDisplayName: " + name);
            return a;
        }

        /// <summary>
        /// Builds one ticker line as the server's JSON, with numbers sent as strings and target "2"
        /// when users are named, "0" otherwise. Example: Line("x", 2) gives target "0", repeat "2",
        /// priority "0", an empty targetUsers array and a null eventId.
        /// </summary>
        static JsonObject Line(string title, int repeat = 1, int priority = 0, string eventId = null, params string[] users) => new JsonObject
        {
            ["target"] = users.Length > 0 ? "2" : "0", ["repeat"] = repeat.ToString(), ["targetUsers"] = new JsonArray(users.Select(u => (JsonNode)u).ToArray()),
            ["title"] = title, ["eventId"] = eventId, ["priority"] = priority.ToString(),
        };

        // An event of the login data; goldTime events get one frame per "HHmmss-HHmmss".
        static JsonObject Event(string id, string title, int priority, string type = "news", params string[] frames) => new JsonObject
        {
            ["id"] = id, ["title"] = title, ["content"] = "Nội dung " + title, ["eventType"] = type, ["image"] = "", ["url"] = "",
            ["priority"] = priority, ["status"] = 1,
            ["eventData"] = new JsonObject
            {
                ["id"] = id, ["fromTime"] = GameState.NowMs - 3600000, ["toTime"] = GameState.NowMs + 86400000, ["note"] = "",
                ["cfgData"] = new JsonObject
                {
                    ["timeFrames"] = new JsonArray(frames.Select((f, i) => (JsonNode)new JsonObject
                    {
                        // The frame string is cut by position, so it must be exactly HHmmss, one
                        // separator, HHmmss: for "000000-235959" beginTime is "000000" and endTime
                        // "235959", index 6 being skipped. The event itself runs from an hour
                        // before now to a day after, so it is live for the whole test.
                        ["id"] = i.ToString(), ["beginTime"] = f.Substring(0, 6), ["endTime"] = f.Substring(7, 6), ["bonusAtm"] = 5000,
                        ["bonusCCY"] = "RUB", ["enabled"] = true,
                    }).ToArray()),
                },
            },
        };

        /// <summary>
        /// True when the panel's name is among what HostCommands.Open() reports as open; the check
        /// is immediate, so callers wrap it in game.Until where the panel opens asynchronously.
        /// </summary>
        static bool Open(string panel) => HostCommands.Open().Contains(panel);

        /// <summary>
        /// Reads tile i from GamesController's list in child order, looked up on each call so it
        /// finds the controller of the current scene; the tests treat index 0 as Diamond and index
        /// 1 as HoaQua, matching the scene, maintenance and jackpot results they check.
        /// </summary>
        static GameIcon Tile(int i) => UnityEngine.Object.FindObjectOfType<GamesController>().PanelGameList.GetChild(i).GetComponent<GameIcon>();

        // ---- 1. tiles ----

        [Fact]
        public void TilesAskAGuestToLogInAndTakeAPlayerToTheSlotLobby()
        {
            // StartSpins 0 leaves the player no wheel spins, so the lucky wheel, which opens
            // itself at login when spins exist, does not cover the lobby.
            using var game = new GameSession(s => s.StartSpins = 0);
            game.UntilShown("icon_TaiXiu");
            // As a guest the first tile loads no game but shows the login-required dialog; its OK
            // button then opens the HUD's login panel, which Until polls for.
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("Bạn cần đăng nhập tài khoản để sử dụng chức năng này!");
            game.Input.Press("ModalDialog", "OkClick");
            game.Until(() => Open("panelLogin"));

            // Signed in, the same tile loads SlotLobby, and AutoFade must report Diamond as the
            // level being played.
            SignIn(game);
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            Assert.Equal("Diamond", AutoFade.GetLevelCurentPlay());
        }

        [Fact]
        public void TaiXiuTileOpensTheMiniGameAndATileUnderMaintenanceDoesNothing()
        {
            // HoaQua is under maintenance and is tile 1, so after pressing it and half a simulated
            // second the screen must still report the Games scene.
            using var game = new GameSession(s => { s.StartSpins = 0; s.Maintenance = new[] { "HoaQua" }; });
            SignIn(game);
            game.Input.Press("GameIcon[1]", "Click");
            game.Input.Wait(0.5f);
            Assert.Contains("scene: Games", game.Screen);

            // Tile 3 opens the TaiXiu mini game inside the HUD rather than a scene; objTaixiuMini
            // stays null until it is loaded, hence the null check before activeSelf.
            game.Input.Press("GameIcon[3]", "Click");
            game.Until(() => Hud.objTaixiuMini != null && Hud.objTaixiuMini.activeSelf);
            Assert.True(Hud.isDisplayMiniGame);
            // The menu closes and the HUD collapses while the mini game is shown.
            game.Until(() => Hud.transform.localScale == Vector3.zero, 2);
        }

        [Fact]
        public void TileDownloadMakesTheTilePlayable()
        {
            // Runs as a guest, since downloading needs no sign-in. The tile's button is disabled
            // first so that the later interactable check proves downloadScene turned it back on.
            using var game = new GameSession();
            game.UntilShown("icon_TaiXiu");
            Tile(0).GetComponent<Button>().interactable = false;
            game.Input.Press("GameIcon[0]", "downloadScene");
            // The download is complete when the download button hides; afterwards the resources
            // cache must hold a version entry for "diamond", in lower case.
            game.Until(() => !Tile(0).btnDownload.activeSelf);
            Assert.True(Tile(0).GetComponent<Button>().interactable);
            Assert.True(GameResourcesManager.instance.isVersionCache("diamond"));
        }

        // ---- 2. server settings ----

        [Fact]
        public void ServerSettingsReachTheHud()
        {
            // Each setting maps to a check below: HotLine to the contact phone and the call link,
            // BrokersEnabled false to the hidden agent button, IapEnabled false to the hidden
            // in-app purchase option while card top-up stays.
            using var game = new GameSession(s => { s.StartSpins = 0; s.HotLine = "18001234"; s.BrokersEnabled = false; s.IapEnabled = false; });
            SignIn(game);
            // Waits for the server settings to reach Config before reading StaticData, because
            // they arrive asynchronously after sign-in.
            game.Until(() => Config.KW_CONTACT_PHONE == "18001234");
            Assert.Contains("/Hotline: 18001234", game.Screen);
            Assert.Equal("18001234", StaticData.HOT_LINE);
            Assert.Equal("127.0.0.1", StaticData.IP_PING);
            Assert.Equal(game.Server.Settings.Email, StaticData.EMAIL);
            Assert.Equal(game.Server.ApiUrl + "social/", StaticData.SOCIAL_URL);
            Assert.True(StaticData.MINI_ENABLE);
            Assert.False(StaticData.APP_IN_REVIEW);
            Assert.False(Hud.btnDaiLy.activeSelf);
            Assert.False(Hud.napTienDialog.GetComponent<SelectType>().IAP.gameObject.activeSelf);
            Assert.True(Hud.napTienDialog.GetComponent<SelectType>().Card.gameObject.activeSelf);
            Assert.True(Hud.btnDoiThuong.activeSelf);
            game.Input.Press("HUD", "btnHotLine_Onclick");
            // The hotline press runs synchronously; its tel: link is recorded in
            // EngineHost.OpenedUrls rather than opened.
            Assert.Contains("tel:18001234", EngineHost.OpenedUrls);
        }

        [Fact]
        public void ReviewModeHidesExchangeTransferAndCardTopUp()
        {
            // AppInReview must hide exchange and transfer: tab panels 1 and 2 and the tab entry
            // for index 1 go, card and visa top-up go, and only in-app purchase is offered, while
            // the top-up button stays.
            using var game = new GameSession(s => { s.StartSpins = 0; s.AppInReview = true; });
            SignIn(game);
            game.Until(() => StaticData.APP_IN_REVIEW && !Hud.btnDoiThuong.activeSelf);
            var tabs = Hud.panelNapDoiChuyen.GetComponent<SaoManager>();
            Assert.False(tabs.Panels[1].activeSelf);
            Assert.False(tabs.Panels[2].activeSelf);
            Assert.False(tabs.imgsActive[1].transform.parent.gameObject.activeSelf);
            var top = Hud.napTienDialog.GetComponent<SelectType>();
            Assert.False(top.Card.gameObject.activeSelf);
            Assert.False(top.Visa.gameObject.activeSelf);
            Assert.True(top.IAP.gameObject.activeSelf);
            Assert.True(Hud.btnNapTien.activeSelf);
        }

        [Fact]
        public void AnAppConfigTheServerRefusesShowsTheConnectionDialog()
        {
            // A Partner the server does not accept makes it refuse the app config, so the guest
            // start already fails and the connection-error dialog appears with its title; no
            // sign-in is attempted.
            using var game = new GameSession(s => s.Partner = "other");
            game.UntilShown("Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            Assert.Contains("txtTitle: LỖI KẾT NỐI", game.Screen);
        }

        // ---- 3. the player on the HUD ----

        [Fact]
        public void BalancePushesUpdateTheHudCash()
        {
            // StartBalance 50000 appears as "50,000" on the HUD once signed in, formatted with
            // thousands separators.
            using var game = new GameSession(s => { s.StartSpins = 0; s.StartBalance = 50000; });
            var a = SignIn(game);
            game.UntilShown("txtCash: 50,000");
            Assert.Equal("player01", StaticData.baseUser.displayName);

            // A credit with a message shows that message in a modal and updates the cash label
            // without a delay; the dialog is dismissed before the next step so its text does not
            // stay on the screen.
            game.Server.Credit(a, 5000, "Bạn được cộng 5,000 Sao.");
            game.UntilShown("txtContent: Bạn được cộng 5,000 Sao.");
            game.UntilShown("txtCash: 55,000");
            game.Input.Press("ModalDialog", "OkClick");

            // Counted: after its delay the label counts up to the new balance.
            game.Server.Credit(a, 1000, null, true, 1);
            // The credit of 1000 is counted after a 1 s delay: at 0.8 s the label still reads
            // 55,000, and within the next 3 s it reaches 56,000, the same figure as the stored RUB
            // balance.
            game.Input.Wait(0.8f);
            Assert.Contains("txtCash: 55,000", game.Screen);
            game.UntilShown("txtCash: 56,000", 3);
            Assert.Equal(56000, StaticData.baseUser.balances.RUB);

            // ShowPlayerCash redraws from the stored balance at once; the jackpot text set by
            // SetTextHu is awaited for up to 2 s and must read 1234567 as 1,234,567.
            Hud.ShowPlayerCash();
            Assert.Contains("txtCash: 56,000", game.Screen);
            Hud.SetTextHu(1234567);
            game.UntilShown("HuText: 1,234,567", 2);
        }

        [Fact]
        public void AnEarlierCashUpdateWithALongerDelayDoesNotOverwriteALaterOne()
        {
            using var game = new GameSession(s => { s.StartSpins = 0; s.StartBalance = 50000; });
            var a = SignIn(game);
            game.UntilShown("txtCash: 50,000");
            // The first credit (1000, 2 s delay) starts 0.2 s before the second (500, no delay).
            // After 4 s both have run and the label must read 51,500 = 50,000 + 1,000 + 500;
            // 51,000 would mean the earlier, later-firing update overwrote the newer total.
            game.Server.Credit(a, 1000, null, true, 2);
            game.Input.Wait(0.2f);
            game.Server.Credit(a, 500, null, true, 0);
            game.Input.Wait(4);
            Assert.Contains("txtCash: 51,500", game.Screen);
        }

        // ---- 4. ticker ----

        [Fact]
        public void TickerShowsTheServersLinesAndWinsAndAnEventLineIsClickable()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            var seen = new List<string>();
            // All three lines are queued inside SignIn's lock before login: a broadcast line, one
            // aimed at this player's id (target "2"), and a priority 1 line tied to event id "7".
            SignIn(game, a =>
            {
                game.Server.Tickers.Add(Line("Nạp thẻ hôm nay được tặng 50%"));
                game.Server.Tickers.Add(Line("Chúc mừng sinh nhật bạn", 1, 0, null, a.UserId));
                game.Server.Tickers.Add(Line("Sự kiện đua top", 1, 1, "7"));
            });
            string[] titles = { "Nạp thẻ hôm nay được tặng 50%", "Chúc mừng sinh nhật bạn", "Sự kiện đua top" };
            TextRunItem eventLine = null;
            // Polls for up to 60 simulated seconds because the lines scroll one after another;
            // seen keeps the order in which each title first appeared on the screen.
            game.Until(() =>
            {
                seen.AddRange(titles.Where(t => game.Screen.Contains("txtMessage: " + t) && !seen.Contains(t)));
                // ??= keeps the first TextRunItem found for event 7, so it is still held for the
                // asserts below even if it has left the screen by the time all three titles were
                // seen.
                eventLine ??= UnityEngine.Object.FindObjectsOfType<TextRunItem>().FirstOrDefault(i => i.eventID == "7");
                return seen.Count == 3;
            }, 60);
            // The urgent (priority 1) event line goes before the lines queued before it, highlighted and clickable.
            Assert.Equal("Sự kiện đua top", seen[0]);
            // An event line must be typed Event, with a clickable button and its text in
            // Config.HIGHLIGHT_COLOR.
            Assert.Equal(BroadcastType.Event, eventLine.Type);
            Assert.True(eventLine.btnAction.interactable);
            Assert.Equal(Config.HIGHLIGHT_COLOR, eventLine.txtMessage.color);

            // A win of a million in Diamond must become a ticker line naming the player, with the
            // amount formatted as 1,000,000.
            game.Server.BroadcastWin(game.Server.State.ByUsername("player01"), 1000000, "Diamond");
            game.UntilShown("txtMessage: Người chơi player01 thắng 1,000,000 tại game Diamond", 30);
        }

        [Fact]
        public void ATickerLineIsShownAsManyTimesAsItsRepeatCount()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            // This line has repeat 2. Each showing appears as its own TextRunItem, so collecting
            // the instances in a set counts showings; the wait also needs the text gone from
            // StaticData.BroadCastListItem, so no third showing is left queued.
            SignIn(game, a => game.Server.Tickers.Add(Line("Hai lần thôi", 2)));
            var shown = new HashSet<TextRunItem>();
            // Once shown twice the line leaves the queue for good.
            game.Until(() =>
            {
                // message is guarded with ?? because an item may have none.
                shown.UnionWith(UnityEngine.Object.FindObjectsOfType<TextRunItem>().Where(i => (i.message ?? "").StartsWith("Hai lần thôi")));
                return shown.Count == 2 && !StaticData.BroadCastListItem.Any(i => i.msg == "Hai lần thôi");
            }, 60);
            Assert.Equal(2, shown.Count);
        }

        [Fact]
        public void GlobalNoticesDropDownModalJackpotLineAndNewMail()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            // With dropDown and jackpot both set, the notice must give a NotificationShow
            // drop-down and a ticker line, and the drop-down must go away by itself within 5 s.
            game.Server.Notice("Hũ Tam Quốc Lộc vừa nổ!", dropDown: true, jackpot: true);
            game.UntilShown("txtMessage: Hũ Tam Quốc Lộc vừa nổ!");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<NotificationShow>());
            game.Until(() => UnityEngine.Object.FindObjectsOfType<TextRunItem>().Any(i => (i.message ?? "").StartsWith("Hũ Tam Quốc Lộc")), 30);
            game.Until(() => UnityEngine.Object.FindObjectOfType<NotificationShow>() == null, 5);

            // A notice with neither flag is shown as a plain modal.
            game.Server.Notice("Máy chủ bảo trì lúc 23h.");
            game.UntilShown("txtContent: Máy chủ bảo trì lúc 23h.");

            // The mail dot is cleared first, so seeing it active afterwards proves DeliverMail
            // turned it on.
            Hud.red_icon_mail.SetActive(false);
            game.Server.DeliverMail(StaticData.user.userId, "Quà tặng", "Chúc mừng");
            game.Until(() => Hud.red_icon_mail.activeSelf);
        }

        // ---- 5. news ----

        [Fact]
        public void NewsPopupOpensOnceForAPlayerAndNeverForAGuest()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            lock (game.Server.State.Sync)
            {
                game.Server.News.Add(new JsonObject { ["title"] = "Ra mắt Lộc Tây Du", ["content"] = "Chơi ngay hôm nay" });
                game.Server.News.Add(new JsonObject { ["title"] = "Bảo trì", ["content"] = "23h tối nay" });
            }
            game.UntilShown("icon_TaiXiu");
            // The news exists before the guest's start, so the guest login could show it; half a
            // simulated second gives the popup a chance to appear before asserting it did not.
            game.Input.Wait(0.5f);
            Assert.False(Open("PanelReadNews"));

            SignIn(game);
            // After sign-in the popup opens with the first item's title shown and the second
            // item's content on the screen as well.
            game.Until(() => Open("PanelReadNews"));
            game.UntilShown("title: Ra mắt Lộc Tây Du");
            Assert.Contains("content: 23h tối nay", game.Screen);
            // Closing is synchronous, so Open is checked without a wait.
            game.Input.Press("HUD", "close_panel_readnews");
            Assert.False(Open("PanelReadNews"));

            // Back in the lobby from a game: no popup again in this login.
            game.Input.Press("GameIcon[0]", "Click");
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "backToMain");
            game.UntilShown("icon_TaiXiu");
            // A full simulated second gives a late popup time to appear before the absence check.
            game.Input.Wait(1);
            Assert.False(Open("PanelReadNews"));
        }

        // ---- 6. event banners and gold time ----

        [Fact]
        public void EventBannersGetDotsAndSlideAndAPriorityTwoEventOpensItself()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            lock (game.Server.State.Sync)
            {
                // Events 1 and 3 have priority 1 and event 2 priority 2; only the priority 2 one
                // opens its content panel by itself after login.
                game.Server.Events.Add(Event("1", "Nạp lần đầu", 1));
                game.Server.Events.Add(Event("2", "Đua top tuần", 2));
                game.Server.Events.Add(Event("3", "Quà online", 1));
            }
            SignIn(game);
            game.Until(() => Open("EventContenPanal"));
            Assert.Contains("txtTitle: Đua top tuần", game.Screen);
            game.Input.Wait(0.1f);
            // The guest login's banners were replaced by this login's.
            Assert.Equal(3, Hud.ListAds.childCount);
            // One dot per banner; dot2 marks the current banner and dot1 the others. Within 6 s
            // the automatic slide makes the second dot current and moves the strip 290 units left,
            // checked to one decimal place.
            Assert.Equal(3, Hud.scrollDot.childCount);
            Assert.Equal(Hud.dot2, Hud.scrollDot.GetChild(0).GetComponent<Image>().sprite);
            float x = Hud.ListAds.localPosition.x;
            game.Until(() => Hud.scrollDot.GetChild(1).GetComponent<Image>().sprite == Hud.dot2, 6);
            Assert.Equal(x - 290, Hud.ListAds.localPosition.x, 1);
            Assert.Equal(Hud.dot1, Hud.scrollDot.GetChild(0).GetComponent<Image>().sprite);

            // Event_Onclick takes the text to show as its argument and opens it in the modal at
            // once.
            game.Input.Press("GameController", "Event_Onclick", "Nạp thẻ nhận quà");
            Assert.Contains("txtContent: Nạp thẻ nhận quà", game.Screen);
        }

        [Fact]
        public void GoldTimeIconCountsDownInsideAFrameAndOpensItsPopup()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            lock (game.Server.State.Sync)
            {
                // One gold-time frame from 00:00:00 to 23:59:59, covering the day, so the icon
                // counts down inside it.
                game.Server.Events.Add(Event("9", "GIỜ VÀNG", 1, "goldTime", "000000-235959"));
            }
            SignIn(game);
            game.Until(() => Hud.ItemGioVang.activeSelf);
            game.UntilShown("ItemGioVang/txtTitle: GIỜ VÀNG");
            string t1 = HostCommands.TextOf("ItemGioVang/txtTime");
            game.Input.Wait(2);
            string t2 = HostCommands.TextOf("ItemGioVang/txtTime");
            Assert.Matches(@"^\d\d:\d\d:\d\d$", t2);
            // The time is HH:mm:ss with two-digit fields, so an ordinal compare orders it like the
            // time itself: two seconds later the countdown must be the smaller string, for example
            // 05:12:30 after 05:12:32.
            Assert.True(string.CompareOrdinal(t2, t1) < 0);

            game.Input.Press("HUD", "btn_GioVangOnclick");
            Assert.True(Open("GioVangPopup"));
            game.Input.Press("HUD", "btn_CloseGioVangOnclick");
            Assert.False(Open("GioVangPopup"));
        }

        [Fact]
        public void GoldTimeOutsideItsFrameShowsTheDay()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            lock (game.Server.State.Sync)
            {
                // The frame covers only 00:00:00 to 00:00:01, so the test is outside it and the
                // label shows today's date as dd/MM/yyyy in local time.
                game.Server.Events.Add(Event("9", "GIỜ VÀNG", 1, "goldTime", "000000-000001"));
            }
            SignIn(game);
            game.Until(() => Hud.ItemGioVang.activeSelf);
            game.UntilShown("ItemGioVang/txtTime: " + DateTime.Now.ToString("dd/MM/yyyy"));
        }

        // ---- 7. jackpots ----

        [Fact]
        public void JackpotPushSetsTheTileCountersAndTheBoardWhoseRowOpensItsGame()
        {
            // JackpotPushSeconds 0.3 makes the server push pots often enough for the waits below.
            using var game = new GameSession(s => { s.StartSpins = 0; s.JackpotPushSeconds = 0.3; });
            lock (game.Server.State.Sync)
            {
                // A fractional pot, and distinct pots so the board's order is plain.
                var pots = new Dictionary<string, double> { ["Diamond"] = 123456.5, ["HoaQua"] = 300000, ["AiCap"] = 200000, ["MiniSlot"] = 150000, ["poker"] = 110000, ["3Cay"] = 105000 };
                foreach (var (k, v) in pots)
                {
                    // Each game gets a 100 tier and a 1000 tier key, the 1000 pot being ten times
                    // the 100 one.
                    game.Server.Jackpots[k + "_100"] = v;
                    game.Server.Jackpots[k + "_1000"] = v * 10;
                }
            }
            SignIn(game);
            // Diamond's fractional 123456.5 is shown rounded as 123,457 on its tile's small-pot
            // label.
            game.UntilShown("GameIcon(Clone)/txtHuNho: 123,457");
            Assert.Equal("10,000,000", Tile(0).txtHuLon.text);
            Assert.Equal("300,000", Tile(1).txtHuNho.text);

            game.Input.Press("iconTopHu", "IconTopHu_Onclick");
            Assert.True(Open("panelTopHu"));
            var board = Hud.panelTopHu.GetComponent<TopHuController>();
            // Rows arrive asynchronously. With six distinct pots the 100-tier rows run by pot,
            // highest first: 300,000, 200,000, 150,000, 123,456.5, 110,000, 105,000, which the
            // expected names follow, and the top row's money reads 300,000.
            game.Until(() => board.listItem100.childCount == 6);
            var names = Enumerable.Range(0, 6).Select(i => board.listItem100.GetChild(i).GetComponent<TopHuItem>().txtNameHu.text).ToArray();
            Assert.Equal(new[] { "Lộc Tây Du", "Kim Cương Đỉnh", "Trứng Phát Lộc", "Tam Quốc Lộc", "Mini Poker", "Mini Liêng" }, names);
            Assert.Contains("txtMoney: 300,000", game.Screen);

            // Switching to the 1000 tier hides the 100 panel, fills the 1000 list and colours the
            // 1000 button's label yellow.
            game.Input.Press("TopHuController", "OpenPanelMucCuoc", "1000");
            Assert.False(board.panel100.activeInHierarchy);
            game.Until(() => board.listItem1000.childCount == 6);
            Assert.Equal(Color.yellow, board.btn1000.GetComponentInChildren<Text>().color);

            // The row with indexGame 6 is Diamond's; invoking its button's click loads SlotLobby
            // with Diamond as the current level.
            var diamond = board.listItem1000.GetComponentsInChildren<TopHuItem>().First(r => r.indexGame == 6);
            diamond.btnGame.onClick.Invoke();
            game.UntilShown("scene: SlotLobby");
            Assert.Equal("Diamond", AutoFade.GetLevelCurentPlay());
        }

        [Fact]
        public void JackpotEventBadgesShowOnlyWhileTheEventRuns()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            lock (game.Server.State.Sync)
            {
                long now = GameState.NowMs;
                // HoaQua's x4 event runs from an hour ago to an hour from now, while Diamond's x2
                // ended an hour ago, so only HoaQua's tile may show a badge.
                game.Server.JackpotEvents.Add(new JsonObject { ["jarID"] = "1", ["betCoin"] = 100, ["zoneName"] = "Slot", ["roomName"] = "HoaQua", ["value"] = 4, ["startTime"] = now - 3600000, ["endTime"] = now + 3600000 });
                game.Server.JackpotEvents.Add(new JsonObject { ["jarID"] = "2", ["betCoin"] = 100, ["zoneName"] = "Slot", ["roomName"] = "Diamond", ["value"] = 2, ["startTime"] = now - 7200000, ["endTime"] = now - 3600000 });
            }
            SignIn(game);
            game.Until(() => Tile(1).imgJackPot[0].gameObject.activeSelf);
            Assert.Equal("jackpot_x4", Tile(1).imgJackPot[0].sprite.name);
            Assert.False(Tile(0).imgJackPot[0].gameObject.activeSelf);
            // checkJackpotEvent is indexed by tile, then tier: tile 1 (HoaQua), tier 0 (bet 100)
            // holds the multiplier 4, while Diamond's expired event leaves 0.
            Assert.Equal(4, StaticData.checkJackpotEvent[1][0]);
            Assert.Equal(0, StaticData.checkJackpotEvent[0][0]);
        }

        [Fact]
        public void JackpotIconDragsInsideTheScreenAndItsClickTogglesTheBoard()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            var icon = GameObject.Find("iconTopHu");
            // The press starts with the pointer on the icon's own position, then the drag moves it
            // to x -500, past the left edge. After the drag ends the icon is clamped so its centre
            // sits half its width from the left, and y 300 is kept.
            EngineHost.MousePosition = icon.transform.position;
            game.Input.Press("iconTopHu", "OnPointerDown", "iconTopHu");
            EngineHost.MousePosition = new Vector3(-500, 300, 0);
            game.Input.Press("iconTopHu", "Panel_OnDrag", "iconTopHu");
            game.Input.Press("iconTopHu", "Panel_OnEndDrag", "iconTopHu");
            float half = ((RectTransform)icon.transform).rect.width / 2;
            Assert.Equal(half, icon.transform.position.x, 1);
            Assert.Equal(300, icon.transform.position.y, 1);
            // The click that ends the drag is swallowed; the next one opens the board, another closes it.
            game.Input.Press("iconTopHu", "IconTopHu_Onclick");
            Assert.False(Open("panelTopHu"));
            game.Input.Press("iconTopHu", "IconTopHu_Onclick");
            Assert.True(Open("panelTopHu"));
            game.Input.Press("iconTopHu", "IconTopHu_Onclick");
            Assert.False(Open("panelTopHu"));
        }

        // ---- 8. lucky-wheel badge ----

        [Fact]
        public void WheelBadgeCountsSpinsAndTheWheelOpensByItselfOncePerLogin()
        {
            using var game = new GameSession(s => s.StartSpins = 2);
            game.UntilShown("icon_TaiXiu");
            game.Input.Wait(0.5f);
            // With two spins the wheel still does not open for the guest; after sign-in it opens
            // itself with a badge of 2, while the news queued in SignIn waits behind it.
            Assert.False(Open("vongQuayDialog"));
            var a = SignIn(game, _ => game.Server.News.Add(new JsonObject { ["title"] = "Bảo trì", ["content"] = "23h tối nay" }));
            game.Until(() => Open("vongQuayDialog"));
            Assert.Contains("notiIconVongQuay: 2", game.Screen);
            game.Input.Press("vongQuayDialog", "ButtonBackClick");
            // The news popup the wheel covered shows when it closes.
            game.UntilShown("title: Bảo trì");
            // Spins change on the server only; GetStatea refreshes the client, the badge must show
            // 3, and the wheel must not reopen, since it opens itself once per login.
            lock (game.Server.State.Sync)
            {
                a.Spins = 3;
            }
            game.Input.Press("GameController", "GetStatea");
            game.UntilShown("notiIconVongQuay: 3");
            Assert.False(Open("vongQuayDialog"));

            lock (game.Server.State.Sync)
            {
                a.Spins = 0;
            }
            // With no spins pushed, the badge hides, but the wheel button still opens the dialog.
            game.Server.PushSpins(a);
            game.Until(() => !Hud.notiIconVongQuay.activeSelf);
            game.Input.Press("GameController", "btnVongQuay_Onclick");
            Assert.True(Open("vongQuayDialog"));
        }

        // ---- 9. online gift ----

        [Fact]
        public void OnlineGiftCountsTimeAndItsReceiveCreditsTheUnclaimedCash()
        {
            // Steps are 1000 at 60 s and 2000 at 120 s. PlayedMs 130000 puts the player at 130 s,
            // past both, so 3,000 is waiting and the timer reads 00:02:1x, ticking from 00:02:10.
            using var game = new GameSession(s => { s.StartSpins = 0; s.StartBalance = 50000; s.OnlineGifts = new[] { (60, 1000.0), (120, 2000.0) }; });
            SignIn(game, a => a.PlayedMs = 130000);
            game.UntilShown("OnlineGift/txtCash: 3,000");
            game.UntilShown("OnlineGift/txtTimeCount: 00:02:1");
            string t = HostCommands.TextOf("OnlineGift/txtTimeCount");
            game.Input.Wait(1.1f);
            // A 1.1 s wait covers at least one one-second tick, so the timer text must differ.
            Assert.NotEqual(t, HostCommands.TextOf("OnlineGift/txtTimeCount"));

            // Receiving zeroes the label at once; then the balance becomes 50,000 + 3,000 = 53,000
            // on the HUD avatar and on the server account.
            game.Input.Press("OnlineGift", "GiftReceive_OnClick");
            Assert.Equal("0", HostCommands.TextOf("OnlineGift/txtCash"));
            game.UntilShown("Avatar/txtCash: 53,000");
            Assert.Equal(53000, game.Server.State.ByUsername("player01").Balance);
        }

        [Fact]
        public void OnlineGiftStepsRepeatAfterTheLastAndNothingIsSentWithoutCash()
        {
            // Steps are 1000 at 5 s and 2000 at 10 s; the fresh player starts with nothing
            // waiting.
            using var game = new GameSession(s => { s.StartSpins = 0; s.OnlineGifts = new[] { (5, 1000.0), (10, 2000.0) }; });
            SignIn(game);
            game.UntilShown("OnlineGift/txtCash: 0");
            // Nothing to take: no request (the server would answer that there is no gift yet).
            game.Input.Press("OnlineGift", "GiftReceive_OnClick");
            game.Input.Wait(0.5f);
            Assert.DoesNotContain("txtContent:", game.Screen);
            // 5 s: the first step; 10 s: the second; then the list repeats from 10 s (15 s = 10 + 5).
            game.UntilShown("OnlineGift/txtCash: 3,000", 12);
            // Up to 12 s for the first two steps, 1,000 + 2,000 = 3,000, then up to 6 s more for
            // the repeated 5 s step, 3,000 + 1,000 = 4,000.
            game.UntilShown("OnlineGift/txtCash: 4,000", 6);
        }

        // ---- 10. mini-game menu ----

        [Fact]
        public void MenuLauncherFetchesAMiniGameOnceShowsItAndCollapsesTheHud()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            // The menu must grow to full scale within 1 s, and MenuLight is turned off.
            game.Input.Press("HUD", "Menu_OnClick");
            game.Until(() => Hud.MenuDetail.transform.localScale == Vector3.one, 1);
            Assert.False(Hud.MenuLight.activeSelf);

            // The button's name is passed as the argument; mini poker loads into Hud.objPokerMini,
            // which stays null until then, and showing it shrinks both the HUD and its menu to
            // scale zero.
            game.Input.Press("HUD", "btnPokerOnClick", "btnMiniPoker");
            game.Until(() => Hud.objPokerMini != null && Hud.objPokerMini.activeSelf);
            var poker = Hud.objPokerMini;
            Assert.True(Hud.isDisplayMiniGame);
            game.Until(() => Hud.transform.localScale == Vector3.zero, 1);
            Assert.Equal(Vector3.zero, Hud.MenuDetail.transform.localScale);

            // Closed by the game itself, it comes back without a second download.
            game.Input.Press("MiniPokerCardManager", "BtnCloseClick");
            // Closing from the game's own button brings the HUD back to full scale; reopening must
            // reuse the same GameObject, which Assert.Same checks, so nothing is fetched twice.
            game.Until(() => !poker.activeSelf && Hud.transform.localScale == Vector3.one, 2);
            game.Input.Press("HUD", "Menu_OnClick");
            game.Input.Press("HUD", "btnPokerOnClick", "btnMiniPoker");
            Assert.Same(poker, Hud.objPokerMini);
            Assert.True(poker.activeSelf);

            // Hide and Show switch the HUD's parent object, not the HUD itself.
            HUDCanvas.Hide();
            Assert.False(Hud.transform.parent.gameObject.activeSelf);
            HUDCanvas.Show();
            Assert.True(Hud.transform.parent.gameObject.activeSelf);
        }

        [Fact]
        public void MenuButtonDragsWithItsGrabPointInsideTheScreenAndTheDragsClickIsSwallowed()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            // right and bottom are the farthest positions the HUD's centre may take: screen width
            // minus half its width, and half its height above the bottom.
            var rect = ((RectTransform)Hud.transform).rect;
            float right = Screen.width - rect.width / 2, bottom = rect.height / 2;
            // Grabbed 20 px right of and 10 px above its centre, then pulled past the bottom-right corner.
            EngineHost.MousePosition = Hud.transform.position + new Vector3(20, 10, 0);
            // The grab offset is (20, 10). The first drag aims at (right + 30, bottom - 5), which
            // minus the offset is (right + 10, bottom - 15), so both axes clamp to (right,
            // bottom); the second aims at (400, 300), giving (380, 290) inside the screen.
            game.Input.Press("HUD", "OnPointerDown");
            EngineHost.MousePosition = new Vector3(right + 30, bottom - 5, 0);
            game.Input.Press("HUD", "Menu_OnDrag");
            Assert.Equal(right, Hud.transform.position.x, 1);
            Assert.Equal(bottom, Hud.transform.position.y, 1);
            EngineHost.MousePosition = new Vector3(400, 300, 0);
            game.Input.Press("HUD", "Menu_OnDrag");
            Assert.Equal(380, Hud.transform.position.x, 1);
            Assert.Equal(290, Hud.transform.position.y, 1);

            // The click that follows a drag is swallowed, so the menu stays closed; only the
            // second click opens it.
            game.Input.Press("HUD", "Menu_OnClick");
            game.Input.Wait(0.5f);
            Assert.Equal(Vector3.zero, Hud.MenuDetail.transform.localScale);
            game.Input.Press("HUD", "Menu_OnClick");
            game.Until(() => Hud.MenuDetail.transform.localScale == Vector3.one, 1);
        }

        [Fact]
        public void OlderMiniGameMenuOfTheSceneOpensTheMenuAndItsDialogs()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            // Only one MiniGameManager may exist, and its menu toggles open and closed like the
            // HUD's, each within 1 s.
            var menu = UnityEngine.Object.FindObjectOfType<MiniGameManager>();
            game.Input.Press("MiniGameManager", "Menu_OnClick");
            game.Until(() => menu.MenuDetail.transform.localScale == Vector3.one, 1);
            game.Input.Press("MiniGameManager", "Menu_OnClick");
            game.Until(() => menu.MenuDetail.transform.localScale == Vector3.zero, 1);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<MiniGameManager>());

            // Settings opens the settings dialog at once; the fan page button records its link in
            // EngineHost.OpenedUrls.
            game.Input.Press("MiniGameManager", "setting_Click");
            Assert.True(Open("settingDialog"));
            game.Input.Press("MiniGameManager", "fanpageOnClick");
            Assert.Contains("https://www.facebook.com/", EngineHost.OpenedUrls);
            // Hide and Show switch the menu's own GameObject; logging out from it first asks for
            // confirmation.
            MiniGameManager.Hide();
            Assert.False(menu.gameObject.activeSelf);
            MiniGameManager.Show();
            Assert.True(menu.gameObject.activeSelf);
            game.Input.Press("MiniGameManager", "LogoutClick");
            game.UntilShown("Bạn muốn đăng xuất tài khoản?");
        }

        // ---- 11. server-directed table join ----

        [Fact]
        public void TheServerSendsThePlayerToATableWithItsPassword()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            var a = SignIn(game);
            lock (game.Server.State.Sync)
            {
                // Room 7 has password 1234 and room 8 none.
                game.Server.LobbyRooms[7] = ("Bàn VIP", "1234", 1000);
                game.Server.LobbyRooms[8] = ("Bàn thường", "", 100);
            }
            string refused = null;
            // The listener is added before the server sends the player anywhere so the join error
            // cannot be missed; a wrong password must be refused with the room-password message
            // and leave no joined room.
            ConnectionManager.Connection.AddEventListener(SFSEvent.ROOM_JOIN_ERROR, e => refused = (string)e.Params["errorMessage"]);
            game.Server.SendToRoom(a, 7, "1111");
            game.Until(() => refused != null);
            Assert.Equal("Mật khẩu phòng không đúng!", refused);
            Assert.Null(ConnectionManager.Connection.LastJoinedRoom);
            // No password: none is sent, and a room without one lets the player in.
            game.Server.SendToRoom(a, 8, null);
            // Room 8 admits the player with no password; room 7 then admits them with its right
            // one.
            game.Until(() => ConnectionManager.Connection.LastJoinedRoom?.Name == "Bàn thường");
            game.Server.SendToRoom(a, 7, "1234");
            game.Until(() => ConnectionManager.Connection.LastJoinedRoom?.Name == "Bàn VIP");
        }

        // ---- 12. HUD openers and links ----

        [Fact]
        public void HudButtonsOpenTheirDialogsAndLinks()
        {
            // Waits for the fan page from the server settings to reach Config, so the link pressed
            // later is the configured one.
            using var game = new GameSession(s => { s.StartSpins = 0; s.Fanpage = "https://fanpage.local/ppl"; });
            SignIn(game);
            game.Until(() => Config.KW_FANPAGE == "https://fanpage.local/ppl");
            // Each HUD button must open its panel at once; the button name is the assertion
            // message, so a failure names the button.
            foreach (var (button, panel) in new[]
            {
                ("setting_Click", "settingDialog"), ("profile_Click", "playerInfoDialog"), ("btnTopUser_Onclick", "topUserPopup"),
                ("btn_PayTable", "PayTablePopup"), ("btnCSKH", "SendMess"), ("NapTien_Click", "panelNapDoiChuyen"),
            })
            {
                game.Input.Press("HUD", button);
                Assert.True(Open(panel), button);
            }
            game.Input.Press("HUD", "LoadDoiThuongDialog");
            Assert.True(Open("panelNapDoiChuyen"));

            // With the exchange dialog forced open, open_ReLid switches over: StaticData.isRelid
            // is set, the top-up dialog opens and the exchange dialog closes.
            Hud.doiThuongDialog.SetActive(true);
            game.Input.Press("HUD", "open_ReLid");
            Assert.True(StaticData.isRelid);
            Assert.True(Open("napTienDialog"));
            Assert.False(Open("doiThuongDialog"));

            // Both links are recorded, not opened: the fan page and a phone USSD string built from
            // StaticData.CARD_CODE.
            game.Input.Press("HUD", "fanpageOnClick");
            game.Input.Press("HUD", "napVaoDienThoai");
            Assert.Contains("https://fanpage.local/ppl", EngineHost.OpenedUrls);
            Assert.Contains("tel://*100*" + StaticData.CARD_CODE + "#", EngineHost.OpenedUrls);

            // The jackpot icon and the avatar take turns: showing one hides the other, and the
            // avatar comes back with its coin image.
            game.Input.Press("HUD", "LoadJackPostIcon");
            Assert.True(Hud.jackpostIcon.activeSelf);
            Assert.False(Hud.Avatar.activeSelf);
            game.Input.Press("HUD", "LoadAvataIcon");
            Assert.True(Hud.Avatar.activeSelf && Hud.imgXu.activeSelf);
            Assert.False(Hud.jackpostIcon.activeSelf);
        }

        [Fact]
        public void SoundSettingsAreKeptAndMuteTheMusic()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            game.Input.Press("HUD", "setting_Click");
            // The player clicks the toggles.
            game.Input.Press("SettingDialog.toggleSoundBg", "set_isOn", "true");
            // set_isOn presses act as clicks: background sound on saves "1" under sound_bg and
            // sets the music volume to 1, and off sets it to 0; effects on saves "1" under
            // sound_fx and sets StaticData.SOUND_EFFECT_ON.
            Assert.Equal("1", PlayerPrefs.GetString("sound_bg"));
            Assert.Equal(1, Hud.SoundBackGround.volume);
            game.Input.Press("SettingDialog.toggleSoundBg", "set_isOn", "false");
            Assert.Equal(0, Hud.SoundBackGround.volume);
            game.Input.Press("SettingDialog.toggleSoundFx", "set_isOn", "true");
            Assert.Equal("1", PlayerPrefs.GetString("sound_fx"));
            Assert.True(StaticData.SOUND_EFFECT_ON);
            // Opened again from the HUD, and after a restart, the toggles show what was saved.
            game.Input.Press("SettingDialog", "Close");
            // Reopened from the HUD, the dialog must read the saved values: background off,
            // effects on.
            game.Input.Press("HUD", "setting_Click");
            Assert.False(game.Find<SettingDialog>().toggleSoundBg.isOn);
            Assert.True(game.Find<SettingDialog>().toggleSoundFx.isOn);
            // Restart stops and starts the server and reloads the first scene on the same data
            // directory; once Games is up, the stored toggle values must still show.
            game.Restart();
            game.UntilShown("scene: Games");
            game.Input.Press("HUD", "setting_Click");
            Assert.False(game.Find<SettingDialog>().toggleSoundBg.isOn);
            Assert.True(game.Find<SettingDialog>().toggleSoundFx.isOn);
        }

        [Fact]
        public void ExitButtonLogsOutInTheLobbyAndGoesBackFromTheSlotLobby()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            // From a slot table back to its lobby, from there back to the lobby of games.
            game.Input.Press("GameIcon[0]", "Click");
            // From the Diamond table the exit button goes back to SlotLobby with the coin image
            // shown and the jackpot icon hidden; from there it goes to Games with the player still
            // signed in.
            game.UntilShown("scene: SlotLobby");
            game.Input.Press("SlotLobby", "playGame_OnClick");
            game.UntilShown("scene: Diamond");
            game.Input.Wait(1);
            game.Input.Press("HUD", "LogoutClick");
            game.UntilShown("scene: SlotLobby");
            Assert.True(Hud.imgXu.activeSelf);
            Assert.False(Hud.jackpostIcon.activeSelf);
            game.Input.Press("HUD", "LogoutClick");
            game.UntilShown("scene: Games");
            game.UntilShown("txtDisplayName: player01");

            // In Games the same button asks for logout confirmation; confirming leaves a guest
            // session, seen through is_login_play_now and PlayNow being set.
            game.Input.Press("HUD", "LogoutClick");
            game.UntilShown("Bạn muốn đăng xuất tài khoản?");
            game.Input.Press("ModalDialog", "OkClick");
            // Back to a guest session: no player card.
            game.Until(() => UserData.GetBool("is_login_play_now", false) && PlayerPrefs.GetInt("PlayNow") == 1);
            game.UntilShown("icon_TaiXiu");
            Assert.DoesNotContain("txtDisplayName: player01", game.Screen);
        }

        // ---- 13. busy spinner and network signal ----

        [Fact]
        public void BusySpinnerTurnsWhileShownAndHides()
        {
            // start: false loads no scene, and Waiting is driven through its static Start and
            // Stop. Stop comes first so the spinner starts hidden; after 0.2 s shown it must have
            // turned, and Stop must hide it at once.
            using var game = new GameSession(start: false);
            Waiting.Stop();
            game.Input.Wait(0.2f);
            Assert.DoesNotContain("Waiting", HostCommands.Open());
            Waiting.Start();
            var spinner = UnityEngine.Object.FindObjectOfType<Waiting>();
            float angle = spinner.transform.eulerAngles.z;
            game.Input.Wait(0.2f);
            Assert.Contains("Waiting", HostCommands.Open());
            Assert.NotEqual(angle, spinner.transform.eulerAngles.z);
            Waiting.Stop();
            Assert.DoesNotContain("Waiting", HostCommands.Open());
        }

        [Fact]
        public void SignalIconShowsWhenThePingHostCannotBeReached()
        {
            // A ping host under .invalid never resolves, so the signal icon, hidden when the lobby
            // first shows, must appear within 8 s.
            using var game = new GameSession(s => s.PingHost = "ping.invalid");
            var signal = UnityEngine.Object.FindObjectOfType<NetworkSignal>();
            game.UntilShown("icon_TaiXiu");
            Assert.False(signal.imgSignal.gameObject.activeSelf);
            game.Until(() => signal.imgSignal.gameObject.activeSelf, 8);
        }

        [Fact]
        public void ANetworkChangeDisconnectsAndGoesBackToTheLobby()
        {
            // The connection is taken while in SlotLobby; changing EngineHost.LocalAddress acts as
            // a network change, after which the client must drop that connection and return to
            // Games within 8 s.
            using var game = new GameSession();
            game.UntilShown("icon_TaiXiu");
            UnityEngine.SceneManagement.SceneManager.LoadScene("SlotLobby");
            game.UntilShown("scene: SlotLobby");
            var sfs = Scripts.Network.ConnectionManager.Connection;
            game.Input.Wait(1);
            EngineHost.LocalAddress = "127.0.0.2";
            game.UntilShown("scene: Games", 8);
            Assert.False(sfs.IsConnected);
        }

        // ---- 13. what play, the settings and the operator send ----

        static bool OnTicker(string start) => StaticData.BroadCastListItem.Any(i => i.msg.StartsWith(start))
            || UnityEngine.Object.FindObjectsOfType<TextRunItem>().Any(i => (i.message ?? "").StartsWith(start));

        /// <summary>
        /// OnTicker finds a line whether it is still queued in StaticData.BroadCastListItem or
        /// already scrolling as a TextRunItem, so a check does not miss it in between.
        /// </summary>
        [Fact]
        public void AJackpotHitIsToldToEveryoneAndTheOperatorCreditsAPlayerWithAMessage()
        {
            using var game = new GameSession(s => s.StartSpins = 0);
            SignIn(game);
            game.Input.Press("HUD", "Menu_OnClick");
            // The mini three-card game opens from the HUD menu by its button name, and its pot
            // must read 100,000 before the spin.
            game.Input.Press("HUD", "btnBaCayOnClick", "btnMini3Cay");
            game.UntilShown("HuTxt: 100,000");
            // Three aces: the jackpot.
            foreach (int c in new[] { 0, 1, 2 })
            {
                // The queued cards are dealt by the server in this order on the next spin, which
                // Quay then starts.
                game.Server.StackedCards.Enqueue(c);
            }
            game.Input.Press("Mini3CayCardManager", "Quay");
            // Both the jackpot notice and the generic win line must reach the ticker, the second
            // within up to 60 s.
            game.Until(() => OnTicker("player01 nổ hũ 100,002 Sao tại Mini 3 Cây!"));
            game.Until(() => OnTicker("Người chơi player01 thắng 100,002 tại game Mini 3 Cây"), 60);

            // Input.Run drives the operator console: a credit of 5000 with a message must show
            // that message in the player's modal.
            game.Input.Run("server credit player01 5000 Quà của ban quản trị");
            game.UntilShown("txtContent: Quà của ban quản trị");
        }

        [Fact]
        public void TheSettingsArgumentsSetMaintenanceTickerLinesEventsAndJackpotEvents()
        {
            // Settings given as argument pairs: no spins, maintenance on HoaQua, a ticker line,
            // one event banner and a jackpot event HoaQua:1000:3, which lights tile 1's second
            // badge, the 1000 tier. The HoaQua tile must leave the player in Games, and no engine
            // error may be logged.
            using var game = new GameSession(s => s.Set("--start-spins", "0", "--maintenance", "HoaQua", "--tickers", "Khai trương|2",
                "--events", "Nạp lần đầu|Tặng 50%", "--jackpot-events", "HoaQua:1000:3"));
            SignIn(game);
            game.Until(() => Tile(1).imgJackPot[1].gameObject.activeSelf);
            game.Until(() => OnTicker("Khai trương"));
            Assert.Equal(1, Hud.ListAds.childCount);
            game.Input.Press("GameIcon[1]", "Click");
            game.Input.Wait(0.5f);
            Assert.Contains("scene: Games", game.Screen);
            Assert.Empty(EngineHost.Errors);
        }
    }
}
