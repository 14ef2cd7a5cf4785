/*
 * Runs an exchange panel with three tabs: card redemption, item redemption and an agent list. Each
 * tab button calls GetData with an index that picks the endpoint and parameters. The coroutine
 * callback then destroys that tab's old rows and builds new ones from the returned data array. A
 * card load also fills two static price arrays, which CheckLoaiThe reads by position when a
 * carrier is picked, spawning detail rows under list. Purchases go through PostCardData, and
 * click_ThanhToan validates the form and asks for confirmation first. Dropdown arrows rotate 180
 * degrees on every open and close.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Utility;
using System;
using TELRINIA.Entities;
using Syrevia;
using Facebook.MiniJSON;
using TELRINIA.UI.Prefaps;
using UnityEngine.Networking;
namespace Syrevia.Game
{
    /// <summary>
    /// Serialized with JsonUtility.ToJson, so each public field becomes a JSON key of the same name
    /// in the purchase request.
    /// </summary>
    public class CardJSonBody
    {
        public string userId;
        public string commodityCode;
        public string paidCCY;
    }
    public class DoiThuongController : MonoBehaviour
    {
        public Image DoiTheActive, DoiQuaActive; //Button tren panel de thay doi anh show chon che do doi thuong
        public Text txtNhaMang, txtMenhGia, txtGiaBan, txtInputCapcha, txtCapcha;
        public GameObject ArrowChonNhaMang, ArrowChonMenhGia, PanelNhaMang, PanelMenhGia;
        public Text txtReport;

        /// <summary>
        /// click_ThanhToan posts whatever these hold when the buyer confirms. This class never
        /// assigns them itself.
        /// </summary>
        public string commodityCode;
        public string paidCCY;

        /// <summary>
        /// Set only by btnProvider_Click for the three known provider codes, and cleared in
        /// OnEnable.
        /// </summary>
        private bool isClickChonNhaMang = false;
        /// <summary>
        /// This class only clears this flag, in OnEnable. click_ThanhToan refuses to continue while
        /// it is false.
        /// </summary>
        public bool isClickChonMenhGia = false;

        public GameObject cardInfo; //prefabitem cho doi the
        public GameObject DoiQuaItem; //prefabitem cho doi qua
        public GameObject LichSuItem; //prefabitem cho lich su (da bo)
        public GameObject DaiLyItem; //prefabitem cho dai ly
        public GameObject DoiThePanel, DoiQuaPanel, DaiLyPanel;
        public Text txtDoiThe, txtDoiVatPham;
        public GameObject imgItemDoiThe;

        public Transform CardInfoPanel; //transform cho prefabitem doi the
        public Transform DoiQuaItemPanel; //transform cho prefabitem doi qua
        public Transform DaiLyItemPanel; //transform cho prefabitem Dai ly
        /// <summary>
        /// These lists keep the spawned rows so the next load of the same tab can destroy them.
        /// ListDoiTheInfo index i lines up with index i of list_menhgia and list_Sao.
        /// </summary>
        public List<GameObject> ListDoiTheInfo = new List<GameObject>(); //rau luu nhung item the doi thuong
        public List<GameObject> ListDoiQuainfo = new List<GameObject>(); //rau luu nhung item the doi qua

        public GameObject PrefabItem; //prefab item chi tiet the
        public Transform list; //transform cho prefab item chi tiet the

        public GameObject btnDoiThe; //button doi the
        public GameObject btnDoiQua; //button doi qua

        private bool checkGetDataDOiThuong = false;
        private bool checkGetDataDoiQua = false;
        private bool checkGetDataLichSu = false;
        private bool checkGetDataDaily = false;

        /// <summary>
        /// Holds the most recently spawned card row. It is reused by each pass of the card loop.
        /// </summary>
        private GameObject card; //gameobject card
        /// <summary>
        /// Static arrays are resized on every non-empty card-tab load and hold the card prices that
        /// CheckLoaiThe reads by card index.
        /// </summary>
        private static double[] list_menhgia; //list menh gia the
        private static double[] list_Sao; //list so sao
        /// <summary>
        /// Set from whichever tab last returned a non-empty array.
        /// </summary>
        private int dataCount;

        /// <summary>
        /// These paths are relative. Paths 3 and 4 go to the Blaze endpoint, the rest to Main.
        /// </summary>
        private string DoiThePath = "trade/get-available-card-list";
        private string DoiQuaPath = "trade/get-available-item-list";
        private string LichSuDoiThePath = "user/get-last-card-buy-trans";
        private string LichSuDoiThuongPath = "user/get-last-item-buy-trans";
        private string DaiLyPath = "cms/get-brokers-list";

        Color inactiveTabColor = new Color32(255, 141, 66, 255);

        private void OnEnable()
        {
            // Detail rows from the previous visit are destroyed, and both dropdowns are closed
            // without rotating their arrows. OnDisable has already turned back any arrow whose
            // panel was open.
            RefreshTranform();
            txtNhaMang.text = "Chọn nhà mạng ...";
            isClickChonMenhGia = false;
            isClickChonNhaMang = false;
            PanelMenhGia.SetActive(false);
            PanelNhaMang.SetActive(false);
            GenerateCapcha();
            // The card tab wins when both flags are 1. When neither flag is 1, no tab data is
            // loaded.
            if (StaticData.CARD_BUY_ENABLED == 1)
                BtnDoiThe_Click();
            else if (StaticData.ITEM_BUY_ENABLE == 1)
                BtnDoiQua();
        }

        private void OnDisable()
        {
            // Turns back the arrow of any dropdown left open, so the arrow is back in its closed
            // position for the next enable.
            if (PanelNhaMang.activeSelf)
            {
                ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
            }
            if (PanelMenhGia.activeSelf)
            {
                ArrowChonMenhGia.gameObject.transform.Rotate(0, 0, 180);
            }
        }

        //1 là đổi thẻ, 2 là đổi vật phẩm, 3 là lịch sử đổi thẻ, 4 là lịch sử đổi vật phẩm, 5 là đại lý
        public void GetData(int index)
        {
            // userId is sent for every index. An index outside 1 to 5 leaves path empty, and the
            // request is still sent.
            Dictionary<string, string> param = new Dictionary<string, string>();
            param.Add("userId", StaticData.user.userId);
            Commons.URLEndpoint epType = Commons.URLEndpoint.Main;
            string path = string.Empty;

            // History indexes 3 and 4 also send a page size of 10. Index 5 adds the build string
            // from ClientInfo.
            switch (index)
            {
                case 1:
                    path = DoiThePath;
                    break;
                case 2:
                    path = DoiQuaPath;
                    break;
                case 3:
                    path = LichSuDoiThePath;
                    epType = Commons.URLEndpoint.Blaze;
                    param.Add("size", "10");
                    break;
                case 4:
                    path = LichSuDoiThuongPath;
                    epType = Commons.URLEndpoint.Blaze;
                    param.Add("size", "10");
                    break;
                case 5:
                    path = DaiLyPath;
                    epType = Commons.URLEndpoint.Main;
                    string clientInfo = new ClientInfo().buildInfo;
                    param.Add("buildInfo", clientInfo);
                    break;
            }
            StartCoroutine(Commons.GetDataAPI(epType, path, param, delegate (UnityWebRequest www)
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    IDictionary invDict = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    IList data = (IList)invDict["data"];
                    // An empty array leaves the current rows, the price arrays and dataCount
                    // untouched.
                    if (data.Count > 0)
                    {
                        dataCount = data.Count;
                        switch (index)
                        {
                            case 1:
                                // The arrays are reallocated to the response size and filled in
                                // the same loop as the rows. Example: three cards give arrays of
                                // length 3 and rows at indices 0 to 2 that match them one to one.
                                list_menhgia = new double[dataCount];
                                list_Sao = new double[dataCount];
                                // Destroys the old rows from the end toward the start, then clears
                                // the list so it holds only the rows built below.
                                for (int i = ListDoiTheInfo.Count - 1; i >= 0; i--)
                                {
                                    Destroy(ListDoiTheInfo[i]);
                                }
                                ListDoiTheInfo.Clear();
                                for (int i = 0; i < data.Count; i++)
                                {
                                    IDictionary d = (IDictionary)data[i];
                                    string cardType = d["cardType"].ToString();
                                    // double.Parse throws on a missing or non-numeric value, which
                                    // aborts the rest of this rebuild.
                                    double value = double.Parse(d["value"].ToString());
                                    double price = double.Parse(d["price"].ToString());
                                    string commodityCode1 = d["commodityCode"].ToString();
                                    string priceCCY = d["priceCCY"].ToString();
                                    list_menhgia[i] = value;
                                    list_Sao[i] = price;
                                    // Spawned at the controller's position, then reparented with
                                    // worldPositionStays false so the panel's layout places the
                                    // row.
                                    card = Instantiate(cardInfo, this.transform.position, Quaternion.identity);
                                    ListDoiTheInfo.Add(card);
                                    card.GetComponent<CardDoiThuongInfo>().loaiThe.text = cardType;
                                    Debug.Log(cardType);
                                    card.GetComponent<CardDoiThuongInfo>().menhGia.text = Commons.GetFriendlyNumber(value) + " VND";
                                    card.GetComponent<CardDoiThuongInfo>().giaTri.text = Commons.GetFriendlyNumber(price);
                                    // Each row carries its own commodity code and currency.
                                    card.GetComponent<CardDoiThuongInfo>().commodityCode = commodityCode1;
                                    card.GetComponent<CardDoiThuongInfo>().paidCCY = priceCCY;
                                    card.transform.SetParent(CardInfoPanel, false);
                                }
                                break;

                            case 2:
                                // Same rebuild as the card tab, but item rows never touch the
                                // price arrays.
                                for (int i = ListDoiQuainfo.Count - 1; i >= 0; i--)
                                {
                                    Destroy(ListDoiQuainfo[i]);
                                }
                                ListDoiQuainfo.Clear();
                                for (int i = 0; i < data.Count; i++)
                                {
                                    IDictionary d = (IDictionary)data[i];
                                    string title = d["title"].ToString(); ;
                                    string itemtype = d["itemType"].ToString(); ;
                                    string image = d["image"].ToString(); ;
                                    double value = double.Parse(d["value"].ToString());
                                    double price = double.Parse(d["price"].ToString());
                                    string commodityCode1 = d["commodityCode"].ToString();
                                    string priceCCY = d["priceCCY"].ToString();
                                    GameObject giftRow = Instantiate(DoiQuaItem);
                                    ListDoiQuainfo.Add(giftRow);
                                    giftRow.GetComponent<DoiQuaItem>().LoaiQuaTxt.text = title;
                                    giftRow.GetComponent<DoiQuaItem>().itemValueTxt.text = Commons.GetFriendlyNumber(value) + " VND";
                                    giftRow.GetComponent<DoiQuaItem>().itemPriceTxt.text = Commons.GetFriendlyNumber(price);
                                    giftRow.GetComponent<DoiQuaItem>().commodityCode = commodityCode1;
                                    giftRow.GetComponent<DoiQuaItem>().paidCCY = priceCCY;
                                    giftRow.transform.SetParent(DoiQuaItemPanel, false);
                                    // The image is requested by URL after the row is already
                                    // parented and filled.
                                    giftRow.GetComponent<DoiQuaItem>().SetImgByUrl(image);
                                }
                                break;

                            // The history responses are fetched but produce no rows here.
                            case 3:
                                break;

                            case 4:
                                break;

                            case 5:
                                // Unity defers Destroy to the end of the frame, so destroying
                                // children while iterating the panel's transform is allowed.
                                foreach (Transform child in DaiLyItemPanel)
                                    Destroy(child.gameObject);
                                if (data != null)
                                {
                                    for (int i = 0; i < data.Count; i++)
                                    {
                                        IDictionary d = (IDictionary)data[i];
                                        // Row numbers start at 1.
                                        string rowNumber = (i + 1).ToString();
                                        string name = d["name"].ToString();
                                        string phone = d["phone"].ToString();
                                        string address = d["address"].ToString();
                                        string fbLink = d["fbLink"].ToString();
                                        GameObject agentRow = Instantiate(DaiLyItem, this.transform.position, Quaternion.identity);
                                        // Relies on the prefab having at least five Text
                                        // components. In hierarchy order they receive the number,
                                        // name, phone, address and link.
                                        agentRow.GetComponentsInChildren<Text>()[0].text = rowNumber;
                                        agentRow.GetComponentsInChildren<Text>()[1].text = name;
                                        agentRow.GetComponentsInChildren<Text>()[2].text = phone;
                                        agentRow.GetComponentsInChildren<Text>()[3].text = address;
                                        agentRow.GetComponentsInChildren<Text>()[4].text = fbLink;
                                        agentRow.transform.SetParent(DaiLyItemPanel, false);
                                    }
                                }
                                break;
                        }
                    }
                }
                else
                {
                    // Any transport error shows the same connection dialog, whatever the tab.
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                }
            }));
        }

        private void RefreshTranform()
        {
            // Removes every spawned detail row. Does nothing if list is unassigned.
            if (list != null)
            {
                foreach (Transform child in list)
                    Destroy(child.gameObject);
            }
        }

        public void SetTrangThaiGiaoDich(int index, Text gd)
        {
            // Maps status codes 0 to 3 to fixed labels. Any other value leaves gd's text as it
            // was.
            switch (index)
            {
                case 0:
                    gd.text = "Duyệt";
                    break;

                case 1:
                    gd.text = "Đang chờ duyệt";
                    break;

                case 2:
                    gd.text = "Đã hủy";
                    break;

                case 3:
                    gd.text = "Spam";
                    break;
            }
        }

        //2 để xử lý đổi vật phẩm, 1 để đổi thẻ
        public void PostCardData(int index, string myCommodityCode, string myPaidCCY)
        {
            // Index 1 buys a card and 2 buys an item. Any other index leaves path empty, and the
            // post is still sent.
            string path = string.Empty;
            switch (index)
            {
                case 1:
                    path = "trade/buy-card";
                    break;
                case 2:
                    path = "trade/buy-item";
                    break;
            }

            CardJSonBody postData = new CardJSonBody
            {
                userId = StaticData.user.userId,
                commodityCode = myCommodityCode,
                paidCCY = myPaidCCY
            };
            StartCoroutine(Commons.PostData(path, JsonUtility.ToJson(postData), StaticData.user.accessToken, delegate (UnityWebRequest www)
            {
                if (www.error == null)
                {
                    IDictionary invDict = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    string statusCode = invDict["statusCode"].ToString();
                    // Only the "Ok" status reaches the per-index handling of data.
                    if (statusCode == "Ok")
                    {
                        switch (index)
                        {
                            case 1:
                                IDictionary dataBuyCard = (IDictionary)invDict["data"];
                                // A state of 1 shows the first server message. Execution then
                                // still goes on to the cards list, so a second dialog can follow
                                // it.
                                if (dataBuyCard.Contains("state"))
                                {
                                    int state = int.Parse(dataBuyCard["state"].ToString());
                                    if (state == 1)
                                    {
                                        IList msgError = (IList)invDict["messages"];
                                        string msg = msgError[0].ToString();
                                        Debug.Log(msg);
                                        ModalDialogInstance.Init().Show("THÔNG BÁO", msg, null, null, null, null);
                                    }
                                }
                                // Only the last card's fields are read, and they are shown to the
                                // buyer.
                                IList cards = (IList)dataBuyCard["cards"];
                                if (cards.Count > 0)
                                {
                                    IDictionary f = (IDictionary)cards[cards.Count - 1];
                                    string value = f["amount"].ToString();
                                    string serial = f["serial"].ToString();
                                    string code = f["code"].ToString();
                                    string expired = f["expired"].ToString();
                                    // The amount is parsed only for formatting. Serial, code and
                                    // expiry are shown exactly as received.
                                    ModalDialogInstance.Init().Show("THÔNG BÁO", "Đổi thẻ thành công!\nMệnh giá: " + Commons.GetFriendlyNumber(double.Parse(value)) + " VND\nSeri: " + serial + "\nMã thẻ: " + code + "\nHạn sử dụng: " + expired, null, null, null, null);
                                }
                                break;

                            case 2:
                                IDictionary dataBuyItem = (IDictionary)invDict["data"];
                                // For an item purchase, only a state of 1 produces a dialog. Any
                                // other state, or no state at all, shows nothing.
                                if (dataBuyItem.Contains("state"))
                                {
                                    int state = int.Parse(dataBuyItem["state"].ToString());
                                    if (state == 1)
                                    {
                                        IList msgError = (IList)invDict["messages"];
                                        string msg = msgError[0].ToString();
                                        Debug.Log(msg);
                                        ModalDialogInstance.Init().Show("THÔNG BÁO", msg, null, null, null, null);
                                    }
                                }
                                break;
                        }
                    }
                    else if (statusCode == "InsufficientMoney")
                    {
                        // Both non-Ok branches show the first entry of messages, with a
                        // close-button label.
                        IList messages = (IList)invDict["messages"];
                        string msg = messages[0].ToString();
                        ModalDialogInstance.Init().Show("THÔNG BÁO", msg, "ĐÓNG", null, null, null);
                    }
                    else
                    {
                        IList messages = (IList)invDict["messages"];
                        string msg = messages[0].ToString();
                        ModalDialogInstance.Init().Show("THÔNG BÁO", msg, "ĐÓNG", null, null, null);
                    }
                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                }
            }));
        }

        /// <summary>
        /// loaiThe is the provider code from btnProvider_Click, so a row matches only when its
        /// card-type text equals that code exactly.
        /// </summary>
        private void CheckLoaiThe(string loaiThe)
        {
            RefreshTranform();
            // Rows that match are shown and get a detail row priced from the arrays at the same
            // index, and the rest are hidden. Example: rows VT, MB, VT with provider "VT" show
            // rows 0 and 2 and spawn two detail rows. With no cards loaded, the loop doesn't run.
            for (int i = 0; i < ListDoiTheInfo.Count; i++)
            {
                Debug.Log("size: " + list_menhgia.Length + ", pos: " + i);
                if (ListDoiTheInfo[i].GetComponent<CardDoiThuongInfo>().loaiThe.text == loaiThe)
                {
                    ListDoiTheInfo[i].SetActive(true);
                    GameObject item = Instantiate(PrefabItem, this.transform.position, Quaternion.identity);
                    item.transform.SetParent(list, false);
                    item.GetComponent<CardDetailItem>().txtMenhGia.text = Commons.GetFriendlyNumber(list_menhgia[i]) + " VNĐ";
                    item.GetComponent<CardDetailItem>().txtKhuyenMai.text = string.Empty;
                    item.GetComponent<CardDetailItem>().txtTongSao.text = Commons.GetFriendlyNumber(list_Sao[i]) + " SAO";
                }
                else
                {
                    ListDoiTheInfo[i].SetActive(false);
                }
            }
        }

        public void BtnDoiThe_Click()
        {
            // The request starts and the panels switch at once. The new rows appear only when the
            // response arrives.
            GetData(1);
            checkGetDataDOiThuong = true;
            DoiThePanel.SetActive(true);
            DoiQuaPanel.SetActive(false);
            DaiLyPanel.SetActive(false);
            DoiTheActive.gameObject.SetActive(true);
            DoiQuaActive.gameObject.SetActive(false);
            txtDoiThe.color = Color.yellow;
            txtDoiVatPham.color = inactiveTabColor;
        }

        public void BtnDaiLy_Click()
        {
            // The card and item indicator images are left as they were, and both tab labels take
            // the inactive color.
            GetData(5);
            checkGetDataDaily = true;
            DoiThePanel.SetActive(false);
            DaiLyPanel.SetActive(true);
            DoiQuaPanel.SetActive(false);
            txtDoiVatPham.color = inactiveTabColor;
            txtDoiThe.color = inactiveTabColor;
        }

        public void BtnDoiQua()
        {
            GetData(2);
            checkGetDataDoiQua = true;
            DaiLyPanel.SetActive(false);
            DoiQuaPanel.SetActive(true);
            DoiThePanel.SetActive(false);
            DoiTheActive.gameObject.SetActive(false);
            DoiQuaActive.gameObject.SetActive(true);
            txtDoiThe.color = inactiveTabColor;
            txtDoiVatPham.color = Color.yellow;
        }

        public void btnProvider_Click(string provider)
        {
            // Each known code marks a carrier as chosen, shows its name and closes the list. It
            // also turns the arrow once, undoing the turn made when the list opened.
            switch (provider)
            {
                case "MB":
                    isClickChonNhaMang = true;
                    txtNhaMang.text = "MOBIFONE";
                    PanelNhaMang.SetActive(false);
                    ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
                    break;

                case "VT":
                    isClickChonNhaMang = true;
                    ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
                    txtNhaMang.text = "VIETTEL";
                    PanelNhaMang.SetActive(false);
                    break;

                case "VN":
                    isClickChonNhaMang = true;
                    ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
                    txtNhaMang.text = "VINAPHONE";
                    PanelNhaMang.SetActive(false);
                    break;
            }
            // Runs for any code, including unknown ones, which set no flag and leave the list
            // open.
            CheckLoaiThe(provider);
        }

        public void Close(GameObject go)
        {
            go.SetActive(false);
        }

        public void Open(GameObject go)
        {
            go.SetActive(true);
        }

        public void GenerateCapcha()
        {
            txtCapcha.text = Util.GetUniqueKey(4);
        }

        public void open_chon_nhamang()
        {
            // Both branches turn the arrow, so it flips with every toggle.
            if (!PanelNhaMang.activeSelf)
            {
                PanelNhaMang.SetActive(true);
                ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
            }
            else
            {
                PanelNhaMang.SetActive(false);
                ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
            }
        }

        public void open_chon_menhgia()
        {
            // The denomination list opens only after a carrier has been chosen.
            if (isClickChonNhaMang == false)
            {
                ModalDialogInstance.Init().Show("CẢNH BÁO", "Bạn nên chọn nhà mạng trước!", null, null, null, null);
                return;
            }
            else
            {
                if (!PanelMenhGia.activeSelf)
                {
                    PanelMenhGia.SetActive(true);
                    ArrowChonMenhGia.gameObject.transform.Rotate(0, 0, 180);
                }
                else
                {
                    PanelMenhGia.SetActive(false);
                    ArrowChonMenhGia.gameObject.transform.Rotate(0, 0, 180);
                }
            }
        }

        public void click_outside()
        {
            // Closes whichever dropdowns are open and turns back only their arrows.
            if (PanelNhaMang.activeSelf)
            {
                PanelNhaMang.SetActive(false);
                ArrowChonNhaMang.gameObject.transform.Rotate(0, 0, 180);
            }
            if (PanelMenhGia.activeSelf)
            {
                PanelMenhGia.SetActive(false);
                ArrowChonMenhGia.gameObject.transform.Rotate(0, 0, 180);
            }
        }

        public void click_ThanhToan()
        {
            // Checks run in this order: carrier, denomination, an empty code, then a mismatched
            // code. Each failure shows a timed message and draws a new code.
            if (isClickChonNhaMang == false)
            {
                StartCoroutine(Commons.showReportText(txtReport, "Bạn chưa chọn nhà mạng !!!"));
                GenerateCapcha();
                return;
            }
            else
            {
                if (isClickChonMenhGia == false)
                {
                    StartCoroutine(Commons.showReportText(txtReport, "Bạn chưa chọn mệnh giá thẻ !!!"));
                    GenerateCapcha();
                    return;
                }
                else
                {
                    if (txtInputCapcha.text.Length == 0)
                    {
                        StartCoroutine(Commons.showReportText(txtReport, "Bạn chưa nhập mã xác minh !!!"));
                        GenerateCapcha();
                    }
                    else
                    {
                        if (!(txtInputCapcha.text.ToUpper().Equals(txtCapcha.text)))
                        {
                            StartCoroutine(Commons.showReportText(txtReport, "Mã xác minh vừa nhập không chính xác !!!"));
                            GenerateCapcha();
                        }
                        else
                        {
                            // The question is built from the price, carrier and denomination
                            // labels as they are displayed.
                            string ThongBao = "Bạn có muốn đổi " + txtGiaBan.text + " lấy thẻ " + txtNhaMang.text + " " + txtMenhGia.text + "?";
                            ModalDialogInstance.Init().Show(null, ThongBao, "HỦY BỎ", null, "ĐỒNG Ý", delegate
                            {
                                // Runs only if the buyer confirms, and always uses the
                                // card-purchase path.
                                PostCardData(1, commodityCode, paidCCY);
                            });
                            // A new code is drawn as soon as the dialog opens, whether or not the
                            // buyer confirms.
                            GenerateCapcha();
                        }
                    }
                }
            }
        }
    }
}
