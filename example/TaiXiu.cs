// The Tai Xiu part of the scene table: the bundle "minitaixiu-active" (MiniTaiXiuController with its stake panel,
// history strip, dice, session detail, statistics, leaderboard and chat), its launcher in the HUD's mini-game
// menu, the chat row prefab, and the operator's scene "TaiXiuAdmin" (King7TaiXiuController).
using Syrevia;
using Syrevia.ChatPopup;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static class TaiXiu
    {
        public const string Bundle = "minitaixiu-active", AdminScene = "TaiXiuAdmin";
        public const int Chips = 6, HistorySlots = 20;

        public static void Register()
        {
            EngineHost.RegisterPrefab(Bundle, BuildPanel);
            EngineHost.RegisterPrefab("Prefaps/Slot/chat_own_item", BuildChatRow);
            EngineHost.RegisterScene(AdminScene, BuildAdmin);
        }

        public static void AddToHud(HUDCanvas hud)
        {
            var go = Child(hud.MenuDetail, "btnMiniTaiXiu");
            go.AddComponent<Image>();
            go.AddComponent<Button>();
            go.AddComponent<MiniGameItem>().bundleName = Bundle;
        }

        static void BuildPanel(GameObject root)
        {
            var m = root.AddComponent<MiniTaiXiuController>();
            Label(m.btnCuocTai.gameObject, "TÀI");
            Label(m.btnCuocXiu.gameObject, "XỈU");
            // Chips (cược nhanh) or a keypad (cược thường) stay on the panel; the stake panel holds confirm and cancel.
            m.panelDatCuoc.SetActive(false);
            Under(m.panelDatCuoc, m.BtnXacNhan, m.BtnHuy);
            m.ListBtnCuoc = new Button[Chips];
            for (int i = 0; i < Chips; i++)
            {
                var chip = Child(m.CHonDatCUocNhanhPanel, "Chip" + i);
                chip.AddComponent<Image>();
                m.ListBtnCuoc[i] = chip.AddComponent<Button>();
                Child(chip, "Text").AddComponent<Text>();
            }
            foreach (string key in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0", "Xóa" })
            {
                Label(Child(m.ChonDatCUocThuongPanel, "Key" + key), key).AddComponent<Button>();
            }
            m.ChonDatCUocThuongPanel.SetActive(false);
            Label(m.BtnXacNhan, "XÁC NHẬN");
            Label(m.BtnHuy.gameObject, "HỦY");
            // The history strip (newest last) and the three dice.
            m.ListHistory = new Image[HistorySlots];
            var strip = Child(root, "LichSuPhien");
            for (int i = 0; i < HistorySlots; i++)
            {
                m.ListHistory[i] = Child(strip, "Phien" + i).AddComponent<Image>();
                m.ListHistory[i].gameObject.SetActive(false);
            }
            m.taiImage = Resources.Load<Sprite>("Sprites/TaiXiu/tai");
            m.xiuImage = Resources.Load<Sprite>("Sprites/TaiXiu/xiu");
            m.SpriteNanOn = Resources.Load<Sprite>("Sprites/TaiXiu/nan_on");
            m.SpriteNanOff = Resources.Load<Sprite>("Sprites/TaiXiu/nan_off");
            m.BtnNan.AddComponent<Image>().sprite = m.SpriteNanOff;
            m.ScoreAnimation = new Animator[3];
            for (int i = 0; i < 3; i++)
            {
                m.ScoreAnimation[i] = Child(m.DiceAnimation, "Dice" + i).AddComponent<Animator>();
            }
            Under(m.objSubTime, m.txtSubTimeDown);
            Under(m.objResult, m.txtResult);
            m.coinReceived.gameObject.SetActive(false);
            m.BatNanTaiXiu.SetActive(false);

            // Panels that open on a button, each with its title.
            Closed(m.Guide, "HƯỚNG DẪN", m.LichSuNguoiCHoiTaiXiu, "LỊCH SỬ", m.TopUserTaiXiu, "XẾP HẠNG", m.ThongKeTaiXiu, "THỐNG KÊ",
                m.SessionDetail.gameObject, "CHI TIẾT PHIÊN", m.ChatPanel, "CHAT");
            Under(m.TopUserTaiXiu, m.panelTopUser);
            Object.DestroyImmediate(m.itemTopUser);
            m.itemTopUser = Resources.Load<GameObject>("Prefaps/TaiXiu/ItemTopUser");
            var row = m.itemTopUser.GetComponent<ItemTopUser>();
            Under(m.itemTopUser, row.txtTime, row.txtUser, row.txtThang);

            // Statistics: the table (the trend of the rounds kept, CauTaiXiu) and the chart.
            var tk = m.ThongKeTaiXiu.AddComponent<ThongKeTaiXiuController>();
            Object.DestroyImmediate(m.CauTaiXiu);
            m.CauTaiXiu = tk.objThongKe;
            Object.DestroyImmediate(m.cauTaiXiu.gameObject);
            m.cauTaiXiu = tk.objThongKe.AddComponent<CauTaiXiu>();
            m.cauTaiXiu.listCau = new Image[HistorySlots];
            for (int i = 0; i < HistorySlots; i++)
            {
                m.cauTaiXiu.listCau[i] = Child(tk.objThongKe, "Cau" + i).AddComponent<Image>();
                m.cauTaiXiu.listCau[i].gameObject.SetActive(false);
            }
            m.cauTaiXiu.taiImage = m.taiImage;
            m.cauTaiXiu.xiuImage = m.xiuImage;
            Label(tk.objChart, "BIỂU ĐỒ");
            tk.objChart.SetActive(false);
            tk.btnBack.interactable = false;

            // Session detail: three dice faces, a row per bettor on each side.
            var d = m.SessionDetail;
            for (int i = 0; i < 3; i++)
            {
                Child(d.Dices, "Dice" + i).AddComponent<Image>();
            }
            d.list_value_dices = new Sprite[6];
            for (int i = 0; i < 6; i++)
            {
                d.list_value_dices[i] = Resources.Load<Sprite>("Sprites/TaiXiu/dice" + (i + 1));
            }
            Object.DestroyImmediate(d.PrefabItem_Tai);
            Object.DestroyImmediate(d.PrefabItem_Xiu);
            d.PrefabItem_Tai = d.PrefabItem_Xiu = Resources.Load<GameObject>("Prefaps/TaiXiu/ChiTietPhienItem");
            var item = d.PrefabItem_Tai.GetComponent<ChiTietPhienItem>();
            Under(d.PrefabItem_Tai, item.txtThoiGian, item.txtName, item.txtDat, item.txtHoan);

            // Chat: the manager and its list inside the chat panel, which opens on btnChat.
            var chat = m.ChatDialog.AddComponent<ChatPopupManager>();
            Under(m.ChatPanel, m.ChatDialog);
            Object.DestroyImmediate(chat.chatPopupPanel);
            chat.chatPopupPanel = m.ChatPanel;
            chat.taiXiuController = root;
            Object.DestroyImmediate(chat.listMessagePanel);
            chat.listMessagePanel = m.listMessagePanel.gameObject;
            Under(m.ChatDialog, m.listMessagePanel, chat.txtMessage);
            Object.DestroyImmediate(m.chatPopup.gameObject);
            m.chatPopup = chat;
            Label(m.btnChat.gameObject, "CHAT");
            Label(m.btnHideChat.gameObject, "ẨN CHAT");
            m.btnHideChat.gameObject.SetActive(false);
            m.itemChatGifCode.SetActive(false);
        }

        // One chat line: name, text, time, laid out by its own group.
        static void BuildChatRow(GameObject row)
        {
            var item = row.AddComponent<Syrevia.ChatPopup.SmsItem>();
            row.AddComponent<VerticalLayoutGroup>();
            Under(row, item.displayName, item.message, item.datetime);
        }

        // The operator's screen (its messages go to the HUD's ModalPanel): the config fields and the two dialogs
        // (message, jackpot award).
        static void BuildAdmin()
        {
            Scenes.Basics();
            var k = new GameObject("King7TaiXiu").AddComponent<King7TaiXiuController>();
            Label(k.btnGameState.gameObject, "");
            foreach (var (panel, title, fields) in new[] { (k.panelMessageIngame, "THÔNG BÁO", new Object[] { k.inputMessageIngame }),
                (k.panelTraoHu, "TRAO HŨ", new Object[] { k.txtJarMessage, k.inputJarUserID }) })
            {
                var box = panel.transform.GetChild(0).gameObject;
                Label(box, title);
                Under(box, fields);
                panel.SetActive(false);
            }
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A text child (a button's label, a panel's title).
        static GameObject Label(GameObject go, string text)
        {
            Child(go, "Text").AddComponent<Text>().text = text;
            return go;
        }

        static void Under(GameObject parent, params Object[] items)
        {
            foreach (var o in items)
            {
                (o is GameObject g ? g.transform : ((Component)o).transform).SetParent(parent.transform, false);
            }
        }

        static void Closed(params object[] pairs)
        {
            for (int i = 0; i < pairs.Length; i += 2)
            {
                Label((GameObject)pairs[i], (string)pairs[i + 1]).SetActive(false);
            }
        }
    }
}
