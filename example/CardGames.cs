// The card mini games' part of the scene table: their bundles' prefabs (Mini Poker, Mini 3 Cây, Cao Thấp), their
// launchers in the HUD's mini-game menu, and the bare poker panel (MiniBaCayManager).
using System.Collections.Generic;
using System.Linq;
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Register and AddToHud run separately. Register gives EngineHost a builder for each bundle
    /// name, and each builder takes that bundle's root object. AddToHud puts one launcher per
    /// Launchers entry into the HUD menu and adds a standalone poker panel to the canvas. Each
    /// builder creates the child objects that a manager's fields and arrays point to, then fills
    /// those fields with them.
    /// </summary>
    public static class CardGames
    {
        // Bundle name of each launcher in the HUD's menu (GameResourcesManager fetches bundles/<name>).
        public static readonly (string launcher, string bundle, string title)[] Launchers =
            { ("btnMiniPoker", "minipoker", "Mini Poker"), ("btnMini3Cay", "mini3cay", "Mini 3 Cây"), ("btnMiniCaoThap", "minicaothap", "Cao Thấp") };

        /// <summary>
        /// These three names must be the same strings as the bundle column of Launchers, because
        /// each launcher's MiniGameItem carries only that name.
        /// </summary>
        public static void Register()
        {
            EngineHost.RegisterPrefab("minipoker", BuildPoker);
            EngineHost.RegisterPrefab("mini3cay", Build3Cay);
            EngineHost.RegisterPrefab("minicaothap", BuildCaoThap);
        }

        public static void AddToHud(HUDCanvas hud, GameObject canvas)
        {
            // For example, ("btnMini3Cay", "mini3cay", "Mini 3 Cây") makes MenuDetail/btnMini3Cay
            // with a Text child reading "Mini 3 Cây" and a MiniGameItem whose bundleName is
            // "mini3cay".
            foreach (var (launcher, bundle, title) in Launchers)
            {
                var go = Child(hud.MenuDetail, launcher);
                Child(go, "Text").AddComponent<Text>().text = title;
                go.AddComponent<Image>();
                go.AddComponent<Button>();
                go.AddComponent<MiniGameItem>().bundleName = bundle;
            }
            // The bare poker panel, closed by its own button.
            var bare = Child(canvas, "MiniBaCay");
            bare.AddComponent<MiniBaCayManager>();
            Child(bare, "btnClose").AddComponent<Button>().onClick.AddListener(() => bare.SetActive(false));
        }

        // Poker: the manager on the bundle's root (closing hides its own object); 5 reels, each showing one card.
        static void BuildPoker(GameObject root)
        {
            var m = root.AddComponent<MiniPokerCardManager>();
            // The two arrays are parallel: index i of cardNumber and index i of CardAniQuay belong
            // to the same reel.
            m.cardNumber = new MiniPokerCard[5];
            m.CardAniQuay = new CardANimation[5];
            for (int i = 0; i < 5; i++)
            {
                var reel = Reel(root, i);
                // Child 1 is the middle card, because Reel creates the children in the order
                // Blur0, Card, Blur2.
                m.cardNumber[i] = reel.transform.GetChild(1).gameObject.AddComponent<MiniPokerCard>();
                m.CardAniQuay[i] = reel.AddComponent<CardANimation>();
                m.CardAniQuay[i].speedCard = 2000;
                // Every reel gets the same speed, and later reels get longer loop values: 9, 12,
                // 15, 18 and 21 for the five poker reels.
                m.CardAniQuay[i].timeToLoop = 9 + 3 * i;
            }
            // Panels takes alternating panel and title arguments, so each title follows its panel
            // here.
            Panels(m.ThanhTich, "THÀNH TÍCH", m.HuongDan, "HƯỚNG DẪN", m.LichSuPopup, "LỊCH SỬ");
            // The ranking panel becomes a child of the achievements panel, so it shows and hides
            // with that panel.
            m.XepHangPanel.transform.SetParent(m.ThanhTich.transform, false);
            // The placeholder row is destroyed and replaced by the prefab asset, which Row fills
            // with its five text cells when the asset has no children.
            Object.DestroyImmediate(m.XepHangUser);
            m.XepHangUser = Row("Prefaps/MiniPoker/XepHangUser");
            var price = Child(root, "MucCuoc").AddComponent<PokerPriceButton>();
            // The selector's label and highlight lists get three entries each, one per stake
            // button.
            Prices(price.ListButton, price.ListPrice, price.gameObject);
        }

        // 3 Cây: the manager one level down (closing hides its parent, the bundle's root); 3 reels.
        static void Build3Cay(GameObject root)
        {
            // Here the manager sits on the "Mini3Cay" child. The reels and stake selector are
            // parented to that child, not to the bundle root.
            var m = Child(root, "Mini3Cay").AddComponent<Mini3CayCardManager>();
            m.cardNumber = new Mini3CayCard[3];
            m.CardAniQuay = new Mini3CayCardAnimation[3];
            for (int i = 0; i < 3; i++)
            {
                var reel = Reel(m.gameObject, i);
                m.cardNumber[i] = reel.transform.GetChild(1).gameObject.AddComponent<Mini3CayCard>();
                m.CardAniQuay[i] = reel.AddComponent<Mini3CayCardAnimation>();
                m.CardAniQuay[i].speedCard = 2000;
                m.CardAniQuay[i].timeToLoop = 9 + 3 * i;
            }
            Panels(m.ThanhTich, "THÀNH TÍCH", m.HuongDan, "HƯỚNG DẪN", m.LichSuBacayPopup, "LỊCH SỬ");
            m.XepHangPanel.transform.SetParent(m.ThanhTich.transform, false);
            Object.DestroyImmediate(m.Mini3CayXepHang);
            m.Mini3CayXepHang = Row("Prefaps/Mini3Cay/XepHang");
            var price = Child(m.gameObject, "MucCuoc").AddComponent<Mini3CayPriceButton>();
            // This gives a starting stake of 100. BuildPoker sets no such value on its selector.
            price.MucDatCuoc = 100;
            Prices(price.ListButton, price.ListPrice, price.gameObject);
        }

        // Cao Thấp: the controller on the root; five stake buttons, three ace markers, the opened-cards strip.
        static void BuildCaoThap(GameObject root)
        {
            var c = root.AddComponent<CaoThapController>();
            c.btnPlay.AddComponent<Button>();
            c.listMucCuoc = new GameObject[5];
            // Each stake object is named by its raw value, for example "MucCuoc10000".
            // listMucCuoc[i] and stakes[i] refer to the same stake.
            int[] stakes = { 1000, 10000, 50000, 100000, 500000 };
            for (int i = 0; i < 5; i++)
            {
                c.listMucCuoc[i] = Child(root, "MucCuoc" + stakes[i]);
                c.listMucCuoc[i].AddComponent<Image>();
                c.listMucCuoc[i].AddComponent<Button>();
                Child(c.listMucCuoc[i], "Text").AddComponent<Text>().text = Commons.GetFriendlyShortNumber(stakes[i]);
            }
            c.listButton = new[] { Resources.Load<Sprite>("Sprites/CaoThap/mucCuoc"), Resources.Load<Sprite>("Sprites/CaoThap/mucCuocChon") };
            // The four sprites are kept in this fixed order. A name missing from Resources gives a
            // null entry, because Resources.Load returns null for a missing asset.
            c.listChat = new[] { "bichbe", "tepbe", "cobe", "robe" }.Select(n => Resources.Load<Sprite>("Sprites/quanbai/" + n)).ToArray();
            // All three markers get the same sprite.
            c.aaa = new[] { Child(root, "At1"), Child(root, "At2"), Child(root, "At3") };
            foreach (var a in c.aaa)
            {
                a.AddComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/CaoThap/at");
            }
            c.itemLichSu = Resources.Load<GameObject>("Prefaps/CaoThap/ItemCaoThap");
            c.itemLichSu.GetComponent<ItemCaoThap>();
            // btnCao, btnThap and btnLuotMoi are components, so their objects are used; btnPlay
            // and animJackpot are objects already. Each object gets a Text child with its label.
            foreach (var (b, label) in new[] { (c.btnPlay, "CHƠI"), (c.btnCao.gameObject, "CAO"), (c.btnThap.gameObject, "THẤP"), (c.btnLuotMoi.gameObject, "LƯỢT MỚI"), (c.animJackpot, "NỔ HŨ") })
            {
                Child(b, "Text").AddComponent<Text>().text = label;
            }
            Panels(c.thanhTich, "THÀNH TÍCH", c.huongDan, "HƯỚNG DẪN", c.lichSu, "LỊCH SỬ");
        }

        // A reel: three cards 100 apart; the middle one is the card shown when the reel stops.
        static GameObject Reel(GameObject owner, int i)
        {
            // For reel i the children are Blur0 at y -100, Card{i} at y 0 and Blur2 at y +100. For
            // example, reel 2 holds Blur0, Card2 and Blur2.
            var reel = Child(owner, "Reel" + i);
            for (int k = 0; k < 3; k++)
            {
                Child(reel, k == 1 ? "Card" + i : "Blur" + k).transform.localPosition = new Vector3(0, 100 * (k - 1), 0);
            }
            return reel;
        }

        // Stake buttons (labelled by the state reply) and their highlights.
        static void Prices(List<Text> labels, List<GameObject> marks, GameObject owner)
        {
            // This creates Btn100, Btn1K and Btn10K. The label and highlight for each button are
            // appended in the same order, so index i in both lists is the same button. The lists
            // are appended to, never cleared.
            string[] names = { "100", "1K", "10K" };
            for (int i = 0; i < 3; i++)
            {
                var b = Child(owner, "Btn" + names[i]);
                labels.Add(Child(b, "Text").AddComponent<Text>());
                marks.Add(Child(b, "Chon"));
            }
        }

        // Panels start closed and show their title.
        static void Panels(params object[] pairs)
        {
            // The arguments must alternate a GameObject and a string. A wrong type throws
            // InvalidCastException, and an odd count indexes past the end.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                var p = (GameObject)pairs[i];
                Child(p, "Title").AddComponent<Text>().text = (string)pairs[i + 1];
                p.SetActive(false);
            }
        }

        // A top-winners row prefab: date, user, stake, win, description.
        static GameObject Row(string path)
        {
            // This loads the prefab asset itself, not an instance. The childCount check keeps a
            // second build from adding a second set of cells.
            var row = Resources.Load<GameObject>(path);
            if (row.transform.childCount == 0)
            {
                foreach (string n in new[] { "Time", "User", "Bet", "Won", "Desc" })
                {
                    Child(row, n).AddComponent<Text>();
                }
            }
            return row;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // SetParent with worldPositionStays false keeps the child's local position, which Reel
            // then sets directly.
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
