// Mail, events, gift codes, feedback and the message to support: their part of the scene table (the HUD's mailbox,
// gift-code panels, support form and event popup; the older mini-game menu with the SmartFox mailbox and the
// events dialog; the feedback dialog), and their row prefabs.
using Syrevia;
using Syrevia.Game;
using UnityEngine;
using UnityEngine.UI;
using static Host.Scenes;

namespace Host
{
    public static class MailScenes
    {
        public static void Register()
        {
            EngineHost.RegisterPrefab("Prefaps/Mail/MailItem", g =>
            {
                // The dialog hands each row its list, content view and back button.
                var m = g.AddComponent<MailItem>();
                Unset(m.btnBack, m.MailContent, m.DialogMail);
            });
            // The first Button of a mail row is the row itself, the second its delete button.
            EngineHost.RegisterPrefab("Prefaps/Mail/EmailEntity", g =>
            {
                g.AddComponent<Button>();
                g.AddComponent<EmailEntity>();
            });
            EngineHost.RegisterPrefab("Prefaps/Mail/NewsEntity", g => g.AddComponent<NewsEntity>());
            EngineHost.RegisterPrefab("Prefaps/Event/EventItem", g => g.AddComponent<EventItem>());
            EngineHost.RegisterPrefab("Prefaps/Event/EventItemDetail", g => g.AddComponent<EventItemDetail>());
        }

        public static void AddToHud(HUDCanvas hud, GameObject canvas)
        {
            // Mailbox: rows, content view and marker. MailContent finds "MailBoxDialog" by name and works on the
            // dialog's list, rows and back button. Built closed: its OnEnable fetches the inbox.
            hud.mailBox.name = "MailBoxDialog";
            hud.mailBox.SetActive(false);
            var mail = hud.mailBox.AddComponent<MailDialogControl>();
            mail.MailBoxtItem = Prefab(mail.MailBoxtItem, "Prefaps/Mail/MailItem");
            Under(mail.MailList, mail.PanelItemBox);
            var mc = mail.MailContent.AddComponent<MailContent>();
            Unset(mc.btnBack, mc.contentMail, mc.listMail, mc.PanelItemBox.gameObject);
            mc.btnBack = mail.backMail;
            mc.contentMail = mail.MailContent;
            mc.listMail = mail.MailList;
            mc.PanelItemBox = mail.PanelItemBox;
            Closed(hud.red_icon_mail);

            // Gift codes: the HUD's panel (code, captcha and its answer), and the hub (GifDialog) whose code panel
            // is a GiftCode form (typing into Pass shows in txtPass).
            Under(hud.GiftCodePanel, hud.txtGifCode, hud.txtGiftCapcha, hud.txtInputGiftCapcha);
            var hub = hud.GiftDialog.AddComponent<GifDialog>();
            var gift = hub.GiftCodePanel.AddComponent<GiftCode>();
            gift.Pass.textComponent = gift.txtPass;
            Under(gift.Pass.gameObject, gift.txtPass);
            Closed(hub.GiftCodePanel, hub.LuckyDraw, hub.dailyQuestion);

            // Message to support: typing into the fields shows in the texts the form reads.
            var send = hud.SendMess.AddComponent<SendMessage>();
            send.HeaderMess.textComponent = send.txtHeaderMess;
            send.ContentMess.textComponent = send.txtContentMess;
            Under(send.HeaderMess.gameObject, send.txtHeaderMess);
            Under(send.ContentMess.gameObject, send.txtContentMess);

            // Event popup (banners, the gold-time icon): its button label is a child text.
            var ev = hud.EventContenPanal.AddComponent<LoadEventContent>();
            Child(ev.btnNhanXu.gameObject, "Text").AddComponent<Text>();
            hud.ItemGioVang.AddComponent<EvenIconGioVang>();

            // Feedback: opened by a button in the settings panel.
            var gopY = Child(canvas, "GopYDialog").AddComponent<GopYDialog>();
            gopY.isCanvasOverlay = true;
            Size(gopY.gopYDialogObject, 600, 400);
            Child(hud.settingDialog, "btnGopY").AddComponent<Button>().onClick.AddListener(gopY.Show);
            Closed(gopY.gameObject);

            // The older mini-game menu: its mailbox is the SmartFox one (King7HopThu, which listens on the connection of
            // the moment each time the menu's button shows it) and its events dialog. Built inactive so nothing runs before login.
            var holder = Child(canvas, "MiniGame");
            holder.SetActive(false);
            var menu = holder.AddComponent<MiniGameManager>();
            // The dialogs it shares with the HUD.
            Unset(menu.PopupPanel, menu.playerInfoDialog, menu.settingDialog, menu.Avatar, menu.GiftDialog, menu.napTienDialog,
                menu.doiThuongDialog, menu.SendMess, menu.MenuDetail, menu.myAvatar.gameObject, menu.IconAvatar.gameObject, menu.chatPopup.gameObject);
            menu.PopupPanel = hud.PopupPanel;
            menu.playerInfoDialog = hud.playerInfoDialog;
            menu.settingDialog = hud.settingDialog;
            menu.Avatar = hud.Avatar;
            menu.GiftDialog = hud.GiftDialog;
            menu.napTienDialog = hud.napTienDialog;
            menu.doiThuongDialog = hud.doiThuongDialog;
            menu.SendMess = hud.SendMess;
            menu.MenuDetail = hud.MenuDetail;
            menu.myAvatar = hud.myAvatar;
            menu.IconAvatar = hud.IconAvatar;
            menu.chatPopup = hud.chatPopup;
            HopThu(menu.mailBox.AddComponent<King7HopThu>());
            Events(menu.EventDialog.AddComponent<EventDilog>());
            Closed(menu.mailBox, menu.EventDialog);
            holder.SetActive(true);
        }

