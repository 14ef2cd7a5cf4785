// The slot games' part of the scene table: the slot table's payline picker and small UI pieces, the Trứng Phát Lộc
// mini slot (bundle "minislot") and its launcher, the prize wheel (QuaySo), the jackpot dialog and the HUD's ModalPanel.
using Syrevia;
using Syrevia.QuaySo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class SlotScenes
    {
        public static void Register()
        {
            EngineHost.RegisterPrefab("minislot", BuildMiniSlot);
            // The avatar sits in its own frame (SetInfoEmpty hides the frame).
            EngineHost.RegisterPrefab("Prefaps/JackPot/JackPotItem", g => Under(Child(g, "AvatarFrame"), g.AddComponent<JackPotItem>().imgAvatar));
            EngineHost.RegisterPrefab("Prefaps/Common/TabItem", g => g.AddComponent<TabItem>());
        }

        public static void AddToHud(HUDCanvas hud, GameObject canvas)
        {
            var launcher = Child(hud.MenuDetail, "btnMiniSlot");
            launcher.AddComponent<Image>();
            launcher.AddComponent<Button>();
            launcher.AddComponent<MiniGameItem>().bundleName = "minislot";

            // Lucky wheel: the result panel (with its text) starts closed.
            var wheel = hud.vongQuayDialog.GetComponent<RoulleteGamecontrol>();
            Under(wheel.panelTB, wheel.txtTbxu);
            Closed(wheel.panelTB);

            // ModalPanel.Instance(): the content box is the first child of its panel.
            var modal = Built<ModalPanel>(canvas, "ModalPanel", m =>
            {
                var box = Child(m.modalPanelObject, "Box");
                Under(box, m.txtTitle, m.alertText, m.bottomPanel);
                Under(m.bottomPanel, m.btn1, m.btn2, m.btn3);
            });
            modal.modalPanelObject.SetActive(false);
            Panels.Add(modal.modalPanelObject);

            // Prize wheel: 16 cells in 4 rows, 10 recent-winner rows, 1 + 10 result tiles; closed by scale.
            var qs = Built<QuaySoManager>(canvas, "QuaySo", q =>
            {
                for (int r = 0; r < 4; r++)
                {
                    var row = Child(q.awardListHolder.gameObject, "Row" + r);
                    for (int i = 0; i < 4; i++)
                    {
                        Award(row, "Award" + (r * 4 + i));
                    }
                }
                var rows = Child(q.recentAwardHolder.gameObject, "Content");
                for (int i = 0; i < 10; i++)
                {
                    var row = Child(rows, "Recent" + i);
                    foreach (string n in new[] { "Name", "Label", "Text" })
                    {
                        Child(row, n).AddComponent<Text>();
                    }
                }
                Award(q.awards1LanHolder, "Result");
                for (int i = 0; i < 10; i++)
                {
                    Award(q.awards10LanHolder, "Result" + i);
                }
            });
            qs.transform.localScale = Vector3.zero;

            // Jackpot dialog: the box is the first child of ThamGiaPanel; the award effect starts collapsed.
            var jp = Built<JackPot>(canvas, "JackPot", j =>
            {
                Size(Child(j.ThamGiaPanel, "Box"), 600, 400);
                Under(j.ThamGiaPanel.transform.GetChild(0).gameObject, j.goHuVang, j.btnThamGia, j.tabLuatChoi, j.tabLichSu, j.LuatChoiPanel, j.LichSuPanel);
                Under(j.goHuVang, j.txtTotalCash, j.imgTotalCash);
                Under(j.LuatChoiPanel, j.luatChoiScroll);
                Under(j.luatChoiScroll.gameObject, j.txtLuatChoi);
                Under(j.LichSuPanel, j.historyScroll);
                Child(j.historyScroll.gameObject, "Content");
                Under(j.AwardPanel, j.txtAward, j.imgAward);
            });
            jp.AwardPanel.transform.localScale = Vector3.zero;
            Closed(jp.ThamGiaPanel);
        }

        // The slot table's payline picker (20 lines) and the small UI pieces of its scene.
        public static void AddToTable(CowBoyController con)
        {
            var cd = con.ChonDongPanel.AddComponent<ChonDongManager>();
            for (int i = 0; i < 20; i++)
            {
                var d = Child(cd.List_Dong, "Dong" + (i + 1));
                d.AddComponent<Image>();
                d.AddComponent<Dong>();
                Child(d, "Text").AddComponent<Text>();
            }
            con.ChonDongPanel.AddComponent<BringToFront>();
            Closed(con.ChonDongPanel, con.Auto, con.Quick);

            var pieces = Child(con.GameCanVas, "Pieces");
            var xeng = Child(pieces, "GetXeng").AddComponent<GetXengController>();
            Closed(Child(xeng.gameObject, "XengFree"));
            Child(pieces, "TaoBan").AddComponent<TaoBanController>();
            Child(pieces, "Tabs").AddComponent<TabHeader>();
            Child(pieces, "Profile").AddComponent<SelectMenu>();
            var coins = Child(pieces, "CoinDrop").AddComponent<CoinDropController>();
            coins.CoinSample.AddComponent<CoinChild>().time_alive = 2;
            Child(pieces, "MouseClick").AddComponent<MouseClick>();
            Child(pieces, "Polygon").AddComponent<PolygonImage>();
            // Its EventSystem field is left empty: it takes the scene's.
            var es = Object.FindObjectOfType<EventSystem>().gameObject;
            es.AddComponent<PhysicalDragThreshold>();
            Unset(es.transform.Find("eventSystem").gameObject);
            Camera.main.gameObject.AddComponent<Utils.PerfectPixelCamera2D>();
        }

        // Trứng Phát Lộc: 3 reels of 7 cells 85 apart; cells 4-6 come to rest on the three visible rows.
        static void BuildMiniSlot(GameObject root)
        {
            var t = root.AddComponent<TrungPhatLoc>();
            t.SpriteItem = new Sprite[6];
            for (int i = 0; i < 6; i++)
            {
                t.SpriteItem[i] = Resources.Load<Sprite>("Sprites/MiniSlot/trung_" + i);
            }
            t.arrSlot = new ItemTrungPhatLocAnim[3];
            t.arrItem = new ItemCell[9];
            for (int j = 0; j < 3; j++)
            {
                var window = Child(root, "Reel" + j);
                window.AddComponent<RectMask2D>();
                Size(window, 85, 255);
                // The strip is shifted so the rows at 25, -60 and -145 fall inside the window.
                var strip = Child(window, "Strip");
                strip.transform.localPosition = new Vector3(0, 60, 0);
                var reel = strip.AddComponent<ItemTrungPhatLocAnim>();
                reel.speed = 500;
                reel.background_height = 85;
                reel.background_count = 7;
                reel.arrItemCell = new ItemCell[7];
                for (int i = 0; i < 7; i++)
                {
                    var cell = Child(strip, "Cell" + i);
                    reel.arrItemCell[i] = cell.AddComponent<ItemCell>();
                    cell.transform.localPosition = new Vector3(0, 365 - 85 * i, 0);
                }
                t.arrSlot[j] = reel;
                for (int r = 0; r < 3; r++)
                {
                    t.arrItem[r * 3 + j] = reel.arrItemCell[4 + r];
                }
            }
        }

        // A component built on an inactive object, so its Awake sees the children made for it.
        static T Built<T>(GameObject parent, string name, System.Action<T> build) where T : Component
        {
            var go = Child(parent, name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            build(c);
            go.SetActive(true);
            return c;
        }

        static void Award(GameObject parent, string name)
        {
            Child(parent, name).AddComponent<AwardItem>();
        }

        static void Size(GameObject go, float w, float h) => ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
    }
}
