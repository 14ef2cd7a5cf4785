/*
 * Fills a scrollable list with history rows fetched from the server, one tab of rows per server
 * path. OnEnable resets the headings and tab highlights, then calls loadHistory with the
 * jackpot-winners path or the game-transactions path, chosen by StaticData.isLoadJackpotHistory.
 * loadHistory highlights the tab, disables the tab buttons, clears List and requests 50 records.
 * Its callback picks one builder coroutine by path. Each builder sets its headings, instantiates
 * one prefab row per record, then clears isLoading and re-enables the tab buttons, so the tabs
 * stay locked from the request until a builder or an error branch finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Syrevia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Events;
using TELRINIA.Utility;
using Facebook.MiniJSON;
using TELRINIA.UI.Prefaps;

public class LoadHistory : MonoBehaviour
{
    /// <summary>
    /// Parent for the instantiated rows. RefreshList destroys its children, and RefreshParentLayout
    /// reads a ContentSizeFitter from it.
    /// </summary>
    public Transform List;
    /// <summary>
    /// Row prefab for every builder except the MPS_Slot case. Builders read HistoryIItem or
    /// ItemTopUser and Button from it, so it must carry whatever the active tab uses.
    /// </summary>
    public GameObject PrefabItem;
    /// <summary>
    /// Row prefab used only for MPS_Slot records, read through ItemTopUser.
    /// </summary>
    public GameObject HistorySlotItem;
    /// <summary>
    /// Column headings. When the array is non-empty, indexes 0 to 3 are written, so it needs at
    /// least four entries.
    /// </summary>
    public Text[] txtTitles;
    /// <summary>
    /// Tab highlights: index 0 to 3 match the game, deposit, withdraw and exchange paths in
    /// highlightButton.
    /// </summary>
    public Image[] img_active;
    public GameObject ButtonTabs;
    /// <summary>
    /// loadHistory returns early while this is true. The builders and the empty-data branch set it
    /// back to false.
    /// </summary>
    bool isLoading = false;
    /// <summary>
    /// When empty, no gameType is sent and loadGameTrans builds generic rows. Otherwise the value
    /// is sent as a query parameter and rows are built per record type.
    /// </summary>
    public string gameType = string.Empty;
    /// <summary>
    /// Destroy takes effect only at the end of the frame, so old rows are still children for the
    /// rest of this frame. The y reset scrolls the content back to the top.
    /// </summary>
    private void RefreshList(Transform List)
    {
        if ((List != null))
        {
            foreach (Transform child in List)
            {
                Destroy(child.gameObject);
            }
        }
        if (List != null)
        {
            List.localPosition = new Vector3(List.localPosition.x, 0, List.localPosition.z);
        }
    }
    /// <summary>
    /// Hides every image, and callers then show at most one. The array must not be null, since
    /// Length is read first.
    /// </summary>
    private void RefreshImage(Image[] image)
    {
        if (image.Length > 0)
        {
            foreach (var item in image)
            {
                item.gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Blanks every heading so stale titles don't show while a tab loads. loadJackpotHistory writes
    /// no headings, so they stay blank for that tab.
    /// </summary>
    private void RefreshTextTitle(Text[] txtTitles)
    {
        if (txtTitles.Length > 0)
        {
            foreach (var item in txtTitles)
            {
                item.text = string.Empty;
            }
        }
    }
    /// <summary>
    /// GetComponentsInChildren also returns a Button on ButtonTabs itself and, by default, skips
    /// inactive children.
    /// </summary>
    private void interable_buttons(bool active)
    {
        if (ButtonTabs != null)
        {
            if (ButtonTabs.GetComponentsInChildren<Button>().Length > 0)
            {
                foreach (var item in ButtonTabs.GetComponentsInChildren<Button>())
                {
                    item.interactable = active;
                }
            }
        }
    }
    void OnEnable()
    {
        RefreshTextTitle(txtTitles);
        RefreshImage(img_active);
        // Shows the first highlight on open. loadHistory then clears all highlights, and for the
        // jackpot path none is shown again.
        if (img_active.Length > 0)
        {
            img_active[0].gameObject.SetActive(true);
        }
        // These match the headings loadGameTrans writes for the game-transaction tab.
        if (txtTitles.Length > 0)
        {
            txtTitles[0].text = "Thời gian";
            txtTitles[1].text = "Trạng thái";
            txtTitles[2].text = "Sao thay đổi";
            txtTitles[3].text = "Loại giao dịch";
        }
        // In this class the flag is cleared only in btnClose, so the panel keeps opening on
        // jackpot winners until it is closed through that method.
        if (StaticData.isLoadJackpotHistory)
        {
            loadHistory("/leader-board/get-jackpot-winners");
        }
        else
            loadHistory("/user/get-last-game-trans");
    }

    /// <summary>
    /// Resets the jackpot flag before hiding, so the next OnEnable loads game transactions unless
    /// the flag is set again.
    /// </summary>
    public void btnClose()
    {
        StaticData.isLoadJackpotHistory = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Clears all highlights, then shows the one whose index matches the path. The jackpot path and
    /// unknown paths leave none shown. The null check comes after the clear, so a null path still
    /// hides every highlight.
    /// </summary>
    void highlightButton(string buttonPath)
    {
        RefreshImage(img_active);
        if (img_active.Length > 0)
        {
            if (buttonPath == null)
                return;
            switch (buttonPath)
            {
              
                case "/user/get-last-game-trans":
                    img_active[0].gameObject.SetActive(true);
                    break;
                case "/user/get-last-depo-trans":
                    img_active[1].gameObject.SetActive(true);
                    break;
                case "/user/get-last-withdraw-trans":
                    img_active[2].gameObject.SetActive(true);
                    break;
                case "/user/get-last-ex-trans":
                    img_active[3].gameObject.SetActive(true);
                    break;

            }
        }
    }
    /// <summary>
    /// The server path picks the request, the tab highlight and which builder coroutine
    /// handles the reply.
    /// </summary>
    public void loadHistory(string path)
    {
        // A call while the flag is set does nothing: no highlight, no clearing and no request.
        if (isLoading)
        {
            return;
        }
        highlightButton(path);
        // The tabs stay non-interactable until the callback's empty-data or error branch, or the
        // chosen builder, turns them back on.
        interable_buttons(false);
        RefreshList(List);
        RefreshTextTitle(txtTitles);
        Dictionary<string, string> query = new Dictionary<string, string>();
        // StaticData.user must be set before this runs, since its userId is read directly.
        query.Add("userId", StaticData.user.userId);
        query.Add("size", "50");
        if (gameType != string.Empty)
        {
            query.Add("gameType", gameType);
        }
        Debug.Log(gameType);

        // The coroutine belongs to this component, so btnClose deactivating the panel with
        // SetActive(false) stops it.
        StartCoroutine(Syrevia.Commons.GetDataAPI(Commons.URLEndpoint.Blaze, path, query, delegate (UnityWebRequest www)
        {
            Debug.Log(path);
            Debug.Log(www.downloadHandler.text);
            if (www.error == null)
            {
                // MiniJSON yields IDictionary for objects and IList for arrays, with numbers as
                // long or double. That is why each builder parses fields through ToString.
                var jsonDict = Json.Deserialize(www.downloadHandler.text) as IDictionary;
                var data = jsonDict["data"] as IList;
                // Missing or empty data starts no builder, and the tabs are unlocked here instead.
                if (data != null && data.Count > 0)
                {
                    // During play, the first record is dropped while a spin runs or while
                    // CowBoyController reports checkDaoVang. If no spin is running, a
                    // CowBoyController must exist in the scene for this check. Removing the only
                    // record leaves an empty list, which is still passed on to a builder.
                    if (StaticData.IN_GAME_PLAY)
                    {
                        if (StaticData.isSpining || FindObjectOfType<CowBoyController>().checkDaoVang)
                        {
                            data.RemoveAt(0);
                        }
                    }
                    if (path != null)
                    {
                        switch (path)
                        {
                            
                            case "/leader-board/get-jackpot-winners":
                                StartCoroutine(loadJackpotHistory(data));
                                break;

                            case "/user/get-last-game-trans":
                                StartCoroutine(loadGameTrans(data));
                                break;
                            case "/user/get-last-depo-trans":
                                StartCoroutine(loadHistoryDepo(data));
                                break;
                            case "/user/get-last-withdraw-trans":
                                StartCoroutine(loadHistoryWithDraw(data));
                                break;
                            case "/user/get-last-ex-trans":
                                StartCoroutine(loadHistoryEx(data));
                                break;

                        }
                    }
                }
                else
                {
                    isLoading = false;
                    interable_buttons(true);
                }
            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                interable_buttons(true);
                return;
            }
        })); ;
    }
    /// <summary>
    /// Builds every row in one frame with no waits, then yields once. Each record needs username,
    /// betAmt, roomName, wonAmt, isJackpot and time. isJackpot falls back to false when TryParse
    /// fails, which happens on anything other than True or False (case ignored).
    /// </summary>
    IEnumerator loadJackpotHistory(IList data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            var dataItem = data[i] as IDictionary;
            GameObject UserItem = Instantiate(PrefabItem, transform.position, Quaternion.identity);
            UserItem.transform.SetParent(List, false);

            var userName = dataItem["username"].ToString();
            var betAmt = dataItem["betAmt"].ToString();
            var roomName = dataItem["roomName"].ToString();
            var wonAmt = dataItem["wonAmt"].ToString();
            var isJack = dataItem["isJackpot"].ToString();
            bool isJackpot;
            bool.TryParse(isJack, out isJackpot);
            // time is milliseconds since the Unix epoch in UTC and is shown in local time. For
            // example, 3,600,000 is one hour past the epoch before conversion. It prints the time
            // on the first line and the day-month-year on the second.
            var time = double.Parse(dataItem["time"].ToString());
            Debug.Log(isJack);
            System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            dateTime = dateTime.AddMilliseconds(time).ToLocalTime();
            var date = dateTime.ToString("HH:mm:ss\ndd-MM-yyyy");
            UserItem.GetComponent<ItemTopUser>().SetTopUser(date, userName, betAmt,
                wonAmt, isJackpot, roomName);
        }
        isLoading = false;
        interable_buttons(true);
        yield return null;
    }
    /// <summary>
    /// Waits 0.1 s, then adds one row every 0.02 s, so 50 records take about a second. Every record
    /// must carry gameType, roomId, reason, amt and time, even when its type gets no row.
    /// </summary>
    IEnumerator loadGameTrans(IList data)
    {
        if (txtTitles.Length > 0)
        {
            txtTitles[0].text = "Thời gian";
            txtTitles[1].text = "Trạng thái";
            txtTitles[2].text = "Sao thay đổi";
            txtTitles[3].text = "Loại giao dịch";
        }
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < data.Count; i++)
        {
            var dataItem = data[i] as IDictionary;
            var type = dataItem["gameType"].ToString();
            var roomId = dataItem["roomId"].ToString();
            var reason = dataItem["reason"].ToString();
            var amt = double.Parse(dataItem["amt"].ToString());
            var time = double.Parse(dataItem["time"].ToString());
            // With no gameType filter, each record gets a numbered generic row. UserItemIndex
            // counts from 1, so the first record is row 1.
            if (gameType == string.Empty)
            {
                GameObject UserItem = Instantiate(PrefabItem, transform.position, Quaternion.identity);
                UserItem.GetComponent<HistoryIItem>().UserItemIndex = i + 1;
                UserItem.GetComponent<HistoryIItem>().SetUp(roomId, reason, type, amt, time);
                UserItem.transform.SetParent(List, false);
            }
            else
            {
                // Records whose type has no case produce no row but still cost the per-row wait.
                switch (type)
                {
                    case "MPS_TaiXiuMini":
                        var jsonData = dataItem["exInfo"] as IDictionary;
                        var dicePoints = jsonData["dicePoints"] as IList; // store dice points
                        int sumPoints = 0;
                        string diceText = string.Empty;
                        // The sum is computed only for exactly three dice. Otherwise sumPoints
                        // stays 0 and the result reads Xỉu with no dice text. Example: dice 2, 3,
                        // 4 sum to 9, which is at most 10, giving Xỉu(2-3-4). Dice 4, 5, 6 sum to
                        // 15, giving Tài(4-5-6).
                        if (dicePoints != null && dicePoints.Count == 3)
                        {
                            sumPoints = int.Parse(dicePoints[0].ToString()) + int.Parse(dicePoints[1].ToString()) + int.Parse(dicePoints[2].ToString());
                            diceText += "(" + Syrevia.Extension.ForceString(dicePoints[0]) + "-" + Syrevia.Extension.ForceString(dicePoints[1]) + "-" + Syrevia.Extension.ForceString(dicePoints[2]) + ")";
                        }
                        string resultString = (sumPoints <= 10) ? "Xỉu" : "Tài";
                        resultString += diceText;
                        var sessionId = Syrevia.Extension.ForceString(jsonData["sessionId"]);
                        double bet = double.Parse(jsonData["initBetAmt"].ToString());
                        double reAmount = double.Parse(jsonData["returnAmt"].ToString());
                        var txSide = int.Parse(jsonData["txSide"].ToString());
                        // This case and MPS_Slot set no UserItemIndex.
                        GameObject UserItemtx = Instantiate(PrefabItem, transform.position, Quaternion.identity);
                        UserItemtx.GetComponent<HistoryIItem>().SetUpTaiXiu(sessionId, time, txSide, bet, reAmount, amt, resultString);
                        UserItemtx.transform.SetParent(List, false);
                        break;
                    // exInfo must hold bet and a cards array whose entries parse as integers.
                    case "MPS_BaCayMini":
                        var jsonBC = dataItem["exInfo"] as IDictionary;
                        double totalbet = double.Parse(jsonBC["bet"].ToString());
                        var cards = jsonBC["cards"] as IList;
                        List<int> cardBC = new List<int>();
                        for (var j = 0; j < cards.Count; j++)
                        {
                            var card = int.Parse(cards[j].ToString());
                            cardBC.Add(card);
                        }
                        GameObject UserItemBC = Instantiate(PrefabItem, transform.position, Quaternion.identity);
                        UserItemBC.GetComponent<HistoryIItem>().UserItemIndex = i + 1;
                        UserItemBC.GetComponent<HistoryIItem>().SetUpBaCay(totalbet, cardBC, amt, time);
                        UserItemBC.transform.SetParent(List, false);
                        break;
                    // Only the bet is read from exInfo. The record's reason is passed through as
                    // display text.
                    case "MPS_CaoThapMini":
                        var jsonCT = dataItem["exInfo"] as IDictionary;
                        double betCT = double.Parse(jsonCT["bet"].ToString());
                        GameObject UserItemCaoThap = Instantiate(PrefabItem, transform.position, Quaternion.identity);
                        UserItemCaoThap.GetComponent<HistoryIItem>().UserItemIndex = i + 1;
                        UserItemCaoThap.GetComponent<HistoryIItem>().SetUpPoker(betCT, reason, amt, time);
                        UserItemCaoThap.transform.SetParent(List, false);
                        break;
                    // Goes through SetUpBaCay with the same arguments as MPS_BaCayMini: bet, card
                    // ints, amount and time.
                    case "MPS_PokerMini":
                        var jsonPK = dataItem["exInfo"] as IDictionary;
                        double betPK = double.Parse(jsonPK["bet"].ToString());
                        var cardsPK = jsonPK["cards"] as IList;
                        List<int> cardPK = new List<int>();
                        for (var j = 0; j < cardsPK.Count; j++)
                        {
                            var card = int.Parse(cardsPK[j].ToString());
                            cardPK.Add(card);
                        }
                        GameObject UserItemPK = Instantiate(PrefabItem, transform.position, Quaternion.identity);
                        UserItemPK.GetComponent<HistoryIItem>().UserItemIndex = i + 1;
                        UserItemPK.GetComponent<HistoryIItem>().SetUpBaCay(betPK, cardPK, amt, time);
                        UserItemPK.transform.SetParent(List, false);
                        break;
                    case "MPS_SlotMini3x3":
                        var jsonSlot3x3 = dataItem["exInfo"] as IDictionary;
                        double bet3x3 = double.Parse(jsonSlot3x3["bet"].ToString());
                        double line3x3 = double.Parse(jsonSlot3x3["betLines"].ToString());
                        GameObject UserItemSlot3x3 = Instantiate(PrefabItem, transform.position, Quaternion.identity);
                        UserItemSlot3x3.GetComponent<HistoryIItem>().UserItemIndex = i + 1;
                        UserItemSlot3x3.GetComponent<HistoryIItem>().SetUpSlot(roomId, line3x3.ToString(), bet3x3, amt, time);
                        UserItemSlot3x3.transform.SetParent(List, false);
                        break;
                    // Uses the HistorySlotItem prefab and ItemTopUser. The win shown is amt plus
                    // the bet, so amt 500 with bet 1000 gives 1500. The bet is parsed twice: once
                    // for the friendly-number text and once for the sum.
                    case "MPS_Slot":
                        var jsonSlot = dataItem["exInfo"] as IDictionary;
                        string betSlot = Syrevia.Commons.GetFriendlyNumber(double.Parse(jsonSlot["bet"].ToString()));
                        double line = double.Parse(jsonSlot["betLines"].ToString());
                        string winAmt = (amt + double.Parse(jsonSlot["bet"].ToString())).ToString();
                        string gt = jsonSlot["gameType"].ToString();
                        GameObject UserItemSlot = Instantiate(HistorySlotItem, transform.position, Quaternion.identity);
                        // The date comes from ConvertToDateTimePoker, a single line with a
                        // two-digit year.
                        UserItemSlot.GetComponent<ItemTopUser>().SetUpHistorySlot(ConvertToDateTimePoker(time), line.ToString(),
                            betSlot, winAmt, false, gt);
                        UserItemSlot.transform.SetParent(List, false);
                        break;
                    default:
                        break;
                }
            }

            yield return new WaitForSeconds(0.02f);
        }
        // A last short wait before unlocking. This builder does not start RefreshParentLayout.
        yield return new WaitForSeconds(0.02f);
        isLoading = false;
        interable_buttons(true);
    }
    /// <summary>
    /// Waits 0.2 s, then adds one non-interactive row every 0.05 s. desc is matched exactly against
    /// three known descriptions, and any other desc gives an empty detail string.
    /// </summary>
    IEnumerator loadHistoryDepo(IList data)
    {
        if (txtTitles.Length > 0)
        {
            txtTitles[0].text = "Thời gian";
            txtTitles[1].text = "";
            txtTitles[2].text = "Mệnh Giá";
            txtTitles[3].text = "Chi tiết";
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < data.Count; i++)
        {
            var dataItem = data[i] as IDictionary;
            var time = double.Parse(dataItem["time"].ToString());
            var amt = double.Parse(dataItem["amt"].ToString());
            string chitiet = dataItem["desc"].ToString();
            string detail = string.Empty;
            switch (chitiet)
            {
                case "Nạp thẻ VN":
                    detail = "Nạp thẻ Vianphone";
                    break;
                case "Nạp thẻ VT":
                    detail = "Nạp thẻ Viettel";
                    break;
                case "Nạp thẻ MB":
                    detail = "Nạp thẻ Mobifone";
                    break;
                default:
                    break;
            }
            GameObject ItemNapSao = Instantiate(PrefabItem, transform.position, Quaternion.identity);
            var button = ItemNapSao.GetComponent<Button>();
            button.interactable = false;
            ItemNapSao.GetComponent<HistoryIItem>().SetUpNapSao(time, amt, detail);
            ItemNapSao.transform.SetParent(List, false);
            yield return new WaitForSeconds(0.05f);
        }
        // RefreshParentLayout runs on its own for about 0.3 s, while the tabs unlock after 0.02 s
        // without waiting for it.
        StartCoroutine(RefreshParentLayout());
        yield return new WaitForSeconds(0.02f);
        isLoading = false;
        interable_buttons(true);
    }
    /// <summary>
    /// Rows here stay interactable and store transId, unlike deposit and exchange rows.
    /// </summary>
    IEnumerator loadHistoryWithDraw(IList data)
    {
        if (txtTitles.Length > 0)
        {
            txtTitles[0].text = "Thời gian";
            txtTitles[1].text = "Sao bỏ ra";
            txtTitles[2].text = "Hạn sử dụng";
            txtTitles[3].text = "Chi Tiết";
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < data.Count; i++)
        {
            var dataItem = data[i] as IDictionary;
            var time = double.Parse(dataItem["time"].ToString());
            var status = int.Parse(dataItem["status"].ToString());
            double amt = 0;
            string seri = string.Empty;
            string hsd = string.Empty;
            string code = string.Empty;
            string detail = string.Empty;

            // The amount shown is paidAmt, not amt as in the other builders.
            amt = double.Parse(dataItem["paidAmt"].ToString());
            string type = dataItem["cardType"].ToString();
            string cardType = string.Empty;
            // Unknown cardType codes leave cardType empty, but the raw code is still passed as
            // type to SetUpDoiThuong.
            switch (type)
            {
                case "VN":
                    cardType = "Vinaphone";
                    break;
                case "MB":
                    cardType = "Mobifone";
                    break;
                case "VT":
                    cardType = "Viettel";
                    break;
                case "BIT":
                    cardType = "Bit";
                    break;
                default:
                    break;
            }
            // Only status 0 reads the card serial, code and expiry. Statuses 1 to 3 leave them
            // empty and give fixed text, and any other status gets the invalid text. Example:
            // status 0 with paidAmt 100000 puts 100000 into the detail through double's default
            // ToString, followed by the serial and code.
            switch (status)
            {
                case 0:
                    seri = dataItem["cardSerial"].ToString();
                    code = dataItem["cardCode"].ToString();
                    hsd = dataItem["cardExpiryTime"].ToString();
                    detail = "Thẻ " + cardType + "\n Mệnh giá: " + amt + " VNĐ\n Seri: " + seri + "\n Code: " + code;
                    break;
                case 1:
                    detail = "Đang chờ duyệt";
                    break;
                case 2:
                    detail = "Đã huỷ";
                    break;
                case 3:
                    detail = "Giao dịch bị từ chối";
                    break;
                default:
                    detail = "Không hợp lệ";
                    break;
            }

            GameObject ItemDoiThuong = Instantiate(PrefabItem, transform.position, Quaternion.identity);
            var button = ItemDoiThuong.GetComponent<Button>();
            button.interactable = true;
            ItemDoiThuong.GetComponent<HistoryIItem>().SetUpDoiThuong(time, amt, hsd, detail, seri, code, type, status);
            // Every record needs transId, since it is read without a check.
            ItemDoiThuong.GetComponent<HistoryIItem>().transID = dataItem["transId"].ToString();
            ItemDoiThuong.transform.SetParent(List, false);
            yield return new WaitForSeconds(0.05f);
        }
        StartCoroutine(RefreshParentLayout());
        yield return new WaitForSeconds(0.02f);
        isLoading = false;
        interable_buttons(true);
    }
    /// <summary>
    /// The slowest builder: a 0.2 s wait, then 0.1 s per row, so 50 rows take about 5 s. Rows are
    /// non-interactive and show amt with desc as the reason.
    /// </summary>
    IEnumerator loadHistoryEx(IList data)
    {
        if (txtTitles.Length > 0)
        {
            txtTitles[0].text = "Thời gian";
            txtTitles[1].text = "";
            txtTitles[2].text = "Sao thay đổi";
            txtTitles[3].text = "Nguyên nhân";
        }
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < data.Count; i++)
        {
            var dataItem = data[i] as IDictionary;
            var time = double.Parse(dataItem["time"].ToString());
            var amt = double.Parse(dataItem["amt"].ToString());
            var reason = dataItem["desc"].ToString();
            GameObject ItemOther = Instantiate(PrefabItem, transform.position, Quaternion.identity);
            var button = ItemOther.GetComponent<Button>();
            button.interactable = false;
            ItemOther.GetComponent<HistoryIItem>().SetUpOther(time, amt, reason);
            ItemOther.transform.SetParent(List, false);
            yield return new WaitForSeconds(0.1f);
        }
        StartCoroutine(RefreshParentLayout());
        yield return new WaitForSeconds(0.02f);
        isLoading = false;
        interable_buttons(true);
    }

    /// <summary>
    /// Disabling and re-enabling the ContentSizeFitter makes it size List again around the new
    /// rows. Scale and position are then reset 0.1 s apart. Unlike RefreshList, this also sets z to
    /// 0.
    /// </summary>
    private IEnumerator RefreshParentLayout()
    {
        List.gameObject.GetComponent<ContentSizeFitter>().enabled = false;
        yield return new WaitForSeconds(0.1f);
        List.gameObject.GetComponent<ContentSizeFitter>().enabled = true;
        yield return new WaitForSeconds(0.1f);
        List.transform.localScale = new Vector3(1, 1, 1);
        yield return new WaitForSeconds(0.1f);
        List.transform.localPosition = new Vector3(List.transform.localPosition.x, 0, 0);
    }
    /// <summary>
    /// Same epoch-millisecond to local-time conversion as the jackpot rows, but on one line, day
    /// first, with a two-digit year.
    /// </summary>
    private string ConvertToDateTimePoker(double ts)
    {
        System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        dateTime = dateTime.AddMilliseconds(ts).ToLocalTime();
        return dateTime.ToString("dd-MM-yy HH:mm:ss");
    }

}