        // PanelHolder/Content is what Show scales; Content/Frame/Rect is the box a click outside of closes.
        static void HopThu(King7HopThu k)
        {
            var content = Child(k.PanelHolder, "Content");
            Size(Child(Child(content, "Frame"), "Rect"), 800, 500);
            Under(content, k.txtTitle, k.btnTabThongBao, k.btnTabInbox, k.btnBack, k.btnDeleteAllEmail, k.btnReadAllEmail,
                k.PanelThongBaoHolder, k.PanelThongBaoDetailHolder, k.PanelInboxHolder, k.PanelInboxDetailHolder);
            k.btnTabThongBao.gameObject.AddComponent<Image>();
            k.btnTabInbox.gameObject.AddComponent<Image>();
            Under(k.PanelThongBaoHolder, k.RecThongBaoContent);
            Under(k.PanelInboxHolder, k.RecInboxContent);
            Under(k.PanelThongBaoDetailHolder, k.thongBaoTieuDe, k.thongBaoNoiDung, k.thongBaoCreatedTime);
            Under(k.PanelInboxDetailHolder, k.emailTieuDe, k.emailNguoiGui, k.emailCreatedTime, k.emailNoiDung, k.emailDelete);
            k.btnThongBaoEntity = Prefab(k.btnThongBaoEntity, "Prefaps/Mail/NewsEntity");
            k.btnInboxEntity = Prefab(k.btnInboxEntity, "Prefaps/Mail/EmailEntity");
            Closed(k.PanelHolder);
        }

        // The list and the detail view, each with its rows; the back button and the detail start closed.
        static void Events(EventDilog d)
        {
            Under(d.goEventItem, d.ListItem);
            Under(d.goEventItemDetail, d.ListItemDetail);
            d.EventItem = Prefab(d.EventItem, "Prefaps/Event/EventItem");
            d.EventItemDetail = Prefab(d.EventItemDetail, "Prefaps/Event/EventItemDetail");
            // EventController: a list of five items of its own.
            Child(d.gameObject, "EventController").AddComponent<EventController>();
            d.goEventItemDetail.SetActive(false);
            d.back.SetActive(false);
        }

        static GameObject Prefab(GameObject placeholder, string path)
        {
            Unset(placeholder);
            return Resources.Load<GameObject>(path);
        }
    }
}
