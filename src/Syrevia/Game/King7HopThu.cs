/*
 * Runs a two-tab mail panel where tab 1 lists news items and tab 2 the user's inbox, both loaded
 * from the server through Scripts.Network.ConnectionManager. Show calls Listen, animates the panel
 * in and opens the inbox when unread emails are reported. BtnTab_OnClick sends the list request
 * and starts Waiting, and ResponseReceived stops it and routes each reply by command to
 * BindThongBao, BindEmails or an inbox reload. Email actions (read, delete, deleteAll, readAll)
 * all go out as GET_EMAIL_LIST requests with an emailAction field, and changes are reported
 * through updateEmailCount. emailIDSelected carries one email between the detail view, the confirm
 * dialog and the delete request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Util;

namespace Syrevia.Game
{
    /// <summary>
    /// One inbox row as read from the server's parallel arrays, plus the two click events that
    /// BindEmails wires to the row's buttons; toUserID holds the sender's ID.
    /// </summary>
    [System.Serializable]
    public class EmailItem
    {
        public string title;
        public string nguoigui;
        public string ngaygui;
        public string des;
        public int id;
        public string relate_id;
        public int toUserID;
        public int status;
        public Button.ButtonClickedEvent showDetail;
        public Button.ButtonClickedEvent deleteEmail;
    }

    /// <summary>
    /// One news row; BindThongBao fills only title, des and showNewDetail.
    /// </summary>
    [System.Serializable]
    public class NewsItem
    {
        public int id;
        public string title;
        public string des;
        public bool isShowed;
        public string date;
        public Button.ButtonClickedEvent showNewDetail;
    }

    public class King7HopThu : MonoBehaviour
    {
        //Common Object
        public GameObject PanelHolder;
        public GameObject PanelContentHolder;
        public Button btnTabThongBao;
        public Button btnTabInbox;
        public Button btnBack;
        public Button btnDeleteAllEmail;
        public Button btnReadAllEmail;

        //Panel Thong bao
        public GameObject PanelThongBaoHolder;
        public GameObject PanelThongBaoDetailHolder;

        //Panel Inbox Email
        public GameObject PanelInboxHolder;
        public GameObject PanelInboxDetailHolder;
        public RectTransform RecThongBaoContent;
        public RectTransform RecInboxContent;

        Sfs2X.SmartFox sfs;
        public List<EmailItem> lstInbox;
        public List<NewsItem> lstThongBao;
        public GameObject btnThongBaoEntity;
        public GameObject btnInboxEntity;
        /// <summary>
        /// Id of the email being viewed or about to be deleted; set by ShowEmailDetail and
        /// ConfirmDeleteEmail and read by deleteOK_Click.
        /// </summary>
        public int emailIDSelected;

        private ModalPanel modalPanel;

        //Email Detail
        public Text txtTitle;
        public Text emailNguoiGui;
        public Text emailNoiDung;
        public Text emailTieuDe;
        public Text emailCreatedTime;
        public Button emailDelete;

        //Thong Bao Detail
        public Text thongBaoTieuDe;
        public Text thongBaoNoiDung;
        public Text thongBaoCreatedTime;

        public bool isCanvasOverlay = false;

        /// <summary>
        /// Invoked after replies that can change the unread count; may be left null.
        /// </summary>
        public System.Action updateEmailCount;

        /// <summary>
        /// 1 selects the news tab and 2 the inbox; backToList and the title text read it.
        /// </summary>
        public int selectedTabIndex = 1;

        // Called by Show, so the panel listens on the connection of the current login (a new one
        // after a guest registers); removing first keeps a single handler. Without an initialized
        // connection no listener is added and no server replies reach this panel.
        void Listen()
        {
            if (Scripts.Network.ConnectionManager.IsInitialized == false)
            {
                return;
            }
            sfs = Scripts.Network.ConnectionManager.Connection;

            sfs.RemoveEventListener(Sfs2X.Core.SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(Sfs2X.Core.SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }

        void ResponseReceived(Sfs2X.Core.BaseEvent evt)
        {
            var cmd = (string)evt.Params["cmd"];
            var pms = (Sfs2X.Entities.Data.SFSObject)evt.Params["params"];

            // A false status stops the Waiting indicator and drops the reply, so a failed request
            // leaves the panel as it was; commands not listed below are ignored and do not stop
            // Waiting.
            if (pms.GetBool("status") == false)
            {
                Waiting.Stop();
                return;
            }

            switch (cmd)
            {
                case "GET_THONG_BAO":
                    Waiting.Stop();
                    BindThongBao(pms);
                    break;
                case "GET_EMAIL_LIST":
                    Waiting.Stop();
                    BindEmails(pms);
                    break;
                // Delete, delete-all and read-all reload the inbox through BtnTab_OnClick(2),
                // which sends a new list request, and then report the change; a single read only
                // reports it, so the open detail view stays in place.
                case "POST_EMAIL_DELETE":
                    Waiting.Stop();
                    BtnTab_OnClick(2);
                    CallBackUpdateEmailCount();
                    break;
                case "POST_EMAIL_READ":
                    Waiting.Stop();
                    CallBackUpdateEmailCount();
                    break;
                case "POST_EMAIL_DELETE_ALL":
                    Waiting.Stop();
                    BtnTab_OnClick(2);
                    CallBackUpdateEmailCount();
                    break;
                case "POST_EMAIL_READ_ALL":
                    Waiting.Stop();
                    BtnTab_OnClick(2);
                    CallBackUpdateEmailCount();
                    break;
            }
        }

        public void BtnTab_OnClick(int index)
        {
            // Waiting starts here and is stopped by the reply in ResponseReceived.
            Waiting.Start();
            selectedTabIndex = index;
            // Only 1 and 2 show a list panel, but any index other than 1 still requests the email
            // list.
            PanelThongBaoHolder.SetActive(index == 1);
            PanelInboxHolder.SetActive(index == 2);

            btnTabThongBao.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L" + (index == 1 ? "-active" : ""));
            btnTabInbox.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R" + (index == 2 ? "-active" : ""));

            // News tab: requests news of newsType 0 and hides the delete-all and read-all buttons,
            // which apply only to the inbox.
            if (index == 1)
            {
                var param = Sfs2X.Entities.Data.SFSObject.NewInstance();
                param.PutInt("newsType", 0);
                btnDeleteAllEmail.gameObject.SetActive(false);
                btnReadAllEmail.gameObject.SetActive(false);
                Scripts.Network.ConnectionManager.SendRequest("GET_THONG_BAO", param);
            }
            else
            {
                var param = Sfs2X.Entities.Data.SFSObject.NewInstance();
                // Action list with emailListType 1 asks for the inbox; a GET_EMAIL_LIST reply goes
                // to BindEmails.
                param.PutUtfString("emailAction", "list");
                param.PutInt("emailListType", 1);
                btnDeleteAllEmail.gameObject.SetActive(true);
                btnReadAllEmail.gameObject.SetActive(true);
                Scripts.Network.ConnectionManager.SendRequest("GET_EMAIL_LIST", param);
            }

            // Switching tabs always returns to the list view, closing any open detail.
            btnBack.gameObject.SetActive(false);
            PanelInboxDetailHolder.SetActive(false);
            PanelThongBaoDetailHolder.SetActive(false);

            txtTitle.text = selectedTabIndex == 1 ? "THÔNG TIN" : "HỘP THƯ";
        }

        /*Fill Data To Object Inbox Email*/
        public void BindEmails(Sfs2X.Entities.Data.ISFSObject pms)
        {
            lstInbox.Clear();
            //Destroy All Children
            foreach (Transform nChild in RecInboxContent.transform)
            {
                Destroy(nChild.gameObject);
            }

            // The reply holds parallel arrays in which entry i of each belongs to the same email;
            // the loop length comes from arrTitle, so every other array needs at least as many
            // entries.
            var emailTitle = pms.GetUtfStringArray("arrTitle");
            var emailContent = pms.GetUtfStringArray("arrContent");
            var emailFromName = pms.GetUtfStringArray("arrFromUserName");
            var emailFromID = pms.GetIntArray("arrFromUserID");
            var emailDate = pms.GetUtfStringArray("arrCreatedTime");
            var emailRelateID = pms.GetUtfStringArray("arrEmailRelateID");
            var emailID = pms.GetIntArray("arrEmailID");
            var emailStatus = pms.GetIntArray("arrEmailStatus");

            for (int i = 0; i < emailTitle.Length; i++)
            {
                var itemObj = new EmailItem();

                itemObj.id = emailID[i];
				itemObj.relate_id = emailRelateID[i];				
                itemObj.ngaygui = emailDate[i];
				itemObj.nguoigui = emailFromName[i];
                itemObj.title = emailTitle[i];
                itemObj.des = emailContent[i];
                itemObj.status = emailStatus[i];
                itemObj.toUserID = emailFromID[i];

                // Each row gets fresh click events whose lambdas capture this itemObj, so a click
                // shows or deletes that email only.
                itemObj.showDetail = new UnityEngine.UI.Button.ButtonClickedEvent();
                itemObj.showDetail.AddListener(() => ShowEmailDetail(itemObj.nguoigui, itemObj.title, itemObj.des, itemObj.relate_id, itemObj.id , itemObj.toUserID, itemObj.ngaygui));

                itemObj.deleteEmail = new UnityEngine.UI.Button.ButtonClickedEvent();
                itemObj.deleteEmail.AddListener(() => ConfirmDeleteEmail(itemObj.id));

                lstInbox.Add(itemObj);
            }

            // Rows are instantiated in a second pass over lstInbox, in the server's order.
            foreach (var email in lstInbox)
            {
                GameObject go = Instantiate(btnInboxEntity);
                EmailEntity eEntity = go.GetComponent<EmailEntity>();
                eEntity.txtTitle.text = email.title;
                eEntity.description = email.des;
				eEntity.txtNguoiGui.text = email.nguoigui;
                eEntity.txtNgayGui.text = email.ngaygui;
                // The first Button in the prefab's hierarchy opens the detail and the second
                // deletes; reordering the prefab's buttons swaps these roles.
                eEntity.button = go.GetComponentsInChildren<Button>()[0];
                eEntity.button.onClick = email.showDetail;
                eEntity.btnDel = go.GetComponentsInChildren<Button>()[1];
                eEntity.btnDel.onClick = email.deleteEmail;
                // Non-zero status uses the banchoi-avlable sprite, zero the banchoi-full sprite.
                eEntity.imgStatus.sprite = email.status != 0 ? Resources.Load<Sprite>("Sprites/Lobby/banchoi-avlable") : Resources.Load<Sprite>("Sprites/Lobby/banchoi-full");
                go.transform.SetParent(RecInboxContent);
                go.transform.localScale = new Vector3(1f, 1f, 0);
                // Clears the local z after reparenting so the row sits on the content's plane.
                Vector3 v = go.transform.localPosition;
                v.z = 0;
                go.transform.localPosition = v;
            }
        }

        public void ShowEmailDetail(string nguoigui, string title, string description, string relateID, int emailID, int replyToUID, string ngayGui)
        {
            // Replaces the inbox list with the detail view and hides the bulk buttons, which come
            // back only when the inbox is reloaded.
            PanelInboxHolder.SetActive(false);
            PanelInboxDetailHolder.SetActive(true);
            btnBack.gameObject.SetActive(true);

            emailNguoiGui.text = "Người gửi : " + nguoigui;
            emailNoiDung.text = description;
            emailTieuDe.text = title;
            emailIDSelected = emailID;
            emailCreatedTime.text = ngayGui;
            btnDeleteAllEmail.gameObject.SetActive(false);
            btnReadAllEmail.gameObject.SetActive(false);

            // Marks the email read on the server; the POST_EMAIL_READ reply refreshes the unread
            // count but not the list.
            var param = Sfs2X.Entities.Data.SFSObject.NewInstance();
            param.PutInt("id", emailIDSelected);
            param.PutUtfString("emailAction", "read");
            Scripts.Network.ConnectionManager.SendRequest("GET_EMAIL_LIST", param);
        }

        public void ConfirmDeleteEmail(int emailID)
        {
            // Stored before the dialog opens, since deleteOK_Click takes the id from
            // emailIDSelected, not from an argument.
            emailIDSelected = emailID;
            TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn có chắc chắn muốn xóa email này?",
                "HỦY BỎ", deleteCancel_Click,
                "ĐỒNG Ý", deleteOK_Click);
        }

        public void ConfirmDeleteEmailDetail()
        {
            // Used from the detail view, so it deletes the email that ShowEmailDetail last stored
            // in emailIDSelected.
            TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn có chắc chắn muốn xóa email này?",
                "HỦY BỎ", deleteCancel_Click,
                "ĐỒNG Ý", deleteOK_Click);
        }

        public void ConfirmDeleteAllEmail()
        {
            TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn có chắc chắn muốn xóa toàn bộ email?",
                "HỦY BỎ", deleteCancel_Click,
                "ĐỒNG Ý", deleteAllEmailOK_Click);
        }

        public void deleteOK_Click()
        {

            // Sends the delete for emailIDSelected; the list is rebuilt only when the server's
            // reply arrives.
            var param = Sfs2X.Entities.Data.SFSObject.NewInstance();
            param.PutInt("id", emailIDSelected);
            param.PutUtfString("emailAction", "delete");
            Scripts.Network.ConnectionManager.SendRequest("GET_EMAIL_LIST", param);
        }

        public void deleteAllEmailOK_Click()
        {
            // Carries no id, unlike the single delete.
            var param = Sfs2X.Entities.Data.SFSObject.NewInstance();
            param.PutUtfString("emailAction", "deleteAll");
            Scripts.Network.ConnectionManager.SendRequest("GET_EMAIL_LIST", param);
        }

        public void MarkAllEmailReadClick()
        {
            Debug.Log("MarkAllEmailReadClick");
            var param = Sfs2X.Entities.Data.SFSObject.NewInstance();
            param.PutUtfString("emailAction", "readAll");
            Scripts.Network.ConnectionManager.SendRequest("GET_EMAIL_LIST", param);
        }

        /// <summary>
        /// Passed as the cancel callback, so cancelling sends no request and keeps emailIDSelected
        /// as it was.
        /// </summary>
        public void deleteCancel_Click()
        { }

        /*Fill Data To Object Thong Bao*/
        public void BindThongBao(Sfs2X.Entities.Data.ISFSObject pms)
        {
            lstThongBao.Clear();
            //Destroy All Children
            foreach (Transform nChild in RecThongBaoContent.transform)
            {
                Destroy(nChild.gameObject);
            }

            // Only titles and descriptions are read; index i of both arrays is one news item, with
            // the length taken from arrNewsTitle.
            var newTitle = pms.GetUtfStringArray("arrNewsTitle");
            var newDescription = pms.GetUtfStringArray("arrNewsDes");

            for (int i = 0; i < newTitle.Length; i++)
            {
                var itemObj = new NewsItem();

                itemObj.title = newTitle[i];
                itemObj.des = newDescription[i];

                itemObj.showNewDetail = new UnityEngine.UI.Button.ButtonClickedEvent();
                itemObj.showNewDetail.AddListener(() => ShowNewDetail(itemObj.title, itemObj.des));

                lstThongBao.Add(itemObj);
            }

            foreach (var news in lstThongBao)
            {
                GameObject go = Instantiate(btnThongBaoEntity);
                NewsEntity eEntity = go.GetComponent<NewsEntity>();
                eEntity.txtTitle.text = news.title;
                eEntity.description = news.des;
                // Takes the Button on the row's root object, unlike email rows, which pick child
                // buttons by position.
                eEntity.button = go.GetComponent<Button>();
                eEntity.button.onClick = news.showNewDetail;
                go.transform.SetParent(RecThongBaoContent);
                go.transform.localScale = new Vector3(1f, 1f, 0);
            }
        }

        public void ShowNewDetail(string title, string description)
        {
            btnBack.gameObject.SetActive(true);
            thongBaoTieuDe.text = title;
            thongBaoNoiDung.text = description;
            PanelThongBaoHolder.SetActive(false);
            PanelThongBaoDetailHolder.SetActive(true);
        }

        public void backToList()
        {
            // Returns from either detail view to the current tab's list; the bulk buttons are
            // hidden here and come back only through the inbox reload below.
            btnDeleteAllEmail.gameObject.SetActive(false);
            btnReadAllEmail.gameObject.SetActive(false);

			btnBack.gameObject.SetActive(false);
			PanelInboxDetailHolder.SetActive(false);
            PanelThongBaoDetailHolder.SetActive(false);

			PanelThongBaoHolder.SetActive(selectedTabIndex == 1);
            PanelInboxHolder.SetActive(selectedTabIndex == 2);

            // The inbox is requested again so rows are rebuilt from current server data, such as
            // the status sprite after a read.
            if (selectedTabIndex == 2)
            {
                BtnTab_OnClick(2);
            }
        }

        public void Close_OnClick()
        {
            // The content box sits three levels under PanelHolder; only a click outside its world
            // corners, bottom-left v[0] and top-right v[2], hides the panel.
            RectTransform contentRT = PanelHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();

            // On an overlay canvas the rects are in screen space, so the raw pointer is used;
            // otherwise it is converted through Camera.main.
            Vector2 mousePos = isCanvasOverlay ? Input.mousePosition : Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3[] v = new Vector3[4];
            contentRT.GetWorldCorners(v);
            if ((mousePos.x < v[0].x || mousePos.x > v[2].x || mousePos.y < v[0].y || mousePos.y > v[2].y))
            {
                StartCoroutine(Hide());
            }
        }

        public void Show(int countEmailUnread)
        {
            // Listen runs first so the reply to the request sent below reaches ResponseReceived.
            Listen();
            modalPanel = ModalPanel.Instance();
            PanelHolder.SetActive(true);

            lstInbox.Clear();
            lstThongBao.Clear();
            // Shows the title of the last selected tab until BtnTab_OnClick sets it again below.
            txtTitle.text = selectedTabIndex == 1 ? "THÔNG TIN" : "HỘP THƯ";
            var panelContent = PanelHolder.transform.GetChild(0).gameObject;
            panelContent.transform.localScale = Vector3.zero;
            transform.SetAsLastSibling();
            StartCoroutine(Commons.MoveObjectToPos(panelContent, panelContent.transform.position, Vector3.one, 0.3f));

            // A count such as 3 opens the inbox; 0 or less opens the news tab.
            if (countEmailUnread > 0)
            {
                BtnTab_OnClick(2);
            }
            else
            {
                BtnTab_OnClick(1);
            }
        }

        public IEnumerator Hide()
        {
            GameObject _panelContent = PanelHolder.transform.GetChild(0).gameObject;
            _panelContent.transform.localScale = Vector3.one;
            StartCoroutine(Commons.MoveObjectToPos(_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f));
            // 0.4 seconds outlasts the 0.3 second shrink, so the panel deactivates after it
            // finishes.
            yield return new WaitForSeconds(0.4f);
            PanelHolder.SetActive(false);
        }

        public void CallBackUpdateEmailCount()
        {
            // Does nothing when no handler has been assigned.
            if (updateEmailCount != null)
            {
                updateEmailCount();
            }
        }
    }
}
