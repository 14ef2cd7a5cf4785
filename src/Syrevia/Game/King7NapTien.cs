/*
 * Runs a top-up panel with SMS, prepaid card and store-purchase tabs. Start requests the
 * MONEY_CHARGE config and each tab click requests that tab's rates; every server answer comes
 * through ResponseReceived, which dispatches by command to BindConfig, the Bind method for the
 * rate type, or the card result. The Bind methods rebuild their lists and instantiate one button
 * per entry, whose click sends an SMS, opens the card form or starts a store purchase.
 * currentTabIdx ties requests, the empty-list notice and its message to the tab on screen, and the
 * Unity IAP controller lives in static fields once initialised.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Entities.Match;

namespace Syrevia.Game
{
    /// <summary>
    /// BindInApp registers this instance as the IAP listener, so the store calls OnInitialized,
    /// ProcessPurchase and the two failure callbacks on it.
    /// </summary>
    public class King7NapTien : MonoBehaviour, IStoreListener
    {
        public GameObject PanelHolder;
        public GameObject PanelContentHolder;
        public Button btnTabSms;
        public Button btnTabCard;
        public Button btnTabInApp;
        public GameObject PanelButtonInAppTypeHolder;
        public GameObject PanelSmsHolder;
        public GameObject PanelCardHolder;
        public GameObject PanelInAppHolder;
        /// <summary>
        /// PanelNoItem is shown when the current tab's list comes back empty, with txtMessNoItem
        /// holding the config message for that tab.
        /// </summary>
        public GameObject PanelNoItem;
        public Text txtMessNoItem;
        public Text txtTabInAppTitle;
        public RectTransform RecSmsContent;
        public RectTransform RecCardContent;
        public RectTransform RecInAppContent;

        public Button btnCardMB;
        public Button btnCardVT;
        public Button btnCardVN;
        public Button btnCardBIT;
        public Image imgSelectedCardMB;
        public Image imgSelectedCardVT;
        public Image imgSelectedCardVN;
        public Image imgSelectedCardBIT;
        /// <summary>
        /// seletedCardType picks the network whose rates GetCardItem shows, and it is also the
        /// index into the code table in BtnSubmitNapThe_Click that sets the cardType sent; the
        /// default 1 sends MB. selectedCardIndex always gets the same value.
        /// </summary>
        public int seletedCardType = 1;
        public int selectedCardIndex = 1;

        public Button btnSmsMB;
        public Button btnSmsVT;
        public Button btnSmsVN;
        public Image imgSelectedSmsMB;
        public Image imgSelectedSmsVT;
        public Image imgSelectedSmsVN;
        SmartFox sfs;

        /// <summary>
        /// Each list is cleared and refilled by its Bind method on every rate reply, and the counts
        /// also decide whether the empty-list notice shows.
        /// </summary>
        public List<SmsItem> lstSms;
        public List<TyGiaItem> lstCard;
        public List<TyGiaItem> lstInApp;

        public GameObject btnSmsEntity, btnCardEntity, btnInAppEntity;

        public static string phoneOS = string.Empty;

        /// <summary>
        /// Per-network SMS text formats and the destination number, filled by BindConfig from the
        /// SMS_FORMAT config group and read by SendSms.
        /// </summary>
        public string strFormat_SMS_MO, strFormat_SMS_VI, strFormat_SMS_VT, smsNumber, smsFormat;

        public GameObject PanelNapTheHolder;
        public InputField txtSerial;
        public InputField txtCode;
        private ModalPanel modalPanel;
        public Text txtTitle;

        public bool isActiveCardCharge, isActiveSmsCharge, isActiveInAppButton;
        /// <summary>
        /// Empty-list messages taken from the CARD_ACTIVE, SMS_ACTIVE and INAPP_ACTIVE config
        /// values; they stay null until that config arrives.
        /// </summary>
        private string noItemCardMess, noItemSmsMess, noItemInAppMess;

        /// <summary>
        /// Stays 0 until a tab is clicked; GetInfo and the empty-list check treat 0 like tab 3 and
        /// use the in-app type and list.
        /// </summary>
        private int currentTabIdx = 0;
        /// <summary>
        /// Set by BtnSmsSetNetwork; SendSms treats any value other than VIETTEL and VINA as MOBI.
        /// </summary>
        private int selectedSmsNetwork = (int)Constant.CardType.MOBI;

        /// <summary>
        /// Static, so a store initialised once outlives this component and is reused by later
        /// instances; null until OnInitialized, which BuyInApp checks before buying.
        /// </summary>
        private static IStoreController m_StoreController;
        private static IExtensionProvider m_StoreExtensionProvider;

        public bool isCanvasOverlay;

        void Awake()
        {
            // Without an initialised connection the method stops here: no response listener and no
            // modal panel are set up, so replies to this panel's requests are not handled by it.
            if (ConnectionManager.IsInitialized)
                sfs = ConnectionManager.Connection;
            else
                return;

            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            modalPanel = ModalPanel.Instance();
            isActiveCardCharge = false;
            isActiveSmsCharge = false;

            phoneOS = "GS";

            phoneOS = "GS";
        }

        void Start()
        {
            // Asks for the MONEY_CHARGE config group; the reply arrives as GET_CONFIG and goes to
            // BindConfig, which takes the empty-list messages from it.
            GetConfig();
        }
        private void ResponseReceived(BaseEvent evt)
        {
            // Every extension response on the shared connection reaches this handler, including
            // commands meant for other screens. A failed reply to any of them stops the waiting
            // indicator, while successful unmatched commands fall through the switch untouched.
            string cmd = (string)evt.Params["cmd"];
            ISFSObject pms = (SFSObject)evt.Params["params"];
            // On a false status, the server's message, if not empty, is shown for in-app and card
            // top-ups, and a failed card also closes the entry form.
            if (!pms.GetBool("status"))
            {
                Waiting.Stop();
                if (cmd == "NAP_INAPP_PURCHASE")
                {
                    string mess = pms.GetUtfString("message");
                    if (mess != string.Empty)
                    {
                        modalPanel.Show(mess);
                    }

                }
                else if (cmd == "NAP_TIEN_THE_CAO")
                {
                    string mess = pms.GetUtfString("message");
                    if (mess != string.Empty)
                    {
                        modalPanel.Show(mess);
                    }
                    HideNapTheHolder();
                }
                return;
            }

            switch (cmd)
            {
                case "NAP_TIEN_THE_CAO":
                    Waiting.Stop();
                    NapTheSuccess(pms);
                    break;
                case "NAP_INAPP_PURCHASE":
                    Waiting.Stop();
                    break;
                case "GET_CONFIG":
                    Waiting.Stop();
                    BindConfig(pms);
                    break;
                case "GET_TY_GIA_QUY_DOI":
                    Waiting.Stop();
                    // The reply carries the tyGiaType that GetInfo sent, and that value picks
                    // which list is rebuilt.
                    if (pms.GetUtfString("tyGiaType") == "IN-APP-PURCHASE")
                    {
                        BindInApp(pms);
                    }
                    else if (pms.GetUtfString("tyGiaType") == "PP-CARD")
                    {
                        BindCard(pms);
                    }
                    else if (pms.GetUtfString("tyGiaType") == "SMS")
                    {
                        BindSms(pms);
                    }
                    // Checked against the tab now on screen, not the type that just arrived: tab 1
                    // counts SMS items, tab 2 cards, and anything else in-app items.
                    PanelNoItem.SetActive((currentTabIdx == 1 ? lstSms.Count : currentTabIdx == 2 ? lstCard.Count : lstInApp.Count) == 0);
                    break;
            }
        }

        /// <summary>
        /// 1 SMS, 2 prepaid card, 3 in-app: shows that tab's holder, then asks for its rates.
        /// </summary>
        public void BtnTab_OnClick(int index)
        {
            // The index is stored before GetInfo runs, because GetInfo reads it to choose the
            // tyGiaType; any open card form is closed on every tab change.
            currentTabIdx = index;
            PanelSmsHolder.SetActive(index == 1);
            PanelCardHolder.SetActive(index == 2);
            PanelInAppHolder.SetActive(index == 3);
            HideNapTheHolder();
            PanelNoItem.SetActive(false);
            txtMessNoItem.text = index == 1 ? noItemSmsMess : index == 2 ? noItemCardMess : noItemInAppMess;
            // The SMS tab also requests the SMS_FORMAT config again so SendSms has the formats and
            // number; that reply goes through BindConfig like the MONEY_CHARGE one.
            if (index == 1)
                GetGroupConfig();
            GetInfo();
        }

        /// <summary>
        /// Rebuilds the SMS packages from parallel arrays indexed alike: arrTyGia sets the count,
        /// so every other array needs at least that many entries. Each item's click sends an SMS
        /// built from its three network codes and its donViGame.
        /// </summary>
        public void BindSms(ISFSObject pms)
        {
            // Destroy only removes the old buttons at the end of the frame, so the new ones sit
            // alongside them until then.
            foreach (Transform tf in RecSmsContent.transform)
            {
                Destroy(tf.gameObject);
            }

            lstSms.Clear();

            double[] arrTyGia = pms.GetDoubleArray("arrTyGia");
            double[] arrMenhGiaThe = pms.GetDoubleArray("arrMenhGiaThe");
            string[] arrDonViTien = pms.GetUtfStringArray("arrDonViTien");
            string[] arrDonViTienGame = pms.GetUtfStringArray("arrDonViTienGame");
            string[] codeVT = pms.GetUtfStringArray("arrMaCodeVT");
            string[] codeVI = pms.GetUtfStringArray("arrMaCodeVI");
            string[] codeMO = pms.GetUtfStringArray("arrMaCodeMO");

            for (int i = 0; i < arrTyGia.Length; i++)
            {
                SmsItem ls = new SmsItem();
                ls.index = i;
                ls.menhGia = arrMenhGiaThe[i];
                ls.quydoi = arrTyGia[i];
                ls.donViGame = arrDonViTienGame[i];
                ls.donViTien = arrDonViTien[i];
                ls.codeVT = codeVT[i];
                ls.codeVI = codeVI[i];
                ls.codeMO = codeMO[i];

                ls.smsClick = new Button.ButtonClickedEvent();
                // ls is declared inside the loop, so each lambda captures its own item rather than
                // the last one.
                ls.smsClick.AddListener(() => { SendSms(ls.codeVT, ls.codeVI, ls.codeMO, ls.donViGame); });
                lstSms.Add(ls);
            }

            foreach (SmsItem ls in lstSms)
            {
                GameObject newSmsBtn = Instantiate(btnSmsEntity);
                NapTienEntity cvs = newSmsBtn.GetComponent<NapTienEntity>();
                // txtTienGame shows the converted amount (quydoi) and txtTienThuc shows the face
                // value with its unit. The suffix is "Xu" when the selected currency is "RUB" and
                // "Siling" otherwise.
                cvs.txtTienGame.text = String.Format("{0} {1}", Commons.GetFriendlyNumber(ls.quydoi), TELRINIA.Utility.UserData.getSelectedCurrency() == "RUB" ? "Xu" : "Siling");
                cvs.txtTienThuc.text = String.Format("{0} {1}", Commons.GetFriendlyNumber(ls.menhGia), ls.donViTien);
                // Assigning onClick replaces the button's whole event object, so only the listener
                // added above runs.
                cvs.button.onClick = ls.smsClick;
                // The icon follows the item's index: index 0 gets k1, index 3 gets k4, and index 4
                // and above all use k5.
                cvs.imgIcon.sprite =
                    (ls.index + 1) <= 5 ?
                    Resources.Load<Sprite>(string.Format("Sprites/Effect/gameplay-xdia-k{0}", ls.index + 1)) :
                    Resources.Load<Sprite>("Sprites/Effect/gameplay-xdia-k5");

                // SetParent without worldPositionStays keeps the world transform, so the scale and
                // local z are reset afterwards to fit the content.
                newSmsBtn.transform.SetParent(RecSmsContent);
                newSmsBtn.transform.localScale = new Vector3(1, 1, 0);
                Vector3 pos = newSmsBtn.transform.localPosition;
                pos.z = 0;
                newSmsBtn.transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Stores the card rates for all networks in lstCard, then draws only the chosen network's
        /// entries through GetCardItem. Every card button opens the same serial-and-code form; the
        /// network sent comes from seletedCardType, not from the entry clicked.
        /// </summary>
        public void BindCard(ISFSObject pms)
        {
            foreach (Transform tf in RecCardContent.transform)
            {
                Destroy(tf.gameObject);
            }

            lstCard.Clear();

            string[] arrLoaiThe = pms.GetUtfStringArray("arrLoaiThe");
            double[] arrTyGia = pms.GetDoubleArray("arrTyGia");
            double[] arrMenhGiaThe = pms.GetDoubleArray("arrMenhGiaThe");
            string[] arrDonViTien = pms.GetUtfStringArray("arrDonViTien");
            for (int i = 0; i < arrTyGia.Length; i++)
            {
                TyGiaItem ls = new TyGiaItem();
                ls.loaiThe = arrLoaiThe[i];
                ls.tyGia = arrTyGia[i];
                ls.menhGia = arrMenhGiaThe[i];
                ls.donViTien = arrDonViTien[i];
                ls.btnClick = new Button.ButtonClickedEvent();
                ls.btnClick.AddListener(() => { ShowNapTheHolder(); });
                lstCard.Add(ls);
            }
            GetCardItem(seletedCardType);

        }

        /// <summary>
        /// Store packages: the card arrays plus the product ids in "arrItemId". A click buys through
        /// the store, which is initialised with these ids the first time.
        /// </summary>
        public void BindInApp(ISFSObject pms)
        {
            foreach (Transform tf in RecInAppContent.transform)
            {
                Destroy(tf.gameObject);
            }
            lstInApp.Clear();

            string[] arrItemId = pms.GetUtfStringArray("arrItemId");
            double[] arrTyGia = pms.GetDoubleArray("arrTyGia");
            double[] arrMenhGiaThe = pms.GetDoubleArray("arrMenhGiaThe");
            string[] arrDonViTien = pms.GetUtfStringArray("arrDonViTien");
            // One builder collects every product id in the reply; it is only used if the store has
            // not been initialised yet.
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            for (int i = 0; i < arrTyGia.Length; i++)
            {
                TyGiaItem ls = new TyGiaItem();
                ls.index = i;
                ls.itemId = arrItemId[i];
                ls.tyGia = arrTyGia[i];
                ls.menhGia = arrMenhGiaThe[i];
                ls.donViTien = arrDonViTien[i];
                ls.btnClick = new Button.ButtonClickedEvent();
                // As in BindSms, each click buys its own item's id, because ls is declared per
                // iteration.
                ls.btnClick.AddListener(() => { BuyInApp(ls.itemId); });
                lstInApp.Add(ls);
                // Registered as Consumable, so the store lets the same package be bought again.
                builder.AddProduct(ls.itemId, ProductType.Consumable);

                GameObject newBtn = Instantiate(btnInAppEntity);
                NapTienEntity cvs = newBtn.GetComponent<NapTienEntity>();
                cvs.txtTienGame.text = String.Format("{0} {1}", Commons.GetFriendlyNumber(ls.tyGia), TELRINIA.Utility.UserData.getSelectedCurrency() == "RUB" ? "Xu" : "Siling");
                cvs.txtTienThuc.text = String.Format("{0} {1}", Commons.GetFriendlyNumber(ls.menhGia), ls.donViTien);
                cvs.button.onClick = ls.btnClick;
                // Passing false keeps the prefab's local scale and position, so no reset is needed
                // here, unlike for the SMS and card buttons.
                newBtn.transform.SetParent(RecInAppContent, false);
            }
            // Initialize completes later through OnInitialized; until then BuyInApp shows its
            // not-ready message instead of buying.
            if (m_StoreController == null)
            {
                UnityPurchasing.Initialize(this, builder);
            }
        }

        /// <summary>
        /// The waiting indicator started here is stopped by OnPurchaseFailed, or by the server's
        /// NAP_INAPP_PURCHASE reply after ProcessPurchase forwards the receipt.
        /// </summary>
        public void BuyInApp(string itemId)
        {
            if (m_StoreController == null)
            {
                modalPanel.Show("Cửa hàng chưa sẵn sàng, mời bạn thử lại sau!");
                return;
            }
            Waiting.Start();
            m_StoreController.InitiatePurchase(itemId);
        }

        /// <summary>
        /// On success the controller and extensions go into the static fields, which lets this and
        /// later instances buy.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }

        /// <summary>
        /// The failure is only logged; the controller stays null, so BuyInApp keeps refusing until
        /// a later BindInApp initialises the store again.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("IAP: " + error);
        }

        /// <summary>
        /// The store has taken the payment: the server checks the receipt and answers NAP_INAPP_PURCHASE.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("productId", e.purchasedProduct.definition.id);
            pms.PutUtfString("receipt", e.purchasedProduct.receipt);
            ConnectionManager.SendRequest("NAP_INAPP_PURCHASE", pms);
            // Complete closes the transaction in the store right away, without waiting for the
            // server's answer to NAP_INAPP_PURCHASE.
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Any failure reason, including the user cancelling, stops the waiting indicator and shows
        /// the same not-credited message.
        /// </summary>
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Waiting.Stop();
            modalPanel.Show("Giao dịch chưa được thanh toán, tài khoản của bạn không được cộng sao!");
        }

        #region Param

        /// <summary>
        /// Switches the card network: it shows only that network's selection mark, then rebuilds
        /// the buttons from lstCard, keeping entries whose loaiThe matches (MOBI to MB, VIETTEL to
        /// VT, VINA to VN, GATE to BIT). BindCard calls it with the stored type, so a new reply
        /// redraws the network already chosen.
        /// </summary>
        public void GetCardItem(int index)
        {
            seletedCardType = index;
            imgSelectedCardMB.gameObject.SetActive(index == (int)Constant.CardType.MOBI);
            imgSelectedCardVT.gameObject.SetActive(index == (int)Constant.CardType.VIETTEL);
            imgSelectedCardVN.gameObject.SetActive(index == (int)Constant.CardType.VINA);
            imgSelectedCardBIT.gameObject.SetActive(index == (int)Constant.CardType.GATE);
            selectedCardIndex = index;

            foreach (Transform tf in RecCardContent.transform)
            {
                Destroy(tf.gameObject);
            }
            // ii counts every card, shown or not, so the icon follows the position in the whole
            // list. For example, if the chosen network's first entry is fourth in lstCard, it gets
            // k4.
            int ii = 0;
            foreach (TyGiaItem ls in lstCard)
            {
                if ((index == (int)Constant.CardType.MOBI && ls.loaiThe == "MB") || (index == (int)Constant.CardType.VIETTEL && ls.loaiThe == "VT") || (index == (int)Constant.CardType.VINA && ls.loaiThe == "VN") || (index == (int)Constant.CardType.GATE && ls.loaiThe == "BIT"))
                {

                    GameObject newSmsBtn = Instantiate(btnSmsEntity);
                    NapTienEntity cvs = newSmsBtn.GetComponent<NapTienEntity>();
                    cvs.txtTienGame.text = String.Format("{0} {1}", Commons.GetFriendlyNumber(ls.tyGia), TELRINIA.Utility.UserData.getSelectedCurrency() == "RUB" ? "Xu" : "Siling");
                    cvs.txtTienThuc.text = String.Format("{0} {1}", Commons.GetFriendlyNumber(ls.menhGia), ls.donViTien);
                    cvs.imgIcon.sprite =
                    (ii + 1) <= 5 ?
                    Resources.Load<Sprite>(string.Format("Sprites/Effect/gameplay-xdia-k{0}", ii + 1)) :
                    Resources.Load<Sprite>("Sprites/Effect/gameplay-xdia-k5");
                    cvs.button.onClick = ls.btnClick;

                    newSmsBtn.transform.SetParent(RecCardContent);
                    newSmsBtn.transform.localScale = new Vector3(1, 1, 0);
                    Vector3 pos = newSmsBtn.transform.localPosition;
                    pos.z = 0;
                    newSmsBtn.transform.localPosition = pos;
                }
                ii++;
            }

        }
        #endregion

        #region Actions

        public void GetGroupConfig()
        {
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("configGroupKey", "SMS_FORMAT");
            ConnectionManager.SendRequest("GET_CONFIG", pms);
        }

        /// <summary>
        /// One pass over key and value arrays paired by index handles both the MONEY_CHARGE and
        /// SMS_FORMAT groups. Unknown keys are ignored, and a key missing from a reply leaves its
        /// field as it was. Of the *_ACTIVE messages, only the one for the tab on screen goes to
        /// the label now; the rest are applied when BtnTab_OnClick switches to their tab.
        /// </summary>
        public void BindConfig(ISFSObject pms)
        {
            string[] arrCK = pms.GetUtfStringArray("arrConfigKey");
            string[] arrCV = pms.GetUtfStringArray("arrConfigValue");

            bool isAcive = false;
            for (int i = 0; i < arrCK.Length; i++)
            {
                if (arrCK[i] == "SMS_MO")
                {
                    strFormat_SMS_MO = arrCV[i];
                    isAcive = true;
                }
                if (arrCK[i] == "SMS_VI")
                {
                    strFormat_SMS_VI = arrCV[i];
                    isAcive = true;
                }
                if (arrCK[i] == "SMS_VT")
                {
                    strFormat_SMS_VT = arrCV[i];
                    isAcive = true;
                }
                if (arrCK[i] == "SMS_NUMBER")
                {
                    smsNumber = arrCV[i];
                    isAcive = true;
                }

                //active item
                if (arrCK[i] == "CARD_ACTIVE")
                {
                    noItemCardMess = arrCV[i];
                    if (currentTabIdx == 2)
                    {
                        txtMessNoItem.text = noItemCardMess;
                    }
                }
                if (arrCK[i] == "SMS_ACTIVE")
                {
                    noItemSmsMess = arrCV[i];
                    if (currentTabIdx == 1)
                    {
                        txtMessNoItem.text = noItemSmsMess;
                    }
                }
                if (arrCK[i] == "INAPP_ACTIVE")
                {
                    noItemInAppMess = arrCV[i];
                    if (currentTabIdx == 3)
                    {
                        txtMessNoItem.text = noItemInAppMess;
                    }
                }
            }
        }

        /// <summary>
        /// index is the Constant.CardType of the sending network (MOBI, VIETTEL, VINA).
        /// </summary>
        public void BtnSmsSetNetwork(int index)
        {
            // Only the selection mark and the stored network change; each SMS button keeps the
            // codes for all three networks, and SendSms picks one when it is clicked.
            selectedSmsNetwork = index;
            imgSelectedSmsMB.gameObject.SetActive(index == (int)Constant.CardType.MOBI);
            imgSelectedSmsVT.gameObject.SetActive(index == (int)Constant.CardType.VIETTEL);
            imgSelectedSmsVN.gameObject.SetActive(index == (int)Constant.CardType.VINA);
        }

        /// <summary>
        /// Writes the text from the chosen network's format ({0} package code, {1} userId, {2} currency)
        /// and opens the phone's messaging to SMS_NUMBER through QuickSMS.
        /// </summary>
        public void SendSms(string codeVT, string codeVI, string codeMO, string currency)
        {
            // Anything other than VIETTEL or VINA uses the MO format and code; for example, VINA
            // picks strFormat_SMS_VI with codeVI. The formats are only set once the SMS tab's
            // config request has been answered.
            bool vt = selectedSmsNetwork == (int)Constant.CardType.VIETTEL, vn = selectedSmsNetwork == (int)Constant.CardType.VINA;
            QuickSMS.number = smsNumber;
            QuickSMS.content = string.Format(vt ? strFormat_SMS_VT : vn ? strFormat_SMS_VI : strFormat_SMS_MO, vt ? codeVT : vn ? codeVI : codeMO, TELRINIA.Utility.StaticData.user.userId, currency);
            QuickSMS.Show();
        }

        public void ShowNapTheHolder()
        {
            PanelNapTheHolder.SetActive(true);
        }

        public void HideNapTheHolder()
        {
            PanelNapTheHolder.SetActive(false);
        }

        /// <summary>
        /// Sends the serial and code for the chosen card type; neither may be empty.
        /// </summary>
        public void BtnSubmitNapThe_Click()
        {
            if (txtSerial.text.Trim().Length == 0 || txtCode.text.Trim().Length == 0)
            {
                modalPanel.Show("Bạn chưa nhập đủ số serial và mã thẻ!");
                return;
            }
            Waiting.Start();
            ISFSObject pms = SFSObject.NewInstance();
            // seletedCardType indexes this table: 1 sends MB, 2 VT, 3 VN, 4 BIT and 0 an empty
            // string, while any other value throws IndexOutOfRangeException.
            pms.PutUtfString("cardType", new[] { "", "MB", "VT", "VN", "BIT" }[seletedCardType]);
            // Trimmed values are sent, matching the trimmed emptiness check above.
            pms.PutUtfString("serial", txtSerial.text.Trim());
            pms.PutUtfString("code", txtCode.text.Trim());
            ConnectionManager.SendRequest("NAP_TIEN_THE_CAO", pms);
        }

        /// <summary>
        /// ResponseReceived calls this only for a true status; the form closes, the server message
        /// is shown, and both inputs are cleared for the next card.
        /// </summary>
        public void NapTheSuccess(ISFSObject pms)
        {
            HideNapTheHolder();
            Waiting.Stop();
            string mess = pms.GetUtfString("message");
            bool isSuccess = pms.GetBool("status");
            if (isSuccess)
            {
                modalPanel.Show(mess);
                txtCode.text = string.Empty;
                txtSerial.text = string.Empty;
            }
        }

        /// <summary>
        /// Closes the panel only for a press outside the content rectangle three levels below
        /// PanelHolder; presses inside leave it open. GetWorldCorners fills bottom-left, top-left,
        /// top-right, bottom-right, so corners 0 and 2 bound the rectangle. For example, with
        /// corners (100,100) and (500,400), a press at (50,200) is left of 100 and hides the panel,
        /// while (300,200) does nothing.
        /// </summary>
        public void Close_OnClick()
        {
            RectTransform rt = PanelHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();
            // An overlay canvas works in screen pixels, so the raw mouse position is compared;
            // otherwise the position is turned into world space through the main camera to match
            // the world corners.
            Vector2 mousePosition = isCanvasOverlay ? Input.mousePosition : Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3[] corners = new Vector3[4];

            rt.GetWorldCorners(corners);
            if (mousePosition.x < corners[0].x || mousePosition.x > corners[2].x || mousePosition.y < corners[0].y || mousePosition.y > corners[2].y)
            {
                StartCoroutine(Hide());
            }
        }

        #endregion

        #region API

        /// <summary>
        /// Activates the holder, sets its first child to zero scale, and runs MoveObjectToPos
        /// towards Vector3.one over 0.3 seconds from the current position.
        /// </summary>
        public void Show(string moneyCurrency)
        {
            PanelHolder.SetActive(true);
            GameObject _panelContent = PanelHolder.transform.GetChild(0).gameObject;

            _panelContent.transform.localScale = Vector3.zero;

            StartCoroutine(Commons.MoveObjectToPos(_panelContent, _panelContent.transform.position, Vector3.one, 0.3f, true));
        }

        /// <summary>
        /// The reverse of Show: it closes the card form, moves the content from full scale towards
        /// zero, and waits 0.4 seconds, longer than the 0.3-second tween, before deactivating the
        /// holder.
        /// </summary>
        public IEnumerator Hide()
        {
            HideNapTheHolder();

            GameObject _panelContent = PanelHolder.transform.GetChild(0).gameObject;

            _panelContent.transform.localScale = Vector3.one;

            StartCoroutine(Commons.MoveObjectToPos(_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f, true));

            yield return new WaitForSeconds(0.4f);
            PanelHolder.SetActive(false);
        }

        /// <summary>
        /// Starts the waiting indicator, which ResponseReceived stops on the reply. The type
        /// follows the tab: 1 is SMS, 2 is PP-CARD, and anything else is IN-APP-PURCHASE.
        /// </summary>
        private void GetInfo()
        {
            Waiting.Start();
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("tyGiaType", currentTabIdx == 1 ? "SMS" : currentTabIdx == 2 ? "PP-CARD" : "IN-APP-PURCHASE");
            ConnectionManager.SendRequest("GET_TY_GIA_QUY_DOI", pms);
        }

        public void GetConfig()
        {
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("configGroupKey", "MONEY_CHARGE");
            ConnectionManager.SendRequest("GET_CONFIG", pms);
        }

        #endregion
    }
}
