// The top-up part of the scene table: the HUD's "Nạp / Đổi / Chuyển" panel (SaoManager) with the top-up dialog
// (SelectType, King7NapTien), the reward exchange (DoiThuongController, and the shop King7DoiThuong behind its
// own button), the star transfer (ChuyenKhoanController), the agents list (btnDaiLy) and the redeemed-card panel.
// Buttons get the handlers the inspector would wire; prefabs are inactive templates under "Prefabs".
using Syrevia;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class TopUpScenes
    {
        public static void AddToHud(HUDCanvas hud, GameObject canvas)
        {
            // Tabs 0 top-up, 1 exchange, 2 transfer: the top-up and exchange dialogs are the first two panels.
            // Closed before the scripts go on, so they wake when the player first opens them (signed in).
            hud.panelNapDoiChuyen.SetActive(false);
            var sao = hud.panelNapDoiChuyen.AddComponent<SaoManager>();
            var transfer = Child(hud.panelNapDoiChuyen, "ChuyenKhoan");
            Under(hud.panelNapDoiChuyen, hud.napTienDialog, hud.doiThuongDialog);
            sao.Panels = new[] { hud.napTienDialog, hud.doiThuongDialog, transfer };
            sao.imgsActive = new Image[3];
            string[] tabs = { "NẠP SAO", "ĐỔI THƯỞNG", "CHUYỂN SAO" };
            for (int i = 0; i < 3; i++)
            {
                int tab = i;
                var t = Button(Child(hud.panelNapDoiChuyen, "Tab" + i), tabs[i], () => sao.SelectTab(tab));
                sao.imgsActive[i] = Child(t, "imgActive").AddComponent<Image>();
            }
            Button(Child(hud.panelNapDoiChuyen, "btnClose"), "", sao.Close);
            var prefabs = Child(canvas, "Prefabs");
            prefabs.SetActive(false);

            TopUp(hud.napTienDialog);
            Exchange(hud.doiThuongDialog, prefabs);
            var ck = transfer.AddComponent<ChuyenKhoanController>();
            Under(transfer, ck.txtSoDuSao, ck.txtTaiKhoan, ck.txtTaiKhoanNhapLai, ck.txtSoSaoChuyen, ck.txtSoSaoNhan, ck.txtLyDo, ck.txtCapcha, ck.txtInputCapcha, ck.txtReport);
            Button(Child(transfer, "btnChuyen"), "CHUYỂN", ck.click_ThanhToan);
            Button(Child(transfer, "btnXemDaiLy"), "ĐẠI LÝ", ck.open_panel_daily);
            Agents(ck.DailyPanel, prefabs);
            Closed(ck.DailyPanel, transfer);

            // The HUD's agents button opens the agents list.
            var daiLy = Child(canvas, "DaiLyDialog");
            daiLy.SetActive(false);
            Agents(daiLy, prefabs);
            Button(hud.btnDaiLy, "ĐẠI LÝ", () => daiLy.SetActive(true));
            Button(Child(daiLy, "btnClose"), "", () => daiLy.SetActive(false));
            Closed(daiLy);

            // A redeemed card (LichSuDoiThuongIte): into the game or into the phone.
            Button(Child(hud.RelidPanel, "btnNapVaoGame"), "NẠP VÀO GAME", hud.open_ReLid);
            Button(Child(hud.RelidPanel, "btnNapVaoDienThoai"), "NẠP VÀO ĐIỆN THOẠI", hud.napVaoDienThoai);
            Button(Child(hud.RelidPanel, "btnClose"), "", hud.relidPanel_CloseClick);
        }

        static void TopUp(GameObject dialog)
        {
            var nap = dialog.AddComponent<King7NapTien>();
            var sel = dialog.AddComponent<SelectType>();
            var sms = dialog.AddComponent<naptheSeclect>();
            Unset(sel.napthePanel, sel.SMSSendMess, sel.panelIAP, sms.selectTypeC, sms.seriPass, sms.Visa.gameObject, sms.Card.gameObject);
            sel.napthePanel = nap.PanelCardHolder;
            sel.SMSSendMess = nap.PanelSmsHolder;
            sel.panelIAP = nap.PanelInAppHolder;
            sms.Visa = sel.Visa;
            sms.Card = sel.Card;
            sms.seriPass = nap.PanelNapTheHolder;
            sms.selectTypeC = Child(nap.PanelCardHolder, "CardTypes");
            var row = Child(dialog, "Tabs");
            Button(Put(row, sel.Card), "THẺ CÀO", sel.napthe);
            Button(Put(row, sel.Visa), "SMS", sel.visa, sms.visa);
            Button(Put(row, sel.IAP), "IN-APP", sel.iap);

            // Card: the card types (Constant.CardType 1-4), the rates, the serial and code entry.
            Button[] types = { nap.btnCardMB, nap.btnCardVT, nap.btnCardVN, nap.btnCardBIT };
            Image[] marks = { nap.imgSelectedCardMB, nap.imgSelectedCardVT, nap.imgSelectedCardVN, nap.imgSelectedCardBIT };
            string[] names = { "MOBIFONE", "VIETTEL", "VINAPHONE", "BIT" };
            for (int i = 0; i < 4; i++)
            {
                int type = i + 1;
                Button(Put(sms.selectTypeC, types[i]), names[i], () => nap.GetCardItem(type));
                Under(types[i].gameObject, marks[i]);
            }
            Under(nap.PanelCardHolder, nap.RecCardContent, nap.PanelNapTheHolder);
            Under(nap.PanelNapTheHolder, nap.txtSerial, nap.txtCode);
            Button(Child(nap.PanelNapTheHolder, "btnNapThe"), "NẠP THẺ", nap.BtnSubmitNapThe_Click);
            Closed(nap.PanelNapTheHolder);

            // SMS: the network (Constant.CardType 1-3) and the packages; in-app: the store's packages.
            Button[] nets = { nap.btnSmsMB, nap.btnSmsVT, nap.btnSmsVN };
            Image[] netMarks = { nap.imgSelectedSmsMB, nap.imgSelectedSmsVT, nap.imgSelectedSmsVN };
            for (int i = 0; i < 3; i++)
            {
                int net = i + 1;
                Button(Put(nap.PanelSmsHolder, nets[i]), names[i], () => nap.BtnSmsSetNetwork(net));
                Under(nets[i].gameObject, netMarks[i]);
                netMarks[i].gameObject.SetActive(i == 0);
            }
            Under(nap.PanelSmsHolder, nap.RecSmsContent);
            Under(nap.PanelInAppHolder, nap.RecInAppContent);
            Under(nap.PanelNoItem, nap.txtMessNoItem);
            nap.PanelNoItem.SetActive(false);
            Closed(nap.PanelCardHolder, nap.PanelSmsHolder, nap.PanelInAppHolder);
        }

        static void Exchange(GameObject dialog, GameObject prefabs)
        {
            var dt = dialog.AddComponent<DoiThuongController>();
            Button(dt.btnDoiThe, "", dt.BtnDoiThe_Click);
            Under(dt.btnDoiThe, dt.txtDoiThe, dt.DoiTheActive);
            Button(dt.btnDoiQua, "", dt.BtnDoiQua);
            Under(dt.btnDoiQua, dt.txtDoiVatPham, dt.DoiQuaActive);
            dt.txtDoiThe.text = "ĐỔI THẺ";
            dt.txtDoiVatPham.text = "ĐỔI VẬT PHẨM";
            Button(Child(dialog, "btnTabDaiLy"), "ĐẠI LÝ", dt.BtnDaiLy_Click);

            // Card tab: provider and denomination dropdowns, the price table, the captcha and the pay button.
            Under(dt.DoiThePanel, dt.txtNhaMang, dt.ArrowChonNhaMang, dt.PanelNhaMang, dt.txtMenhGia, dt.txtGiaBan, dt.ArrowChonMenhGia,
                dt.PanelMenhGia, dt.list, dt.txtCapcha, dt.txtInputCapcha, dt.txtReport);
            foreach (string p in new[] { "MB", "VT", "VN" })
            {
                Button(Child(dt.PanelNhaMang, "btn" + p), p, () => dt.btnProvider_Click(p));
            }
            Under(dt.PanelMenhGia, dt.CardInfoPanel);
            Button(Child(dt.DoiThePanel, "btnThanhToan"), "ĐỔI THẺ", dt.click_ThanhToan);
            Button(Child(dt.DoiThePanel, "btnCapcha"), "", dt.GenerateCapcha);
            Under(dt.DoiQuaPanel, dt.DoiQuaItemPanel);
            Under(dt.DaiLyPanel, dt.DaiLyItemPanel);
            Under(prefabs, dt.cardInfo, dt.DoiQuaItem, dt.LichSuItem, dt.DaiLyItem, dt.PrefabItem);
            AgentRow(dt.DaiLyItem);
            Closed(dt.DoiThePanel, dt.DoiQuaPanel, dt.DaiLyPanel);
            dt.PanelNhaMang.SetActive(false);
            dt.PanelMenhGia.SetActive(false);

            // The shop exchange (King7DoiThuong) has its own button on this dialog; it takes its config when the dialog first opens.
            var k = Child(dialog, "DoiThuongShop").AddComponent<King7DoiThuong>();
            Button(Child(dialog, "btnShop"), "CỬA HÀNG", k.Show);
            Under(k.goMainPanel, k.goMainBackground);
            Under(k.goMainBackground, k.cntNoItem, k.cntDoiThe, k.cntDoiQua, k.cntLichSu);
            Under(k.cntDoiThe, k.cntDoiThe_CardListHolder);
            Under(k.cntDoiQua, k.cntDoiQua_ProductListHolder);
            Under(k.cntLichSu, k.cntLichSu_TradeListHolder);
            Button(Child(k.goMainBackground, "btnClose"), "", k.Close);
            string[] tabNames = { "ĐỔI THẺ", "ĐỔI QUÀ", "LỊCH SỬ" };
            k.tab = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                int tab = i;
                k.tab[i] = Button(Child(k.goMainBackground, "tab" + i), tabNames[i], () => k.OnTabChange(tab)).GetComponent<Button>();
                Child(k.tab[i].gameObject, "Active").transform.SetAsFirstSibling();
            }
            string[] providers = { "MB", "VT", "VN", "BIT" };
            k.tabDoiThe = new Button[4];
            for (int i = 0; i < 4; i++)
            {
                string p = providers[i];
                k.tabDoiThe[i] = Button(Child(k.cntDoiThe, "tab" + p), p, () => k.OnDoiTheChangeTab(p)).GetComponent<Button>();
                Child(k.tabDoiThe[i].gameObject, "Active").transform.SetAsFirstSibling();
            }
            Under(k.goMobileCardPanel, k.goMobileCardBackground);
            Under(k.goMobileCardBackground, k.txtMC_Cash, k.txtMC_Serial, k.txtMC_Code, k.txtMC_Expire, k.imgMC_Provider);
            Button(Child(k.goMobileCardBackground, "btnClose"), "", k.MobileCard_Close);
            Under(k.goProductPanel, k.goProductBackground);
            Under(k.goProductBackground, k.txtPName, k.imgPAvatar, k.txtPCode);
            Button(Child(k.goProductBackground, "btnClose"), "", k.Product_Close);
            Closed(k.goMainPanel, k.goMobileCardPanel, k.goProductPanel);
        }

        // DaiLyManager: its rows under list, from a row template of five texts (number, name, phone, address, link)
        // whose DaiLyItemController calls the phone or opens the link.
        static void Agents(GameObject panel, GameObject prefabs)
        {
            var m = panel.AddComponent<DaiLyManager>();
            Under(prefabs, m.prefab);
            AgentRow(m.prefab);
        }

        static void AgentRow(GameObject row)
        {
            var texts = new Text[5];
            foreach (var (n, i) in new[] { ("No", 0), ("Name", 1), ("Phone", 2), ("Address", 3), ("Link", 4) })
            {
                texts[i] = Child(row, n).AddComponent<Text>();
            }
            var c = row.AddComponent<DaiLyItemController>();
            Unset(c.txt_phone.gameObject, c.txt_fbLink.gameObject);
            c.txt_phone = texts[2];
            c.txt_fbLink = texts[4];
        }

        // A button with the given handlers (as the inspector wires them) and a label when text is given.
        static GameObject Button(GameObject go, string text, params UnityAction[] onClick)
        {
            if (!go.TryGetComponent(out Button b))
            {
                b = go.AddComponent<Button>();
            }
            foreach (var a in onClick)
            {
                b.onClick.AddListener(a);
            }
            if (text != "")
            {
                (go.TryGetComponent(out Text t) ? t : Child(go, "Text").AddComponent<Text>()).text = text;
            }
            return go;
        }

        static GameObject Button(Component c, string text, params UnityAction[] onClick) => Button(c.gameObject, text, onClick);

        // Moves c under parent; gives its object.
        static GameObject Put(GameObject parent, Component c)
        {
            Under(parent, c);
            return c.gameObject;
        }
    }
}
