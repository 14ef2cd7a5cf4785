/*
 * Runs a five-card mini poker game panel over a SmartFox connection. A spin (Quay) checks the
 * balance, sets DangQuay and choKetQua, and sends MINI_POKER_QUAY. ResponseReceived routes the
 * reply to ShowResult, which draws the cards, updates the jackpot and restarts each slot
 * animation. FixedUpdate pumps network events and watches the last slot's animation time: at 1 it
 * shows the prize once, and at 0, after the reply, it clears DangQuay. A leaderboard is fetched
 * over HTTP and rebuilt as rows under XepHangPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MiniPokerCardManager : MonoBehaviour
{
    /// <summary>
    /// Card counts shared by the arrays below: soLuongBai values per deck, SlotBai cards shown per
    /// spin.
    /// </summary>
    private float SoTienHienTai = 1000 * 1000;
    public Sprite[] PokerCard;
    public MiniPokerCard[] cardNumber;
    private static int soLuongBai = 52;
    private static int SlotBai = 5;
    int[] randomGiaTri = new int[soLuongBai];
    int[] GiaTriBai = new int[SlotBai];
    int[] ChatBai = new int[SlotBai];
    private int dem = 0;
    public GameObject spinIcon;
    public bool checkAutoSpin = false;
    public bool DangQuay = false;
    public GameObject MsgChuaDatCuoc = null;
    public GameObject ThanhTich;
    public GameObject HuongDan;
    public GameObject checkAuto;
    public GameObject XepHangUser;
    public GameObject XepHangPanel;
    SmartFox sfs;
    double mucCuoc = 100;
    public CardANimation[] CardAniQuay;
    double cashReceiv = 0;
    public Text coinReceived;
    public Text HuTxt;
    bool isShowCashAnim;
    bool choKetQua;
    Vector3 coinReceivedPos;
    double jackpotBanker = 0;
    public GameObject LichSuPopup;
    private bool checkOn;
    public GameObject[] TyLePoker;
    /// <summary>
    /// Only shows the history popup; nothing here fills it.
    /// </summary>
    public void btnLichSu()
    {
        LichSuPopup.SetActive(true);
    }

    private List<string> listTraThuong = new List<string>();
    private List<int> lsMucCuoc = new List<int>();
    public List<GameObject> lsXepHang = new List<GameObject>();
    // Start is called before the first frame update
    void Start()
    {
        // Uses the selected bet level if the price panel has started, otherwise falls back to 100.
        mucCuoc = 100;
        if (PokerPriceButton.Instance != null)
        {
            mucCuoc = PokerPriceButton.Instance.MucDatCuoc;
        }

        // Holds the starting value that later jackpot updates parse with double.Parse.
        HuTxt.text = "0";
        // A single enumerator is kept so that AutoBtn can stop the same coroutine it started.
        autoSpinRoutine = AutoSpin();
        ShowPopup();

        // Every card face is looked up by sprite name in this array, so all sprites must sit under
        // Resources/Sprites/quanbai.
        PokerCard = Resources.LoadAll<Sprite>("Sprites/quanbai");
        coinReceivedPos = coinReceived.transform.localPosition;

        // Half the panel's size inset from each screen edge: a 400x300 rect on a 1920x1080 screen
        // gives left 200, right 1720, top 930 and bottom 150.
        var _rectTransform = (RectTransform)transform;
        leftBorder = _rectTransform.rect.width / 2;
        rightBorder = Screen.width - _rectTransform.rect.width / 2;
        topBorder = Screen.height - _rectTransform.rect.height / 2;
        botBorder = _rectTransform.rect.height / 2;
    }
    private void OnDisable()
    {
    }

    private void OnEnable()
    {
        // Resets the spin and prize flags so a reopened panel starts idle, even if it was closed
        // in the middle of a spin.
        checkOn = false;
        isShowCashAnim = false;
        choKetQua = false;
        checkAuto.SetActive(false);
        coinReceived.gameObject.SetActive(false);
        checkAutoSpin = false;
        DangQuay = false;
    }

    /// <summary>
    /// Destroys every leaderboard row created by LoadThanhTich and empties the list, so a reload
    /// does not stack duplicates.
    /// </summary>
    public void ResetState()
    {
        for (int i = 0; i < lsXepHang.Count; i++)
        {
            Destroy(lsXepHang[i]);
        }

        lsXepHang.Clear();
    }

    void FixedUpdate()
    {
        ///Neu tai san User thay doi thi UI tu Update
        if (sfs != null)
        {
            // With SmartFox in thread-safe mode, queued events (including extension responses) are
            // only dispatched here.
            sfs.ProcessEvents();
        }

        if (!ConnectionManager.IsInitialized)
        {
            return;
        }

        if (StaticData.CheckChangeScene)
        {
            sfs = ConnectionManager.Connection;
            // Removing the handler before adding it keeps a single registration when the
            // connection is re-fetched after a scene change.
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            StaticData.CheckChangeScene = false;
        }

        // The last slot's animation time decides when a spin is over: 0 (with the reply in) means
        // idle and releases DangQuay, 1 triggers the prize pop-up once per spin.
        if (CardAniQuay[SlotBai - 1].time == 0 && !choKetQua)
        {
            DangQuay = false;
        }
        else if (CardAniQuay[SlotBai - 1].time == 1)
        {
            if (!isShowCashAnim)
            {
                if (cashReceiv > 0)
                {
                    // isShowCashAnim keeps this from starting again on later frames while the time
                    // stays at 1; the coroutine clears the flag when it ends.
                    StartCoroutine(SetCoinReceived());
                    isShowCashAnim = true;
                }
            }
        }
    }
    IEnumerator SetCoinReceived()
    {
        var duration = 1f;
        var UpPixel = 20f;
        Color c0 = new Color(0.05f, 1f, 0.05f, 1.0f);
        Color c1 = new Color(0.05f, 1f, 0.05f, 0.3f);

        coinReceived.color = c0;
        coinReceived.text = Syrevia.Commons.GetFriendlyNumber(cashReceiv);
        coinReceived.gameObject.SetActive(true);

        // The prize rises from the label's place at Start, even after a rise cut short by closing.
        var v = coinReceivedPos;
        var x = v.x;
        var y = v.y;
        var z = v.z;
        var newY = y + UpPixel;
        // t reaches 1 after one second, and Lerp clamps it there. The label rises 20 px and fades
        // to alpha 0.3, then holds for another half second before it hides.
        for (float t = 0; t < 1.5f; t += Time.deltaTime / duration)
        {
            Color newColor = new Color(1f, 1f, 0f, Mathf.Lerp(1f, 0.3f, t));
            Vector3 newPos = new Vector3(x, Mathf.Lerp(y, newY, t), z);
            coinReceived.color = newColor;
            coinReceived.transform.localPosition = newPos;
            yield return null;
        }
        coinReceived.gameObject.SetActive(false);
        // Puts the label back at its Start position so the next prize starts from the same place.
        coinReceived.transform.localPosition = new Vector3(x, y, z);
        isShowCashAnim = false;
    }

    public void AutoBtn(GameObject autoSpinMark)
    {
        // The toggle is ignored while the bet level is zero or less.
        if (PokerPriceButton.Instance.MucDatCuoc > 0)
        {
            checkAutoSpin = !checkAutoSpin;
            if (checkAutoSpin)
            {
                autoSpinMark.SetActive(true);
                // Restarting the stored enumerator resumes it from its last yield instead of from
                // the top.
                StartCoroutine(autoSpinRoutine);
            }
            else
            {
                autoSpinMark.SetActive(false);
                StopCoroutine(autoSpinRoutine);
            }
        }
    }

    IEnumerator autoSpinRoutine;

    public IEnumerator AutoSpin()
    {
        while (true)
        {
            // This checks the panel's current bet level, while Quay checks the cached mucCuoc.
            if (StaticData.baseUser.balances.RUB < PokerPriceButton.Instance.MucDatCuoc)
            {
                ModalDialogInstance.Init().Show(null,
                    "Số tiền còn lại của bạn không đủ!" + "\nVui lòng nạp thêm tiền để tiếp tục chơi!", null, null, null, null);
                // A fresh enumerator is stored so the next toggle starts a new loop; the finished
                // one cannot be restarted.
                autoSpinRoutine = AutoSpin();
                checkAutoSpin = false;
                checkAuto.SetActive(false);
                yield break;
            }
            else
            {
                Quay();
                // A spin is attempted every 3 seconds. Quay does nothing while DangQuay is still
                // set, so a slow reply only costs a turn.
                yield return new WaitForSeconds(3.0f);
            }
        }
    }
    public void Quay()
    {
        Debug.Log(StaticData.baseUser.balances.RUB);
        // The balance check runs before the DangQuay guard, so the dialog can appear even while a
        // spin is in progress.
        if (StaticData.baseUser.balances.RUB < mucCuoc)
        {
            ModalDialogInstance.Init().Show(null,
                "Số tiền còn lại của bạn không đủ!" + "\nVui lòng nạp thêm tiền để tiếp tục chơi!", null, null, null, null);
            return;
        }

        if (!DangQuay)
        {
            StartCoroutine(spinButtonAnim());
            // Both flags stay set until ShowResult clears choKetQua and FixedUpdate sees the last
            // slot's time back at 0.
            DangQuay = true;
            choKetQua = true;
            Quay_OnClick();
        }
    }
    public void Btn_ThanhTichOnclick()
    {
        LoadThanhTich();
        ThanhTich.SetActive(true);
    }
    public void Btn_HuongDanOnclick()
    {
        HuongDan.SetActive(true);
    }
    public void CloseBtn_Onclick(GameObject go)
    {
        StartCoroutine(DelayAnim(go));
    }

    public void CLoseBtn(GameObject go)
    {
        go.SetActive(false);
    }
    IEnumerator DelayAnim(GameObject go)
    {

        yield return new WaitForSeconds(0.1f);

        go.SetActive(false);
    }
    /// <summary>
    /// Integer Random.Range excludes its upper bound, so each card gets a value from 0 to 50.
    /// </summary>
    public void RanDomImg()
    {
        for (int i = 0; i < cardNumber.Length; i++)
        {
            int _value = UnityEngine.Random.Range(0, 51);
            SetImageToCard(_value, i);
        }
    }
    /// <summary>
    /// cardValue packs rank and suit: %4 selects the suit and /4 the rank index. For example, 45
    /// gives suit 1 (tep, den) and rank 12, so the sprites looked up are "qden", "quanqden" and
    /// "tepbe".
    /// </summary>
    void SetImageToCard(int cardValue, int index)
    {
        // Face cards are scaled to 1.2 and shifted by (-3,+5); undoing that shift first stops it
        // from piling up when a slot shows several face cards in a row.
        if (cardNumber[index].HinhDaiDien.rectTransform.localScale.x == 1.2f)
        {
            cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x + 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y - 5, 0);
        }
        var _chat = cardValue % 4;
        var _quanBai = cardValue / 4;
        string suitName = string.Empty;
        string pictureName = string.Empty;
        string rankName = string.Empty;

        switch (_chat + 1)
        {
            case 1:
                suitName = "bich";
                rankName = "den";
                break;
            case 2:
                suitName = "tep";
                rankName = "den";
                break;
            case 3:
                suitName = "co";
                rankName = "do";
                break;
            case 4:
                suitName = "ro";
                rankName = "do";
                break;
        }

        // Aces and number cards use a suit picture at scale 1, while J, Q and K use a "quan"
        // picture that is enlarged and shifted.
        switch (_quanBai + 1)
        {
            case 1:
                rankName = "at" + rankName;
                pictureName = suitName + "to";
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                break;
            case 11:
                rankName = "j" + rankName;
                pictureName = "quan" + rankName;
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                break;
            case 12:
                rankName = "q" + rankName;
                pictureName = "quan" + rankName;
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                break;
            case 13:
                rankName = "k" + rankName;
                pictureName = "quan" + rankName;
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                cardNumber[index].HinhDaiDien.rectTransform.localPosition = new Vector3(cardNumber[index].HinhDaiDien.rectTransform.localPosition.x - 3, cardNumber[index].HinhDaiDien.rectTransform.localPosition.y + 5, 0);
                break;
            default:

                rankName = (_quanBai + 1) + rankName;
                pictureName = suitName + "to";
                cardNumber[index].HinhDaiDien.rectTransform.localScale = new Vector3(1f, 1f, 1f);
                break;
        }

        // The small suit symbol sprite name carries a "be" suffix.
        suitName = suitName + "be";
        Debug.Log(rankName);
        // The else-if chain lets each sprite fill at most one of the three images; if names
        // repeat, the last match wins.
        for (int i = 0; i < PokerCard.Length; i++)
        {
            if (PokerCard[i].name == rankName)
            {
                cardNumber[index].GiaTri.sprite = PokerCard[i];
            }
            else if (PokerCard[i].name == suitName)
            {
                cardNumber[index].Chat.sprite = PokerCard[i];
            }
            else if (PokerCard[i].name == pictureName)
            {
                cardNumber[index].HinhDaiDien.sprite = PokerCard[i];
            }
        }
    }

    /// <summary>
    /// Bubble-sorts GiaTriBai in ascending order; each pass carries the smallest remaining value
    /// down to index i.
    /// </summary>
    void SapXepGiaTriBai()
    {
        for (int i = 0; i < SlotBai; i++)
        {
            for (int j = SlotBai - 1; j > i; j--)
            {
                if (GiaTriBai[j - 1] > GiaTriBai[j])
                {
                    int temp = GiaTriBai[j - 1];
                    GiaTriBai[j - 1] = GiaTriBai[j];
                    GiaTriBai[j] = temp;
                }

            }
        }
    }

    public void BtnCloseClick()
    {
        // Closing is refused during a spin; the 0.5 s delay comes before the HUD is restored and
        // the panel is hidden.
        if (!DangQuay)
        {
            StartCoroutine(DelayClose());
        }
    }

    IEnumerator DelayClose()
    {
        yield return new WaitForSeconds(0.5f);
        HUDCanvas.Instance.isDisplayMiniGame = false;
        HUDCanvas.Instance.transform.localScale = new Vector3(1, 1, 1);
        gameObject.SetActive(false);
    }

    #region SmartFox
    private void ResponseReceived(BaseEvent evt)
    {
        // Replies for other commands on the shared connection fall through the default case and
        // are ignored.
        string cmd = (string)evt.Params["cmd"];
        SFSObject pars = (SFSObject)evt.Params["params"];

        switch (cmd)
        {
            case "MINI_POKER_GET_STATE":
                LoadState(pars);
                break;
            case "MINI_POKER_KQ":
                ShowResult(pars);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Re-fetches the connection, registers the handler once, and requests state for the current
    /// bet level.
    /// </summary>
    public void ShowPopup()
    {
        if (!ConnectionManager.IsInitialized)
        {
            return;
        }

        sfs = ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        GetState();
    }

    public void GetState()
    {
        if (sfs != null)
        {
            Debug.Log("Send request: MINI_POKER_GET_STATE");
            ISFSObject parameters = SFSObject.NewInstance();
            if (PokerPriceButton.Instance != null)
            {
                // The bet level is refreshed here so the request and later spins use the level the
                // player picked.
                mucCuoc = PokerPriceButton.Instance.MucDatCuoc;
            }
            else
            {
                mucCuoc = 100;
            }

            Debug.Log(mucCuoc);
            parameters.PutDouble("mucCuoc", mucCuoc);
            parameters.PutUtfString("miniGame", "poker");
            parameters.PutUtfString("cmd", "MINI_POKER_GET_STATE");
            sfs.Send(new ExtensionRequest("MINI_POKER_GET_STATE", parameters));
        }
    }

    private void LoadState(SFSObject pars)
    {
        string msg = pars.GetUtfString("message");
        if (!pars.GetBool("statusMini"))
        {
            ModalDialogInstance.Init().Show(msg);
            return;
        }
        // Entry i of the server's list labels ListButton[i]; values other than 100, 1000 and 10000
        // leave that label as it was.
        lsMucCuoc = pars.GetIntArray("dsMucCuoc").ToList<int>();
        string arrMucCuoc = string.Empty;
        for (int i = 0; i < lsMucCuoc.Count; i++)
        {
            if (lsMucCuoc[i] == 100)
            {
                PokerPriceButton.Instance.ListButton[i].text = "100";
            }
            else if (lsMucCuoc[i] == 1000)
            {
                PokerPriceButton.Instance.ListButton[i].text = "1K";
            }
            else if (lsMucCuoc[i] == 10000)
            {
                PokerPriceButton.Instance.ListButton[i].text = "10K";
            }
        }

        Debug.Log("muc cuoc dang chon (button muc cuoc dang focus): " + pars.GetDouble("mucCuoc"));

        //so tien trong hu
        jackpotBanker = pars.GetDouble("jackpotBanker");
        Debug.Log("so tien trong hu :" + jackpotBanker);
        // The jackpot counts from the number now shown up to the new value over 0.5 s.
        StartCoroutine(Syrevia.Commons.CurrencyChange(HuTxt, double.Parse(HuTxt.text), jackpotBanker, 0.5f, false));
        
    }

    public void Quay_OnClick()
    {
        if (!ConnectionManager.IsInitialized)
        {
            return;
        }
        // A missing or dropped connection is re-fetched, and its handler re-registered, before the
        // spin request is sent.
        if (sfs == null || !sfs.IsConnected)
        {
            sfs = ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
        Debug.Log("click quay");
        if (sfs != null)
        {
            ISFSObject parameters = SFSObject.NewInstance();
            parameters.PutDouble("mucCuoc", mucCuoc);
            parameters.PutUtfString("miniGame", "poker");
            parameters.PutUtfString("cmd", "MINI_POKER_QUAY");
            sfs.Send(new ExtensionRequest("MINI_POKER_QUAY", parameters));
        }
    }

    private void ShowResult(SFSObject pars)
    {
        // Cleared before the status check, so a refused spin still lets FixedUpdate release
        // DangQuay. The jackpot is also updated on every reply.
        choKetQua = false;
        //so tien trong hu
        jackpotBanker = pars.GetDouble("jackpotBanker");
        StartCoroutine(Syrevia.Commons.CurrencyChange(HuTxt, double.Parse(HuTxt.text), jackpotBanker, 0.3f, false));
        string msg = pars.GetUtfString("message");
        if (!pars.GetBool("statusMini"))
        {
            ModalDialogInstance.Init().Show(msg);
            return;
        }
        List<int> cards = pars.GetIntArray("MiniPokerCards").ToList<int>();
        string cardStr = string.Empty;
        for (int i = 0; i < cards.Count; i++)
        {
            // Values of 52 or more are reduced by one deck, so 57 shows as card 5.
            if (cards[i] >= soLuongBai)
            {
                cards[i] -= soLuongBai;
            }
            cardStr += cards[i] + ",";
            SetImageToCard(cards[i], i);
        }
        for (int i = 0; i < SlotBai; i++)
        {
            // Each slot's animation clock restarts at timeToLoop; FixedUpdate watches the last
            // slot's clock to detect the prize moment and the end of the spin.
            CardAniQuay[i].time = CardAniQuay[i].timeToLoop;
        }

        int minicashType = pars.GetInt("Mini3CayScore");		// loai an tien (danh bai != 0, ko an != 1)
        double muccuoc = pars.GetDouble("mucCuoc");
        double cash = pars.GetDouble("cash");			// so tien duoc an neu thang
        double userCash = pars.GetDouble("userCash");	// so tien hien tai cua user

        // FixedUpdate reads this value to decide whether the prize label animates; a value of 0
        // shows nothing.
        cashReceiv = cash;//an bao nhieu tien

        Debug.Log(msg + "\n" + cardStr + "\nmức cược " + muccuoc + "\nKết quả: " + msg + "\nĐược " + cash + " xu\nSố tiền hiện có " + userCash);
    }

    /// <summary>
    /// Uses the same rank/suit packing as SetImageToCard: 45 gives "12 Chuồn". Only the ace is
    /// named; other ranks are printed as numbers.
    /// </summary>
    private string getCardName(int cardId)
    {
        int rank = 1 + cardId / 4;
        int suit = cardId % 4;
        string suitName = string.Empty;
        switch (suit)
        {
            case 0:
                suitName = "Bích";
                break;
            case 1:
                suitName = "Chuồn";
                break;
            case 2:
                suitName = "Cơ";
                break;
            case 3:
                suitName = "Rô";
                break;
        }

        if (rank == 1)
        {
            return string.Format("Át {0}", suitName);
        }

        return string.Format("{0} {1}", rank, suitName);
    }
    #endregion

    float leftBorder;
    float rightBorder;
    float topBorder;
    float botBorder;
    /// <summary>
    /// The rows of the list received replace the ones shown (ResetState destroys them).
    /// </summary>
    public void LoadThanhTich()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        // The request runs as a coroutine; old rows are destroyed only after a successful reply,
        // so a failed request leaves the current list on screen.
        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Blaze,
            "leader-board/get-top-winners-poker-mini", param, www =>
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    ResetState();
                    //nhan ket qua thanh cong
                    IDictionary dic_Json = Json.Deserialize(www.downloadHandler.text) as IDictionary;
                    IList data = (IList)dic_Json["data"];

                    for (int i = 0; i < data.Count; i++)
                    {
                        IDictionary entry = (IDictionary)data[i];

                        string username = entry["username"].ToString();
                        double betAmt = double.Parse(entry["betAmt"].ToString());
                        double wonAmt = double.Parse(entry["wonAmt"].ToString());
                        string desc = entry["desc"].ToString();
                        // time is milliseconds since the Unix epoch; it is added to the epoch and
                        // converted to local time for display.
                        double time = double.Parse(entry["time"].ToString());

                        var row = Instantiate(XepHangUser);     // tao ra 1 obj tu prefab
                        DateTime theTime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                        theTime = theTime.AddMilliseconds(time).ToLocalTime();
                        
                        // Relies on the row prefab's Text children being in the order date, user,
                        // bet, win, description.
                        row.GetComponentsInChildren<Text>()[0].text = theTime.ToString("dd-MM-yyyy" + "\n HH:mm:ss");
                        row.GetComponentsInChildren<Text>()[1].text = username;
                        row.GetComponentsInChildren<Text>()[2].text = Syrevia.Commons.GetFriendlyNumber(betAmt) + " Xu";
                        row.GetComponentsInChildren<Text>()[3].text = Syrevia.Commons.GetFriendlyNumber(wonAmt) + " Xu";
                        row.GetComponentsInChildren<Text>()[4].text = desc;
                        // Passing false keeps the prefab's local layout instead of its world
                        // position when it is parented to the panel.
                        row.transform.SetParent(XepHangPanel.transform, false);
                        lsXepHang.Add(row);
                    }
                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI",
                        "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                    return;
                }
            }));
    }

    /// <summary>
    /// Adds the parsed milliseconds to the epoch, so "1500" lands 1.5 seconds after it. Unlike the
    /// leaderboard rows, no local-time conversion is applied.
    /// </summary>
    public static DateTime ConvertUnixTimeStamp(string unixTimeStamp)
    {
        DateTime dtDateTime = new DateTime(1970, 1, 1);
        return dtDateTime.AddMilliseconds(Convert.ToDouble(unixTimeStamp));
    }

    public IEnumerator spinButtonAnim()
    {
        // The icon drops 90 units in 0.15 s, pauses for 0.05 s, and returns to the position
        // captured here in 0.05 s.
        Vector3 oldPos = spinIcon.transform.localPosition;
        Vector3 newPos = new Vector3(oldPos.x, oldPos.y - 90, oldPos.z);
        yield return StartCoroutine(Syrevia.Commons.MoveObjectToLocalPos(spinIcon, newPos, Vector3.one, 0.15f, true, false, 0f));
        yield return new WaitForSeconds(0.05f);
        yield return StartCoroutine(Syrevia.Commons.MoveObjectToLocalPos(spinIcon, oldPos, Vector3.one, 0.05f, true, false, 0f));
    }
}
