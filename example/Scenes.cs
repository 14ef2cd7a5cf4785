// The host's scene table: what each scene the code loads holds, as the code expects it.
// Serialized fields left null are filled by the engine stand-in with blank placeholders (children
// of their owner, named after the field), so a scene only says what the code looks up by name, tag
// or type, what starts closed or unset, arrays that need a length, and objects two scripts share.
using System.Collections.Generic;
using TELRINIA;
using TELRINIA.Utility;
using Syrevia;
using TELRINIA.UI.Game;
using TELRINIA.UI.Prefaps;
using TELRINIA.VQMM;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        // No LoadLevel names the start scene.
        public const string First = "Login";
        // The lobby's slot games (the tile names); SlotLobby opens the scene named after the game.
        public static readonly string[] SlotGames = { "Diamond", "HoaQua", "AiCap" };

        // Panels and dialogs of the scenes (most start closed); Screen() lists the ones open.
        public static readonly List<GameObject> Panels = new List<GameObject>();

        public static void Register()
        {
            EngineHost.RegisterScene(First, BuildLogin);
            EngineHost.RegisterScene("Games", BuildGames);
            EngineHost.RegisterScene("SlotLobby", BuildSlotLobby);
            CardGames.Register();
            AccountScenes.Register();
            TaiXiu.Register();
            MailScenes.Register();
            SlotScenes.Register();
            // "Lobby" (login with a room to go back to) is the slot table: CowBoyController is the
            // one table in src, and it handles that case (zone = user.gameZone, room "Lobby").
            EngineHost.RegisterScene("Lobby", BuildSlotTable);
            foreach (string game in SlotGames)
            {
                EngineHost.RegisterScene(game, BuildSlotTable);
            }
        }

        // ---- "Login": the HUD canvas, kept across scenes, with its login panel ----
        public static void BuildLogin()
        {
            Basics();
            var canvas = new GameObject("HUDCanvas", typeof(Canvas));
            UnityEngine.Object.DontDestroyOnLoad(canvas);
            var hudGo = new GameObject("HUD");
            hudGo.transform.SetParent(canvas.transform, false);
            var hud = hudGo.AddComponent<HUDCanvas>();
            // HUD is the draggable menu button (its scale collapses it); everything else sits beside it.
            foreach (Transform t in hud.transform)
            {
                if (t.gameObject != hud.MenuDetail && t.gameObject != hud.MenuLight)
                {
                    t.SetParent(canvas.transform, false);
                }
            }
            // Mini-games are stored here once downloaded: unset at start.
            Unset(hud.objPokerMini, hud.obj3CayMini, hud.objTaixiuMini, hud.objCaoThapMini, hud.objSlotMini);
            hud.objPokerMini = hud.obj3CayMini = hud.objTaixiuMini = hud.objCaoThapMini = hud.objSlotMini = null;

            // Login: the component stays on an active object; its fields sit in the two panels.
            var lg = hud.LogIn.AddComponent<login>();
            Under(hud.LogIn, hud.panelLogin, hud.panelDangKy);
            Under(hud.panelLogin, lg.txtUserNameLogin, lg.txtPasswordLogin, lg.btnLogin, lg.btnRegist, lg.btnFaceBook);
            Under(hud.panelDangKy, lg.txtUserNameRegist, lg.txtPasswordRegist, lg.txtPasswordRegistConfirm, lg.txtTel, lg.txtCaptchaInput, lg.txtCaptcha);
            Under(lg.fbChangeNamePanel, lg.txtnameFB);
            lg.txtPasswordLogin.contentType = lg.txtPasswordRegist.contentType = lg.txtPasswordRegistConfirm.contentType = InputField.ContentType.Password;

            // Player card: name, avatar, balance (the balance text is what UPDATE_CASH pushes find by tag).
            var player = hud.Avatar.AddComponent<BasePlayer>();
            player.txtCash.tag = "TextUserCash";

            // Ticker: shown by the lobby; the line template has a width so a line stays a few seconds.
            var ticker = hud.BroadCast.AddComponent<TextRunnerLoop>();
            Size(ticker.Holder, 1000, 40);
            Size(ticker.TextRunItem.gameObject, 800, 40);

            // Settings: found by tag "SettingControl"; its first child is the HUD's settings panel.
            var settings = new GameObject("SettingControl") { tag = "SettingControl" };
            settings.transform.SetParent(canvas.transform, false);
            var sd = settings.AddComponent<SettingDialog>();
            Under(hud.settingDialog, sd.toggleSoundFx, sd.toggleSoundBg);
            sd.toggleSoundFx.onValueChanged.AddListener(sd.SoundFx_Changed);
            sd.toggleSoundBg.onValueChanged.AddListener(sd.SoundBg_Changed);
            Under(settings, hud.settingDialog);
            hud.settingDialog.transform.SetAsFirstSibling();

            // Lucky wheel: RoulleteButtoncontrol finds "LuckyLoop"; the wheel has 12 slots.
            var wheel = hud.vongQuayDialog.AddComponent<RoulleteGamecontrol>();
            hud.vongQuayDialog.AddComponent<RoulleteButtoncontrol>();
            for (int i = 0; i < wheel.hover.Length; i++)
            {
                wheel.hover[i] = Child(wheel.loop, "hover" + i);
            }
            Child(hud.vongQuayDialog, "LuckyLoop").AddComponent<VQMMManager>();

            Child(canvas, "NetworkSignal").AddComponent<NetworkSignal>();
            CardGames.AddToHud(hud, canvas);
            LobbyHud.AddToHud(hud, canvas);
            AccountScenes.AddToHud(hud, canvas);
            TaiXiu.AddToHud(hud);
            MailScenes.AddToHud(hud, canvas);
            SlotScenes.AddToHud(hud, canvas);
            TopUpScenes.AddToHud(hud, canvas);

            Panels.Add(hud.panelLogin);
            hud.BroadCast.SetActive(false);
            Closed(hud.panelDangKy, lg.fbChangeNamePanel, hud.settingDialog, hud.mailBox, hud.vongQuayDialog,
                hud.panelNapDoiChuyen, hud.NapSMSPanel, hud.PanelReadNews, hud.PopupPanel, hud.PayTablePopup, hud.playerInfoDialog,
                hud.GiftDialog, hud.napTienDialog, hud.doiThuongDialog, hud.SendMess, hud.topUserPopup, hud.GioVangPopup,
                hud.GiftCodePanel, hud.RelidPanel, hud.EventContenPanal, hud.SlotHistory, hud.JackpotHistory, hud.chatPopup.gameObject,
                hud.ItemGioVang);
            // The mini-game menu opens by scale (Menu_OnClick).
            hud.MenuDetail.transform.localScale = Vector3.zero;
        }

        // ---- "Games": the lobby ----
        public static void BuildGames()
        {
            Basics();
            // PanelGameList (found by name by ConnectionManager) is GamesController's own field.
            var gc = new GameObject("GameController").AddComponent<GamesController>();
            gc.ListImgJackpot = Sprites("Sprites/Game/jackpot_x", 2, 4);
        }

        // ---- "SlotLobby": room choice of the slot game picked on a tile ----
        public static void BuildSlotLobby()
        {
            Basics();
            new GameObject("SlotLobby").AddComponent<SlotLobby>();
        }

        // ---- the slot table (CowBoyController): 5 reels of 7 cells, 3 visible rows, 20 paylines ----
        public static void BuildSlotTable()
        {
            Basics();
            var con = new GameObject("CowBoyController").AddComponent<CowBoyController>();
            con.SpriteItem = Sprites("Sprites/Slot/item_", 0, 8);
            con.arrSlot = new CowBoyAnim[5];
            con.arrItem = new ItemCell[15];
            for (int j = 0; j < 5; j++)
            {
                var reel = Child(con.GameCanVas, "Reel" + j).AddComponent<CowBoyAnim>();
                reel.speed = 1500;
                reel.background_height = 250;
                reel.background_count = 7;
                reel.arrItemCell = new ItemCell[7];
                // The reel window shows three rows of 250.
                reel.gameObject.AddComponent<RectMask2D>();
                Size(reel.gameObject, 250, 750);
                for (int i = 0; i < 7; i++)
                {
                    var cell = Child(reel.gameObject, "Cell" + i);
                    cell.AddComponent<Animator>();
                    reel.arrItemCell[i] = cell.AddComponent<ItemCell>();
                    cell.transform.localPosition = new Vector3(0, 1250 - 250 * i, 0);
                }
                con.arrSlot[j] = reel;
                // Cells 4-6 come to rest at y 250, 0, -250: rows top, middle, bottom.
                for (int r = 0; r < 3; r++)
                {
                    con.arrItem[r * 5 + j] = reel.arrItemCell[4 + r];
                }
            }
            con.LineShow = new GameObject[20];
            con.linesImgShow = new GameObject[20];
            for (int i = 0; i < 20; i++)
            {
                // A winning line is drawn over the reels.
                con.LineShow[i] = Child(con.GameCanVas, "Line" + (i + 1));
                con.LineShow[i].AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Slot/line_" + (i + 1));
                // The line button shows its own name; its second Image is the "selected" mark.
                var btn = Child(con.GameCanVas, (i + 1).ToString());
                btn.AddComponent<Image>();
                Child(btn, "Text").AddComponent<Text>();
                Child(btn, "Mark").AddComponent<Image>();
                con.linesImgShow[i] = btn;
            }
            SlotScenes.AddToTable(con);
            con.WinCashRecvTxt.gameObject.SetActive(false);
            // The top-up button opens the HUD's top-up form, with its tabs.
            Unset(con.napTienDialog);
            con.napTienDialog = HUDCanvas.Instance.panelNapDoiChuyen;
            Closed(con.DaoVangPanel);
        }

        // ---- helpers ----
        internal static void Basics()
        {
            Prefabs();
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            new GameObject("EventSystem", typeof(EventSystem));
            // Where notices go when the HUD canvas is hidden.
            new GameObject("DialogCanvas", typeof(Canvas));
        }

        // Resources prefabs whose shape the code relies on (once per Resources cache).
        static void Prefabs()
        {
            // Dialog: each button in its own holder (Show hides the holder of a button without text).
            var dlg = Resources.Load<GameObject>("Prefaps/ModalDialog").GetComponent<ModalDialog>();
            if (dlg.btnOK.transform.parent == dlg.transform)
            {
                Under(Child(dlg.gameObject, "OK"), dlg.btnOK);
                Under(Child(dlg.gameObject, "Cancel"), dlg.btnCancel);
            }
            // Lobby tile: the jackpot badges of the three bet levels.
            var icon = Resources.Load<GameObject>("Prefaps/Game/GameIcon").GetComponent<GameIcon>();
            if (icon.imgJackPot.Length == 0)
            {
                icon.imgJackPot = new[] { Badge(icon, 0), Badge(icon, 1), Badge(icon, 2) };
            }
        }

        internal static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // Moves objects (or the objects of components) under parent.
        internal static void Under(GameObject parent, params UnityEngine.Object[] items)
        {
            foreach (var o in items)
            {
                var t = o is GameObject g ? g.transform : ((Component)o).transform;
                t.SetParent(parent.transform, false);
            }
        }

        internal static void Closed(params GameObject[] items)
        {
            Panels.RemoveAll(p => p == null);
            foreach (var g in items)
            {
                g.SetActive(false);
                Panels.Add(g);
            }
        }

        // A field the game fills itself: no placeholder.
        internal static void Unset(params GameObject[] items)
        {
            foreach (var g in items)
            {
                UnityEngine.Object.DestroyImmediate(g);
            }
        }

        internal static void Size(GameObject go, float w, float h)
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        }

        static Sprite[] Sprites(string prefix, int first, int count)
        {
            var list = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                list[i] = Resources.Load<Sprite>(prefix + (first + i));
            }
            return list;
        }

        static Image Badge(Component owner, int i)
        {
            var img = Child(owner.gameObject, "imgJackPot" + i).AddComponent<Image>();
            img.gameObject.SetActive(false);
            return img;
        }
    }
}
