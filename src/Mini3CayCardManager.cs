/*
 * Runs a three-card mini game panel: it registers ResponseReceived on the shared SmartFox
 * connection, sends state and spin requests using the bet level held by
 * Mini3CayPriceButton.Instance, and draws the three cards, the jackpot and the win from the
 * replies. A spin goes Quay, then Quay_OnClick, then the server reply, then ShowResult, which
 * restarts each card animation. FixedUpdate then watches the last card's time to clear DangQuay
 * and start the win label. DangQuay and choKetQua together gate spinning, closing and bet changes.
 * A leaderboard is fetched over HTTP and rebuilt as rows kept in lsXepHang.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using Syrevia;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Util;
using System.Linq;
using Sfs2X;
using TELRINIA.UI.Prefaps;
using Scripts.Network;
using TELRINIA.Utility;
using UnityEngine.Networking;
using Facebook.MiniJSON;

    public class Mini3CayCardManager : MonoBehaviour
    {
        public Sprite[] PokerCard;
        public Mini3CayCard[] cardNumber;
        private static int soLuongBai = 52;
        /// <summary>
        /// Cards per deal. It sizes GiaTriBai and ChatBai and bounds the loops over CardAniQuay, so
        /// the cardNumber and CardAniQuay arrays need at least three entries.
        /// </summary>
        private static int SlotBai = 3;
        private int[] randomGiaTri = new int[soLuongBai];
        private int[] GiaTriBai = new int[SlotBai];
        private int[] ChatBai = new int[SlotBai];
        List<int> lsMucCuoc = new List<int>();
        public List<GameObject> lsXepHang = new List<GameObject>();
        private double cashReceiv;
        private bool isPointerDown;
        private double UserCash;
        int dem;
        public bool checkAutoSpin;
        /// <summary>
        /// True from a spin request until FixedUpdate sees the last card settled with no reply
        /// pending. While it is true, Quay, back, close and the bet buttons do nothing.
        /// </summary>
        public bool DangQuay;
        public Mini3CayCardAnimation[] CardAniQuay;
        public GameObject ThanhTich, HuongDan;
        public GameObject CheckAuToSpinImage;
        public GameObject MsgChuaDatCuoc;
        public Text coinReceived;
        SmartFox sfs;
        public Text HuTxt;
        bool isShowCashAnim;
        /// <summary>
        /// True between sending a spin and receiving its reply, so the settled animation of the
        /// previous deal cannot clear DangQuay early.
        /// </summary>
        bool choKetQua;
        /// <summary>
        /// Resting place of the win label, captured at Start so that every rise starts and ends
        /// there.
        /// </summary>
        Vector3 coinReceivedPos;
        /// <summary>
        /// One enumerator instance reused by AutoBtn, so stopping and starting resumes the same
        /// loop instead of stacking new ones.
        /// </summary>
        IEnumerator autoSpinRoutine;
        public GameObject LichSuBacayPopup;
        public GameObject spinIcon;
        public GameObject[] TyLePoker;
        bool end;
        public GameObject Mini3CayXepHang;
        public GameObject XepHangPanel;
        void Start()
        {
            ShowPopup();
            HuTxt.text = "0";
            autoSpinRoutine = AutoSpin();
            // Every card face is built from sprites in this folder, looked up by name in
            // SetImageToCard.
            PokerCard = Resources.LoadAll<Sprite>("Sprites/quanbai");
            coinReceivedPos = coinReceived.transform.localPosition;
        }
        public void btnLichSu()
        {
            LichSuBacayPopup.SetActive(true);
        }
        // Chức năng animation chia bài 
        void FixedUpdate()
        {
            

            // The last card's animation decides the state. A time of 0 (with the reply in) means
            // the deal has settled and spinning may resume. A time of 1 means the reveal has just
            // finished, so the win amount is shown once.
            if (CardAniQuay[SlotBai - 1].time == 0 && !choKetQua)
            {
                DangQuay = false;
            }
            else if (CardAniQuay[SlotBai - 1].time == 1 && !isShowCashAnim && cashReceiv > 0)
            {
                StartCoroutine(SetCoinReceived());
                isShowCashAnim = true;
            }

            // The checks above run even without a connection; the rest needs the shared
            // connection.
            if (!ConnectionManager.IsInitialized)
            {
                return;
            }

            // After a scene change the listener is attached again to the current connection.
            // Removing it first keeps it registered only once, so each reply is handled once.
            if (StaticData.CheckChangeScene == true)
            {
                sfs = ConnectionManager.Connection;
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                StaticData.CheckChangeScene = false;
            }

            if (sfs != null)
            {
                // SmartFox queues incoming events until ProcessEvents is called, so replies reach
                // ResponseReceived here, on the main thread, once per physics step.
                sfs.ProcessEvents();
            }
        }
        IEnumerator DelayAnim(GameObject go)
        {
            yield return new WaitForSeconds(0.1f);
            go.SetActive(false);
        }
        /// <summary>
        /// Reopening the panel clears any wait for a reply and any auto-spin flag, so a spin left
        /// pending while the panel was hidden does not lock the buttons.
        /// </summary>
        void OnEnable()
        {
            coinReceived.gameObject.SetActive(false);
            CheckAuToSpinImage.SetActive(false);
            isShowCashAnim = false;
            choKetQua = false;
            checkAutoSpin = false;
            DangQuay = false;
        }
        /// <summary>
        /// Destroys every leaderboard row and empties the list. It is used before the list is
        /// rebuilt and when leaving through the back button.
        /// </summary>
        public void ResetState()
        {
            for (int i = 0; i < lsXepHang.Count; i++)
            {
                Destroy(lsXepHang[i]);
            }
            lsXepHang.Clear();
        }
        /// <summary>
        /// Nhận event từ server
        /// </summary>
        /// <param name="evt"></param>
        void ResponseReceived(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];
            SFSObject pars = (SFSObject)evt.Params["params"];
            Debug.Log(cmd);
            // Every extension reply passes through here; commands other than these two are logged
            // and ignored.
            switch (cmd)
            {
                case "MINI_BA_CAY_GET_STATE":
                    LoadState(pars);
                    break;
                case "MINI_BA_CAY_KQ":
                    ShowResult(pars);
                    break;
            }
        }
        public void ShowPopup()
        {
            if (!ConnectionManager.IsInitialized)
            {
                return;
            }

            // Removing before adding keeps a single registration, even though ShowPopup runs again
            // after each bet change.
            sfs = ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

            GetState();
        }
        public void GetState()
        {
            if (sfs != null)
            {
                Debug.Log("Send request: MINI_BA_CAY_GET_STATE");
                SFSObject pars = SFSObject.NewInstance();
                // Falls back to the lowest level when the price buttons are not yet enabled, as
                // can happen on the first Start.
                double mucCuoc = 100;
                if (Mini3CayPriceButton.Instance != null)
                {
                    mucCuoc = Mini3CayPriceButton.Instance.MucDatCuoc;
                }

                pars.PutDouble("mucCuoc", mucCuoc);
                pars.PutUtfString("deviceType", Config.PLATFORM);
                pars.PutUtfString("miniGame", "3Cay");
                pars.PutUtfString("cmd", "MINI_BA_CAY_GET_STATE");
                sfs.Send(new ExtensionRequest("MINI_BA_CAY_GET_STATE", pars));
            }
        }
        private void LoadState(SFSObject pars)
        {
            string message = pars.GetUtfString("message");
            // A false statusMini shows the server's message and leaves the labels and the jackpot
            // unchanged.
            if (!pars.GetBool("statusMini"))
            {
                ModalDialogInstance.Init().Show(message);
                return;
            }
            // Labels follow the order of dsMucCuoc, so ListButton needs at least as many entries.
            // Mini3CayPriceButton parses these same labels back into amounts, and levels other
            // than 100, 1000 and 10000 keep their old text.
            lsMucCuoc = pars.GetIntArray("dsMucCuoc").ToList();
            for (int i = 0; i < lsMucCuoc.Count; i++)
            {
                if (lsMucCuoc[i] == 100)
                {
                    Mini3CayPriceButton.Instance.ListButton[i].text = "100";
                }
                else if (lsMucCuoc[i] == 1000)
                {
                    Mini3CayPriceButton.Instance.ListButton[i].text = "1K";
                }
                else if (lsMucCuoc[i] == 10000)
                {
                    Mini3CayPriceButton.Instance.ListButton[i].text = "10K";
                }
            }

            double jackpot = pars.GetDouble("jackpotBanker");
            // double.Parse throws unless HuTxt holds a plain number, which is why Start seeds it
            // with "0".
            StartCoroutine(Commons.CurrencyChange(HuTxt, double.Parse(HuTxt.text), jackpot, 0.3f));
        }
        public void Quay_OnClick()
        {
            if (!ConnectionManager.IsInitialized)
            {
                return;
            }

            // Picks up the current connection if the stored one is missing or dropped, registering
            // the listener once as elsewhere.
            if (sfs == null || !sfs.IsConnected)
            {
                sfs = ConnectionManager.Connection;
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            }

            if (sfs != null)
            {
            Debug.Log("click quay");
               SFSObject pars = SFSObject.NewInstance();
                pars.PutDouble("mucCuoc", Mini3CayPriceButton.Instance.MucDatCuoc);
                pars.PutUtfString("deviceType", Config.PLATFORM);
                pars.PutUtfString("miniGame", "3Cay");
                pars.PutUtfString("cmd", "MINI_BA_CAY_QUAY");
                sfs.Send(new ExtensionRequest("MINI_BA_CAY_QUAY", pars));
            }
        }
        private void ShowResult(SFSObject pars)
            {
                  // Cleared before the status check, so even a refused spin lets FixedUpdate
                  // release DangQuay once the last card's time is 0.
                  choKetQua = false;
                  string message = pars.GetUtfString("message");
                    if (!pars.GetBool("statusMini"))
                    {
                        ModalDialogInstance.Init().Show(message);
                        return;
                    }
                    double jackpot = pars.GetDouble("jackpotBanker");
                    StartCoroutine(Commons.CurrencyChange(HuTxt, double.Parse(HuTxt.text), jackpot, 0.3f));
                // Card values follow the encoding decoded in SetImageToCard; only the first three
                // are used.
                List<int> lsCard = pars.GetIntArray("Mini3CayCards").ToList();
                SetImageToCard(lsCard[0], 0);
                SetImageToCard(lsCard[1], 1);
                SetImageToCard(lsCard[2], 2);
                int Mini3CayScore = pars.GetInt("Mini3CayScore");
                double AmountBet = pars.GetDouble("mucCuoc");
                cashReceiv = pars.GetDouble("cash");
                UserCash = pars.GetDouble("userCash");
                // Zero or negative amounts become 0, so FixedUpdate never shows a win label for a
                // loss.
                if (cashReceiv > 0)
                {
                    cashReceiv = cashReceiv;
                }
                else
                {
                    cashReceiv = 0;
                }
                // Setting each time to timeToLoop starts the cards moving again; FixedUpdate
                // watches the last one to end the spin.
                for (int i = 0; i < SlotBai; i++)
                {
                    CardAniQuay[i].time = CardAniQuay[i].timeToLoop;
                }
        }
        public void AutoBtn(GameObject autoSpinMark)
        {
            // Toggling works only with a positive bet level. The routine is resumed and paused
            // rather than recreated.
            if (Mini3CayPriceButton.Instance.MucDatCuoc > 0)
            {
                checkAutoSpin = !checkAutoSpin;
                if (checkAutoSpin)
                {
                    autoSpinMark.SetActive(true);
                    StartCoroutine(autoSpinRoutine);
                }
                else
                {
                    autoSpinMark.SetActive(false);
                    StopCoroutine(autoSpinRoutine);
                }
            }
        }
        /// <summary>
        /// Spins every 3 seconds while enabled. Calls made while a spin is still running fall
        /// through the DangQuay check in Quay. When the balance drops below the bet, it shows a
        /// dialog and ends.
        /// </summary>
        public IEnumerator AutoSpin()
        {
            while (true)
            {
                if (StaticData.baseUser.balances.RUB < Mini3CayPriceButton.Instance.MucDatCuoc)
                {
                    ModalDialogInstance.Init().Show(null,
                    "Số Sao còn lại của bạn không đủ!\nVui lòng nạp thêm Sao để tiếp tục chơi!",
                    null, null, null, null);
                    // A finished enumerator cannot run again, so a fresh one is stored for the
                    // next AutoBtn toggle.
                    autoSpinRoutine = AutoSpin();
                    checkAutoSpin = false;
                    CheckAuToSpinImage.SetActive(false);
                    break;
                }
                Quay();
                yield return new WaitForSeconds(3f);
            }
            yield return null;
        }
        public void BtnThanhTich_OnCLick()
        {
            LoadThanhTich();
            ThanhTich.SetActive(true);
        }
        public void BtnHuongDan_Onclick()
        {
            HuongDan.SetActive(true);
        }
        public void BtnBack_Onclick(GameObject go)
        {
            // Ignored mid-spin. Otherwise it clears this leaderboard and, if one exists, the one
            // in MiniPokerCardManager, then hides go.
            if (DangQuay == false)
            {
                ResetState();
                if (FindObjectOfType<MiniPokerCardManager>() != null)
                {
                    FindObjectOfType<MiniPokerCardManager>().ResetState();
                }
                
                go.SetActive(false);
            }

        }
        public void Quay()
        {
            // The balance is checked on the client from StaticData.baseUser before any request is
            // sent.
            if (StaticData.baseUser.balances.RUB < Mini3CayPriceButton.Instance.MucDatCuoc)
            {
                ModalDialogInstance.Init().Show(null,
                "Số Sao còn lại của bạn không đủ!\nVui lòng nạp thêm Sao để tiếp tục chơi!",
                null, null, null, null);
                return;
            }
            if (DangQuay == false)
            {
                // DangQuay and choKetQua are set before the request, so a second click or an
                // auto-spin tick is dropped until the reply arrives and the cards settle.
                StartCoroutine(spinButtonAnim());
                DangQuay = true;
                choKetQua = true;
                Quay_OnClick();
            }
        }
        private void SetImageToCard(int cardValue, int index)
        {
            // A face card from the previous deal was shifted by (-3, +5). This undoes that shift
            // first, so the position does not drift over repeated deals.
            if (cardNumber[index].HinhDaiDien.rectTransform.localScale.x == 1.2f)
            {
                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x + 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y - 5, 0);

            }
            // Suit is value % 4 and rank is value / 4 + 1. For example, 41 gives suit 1 ("tep",
            // "den") and rank 11, so the sprites are "jden", "tepbe" and "quanjden". A value of 0
            // gives "atden", "bichbe" and "bichto".
            int suitId = cardValue % 4;
            int valueId = cardValue / 4;
            string suitStr = string.Empty, pictureStr = string.Empty, rankStr = string.Empty;

            switch (suitId + 1)
            {
                case 1:
                    suitStr = "bich";
                    rankStr = "den";
                    break;
                case 2:
                    suitStr = "tep";
                    rankStr = "den";
                    break;
                case 3:
                    suitStr = "co";
                    rankStr = "do";
                    break;
                case 4:
                    suitStr = "ro";
                    rankStr = "do";
                    break;

            }
            // Ranks 11 to 13 use a picture sprite named from the rank and colour, at 1.2 scale.
            // Every other rank, ace included, uses the suit's "to" sprite at scale 1.
            switch (valueId + 1)
            {
                default:
                    if ((valueId + 1) == 1)
                    {
                        rankStr = "at" + rankStr;
                        pictureStr = suitStr + "to";
                        cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    else
                    {
                        rankStr = (valueId + 1) + rankStr;
                        pictureStr = suitStr + "to";
                        cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                    }
                    break;
                case 11:
                    rankStr = "j" + rankStr;
                    pictureStr = "quan" + rankStr;
                    cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                    break;
                case 12:
                    rankStr = "q" + rankStr;
                    pictureStr = "quan" + rankStr;
                    cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                    break;
                case 13:
                    rankStr = "k" + rankStr;
                    pictureStr = "quan" + rankStr;
                    cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                    cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                    break;


            }
            // Names are matched exactly; a card part with no matching sprite keeps whatever the
            // previous deal set.
            suitStr = suitStr + "be";
            Debug.Log(rankStr);
            for (int i = 0; i < PokerCard.Length; i++)
            {
                if (PokerCard[i].name == rankStr)
                {
                    cardNumber[index].GiaTri.sprite = PokerCard[i];
                }
                else if (PokerCard[i].name == suitStr)
                {
                    cardNumber[index].Chat.sprite = PokerCard[i];
                }
                else if (PokerCard[i].name == pictureStr)
                {
                    cardNumber[index].HinhDaiDien.sprite = PokerCard[i];
                }
            }
        }
        private IEnumerator SetCoinReceived()
        {
            float duration = 1f; // time to lerp
            float UpPixel = 20f; // lerp to this position
            Color c0 = new Color(1, 1, 1, 1);
            coinReceived.color = c0;
            coinReceived.text = Commons.GetFriendlyNumber(cashReceiv);
            coinReceived.gameObject.SetActive(true);
            // The label rises from its place at Start, even after a rise cut short by closing.
            float x = coinReceivedPos.x;
            float y = coinReceivedPos.y;
            float z = coinReceivedPos.z;
            float newY = y + UpPixel;
            // t grows by deltaTime each frame, so the loop lasts about 1.5 s. Mathf.Lerp clamps t
            // at 1, so the label reaches +20 and alpha 0.3 after 1 s and holds there for the last
            // half second.
            for (float t = 0; t < 1.5f; t += Time.deltaTime / duration)
            {
                Color newColor = new Color(1, 1, 1, Mathf.Lerp(1f, 0.3f, t));
                Vector3 newPos = new Vector3(x, Mathf.Lerp(y, newY, t), z);
                coinReceived.color = newColor;
                coinReceived.transform.localPosition = newPos;
                yield return null;
            }

            coinReceived.gameObject.SetActive(false);
            coinReceived.transform.localPosition = new Vector3(x, y, z);
            // Cleared here so that the next reveal can show its own win.
            isShowCashAnim = false;
        }

        /// <summary>
        /// Bubble sort of GiaTriBai in ascending order. For {9, 2, 5}: at i = 0, 9 and 2 swap to
        /// give {2, 9, 5}; at i = 1, 9 and 5 swap to give {2, 5, 9}.
        /// </summary>
        private void SapXepGiaTriBai()
        {
            int temp;
            for (int i = 0; i < SlotBai; i++)
                for (int j = SlotBai - 1; j > i; j--)
                {
                    if (GiaTriBai[j - 1] > GiaTriBai[j])
                    {
                        temp = GiaTriBai[j - 1];
                        GiaTriBai[j - 1] = GiaTriBai[j];
                        GiaTriBai[j] = temp;
                    }
                }

        }
        public void BtnCloseClick()
        {
            // Closing is refused during a spin; otherwise the panel's parent is hidden after 0.5
            // s.
            if (DangQuay == false)
            {
                StartCoroutine(DelayClose());
            }
        }
        IEnumerator DelayClose()
        {
            yield return new WaitForSeconds(0.5f);
            // Restores the HUD flag and scale before hiding the parent.
            HUDCanvas.Instance.isDisplayMiniGame = false;
            HUDCanvas.Instance.transform.localScale = new Vector3(1, 1, 1);
            transform.parent.gameObject.SetActive(false);

        }

        public void LoadThanhTich()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();

            // The rows of the list received replace the ones shown.
            StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "leader-board/get-top-winners-bacay-mini", dict, (www) =>
            {
                // Rows are replaced only on success. On error the previous rows stay and a dialog
                // is shown.
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    ResetState();
                    // Expects a JSON object whose "data" array holds username, betAmt, wonAmt,
                    // desc and time for each row; a missing key throws.
                    IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    IList rows = (IList)data["data"];
                    for (int i = 0; i < rows.Count; i++)
                    {
                        IDictionary chitiet = (IDictionary)rows[i];

                        string username = chitiet["username"].ToString();
                        double bet = double.Parse(chitiet["betAmt"].ToString());
                        double received_cash_amount = double.Parse(chitiet["wonAmt"].ToString());
                        string desc = chitiet["desc"].ToString();
                        double time = double.Parse(chitiet["time"].ToString());

                        GameObject lichSuObj = Instantiate(Mini3CayXepHang);
                        // time counts milliseconds since the Unix epoch in UTC and is shown in
                        // local time; 86400000 is one day after the epoch.
                        DateTime converted_time = new DateTime(1970, 1, 1, 0, 0, 0, 0).AddMilliseconds(time).ToLocalTime();
                        // The five Text children are filled by position, so the child order of the
                        // Mini3CayXepHang prefab decides which column gets which value.
                        lichSuObj.GetComponentsInChildren<Text>()[0].text = converted_time.ToString("dd-MM-yyyy\n HH:mm:ss");

                        lichSuObj.GetComponentsInChildren<Text>()[1].text = username;
                        lichSuObj.GetComponentsInChildren<Text>()[2].text = Commons.GetFriendlyNumber(bet) + " Xu";
                        lichSuObj.GetComponentsInChildren<Text>()[3].text = Commons.GetFriendlyNumber(received_cash_amount) + " Xu";
                        lichSuObj.GetComponentsInChildren<Text>()[4].text = desc;

                        // Passing false keeps the row's local layout values when it joins the
                        // panel.
                        lichSuObj.transform.SetParent(XepHangPanel.transform, false);
                        lsXepHang.Add(lichSuObj);
                    }

                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                    return;
                }
                
            }));
        }
        /// <summary>
        /// Reads milliseconds since the epoch with no local conversion; "1000" gives one second
        /// past it.
        /// </summary>
        public static DateTime ConvertUnixTimeStamp(string unixTimeStamp)
        {
            DateTime dateTime = new DateTime(1970, 1, 1);
            return dateTime.AddMilliseconds(Convert.ToDouble(unixTimeStamp));
        }
        float grabOffsetX, grabOffsetY;
        /// <summary>
        /// Stores the offset between the panel and the pointer, so dragging moves the panel without
        /// snapping it to the cursor.
        /// </summary>
        public void OnPointerDown()
        {
            isPointerDown = true;
            float x = Input.mousePosition.x;
            float y = Input.mousePosition.y;
            grabOffsetX = this.transform.position.x - x;
            grabOffsetY = this.transform.position.y - y;
        }
        public void Panel_OnDrag()
        {
            if (isPointerDown)
            {
                float x = Input.mousePosition.x;
                var y = Input.mousePosition.y;
                this.transform.position = new Vector2(x + grabOffsetX, y + grabOffsetY);
            }
        }
        public void Panel_OnEndDrag()
        {
            isPointerDown = false;
        }
        public IEnumerator spinButtonAnim()
        {
            Vector3 oldPos = spinIcon.transform.localPosition;
            // Dips the spin icon 90 units in 0.15 s, pauses 0.05 s, then returns it in 0.05 s to
            // the position read at the start.
            Vector3 newPos = new Vector3(oldPos.x, oldPos.y - 90f, oldPos.z);

            yield return StartCoroutine(Commons.MoveObjectToLocalPos(spinIcon, newPos, Vector3.one, 0.15f));
            yield return new WaitForSeconds(0.05f);
            yield return StartCoroutine(Commons.MoveObjectToLocalPos(spinIcon, oldPos, Vector3.one, 0.05f));
            yield break;
        }
    }
