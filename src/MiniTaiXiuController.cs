/*
 * Runs a dice-betting mini-game panel on a SmartFox connection. It asks the server for state,
 * receives extension responses on the connection's event, and from them updates the countdowns,
 * the pool totals, the player's own stake and a strip of past results. ResponseReceived routes
 * each reply by its command name to the state, start, bet, close, refund and result handlers. The
 * button handlers build a local stake in mucCuoc and soTienUserDatCuaTemp, which
 * btn_XacNhanOnClick sends with the side held in checkCuocIndex (0 none, 1 Tai, 2 Xiu).
 * FixedUpdate pumps the connection's queued events, ticks both clocks and asks for state again
 * when replies stall. The same panel also opens the history, ranking, session-detail, guide and
 * chat panels.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Requests;
using Sfs2X.Entities.Data;
using Sfs2X.Core;
using TELRINIA.Utility;
using TELRINIA.UI.Pages;
using TELRINIA.UI.Prefaps;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using Syrevia;
using Syrevia.ChatPopup;
using System.Linq;
using System;
using Facebook.MiniJSON;

/// <summary>
/// Start casts this object's transform to RectTransform, so the component has to sit on a UI
/// object; on a plain Transform that cast throws.
/// </summary>
public class MiniTaiXiuController : MonoBehaviour
{
    /// <summary>
    /// Side codes as the server sends them in kieuCuoc. KqDatCuoc, TraTienCanCua and ShowResult
    /// cast the server's int to this type, and checkCuocIndex holds the same 0, 1, 2 values as
    /// plain ints.
    /// </summary>
    private enum DAT_CUA
    {
        CHUA_DAT = 0,
        TAI = 1, XIU = 2
    }
    /// <summary>
    /// Mirrors the server's gameState int. Only PLAYING lets side buttons appear and a bet be sent;
    /// PREPARING shifts the session offset in btnChiTietPhienClick.
    /// </summary>
    private enum GAME_STATE
    {
        STARTING = 0, PLAYING = 1, FINISHING = 2, PREPARING = 3
    }
    /// <summary>
    /// Member names double as Animator state names: GameStart plays "Idle" and ShowResult plays
    /// "Dice1" to "Dice6" through ToString(), so renaming a member breaks that lookup.
    /// </summary>
    public enum SCORE_STATE
    {
        Idle, Dice1, Dice2, Dice3, Dice4, Dice5, Dice6
    }

    /// <summary>
    /// Set by OnPointerDown and cleared by Panel_OnEndDrag; Panel_OnDrag moves the panel only while
    /// it is true.
    /// </summary>
    private bool isPointerDown = false;
    /// <summary>
    /// Static, so every instance shares it. OnEnable sets it and Btn_Close clears it; while it is
    /// false, LoadState skips the counter animations and ShowResult skips the logo pulse and payout
    /// popup.
    /// </summary>
    public static bool CheckActive = false;

    #region Private vars      
    /// <summary>
    /// Taken from ConnectionManager in ShowPopup or FixedUpdate and null until then; GetState and
    /// btn_XacNhanOnClick check it before sending.
    /// </summary>
    private SmartFox sfs;

    /// <summary>
    /// Seconds left to bet, as last reported. The TimeDown text runs from timeCountDownTemp, not
    /// from this field.
    /// </summary>
    private float timeCountDown;
    /// <summary>
    /// Seconds until the next round. FixedUpdate ticks it down while the state is not PLAYING.
    /// </summary>
    private float timeSubCountDown;
    private GAME_STATE gameState;
    private SCORE_STATE scoreState;

    /// <summary>
    /// The stake being built before confirmation, either summed from chip buttons or parsed from
    /// typed digits. It is cleared after a send, a cancel or a mode switch.
    /// </summary>
    private double mucCuoc;

    /// <summary>
    /// Rest position of the reveal cover, read in Start so that ResetInfo can put the cover back.
    /// </summary>
    private Vector3 BatNanTaiXiuPos;
    #endregion
    #region public vars
    private long curSession;
    public UnityEngine.UI.Text SoTienUserBetTaiTxt;
    public UnityEngine.UI.Text SoTienUserBetXiuTxt;
    public UnityEngine.UI.Text SoTienUserBetTaiTotal;
    public UnityEngine.UI.Text SoTienUserBetXiuTotal;
    /// <summary>
    /// Chip values by button index. Start fills in defaults, and LoadState replaces them whenever
    /// the state carries dsMucCuoc.
    /// </summary>
    private List<double> ListMucCuoc;
    public Text SoTienTatCaBetTaiTxt;
    public Text SoTienTatCaBetXiuTxt;
    public Text TongSoUserTaiTxt;
    public Text TongSoUserXiuTxt;
    public Text TimeDown;
    public GameObject objSubTime;
    public Text txtSubTimeDown;
    public GameObject objResult;
    public Text txtResult;
    public Text txtSession;
    public Button btnCuocTai;
    public Button btnCuocXiu;
    public GameObject Guide;
    /// <summary>
    /// Slots for recent results. LoadListLichSu fills them from oldest to newest with up to
    /// ListHistory.Length of the latest sums.
    /// </summary>
    public Image[] ListHistory;
    public Sprite taiImage;
    public Sprite xiuImage;
    public Sprite btnCuoc_on;
    public Sprite btnCuoc_off;
    public Text coinReceived;
    private bool isShowCashAnim;
    public Transform PanelThongKeTaiXiu;
    public Text lichSuTaiTxt;
    public Text lichSuXiuTxt;
    /// <summary>
    /// Dice sum for each past round, rebuilt from the JSON history each time LoadListLichSu runs.
    /// </summary>
    private List<int> lsHistory;
    private float timeWait;
    /// <summary>
    /// The clock shown in TimeDown. FixedUpdate lowers it every step, even below zero; GameStart
    /// and a first PLAYING state reset it to timeRemain.
    /// </summary>
    private float timeCountDownTemp = 0;
    /// <summary>
    /// Coroutines started by ShowResult, kept so that Btn_Close can stop them. OnEnable starts a
    /// new list.
    /// </summary>
    private List<IEnumerator> listCo = new List<IEnumerator>();


    /// <summary>
    /// One Animator per die, indexed like the dice array in ShowResult, so it needs at least as
    /// many entries as the server sends dice.
    /// </summary>
    public Animator[] ScoreAnimation;
    public GameObject DiceAnimation;
    /// <summary>
    /// Chip buttons. Start wires button i to DatCuoc_OnClick(i), and i indexes ListMucCuoc.
    /// </summary>
    public Button[] ListBtnCuoc;
    private float leftBorder;
    private float rightBorder;
    private float topBorder;
    private float botBorder;
    /// <summary>
    /// Seconds since the last state-bearing reply. FixedUpdate requests state again once it reaches
    /// 4 while PLAYING.
    /// </summary>
    private float countdownLoadState;
    #endregion
    public GameObject CauTaiXiu;
    public GameObject panelDatCuoc;
    public GameObject ChatPanel;
    public GameObject ChatDialog;
    public ChatPopupManager chatPopup;
    public Button btnHideChat;
    public Button btnChat;
    public GameObject itemChatGifCode;
    public GameObject itemChatNew;

    // Thắng bát nan

    //------------------
    public GameObject BatNanTaiXiu;
    public Transform listMessagePanel;

    public CauTaiXiu cauTaiXiu;
    public ChiTietPhienTXController SessionDetail;

    /// <summary>
    /// Pulse coroutines for the side logos, kept so Btn_Cuoc_Tai_Xiu can stop them. Stake presses
    /// made with no side chosen replace and restart them.
    /// </summary>
    IEnumerator DatTaiIE;
    IEnumerator DatXiuIE;
    public Text pheTxt;
    /// <summary>
    /// True from OnEnable until LoadState handles its first successful state. Only that first state
    /// resets the round view and reloads the fee, the clock and the history.
    /// </summary>
    private bool checkOn;
    /// <summary>
    /// Pool totals for each side from the last state. Once betting closes, the larger side's text
    /// is shown capped to the smaller side's total.
    /// </summary>
    private double soTienDatCuaTai;
    private double soTienDatCuaXiu;
    /// <summary>
    /// The player's running amount on the chosen side. Chip presses add to it, cancel resets it to
    /// totalBet, and CanCua compares it with totalBet.
    /// </summary>
    private double soTienUserDatCuaTemp;

    private double soTienDatCuaXiuOwner; // lưu giá trị cược xiu 
    private double soTienDatCuaTaiOwner; // lưu giá trị cược tài

    /// <summary>
    /// Chosen side: 0 none, 1 Tai, 2 Xiu, the same values sent as kieuCuoc. While it is 0, stake
    /// buttons only pulse the logos.
    /// </summary>
    private int checkCuocIndex;

    public Sprite HuyOn;
    public Sprite HuyOff;

    public GameObject BtnXacNhan;
    public Button BtnHuy;
    /// <summary>
    /// Set when a stake is confirmed and cleared by the next chip press. While it is set,
    /// Btn_HuyCUoc only blanks the amounts and closes the panel.
    /// </summary>
    private bool CheckXacNhan;

    /// <summary>
    /// Selects the short, quick pulse in AniImage. Stake presses set it; it is cleared when a pulse
    /// finishes or a result arrives.
    /// </summary>
    private bool checkDatCuoc;
    public List<GameObject> lsXepHang = new List<GameObject>();

    //------------------
    private double totalBet;

    /// <summary>
    /// Payout of the last result, kept in a field because SetCoinReceived reads it after its delay.
    /// </summary>
    private double cashReceiv;

    public Image TaiLogoIma;

    public Image XiuLogoIma;
    #region Nạn tài xỉu

    /// <summary>
    /// When true, results are hidden under BatNanTaiXiu and the history waits longer. Btn_NanTaiXiu
    /// toggles it.
    /// </summary>
    private bool checkNanTaiXIu = false;

    public GameObject BtnNan;
    public Sprite SpriteNanOn;
    public Sprite SpriteNanOff;

    #endregion
    #region CUOC NHANH

    public GameObject CHonDatCUocNhanhPanel;

    public GameObject ChonDatCUocThuongPanel;

    /// <summary>
    /// True shows the chip panel; false shows the digit keypad.
    /// </summary>
    private bool checkDatCuocNhanh = true;

    public Image btnDatCuocNhanh;
    #endregion
    #region DRAG&DROP

    /// <summary>
    /// Holds the X offset between the dragged object and the pointer, set in OnPointerDown.
    /// </summary>
    private float grabOffsetX;
    /// <summary>
    /// Y counterpart of grabOffsetX; Panel_OnDrag adds both to the pointer position.
    /// </summary>
    private float grabOffsetY;

    #endregion

    public GameObject ThongKeTaiXiu; // panel thong ke tai xiu
    public GameObject LichSuNguoiCHoiTaiXiu; // panel LS nguoi choi tai xiu
    public Transform panelTopUser;
    public GameObject itemTopUser;
    public GameObject TopUserTaiXiu;
    public Transform PanelCauTaiXiu;

    /// <summary>
    /// Each time the panel is shown, it re-registers the listener and asks for state. When a bet
    /// was already confirmed it hides both side buttons; the state reply then shows the button for
    /// the side that was bet.
    /// </summary>
    private void OnEnable()
    {
        // click tài hoặc xỉu
        ShowPopup();
        checkOn = true;
        CheckActive = true;
        listCo = new List<IEnumerator >();
        coinReceived.gameObject.SetActive(false);
        mucCuoc = 0;
        if(totalBet > 0)
        {
            btnCuocTai.gameObject.SetActive(false);
            btnCuocXiu.gameObject.SetActive(false);
            Debug.Log("total bet : " + totalBet);
        }

    }
    /// <summary>
    /// Unity calls this once, after the first OnEnable, so the first state request has already been
    /// sent. The default chips built here are replaced when a state carries dsMucCuoc.
    /// </summary>
    void Start()
    {
        BatNanTaiXiuPos = BatNanTaiXiu.transform.localPosition;
        DatTaiIE = AniImage(TaiLogoIma);
        DatXiuIE = AniImage(XiuLogoIma);

        lsHistory = new List<int>();

        TimeDown.gameObject.SetActive(true);
        DiceAnimation.SetActive(false);
        gameState = GAME_STATE.STARTING;//trang thai game bat dau
        scoreState = SCORE_STATE.Idle;

        ListMucCuoc = new List<double>();
        // Default chips are 100, 200, … 1000: i runs from 1 to 10 and is multiplied by 100.
        for (int i = 1; i < 11; i++)
        {
            ListMucCuoc.Add((double)i * 100);
        }
        // lay so luong btn muc cuoc
        for (int i = 0; i < ListBtnCuoc.Length; i++)
        {
            // A per-iteration copy for the lambda. Capturing i directly would hand every button
            // the final value, ListBtnCuoc.Length.
            int temp = i;
            ListBtnCuoc[i].onClick.AddListener(() => DatCuoc_OnClick(temp));
        }
        // Limits are half the panel's rect in from each screen edge. For example, an 800-wide
        // panel on a 1920-pixel screen gives left 400 and right 1520.
        RectTransform panelRect = (RectTransform)transform;
        leftBorder = panelRect.rect.width / 2;
        rightBorder = Screen.width - panelRect.rect.width / 2;
        topBorder = Screen.height - panelRect.rect.height / 2;
        botBorder = panelRect.rect.height / 2;
    }

    /// <summary>
    /// Runs on the physics step, so Time.deltaTime here is the fixed step. It pumps the
    /// connection's queued events, ticks both clocks and asks for state again when replies stall.
    /// </summary>
    void FixedUpdate()
    {
        // Lowered before the connection check, so the shown clock keeps falling even with no
        // connection.
        timeCountDownTemp -= Time.deltaTime;
        if (sfs != null)
        {
            sfs.ProcessEvents();
        }
        if (!Scripts.Network.ConnectionManager.IsInitialized)
            return;

        //hack get state neu 4s khong dc response nao
        countdownLoadState += Time.deltaTime;
        // && binds tighter than ||, so this reads as (4 s without a reply while PLAYING) or a
        // pending scene change. The scene flag on its own is enough to trigger a new request.
        if (countdownLoadState >= 4 && gameState == GAME_STATE.PLAYING || StaticData.CheckChangeScene)
        {
            ShowPopup();
            StaticData.CheckChangeScene = false;
        }

        // While the bet clock is zero or above it drives the TimeDown text; once it drops below
        // zero the text is hidden.
        if (timeCountDownTemp >= 0)
        {
            if (timeCountDownTemp < 3 && StaticData.CheckChangeScene) // bi out game
            {
                sfs = Scripts.Network.ConnectionManager.Connection;
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
                StaticData.CheckChangeScene = false;
                btnCuocTai.gameObject.SetActive(false);
                btnCuocXiu.gameObject.SetActive(false);
            }

            // Shows whole seconds, truncated: 7.8 shows 00:07, and a value of 120 shows 00:120.
            TimeDown.text = "00:" + ((int)(timeCountDownTemp)).ToString("00");

            // In the last 0.3 s, the larger side's text is set to the smaller side's total. For
            // example, Tai 5,000 against Xiu 3,000 makes the Tai text read 3,000; on a tie the Xiu
            // text gets the Tai total.
            if (timeCountDownTemp < 0.3f)
            {
                if (soTienDatCuaTai > soTienDatCuaXiu)
                {
                    SoTienTatCaBetTaiTxt.text = Commons.GetFriendlyNumber(soTienDatCuaXiu);
                }
                else
                {
                    SoTienTatCaBetXiuTxt.text = Commons.GetFriendlyNumber(soTienDatCuaTai);
                }
            }
        }
        else
        {
            TimeDown.gameObject.SetActive(false);
        }

        // The next-round clock runs only outside PLAYING and stops once it falls below zero.
        // objSubTime is shown on every tick here.
        if (gameState != GAME_STATE.PLAYING && timeSubCountDown >= 0)
        {
            objSubTime.SetActive(true);
            timeSubCountDown -= Time.deltaTime;
            txtSubTimeDown.text = "00:" + ((int)(timeSubCountDown)).ToString("00");
        }            
    }

    /// <summary>
    /// Routes server extension responses by "cmd". A response without a true "statusMini" reaches
    /// only the handlers with an error branch; other Tai Xiu refusals show their message.
    /// </summary>
    void ResponseReceived(BaseEvent evt)
    {
        // The casts assume every response carries a string cmd and an SFSObject under params.
        string cmd = (string)evt.Params["cmd"];
        SFSObject pars = (SFSObject)evt.Params["params"];

        string message = string.Empty;
        if (pars.ContainsKey("message"))
        {
            message = pars.GetUtfString("message");
        }

        // A Tai Xiu refusal: GET_STATE and KQ show theirs, the others here; any other command is not for this panel.
        if (!pars.GetBool("statusMini") && cmd != "MINI_TAI_XIU_GET_STATE" && cmd != "MINI_TAI_XIU_KQ")
        {
            if (cmd.StartsWith("MINI_TAI_XIU_") && message != string.Empty)
            {
                ModalDialogInstance.Init().Show(message);
            }
            return;
        }

        // A MINI_TAI_XIU_ command not listed here, arriving with a true statusMini, is ignored.
        switch (cmd)
        {
            case "MINI_TAI_XIU_GET_STATE":
                LoadState(pars);
                break;
            case "MINI_TAI_XIU_START":
                GameStart(pars);
                break;
            case "MINI_TAI_XIU_DAT_CUOC":
                KqDatCuoc(pars);
                break;
            case "MINI_TAI_XIU_CAN_CUA":
                CanCua(pars);
                break;
            case "MINI_TAI_XIU_TRA_TIEN_CAN_CUA":
                TraTienCanCua(pars);
                break;
            case "MINI_TAI_XIU_KQ":
                // tra ket qua trong phien truoc
                ShowResult(pars);
                break;
        }
    }

    /// <summary>
    /// Removing the listener before adding it keeps one registration when the panel is shown
    /// repeatedly; it then asks for fresh state.
    /// </summary>
    public void ShowPopup()
    {
        if (!Scripts.Network.ConnectionManager.IsInitialized) return;

        sfs = Scripts.Network.ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        GetState();
    }

    /// <summary>
    /// Resets the stall timer when sending, so FixedUpdate waits another 4 s before retrying. With
    /// no connection nothing is sent, but the timer is still reset.
    /// </summary>
    public void GetState()
    {
        Debug.Log("Send request: MINI_TAI_XIU_GET_STATE");
        countdownLoadState = 0;
        if (sfs != null)
        {
            // The same command name goes both inside params and as the extension request name.
            SFSObject pars = SFSObject.NewInstance();
            pars.PutUtfString("miniGame", "taiXiu");
            pars.PutUtfString("cmd", "MINI_TAI_XIU_GET_STATE");
            sfs.Send(new ExtensionRequest("MINI_TAI_XIU_GET_STATE", pars));
        }
    }
    /// <summary>
    /// xu ly getState tra ve
    /// </summary>
    /// <param name="pars"></param>
    private void LoadState(SFSObject pars)
    {
        // A state reply shows the server is answering, so the stall timer restarts.
        countdownLoadState = 0;
        // gameState is applied before the statusMini check, so even a refused state changes it.
        gameState = (GAME_STATE)pars.GetInt("gameState");
        if (pars.ContainsKey("session"))
        {
            // If the session is not numeric, TryParse sets curSession to 0, and the stored
            // previous session becomes #-1.
            long.TryParse(pars.GetUtfString("session"), out curSession);
            txtSession.text = "#" + curSession;
            // The previous session is stored globally; for example, session 1052 stores #1051.
            StaticData.LAST_TAIXIU_SESSION = "#" + (curSession - 1);
        }

        // Outside betting, the side buttons, chips and confirm button are disabled, and the larger
        // side is capped as in FixedUpdate. This uses the totals from the previous reply, because
        // the new ones are read further down.
        if (gameState != GAME_STATE.PLAYING)
        {
            btnCuocTai.gameObject.SetActive(false);
            btnCuocXiu.gameObject.SetActive(false);
            if (soTienDatCuaTai > soTienDatCuaXiu)
            {
                SoTienTatCaBetTaiTxt.text = Commons.GetFriendlyNumber(soTienDatCuaXiu);
            }
            else
            {
                SoTienTatCaBetXiuTxt.text = Commons.GetFriendlyNumber(soTienDatCuaTai);
            }

            for (var iz = 0; iz < ListBtnCuoc.Length; iz++)
            {
                ListBtnCuoc[iz].interactable = false;
            }

            BtnXacNhan.SetActive(false);
        }

        string message = pars.GetUtfString("message");

        // A refused state shows a notification and returns before any totals, stakes or timers are
        // read.
        if (!pars.GetBool("statusMini"))
        {
            StartCoroutine(TELRINIA.UI.Prefaps.NotificationShowInstance.Init().ShowNoti(string.Empty, message));
            return;
        }

        // First successful state after enabling: clear the round view and reload fee, clock and
        // history. Later states skip this block.
        if (checkOn == true)
        {
            ResetInfo();
            double phe;
            // The fee defaults to 0.02 when absent and is shown times 100, so the text reads 2%.
            if (!pars.ContainsKey("PHE"))
            {
                phe = 0.02;
            }
            else
            {
                phe = pars.GetDouble("PHE");
            }            
            pheTxt.text = string.Format("- Hệ thống sẽ tính phí {0}% dựa trên số sao thắng.\n--------------------------------------------------------------------------------- ", phe * 100);
            // Only a PLAYING state restarts the shown bet clock; otherwise the time goes to the
            // next-round clock.
            if (gameState == GAME_STATE.PLAYING)
            {
                timeCountDown = pars.GetFloat("timeRemain");
                timeCountDownTemp = timeCountDown;
            }
            else
            {
                timeSubCountDown = pars.GetFloat("timeRemain");
            }

            timeCountDown = pars.GetFloat("timeRemain");
            if (pars.ContainsKey("MiniTaiXiuHistory"))
            {
                string history = pars.GetUtfString("MiniTaiXiuHistory");
                // A delay of 0, so the strip fills at once and objResult is left as it is.
                StartCoroutine(LoadListLichSu(0, history));
            }

            // reset luc moi vao phong
            SoTienTatCaBetXiuTxt.text = "0";
            SoTienTatCaBetTaiTxt.text = "0";
            TongSoUserTaiTxt.text = "0";
            TongSoUserXiuTxt.text = "0";
            checkOn = false;
        }

        // Server chip values replace the defaults, read one per button. The array needs at least
        // ListBtnCuoc.Length entries, or the indexing throws.
        if (pars.ContainsKey("dsMucCuoc"))
        {
            ListMucCuoc = new List<double>();
            List<int> stakes = pars.GetIntArray("dsMucCuoc").ToList();
            for (int j = 0; j < ListBtnCuoc.Length; j++)
            {
                ListMucCuoc.Add((double)stakes[j]);
                ListBtnCuoc[j].GetComponentInChildren<Text>(true).text = Commons.GetFriendlyShortNumber(stakes[j]);
            }
        }
        int taiTotalUser = pars.GetInt("taiTotalUser");
        int xiuTotalUser = pars.GetInt("xiuTotalUser");

        // Pool totals are stored on every successful state, whether or not the counters are
        // animated.
        soTienDatCuaTai = pars.GetDouble("taiTotalCash");
        soTienDatCuaXiu = pars.GetDouble("xiuTotalCash");

        // Empty texts are set to 0 first, because each animation starts from double.Parse of the
        // current text, which throws on an empty string.
        if(CheckActive == true)
        {
            if (string.IsNullOrEmpty(SoTienTatCaBetTaiTxt.text))
            {
                SoTienTatCaBetTaiTxt.text = "0";
            }
            if (string.IsNullOrEmpty(SoTienTatCaBetXiuTxt.text))
            {
                SoTienTatCaBetXiuTxt.text = "0";
            }
            if (string.IsNullOrEmpty(TongSoUserTaiTxt.text))
            {
                TongSoUserTaiTxt.text = "0";
            }
            if (string.IsNullOrEmpty(TongSoUserXiuTxt.text))
            {
                TongSoUserXiuTxt.text = "0";
            }
            // Each counter animates over 0.5 s from what is on screen to the new value.
            StartCoroutine(Commons.CurrencyChange(SoTienTatCaBetTaiTxt, double.Parse(SoTienTatCaBetTaiTxt.text), soTienDatCuaTai, 0.5f, true));
            StartCoroutine(Commons.CurrencyChange(SoTienTatCaBetXiuTxt, double.Parse(SoTienTatCaBetXiuTxt.text), soTienDatCuaXiu, 0.5f, true));
            StartCoroutine(Commons.CurrencyChange(TongSoUserTaiTxt, double.Parse(TongSoUserTaiTxt.text), taiTotalUser, 0.5f, true));
            StartCoroutine(Commons.CurrencyChange(TongSoUserXiuTxt, double.Parse(TongSoUserXiuTxt.text), xiuTotalUser, 0.5f, true));
        }
  
        // Own stakes when reconnecting: a positive Tai stake marks Tai as the chosen and confirmed
        // side.
        if (pars.ContainsKey("taiBetCash"))
        {
            
            soTienDatCuaTaiOwner = pars.GetDouble("taiBetCash");
            soTienDatCuaXiuOwner = pars.GetDouble("xiuBetCash");

            if (soTienDatCuaTaiOwner > 0)
            {
                soTienUserDatCuaTemp = soTienDatCuaTaiOwner;
                checkCuocIndex = 1;
                totalBet = soTienDatCuaTaiOwner;
                // While the stake panel is open its buttons take over, so side buttons are only
                // changed when it is closed, and only while bets are open.
                if (panelDatCuoc.activeSelf == false && gameState == GAME_STATE.PLAYING)
                {
                    btnCuocTai.gameObject.SetActive(true);
                    btnCuocXiu.gameObject.SetActive(false);
                }
            }

            // True when the Tai stake was just copied above, and also when both values are zero,
            // in which case the Tai total text is written as 0.
            if (soTienDatCuaTaiOwner == soTienUserDatCuaTemp) // reconnect
            {
                SoTienUserBetTaiTotal.text = Commons.GetFriendlyNumber(soTienDatCuaTaiOwner);
            }
           
        }

        // Checked after Tai, so when both sides carry stakes, Xiu sets checkCuocIndex, totalBet
        // and the running amount.
        if (pars.ContainsKey("xiuBetCash"))
        {
            soTienDatCuaXiuOwner = pars.GetDouble("xiuBetCash");
            if (soTienDatCuaXiuOwner > 0)
            {
                soTienUserDatCuaTemp = soTienDatCuaXiuOwner;
                checkCuocIndex = 2;
                totalBet = soTienDatCuaXiuOwner;
                if(panelDatCuoc.activeSelf == false && gameState == GAME_STATE.PLAYING)
                {
                    btnCuocTai.gameObject.SetActive(false);
                    btnCuocXiu.gameObject.SetActive(true);
                }               
            }
            if (soTienDatCuaXiuOwner == soTienUserDatCuaTemp) // reconnect
            {
                SoTienUserBetXiuTotal.text = Commons.GetFriendlyNumber(soTienDatCuaXiuOwner);
            }
        }
        
        // The stored times are refreshed on every successful state. The shown clock,
        // timeCountDownTemp, changes only in the first-state block and in GameStart.
        if (gameState == GAME_STATE.PLAYING)
        {
            timeCountDown = pars.GetFloat("timeRemain");
        }
        else
        {
            timeSubCountDown = pars.GetFloat("timeRemain");
        }
        float delay = 0;
    }

    /// <summary>
    /// Returns the view to a fresh round. Chips are enabled and unlit, the cover is put back, the
    /// logos are unscaled, and the player's running amount, confirmed total, side and own-stake
    /// texts are cleared. Side buttons reappear only if gameState is already PLAYING, so callers
    /// set gameState first.
    /// </summary>
    private void ResetInfo()
    {
        for (var iz = 0; iz < ListBtnCuoc.Length; iz++)
        {
            ListBtnCuoc[iz].GetComponent<Image>().sprite = btnCuoc_off;
            ListBtnCuoc[iz].interactable = true;
        }

        // Keypad buttons are re-enabled too. Every child of that panel needs a Button, or
        // GetComponent returns null and this line throws.
        foreach (Transform item in ChonDatCUocThuongPanel.transform)
        {
            item.GetComponent<Button>().interactable = true;
        }

        

        //reset lên đầu
        BatNanTaiXiu.transform.localPosition = BatNanTaiXiuPos;
        BatNanTaiXiu.SetActive(false);

        // scale logo
        TaiLogoIma.transform.localScale = new Vector3(1, 1, 1);
        TaiLogoIma.color = new Color(1, 1, 1, 1);

        XiuLogoIma.transform.localScale = new Vector3(1, 1, 1);
        XiuLogoIma.color = new Color(1, 1, 1, 1);

        // reset tien cuoc
        soTienUserDatCuaTemp = 0;
       
        BtnXacNhan.SetActive(false);
        mucCuoc = 0;
        totalBet = 0;
        checkCuocIndex = 0;
        if (gameState == GAME_STATE.PLAYING)
        {
            btnCuocTai.gameObject.SetActive(true);
            btnCuocXiu.gameObject.SetActive(true);
        }
       

        SoTienTatCaBetTaiTxt.text = "0";
        SoTienTatCaBetXiuTxt.text = "0";
        TongSoUserTaiTxt.text = "0";
        TongSoUserXiuTxt.text = "0";
        SoTienUserBetTaiTxt.text = string.Empty;
        SoTienUserBetXiuTxt.text = string.Empty;
        // Confirmed totals are set to "0" rather than left empty, because KqDatCuoc parses them as
        // its animation start.
        SoTienUserBetXiuTotal.text = "0";
        SoTienUserBetTaiTotal.text = "0";

        soTienDatCuaTaiOwner = 0;
        soTienDatCuaXiuOwner = 0;

        mucCuoc = 0;

        TimeDown.gameObject.SetActive(true);
        DiceAnimation.SetActive(false);
        objResult.SetActive(false);
        objSubTime.SetActive(false);
    }
    /// <summary>
    /// bat dau van choi moi
    /// reset ket qua
    /// hien thi phan gio dat cuoc
    /// </summary>
    private void GameStart(SFSObject pars)
    {
        // gameState is set before ResetInfo, so a PLAYING start brings both side buttons back.
        gameState = (GAME_STATE)pars.GetInt("gameState");
        ResetInfo();
        if (pars.ContainsKey("session"))
        {
            long.TryParse(pars.GetUtfString("session"), out curSession);
            txtSession.text = "#" + curSession;
            StaticData.LAST_TAIXIU_SESSION = "#" + (curSession - 1);
        }

        // Every die animator goes back to Idle.
        for (int i = 0; i < ScoreAnimation.Length; i++)
        {
            scoreState = SCORE_STATE.Idle;
            ScoreAnimation[i].Play(scoreState.ToString());
        }

        string message = pars.GetUtfString("message");
        double mucCuocMax = pars.GetDouble("mucCuocMax");

        // Both the stored and the shown bet clock restart from timeRemain, and ResetInfo has
        // already made TimeDown visible.
        timeCountDown = pars.GetFloat("timeRemain");
        timeCountDownTemp = timeCountDown;
    }

    /// <summary>
    /// chon cua tai (1) hoac xiu (2) va mo bang dat cuoc
    /// </summary>
    public void Btn_Cuoc_Tai_Xiu(int index)
    {
        panelDatCuoc.SetActive(true);
        // Choosing Xiu from no side, for example: the Tai button is shown, the Xiu amount starts
        // at "0", the Tai amount is blanked, and the Xiu button is hidden further down.
        if (index == 2)
        {
            BtnXacNhan.SetActive(false);
            if (checkCuocIndex != 2)
            {
                btnCuocTai.gameObject.SetActive(true);
            }
            SoTienUserBetTaiTxt.text = string.Empty;
            SoTienUserBetXiuTxt.text = "0";
        }
        else if (index == 1)
        {
            BtnXacNhan.SetActive(false);
            if (checkCuocIndex != 1)
            {
                btnCuocXiu.gameObject.SetActive(true);
            }
            SoTienUserBetXiuTxt.text = string.Empty;
            SoTienUserBetTaiTxt.text = "0";
        }
        // The running amount restarts at zero, so the amount shown on the panel counts only chips
        // added from now on.
        soTienUserDatCuaTemp = 0;
        soTienCuocThuong = "0";
        mucCuoc = 0;
        // The side is set locally before any reply arrives; KqDatCuoc later overwrites it with the
        // kieuCuoc the server returns.
        checkCuocIndex = index;
        TaiLogoIma.color = new Color(1, 1, 1, 1);
        XiuLogoIma.color = new Color(1, 1, 1, 1);
        // Stops the pulses started by stake presses made while no side was chosen; the stored
        // enumerators are the ones those presses started.
        StopCoroutine(DatTaiIE);
        StopCoroutine(DatXiuIE);
        Debug.Log(" DatCuoc ______" + checkCuocIndex);
        if (checkCuocIndex == 1)
        {
            btnCuocTai.gameObject.SetActive(false);
        }
        else
        {
            btnCuocXiu.gameObject.SetActive(false);
        }
    }

    public void btn_XacNhanOnClick()
    {
        // The balance check comes first, so a stake above the balance is cleared and reported
        // before the minimum check runs.
        if (StaticData.baseUser.balances.RUB < mucCuoc)
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Số Sao còn lại của bạn không đủ để thực hiện giao dịch, vui lòng nạp thêm!", null, null, null, null);
            mucCuoc = 0;
            soTienCuocThuong = "0";
            return;
        }
        // Stakes below 1 are refused but kept, so more can be added to them.
        if (mucCuoc < 1)
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Mức đặt cược không hợp lệ! ", null, null, null, null);
            return;
        }
        BtnXacNhan.SetActive(false);
        // Set before the state check, so from here on Btn_HuyCUoc treats the stake as confirmed.
        CheckXacNhan = true;
        if (gameState == GAME_STATE.PLAYING && sfs != null)
        {
            Debug.Log(mucCuoc);
            SFSObject pars = SFSObject.NewInstance();
            pars.PutDouble("mucCuoc", mucCuoc);
            // kieuCuoc carries checkCuocIndex: 1 for Tai, 2 for Xiu.
            pars.PutInt("kieuCuoc", checkCuocIndex);
            pars.PutUtfString("miniGame", "taiXiu");
            pars.PutUtfString("cmd", "MINI_TAI_XIU_DAT_CUOC");
            sfs.Send(new ExtensionRequest("MINI_TAI_XIU_DAT_CUOC", pars));
            panelDatCuoc.SetActive(false);
        }
        // Cleared whether or not a request went out; the confirmed total is updated later by
        // KqDatCuoc.
        mucCuoc = 0;
        soTienCuocThuong = string.Empty;
    }

    /// <summary>
    /// Cancels an unconfirmed stake. The running amount falls back to totalBet, and the side
    /// buttons show what is already placed; with nothing placed, both buttons return and the side
    /// is cleared.
    /// </summary>
    public void Btn_HuyCUoc()
    {
        SoTienUserBetTaiTxt.text = string.Empty;
        SoTienUserBetXiuTxt.text = string.Empty;
        // After a confirm, cancelling only blanks the amounts and closes the panel.
        if (!CheckXacNhan)
        {
            BtnXacNhan.SetActive(false);
            mucCuoc = 0;
            soTienUserDatCuaTemp = totalBet;
            if (totalBet == 0)
            {
                Debug.Log("==");
                // case chua đặt cược nào
                checkCuocIndex = 0;
                btnCuocTai.gameObject.SetActive(true);
                btnCuocXiu.gameObject.SetActive(true);
            }
            else
            {
                // đã đặt cược tậi hoặc xỉu
                Debug.Log("!=");
                if (checkCuocIndex == 1) // checkCuocIndex = 1 là chon tai 
                {
                    btnCuocTai.gameObject.SetActive(true);
                    btnCuocXiu.gameObject.SetActive(false);
                }
                else if (checkCuocIndex == 2) // chexkCuocIndex = 2 là chon xỉu
                {
                    btnCuocTai.gameObject.SetActive(false);
                    btnCuocXiu.gameObject.SetActive(true);
                }
            }

            Debug.Log("Huy cuoc total " + totalBet);
        }
        panelDatCuoc.SetActive(false);
    }

    /// <summary>
    /// Adds the value of chip index to the stake, capped at the balance. With no side chosen it
    /// only pulses both logos.
    /// </summary>
    public void DatCuoc_OnClick(int index)
    {
        checkDatCuoc = true;
        // Each press creates and starts a fresh pair of pulse coroutines.
        if (checkCuocIndex == 0)
        {
            Debug.Log("Chua Dat cua tai xiu");
            DatTaiIE = AniImage(TaiLogoIma);
            DatXiuIE = AniImage(XiuLogoIma);
            StartCoroutine(DatTaiIE);
            StartCoroutine(DatXiuIE);
            return;
        }
        else
        {
            TaiLogoIma.transform.localScale = new Vector3(1, 1, 1);
            TaiLogoIma.color = new Color(1, 1, 1, 1);

            XiuLogoIma.transform.localScale = new Vector3(1, 1, 1);
            XiuLogoIma.color = new Color(1, 1, 1, 1);

            BtnXacNhan.SetActive(true);
            CheckXacNhan = false;
            // Chips add up; for example, 100 then 500 make 600.
            mucCuoc += ListMucCuoc[index];
            // KIỂM TRA NẾU TIỀN ĐẶT NHIỀU HƠN TIỀN THỰC CÓ TRONG TÀI
            if (StaticData.baseUser.balances.RUB < mucCuoc)
            {
                mucCuoc = StaticData.baseUser.balances.RUB;
                soTienUserDatCuaTemp = mucCuoc; // update
            }
            else
            {
                soTienUserDatCuaTemp += ListMucCuoc[index]; // giá trị đặt tài xỉu hiện tại của User
            }

            if (checkCuocIndex == 1)
            {
                double shownStake = 0;
                // An empty text means no amount is shown yet, so the animation starts from 0
                // instead of parsing the text.
                if (SoTienUserBetTaiTxt.text != string.Empty)
                {
                    shownStake = double.Parse(SoTienUserBetTaiTxt.text);
                }
                StartCoroutine(Commons.CurrencyChange(SoTienUserBetTaiTxt, shownStake, soTienUserDatCuaTemp, 0.2f, true));
                Debug.Log(mucCuoc);
            }
            else
            {
                double shownStake = 0;
                if (SoTienUserBetXiuTxt.text != string.Empty)
                {
                    shownStake = double.Parse(SoTienUserBetXiuTxt.text);
                }

                StartCoroutine(Commons.CurrencyChange(SoTienUserBetXiuTxt, shownStake, soTienUserDatCuaTemp, 0.2f, true));
            }

        }
    }

    /// <summary>
    /// Applies the server's bet acknowledgement: it takes the side from kieuCuoc and, when totalBet
    /// is present, animates that side's confirmed total and shows only that side's button.
    /// </summary>
    private void KqDatCuoc(SFSObject pars)
    {
        Debug.Log("Ket Qua Dat Cuoc");

        // The side from the reply replaces the local choice.
        DAT_CUA kieuCuoc = (DAT_CUA)pars.GetInt("kieuCuoc");
        checkCuocIndex = (int)kieuCuoc;

        if (pars.ContainsKey("mucCuoc"))
        {
            double mucCuoc = pars.GetDouble("mucCuoc");
        }
        if (pars.ContainsKey("totalBet"))
        {
            totalBet = pars.GetDouble("totalBet");

            if (kieuCuoc == DAT_CUA.TAI)
            {
                SoTienUserBetTaiTxt.text = string.Empty;
                StartCoroutine(Commons.CurrencyChange(SoTienUserBetTaiTotal,
                double.Parse(SoTienUserBetTaiTotal.text), totalBet, 0.5f, true));
                btnCuocTai.gameObject.SetActive(true);
                btnCuocXiu.gameObject.SetActive(false);
            }
            else
            {
                SoTienUserBetXiuTxt.text = string.Empty;
                StartCoroutine(Commons.CurrencyChange(SoTienUserBetXiuTotal,
                double.Parse(SoTienUserBetXiuTotal.text), totalBet, 0.5f, true));
                btnCuocTai.gameObject.SetActive(false);
                btnCuocXiu.gameObject.SetActive(true);
            }
        }
    }
    #region Can cua
    /// <summary>
    /// tra ve khi het gio dat cuoc
    /// xac nhan khong the dat cuoc
    /// </summary>
    private void CanCua(SFSObject pars)
    {
        // A close-of-betting reply also restarts the stall timer.
        countdownLoadState = 0;
        btnCuocTai.gameObject.SetActive(false);
        btnCuocXiu.gameObject.SetActive(false);
        // With reveal mode on, the cover goes up as soon as betting closes.
        if (checkNanTaiXIu)
        {
            BatNanTaiXiu.SetActive(true);
        }

        TimeDown.gameObject.SetActive(false);

        // Caps the larger side's text in the same way as FixedUpdate.
        if(soTienDatCuaTai > soTienDatCuaXiu)
        {
            SoTienTatCaBetTaiTxt.text = Commons.GetFriendlyNumber(soTienDatCuaXiu);
        }
        else
        {
            SoTienTatCaBetXiuTxt.text = Commons.GetFriendlyNumber(soTienDatCuaTai);
        }

        // When the running amount is more than the server confirmed, the amount text falls back to
        // the confirmed total; for example, 700 built but 500 confirmed shows 500. A
        // checkCuocIndex of 0 takes the Xiu branch.
        if (checkCuocIndex == 1)
        {
            if (totalBet < soTienUserDatCuaTemp)
            {
                SoTienUserBetTaiTxt.text = Commons.GetFriendlyNumber(totalBet);
            }            
        }
        else
        {
            if (totalBet < soTienUserDatCuaTemp)
            {
                SoTienUserBetXiuTxt.text = Commons.GetFriendlyNumber(totalBet);
            }
        }

        for (var iz = 0; iz < ListBtnCuoc.Length; iz++)
        {
            ListBtnCuoc[iz].interactable = false;
        }

        foreach (Transform item in ChonDatCUocThuongPanel.transform)
        {
            item.GetComponent<Button>().interactable = false;
        }

        BtnXacNhan.SetActive(false);

        string message = pars.GetUtfString("message");

        // The next-round clock is shown after a zero-second wait, starting from this reply's
        // timeRemain.
        StartCoroutine(showTimePreparing(0, pars.GetFloat("timeRemain")));
        gameState = (GAME_STATE)pars.GetInt("gameState");
        Debug.Log(message);

    }

    /// <summary>
    /// tra ve khi da can cua xong phien dau tien
    /// </summary>
    private void TraTienCanCua(SFSObject pars)
    {
        Debug.Log("tra Tien Can Cua");
        // This local totalBet hides the field, so the confirmed total in the field keeps its value
        // and only the texts change.
        double totalBet = pars.GetDouble("totalBet");
        Debug.Log(totalBet);
        DAT_CUA kieuCuoc = (DAT_CUA)pars.GetInt("kieuCuoc");
        Debug.Log(kieuCuoc);
        // A returned total of zero blanks both amount texts.
        if(totalBet == 0)
        {
            SoTienUserBetTaiTxt.text = string.Empty;
            SoTienUserBetXiuTxt.text = string.Empty;
        }
        else if (kieuCuoc == DAT_CUA.TAI)
        {
            SoTienUserBetTaiTxt.text = Commons.GetFriendlyNumber(totalBet);
        }
        else
        {
            SoTienUserBetXiuTxt.text = Commons.GetFriendlyNumber(totalBet);
        }
       
    }
    #endregion

    /// <summary>
    /// Waits delay seconds, then shows the next-round clock; FixedUpdate counts timeSubCountDown
    /// down from there.
    /// </summary>
    IEnumerator showTimePreparing(float delay, float time)
    {
        // object chi hien thi dem nguoc den phien tiep theo
        yield return new WaitForSeconds(delay);
        objSubTime.SetActive(true);
        timeSubCountDown = time;
    }

    /// <summary>
    /// Shows a round result. It starts the next-round clock after the server's delay, sums the
    /// dice, refreshes history and sets each die's animation; in normal mode it also pulses the
    /// winning logo and shows a positive payout. History waits 18 s in reveal mode and 3 s
    /// otherwise.
    /// </summary>
    private void ShowResult(SFSObject pars)
    {
        countdownLoadState = 0;
        float delay = pars.GetFloat("delay");
        float timeRemainPresent = pars.GetFloat("timeWaiting");
        StartCoroutine(showTimePreparing(delay, timeRemainPresent));

        checkDatCuoc = false;
        TimeDown.gameObject.SetActive(false);
        DiceAnimation.SetActive(true);
        Debug.Log("Show Ket Qua");

        string message = pars.GetUtfString("message");

        // A refused result gets this far, because ResponseReceived passes KQ through; the clock,
        // TimeDown and dice visibility have already changed by the time it returns.
        if (!pars.GetBool("statusMini"))
        {
            ModalDialogInstance.Init().Show(message);
            return;
        }

        DAT_CUA kieuCuoc = (DAT_CUA)pars.GetInt("kieuCuoc");

        Debug.Log(kieuCuoc);
        // Sums all dice; for example, 3, 5 and 4 give 12.
        List<int> listDice = pars.GetIntArray("MiniTaiXiuDices").ToList();
        int diem = 0;
        string s = string.Empty;
        for (int i = 0; i < listDice.Count; i++)
        {
            diem += listDice[i];
        }

        txtResult.text = diem.ToString();

        if (pars.ContainsKey("MiniTaiXiuHistory"))
        {
            string history = pars.GetUtfString("MiniTaiXiuHistory");
            // History only refreshes while this object is active, because Unity cannot start a
            // coroutine on an inactive object.
            if (this.gameObject.activeSelf == true)
            {
                // The wait is longer in reveal mode; LoadListLichSu hides the cover when the wait
                // ends.
                StartCoroutine(LoadListLichSu(checkNanTaiXIu? 18f: 3, history));
            }
           
        }
        if (checkNanTaiXIu)
        {
            // nặn tài xỉu 
            BatNanTaiXiu.SetActive(true);
        }
        else
        {
            BatNanTaiXiu.SetActive(false);
            if(CheckActive == true)
            {
				// More than 10 is Tai and 10 or less is Xiu, so 12 is Tai and 10 is Xiu; the
				// history strip uses the same threshold.
				if (diem > 10)
				{
					message = "TÀI";
					var anim = AniImage(TaiLogoIma);
					StartCoroutine(anim);
                    listCo.Add(anim);
				}
				else
				{
					message = "XỈU";
					var anim = AniImage(XiuLogoIma);
					StartCoroutine(anim);
                    listCo.Add(anim);
				}

				// Stored for SetCoinReceived, which reads it after its 1.5 s wait.
				cashReceiv = pars.GetDouble("userCashAffect");
				double cash = pars.GetDouble("cash");
				double userCash = pars.GetDouble("userCash");
                if (cashReceiv > 0)
                {
                    var showcash = SetCoinReceived();
                    StartCoroutine(showcash);
                    listCo.Add(showcash);
                }
			}

		}
        

        // Die i plays the state named after its value. A value outside 1 to 6 leaves that die's
        // animator as it was.
        for (int i = 0; i < listDice.Count; i++)
        {
            diem += listDice[i];
            s += string.Format("{0}, ", listDice[i]);
            switch (listDice[i])
            {
                case 1:
                    scoreState = SCORE_STATE.Dice1;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 2:
                    scoreState = SCORE_STATE.Dice2;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 3:
                    scoreState = SCORE_STATE.Dice3;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 4:
                    scoreState = SCORE_STATE.Dice4;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 5:
                    scoreState = SCORE_STATE.Dice5;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
                case 6:
                    scoreState = SCORE_STATE.Dice6;
                    ScoreAnimation[i].Play(scoreState.ToString());
                    break;
            }
        }
    }

    /// <summary>
    /// Parses the history JSON, a list of per-round dice lists, into sums and stores the parsed
    /// list in StaticData. It then waits, hides the cover, shows the result text if it waited, and
    /// paints the newest sums into ListHistory.
    /// </summary>
    private IEnumerator LoadListLichSu(float timeSecond, string data)
    {
        lsHistory.Clear();
        // Expects an array of arrays. A root that is not a list makes the cast null, and the Count
        // below throws.
        StaticData.listHistoryData = Json.Deserialize(data) as IList;
        for (int i = 0; i < StaticData.listHistoryData.Count; i++)
        {
            int sum = 0;
            IList list = (IList)StaticData.listHistoryData[i];
            int dem = 0;
            for (var k = 0; k < list.Count; k++)
            {
                // Each die is parsed from its string form; [2,6,5] gives 13.
                sum += int.Parse(list[k].ToString());
            }

            lsHistory.Add(sum);
        }
        
        yield return new WaitForSeconds(timeSecond);
        int start = 0;
        int slot = 0;
        BatNanTaiXiu.SetActive(false);

        if ( timeSecond > 0)
        {
            objResult.SetActive(true);
        }

        if (lsHistory != null)
        {
            // Only the last ListHistory.Length rounds fit: 25 sums in 20 slots start from index 5,
            // with the oldest in slot 0. With fewer sums than slots, the extra slots keep what
            // they showed before.
            if (lsHistory.Count > ListHistory.Length)
            {
                start = lsHistory.Count - ListHistory.Length;
            }
            for (int i = start; i < lsHistory.Count; i++)
            {
                ListHistory[slot].gameObject.SetActive(true);
                if (lsHistory[i] > 10)
                {
                    ListHistory[slot].sprite = taiImage;
                    ListHistory[slot].color = new Color(1f, 1f, 1f, 1f);
                }
                else
                {
                    ListHistory[slot].color = new Color(1f, 1f, 1f, 1f);
                    ListHistory[slot].sprite = xiuImage;
                }
                slot++;
            }
        }
    }

    /// <summary>
    /// Closes the panel. It clears CheckActive, stops the coroutines ShowResult recorded and
    /// detaches the response listener, so later replies are not handled; then it resets the HUD
    /// scale and hides go.
    /// </summary>
    public void Btn_Close(GameObject go)
    {
        CheckActive = false;

        if(listCo.Count > 0)
        {
            for (int i = 0; i < listCo.Count; i++)
            {
                StopCoroutine(listCo[i]);
            }
        }
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
        HUDCanvas.Instance.isDisplayMiniGame = false;
        HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
        panelDatCuoc.SetActive(false);
        go.SetActive(false);
    }

    /// <summary>
    /// Toggles reveal mode; the change applies from the next close of betting or result.
    /// </summary>
    public void Btn_NanTaiXiu()
    {
        if (checkNanTaiXIu == true)
        {
            checkNanTaiXIu = false;
            BtnNan.GetComponent<UnityEngine.UI.Image>().sprite = SpriteNanOff;
        }
        else
        {
            checkNanTaiXIu = true;
            BtnNan.GetComponent<UnityEngine.UI.Image>().sprite = SpriteNanOn;
        }
        Debug.Log(checkNanTaiXIu);
    }

    /// <summary>
    /// After 1.5 s, shows the payout and fades it from alpha 1 toward 0.3 while it rises 20 units,
    /// then hides it and puts it back in place.
    /// </summary>
    IEnumerator SetCoinReceived()
    {
        yield return new WaitForSeconds(1.5f);
        float duration = 1.0f; // tốc độ biến mất
        float UpPixel = 20;

        if (cashReceiv > 0)
        {
            coinReceived.text = Commons.GetFriendlyNumber(cashReceiv);
        }
        else
        {
            coinReceived.text = Commons.GetFriendlyNumber(cashReceiv);
        }
        
        coinReceived.gameObject.SetActive(true);
        Vector3 oldPos = coinReceived.transform.localPosition; // get pos hiện tại
        float x = coinReceived.transform.localPosition.x;
        float y = coinReceived.transform.localPosition.y;
        float z = coinReceived.transform.localPosition.z;
        float newY = y + UpPixel;
        // t grows by deltaTime each frame up to 1.5, while Mathf.Lerp clamps t at 1. The fade and
        // rise therefore finish after about 1 s, and the text then holds at alpha 0.3, 20 up, for
        // another 0.5 s.
        for (float t = 0; t < 1.5f; t += Time.deltaTime / duration)
        {

            Color newColor = new Color(1, 1, 1, Mathf.Lerp(1f, 0.3f, t)); // thay đổi alphabet
            Vector3 newPos = new Vector3(x, Mathf.Lerp(y, newY, t), z); // tăng dần 
            coinReceived.color = newColor;
            coinReceived.transform.localPosition = newPos;
            yield return null;
        }
        coinReceived.gameObject.SetActive(false);
        coinReceived.transform.localPosition = new Vector3(x, y, z); // khôi phục vị trí luc đầu
        isShowCashAnim = false;
    }

    /// <summary>
    /// Pulses a logo between scale 1 and 1.2 and between red and white. After a stake press it
    /// waits 0.3 s and runs a short pulse; otherwise it waits 1.5 s and runs a longer one. It then
    /// restores the logo.
    /// </summary>
    IEnumerator AniImage(Image logo)
    {
        Debug.Log("ani logo");
        float pulseLimit;
        if (checkDatCuoc)
        {
            pulseLimit = 0.06f;
            yield return new WaitForSeconds(0.3f);
        }
        else
        {
            pulseLimit = 0.15f;
            yield return new WaitForSeconds(1.5f);
            
        }

        float duration = 1.0f;
        // t grows by one frame's deltaTime per step, but each step waits 0.2 s, so the count
        // depends on frame time. At 60 fps, 0.06 takes about 4 steps (0.8 s) and 0.15 about 9;
        // scale peaks near 1.03.
        for (float t = 0; t < pulseLimit; t += Time.deltaTime / duration)
        {

            Vector3 newScale = new Vector3(Mathf.Lerp(1f, 1.2f, t), Mathf.Lerp(1f, 1.2f, t), 0); // tăng dần 
            logo.transform.localScale = newScale;
            logo.color = new Color(1, 0, 0, 1);
            yield return new WaitForSeconds(0.1f);

            newScale = new Vector3(Mathf.Lerp(1.2f, 1f, t), Mathf.Lerp(1.2f, 1f, t), 0); // giảm dần 
            logo.transform.localScale = newScale;
            logo.color = new Color(1, 1, 1, 1);
            yield return new WaitForSeconds(0.1f);
        }
        logo.transform.localScale = new Vector3(1, 1, 1); // khôi phục vị trí luc đầu
        logo.color = new Color(1, 1, 1, 1);
        // Clearing the flag here affects only pulses started afterwards, which then use the slow
        // mode.
        checkDatCuoc = false;
    }

    #region Cuoc nhanh
    /// <summary>
    /// Switches between chip stakes and typed-digit stakes, clearing the stake not yet confirmed.
    /// Returning to chips resets the running amount to the confirmed total.
    /// </summary>
    public void Btn_CuocNhanhOnClick()
    {
        if (checkDatCuocNhanh)
        {
            checkDatCuocNhanh = false;
                      
        }
        else
        {
            checkDatCuocNhanh = true;
            soTienUserDatCuaTemp = totalBet;
        }
        mucCuoc = 0;
        soTienCuocThuong = "0";
        CHonDatCUocNhanhPanel.SetActive(checkDatCuocNhanh);
        ChonDatCUocThuongPanel.SetActive(!checkDatCuocNhanh);
    }

    /// <summary>
    /// The typed stake as a digit string; each key press parses it into mucCuoc.
    /// </summary>
    string soTienCuocThuong = string.Empty;

    /// <summary>
    /// Removes the last typed digit and updates the side's amount and mucCuoc. Deleting the last
    /// digit leaves "0": "250" → "25" → "2" → "0".
    /// </summary>
    public void Btn_DelOnCLick()
    {
        if (soTienCuocThuong.Length > 0)
        {

            if(checkCuocIndex == 1)
            {
                if(soTienCuocThuong.Length > 1)
                {
                    soTienCuocThuong = soTienCuocThuong.Substring(0, soTienCuocThuong.Length - 1);
                    if (soTienCuocThuong != string.Empty)
                    {
                        SoTienUserBetTaiTxt.text = Commons.GetFriendlyNumber(double.Parse(soTienCuocThuong));
                    }
                }
                else
                {
                    soTienCuocThuong = "0";
                    SoTienUserBetTaiTxt.text = "0";
                }
                
            }
            else
            {
                if (soTienCuocThuong.Length > 1)
                {
                    soTienCuocThuong = soTienCuocThuong.Substring(0, soTienCuocThuong.Length - 1);

                    if (soTienCuocThuong != string.Empty)
                    {
                        SoTienUserBetXiuTxt.text = Commons.GetFriendlyNumber(double.Parse(soTienCuocThuong));
                    }
                }
                else
                {
                    soTienCuocThuong = "0";
                    SoTienUserBetXiuTxt.text = "0";
                }
            }

            // mucCuoc follows the digits that remain.
            mucCuoc = double.Parse(soTienCuocThuong);
        }
    }
    /// <summary>
    /// Appends a keypad digit to the typed stake for the chosen side. With no side chosen it pulses
    /// both logos instead.
    /// </summary>
    public void Btn_CuocThuongOnCLick(string number)
    {
        if (checkCuocIndex == 0)
        {
            checkDatCuoc = true;
            Debug.Log("Chua Dat cua tai xiu" + checkDatCuoc);
            DatTaiIE = AniImage(TaiLogoIma);
            DatXiuIE = AniImage(XiuLogoIma);
            StartCoroutine(DatTaiIE);
            StartCoroutine(DatXiuIE);
            return;
        }
        else
        {

            BtnXacNhan.SetActive(true);
            // Digits are ignored once the string is longer than 9 characters, so at most 10 digits
            // are kept.
            if (soTienCuocThuong.Length > 9)
            {
                return;
            }
            if (checkCuocIndex == 1)
            {
                soTienCuocThuong += number;
                if(soTienCuocThuong != null)
                {
                    SoTienUserBetTaiTxt.text = Commons.GetFriendlyNumber(double.Parse(soTienCuocThuong));
                    mucCuoc = double.Parse(soTienCuocThuong);
                }
                
            }
            else
            {


                soTienCuocThuong += number;
                SoTienUserBetXiuTxt.text = soTienCuocThuong;
                if(soTienCuocThuong != null)
                {
                    SoTienUserBetXiuTxt.text = Commons.GetFriendlyNumber(double.Parse(soTienCuocThuong));
                    mucCuoc = double.Parse(soTienCuocThuong);
                }
                
            }
        }
    }
    #endregion
    /// <summary>
    /// dong Xep hang Tai Xiu
    /// </summary>
    /// <param name="go"></param>
    public void Btn_Close_XepHang(GameObject go)
    {
        go.SetActive(false);
    }
    /// <summary>
    /// Records the offset from the pointer to the object, so the grab point stays under the
    /// pointer; an object at (500, 300) grabbed at (520, 310) gives (-20, -10).
    /// </summary>
    public void OnPointerDown(GameObject go)
    {
        isPointerDown = true;
        float x = Input.mousePosition.x;
        float y = Input.mousePosition.y;
        grabOffsetX = go.transform.position.x - x; // store offset
        grabOffsetY = go.transform.position.y - y; // store offset
    }

    /// <summary>
    /// Follows the pointer only between OnPointerDown and Panel_OnEndDrag, using screen-space
    /// pointer coordinates.
    /// </summary>
    public void Panel_OnDrag(GameObject go)
    {
        if (isPointerDown)
        {
            float x = Input.mousePosition.x;
            float y = Input.mousePosition.y;
            go.transform.position = new Vector2(x + grabOffsetX, y + grabOffsetY);
        }
    }

    public void Panel_OnEndDrag(GameObject go)
    {
        isPointerDown = false;
    }

    public void GuideOnClick()
    {
        Guide.SetActive(true);
        
    }
    public void CloseGuide()
    {
        Guide.SetActive(false);
    }

    #region Logic cửa sổ thống kê

    public void btn_ThongKeTaiXiu()
    {
        ThongKeTaiXiu.SetActive(true);
    }
    public void Btn_Close_ThongkeTaiXiu()
    {
        ThongKeTaiXiu.SetActive(false);
    }

    public void btn_LichSUTaiXiu()
    {
        LichSuNguoiCHoiTaiXiu.SetActive(true);
    }

    public void Btn_Close_LSTaiXiu()
    {
        LichSuNguoiCHoiTaiXiu.SetActive(false);
    }
    #endregion

    #region chi tiết phiên tài xỉu
    /// <summary>
    /// Opens the detail for the session index steps back. Turning the object off and on again makes
    /// its enable callbacks run even when it is already open.
    /// </summary>
    public void btnChiTietPhienClick(int index)
    {
        SessionDetail.gameObject.SetActive(false);
        SessionDetail.gameObject.SetActive(true);
        // During PREPARING, index 1 maps to curSession itself (1052 stays 1052); in other states
        // it maps to the one before (1051).
        if (gameState == GAME_STATE.PREPARING)
        {
            SessionDetail.LoadResult((curSession - index + 1) + "");
        }
        else
        {
            SessionDetail.LoadResult((curSession - index) + "");
        }
    }
    #endregion

    #region Xep hang tài xỉu

    /// <summary>
    /// Destroys any previous rows, shows the ranking panel and fetches the top winners. Each row
    /// gets the rank i+1, the username and wonAmt.
    /// </summary>
    public void LoadTopUser()
    {
        if(lsXepHang.Count >0)
        {
            for (int i = 0; i < lsXepHang.Count; i++)
            {
                Destroy(lsXepHang[i]);
            }
        }
        lsXepHang.Clear();
        TopUserTaiXiu.SetActive(true);
        // Rows as the sibling games fill theirs: rank, player, winnings.
        StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "leader-board/get-top-winners-taixiu-mini", new Dictionary<string, string>(), (www) =>
        {
            // On a request error, no rows are added and a connection dialog is shown.
            if (www.error != null)
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                return;
            }
            // Expects a JSON object whose data field is a list of rows, each with username and
            // wonAmt.
            IList data = (IList)((IDictionary)Json.Deserialize(www.downloadHandler.text))["data"];
            for (int i = 0; i < data.Count; i++)
            {
                IDictionary row = (IDictionary)data[i];
                GameObject item = Instantiate(itemTopUser);
                item.GetComponent<ItemTopUser>().setTXTopUser((i + 1).ToString(), row["username"].ToString(), double.Parse(row["wonAmt"].ToString()));
                item.transform.SetParent(panelTopUser, false);
                lsXepHang.Add(item);
            }
        }));
    }


    /// <summary>
    /// Destroys the ranking rows without hiding the panel.
    /// </summary>
    public void ResetState()
    {
        for(int i = 0; i < lsXepHang.Count; i++)
        {
            Destroy(lsXepHang[i]);
        }
        lsXepHang.Clear();

    }
    #endregion
    /// <summary>
    /// Treats the string as milliseconds since the Unix epoch, so "86400000" is one day after it.
    /// The result's Kind is Unspecified, and a non-numeric string throws.
    /// </summary>
    public static DateTime ConvertUnixTimeStamp(string unixTimeStamp)
    {
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1);
        return dtDateTime.AddMilliseconds(Convert.ToDouble(unixTimeStamp));
    }

    #region Chat
    /// <summary>
    /// Opens chat, stops the new-message animation and hides the gift item. It then rebuilds the
    /// layout of each message and of the list, growing the list height by 1 per pass, and finally
    /// moves the list up 150.
    /// </summary>
    public void open_chat_panel()
    {
        ChatPanel.SetActive(true);
        btnHideChat.gameObject.SetActive(true);
        itemChatNew.GetComponent<Animator>().enabled = false;
        itemChatNew.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        itemChatGifCode.SetActive(false);

        if (listMessagePanel.childCount > 0)
        {
            foreach (Transform item in listMessagePanel)
            {
                VerticalLayoutGroup childLayout = item.gameObject.GetComponent<VerticalLayoutGroup>();
                // Every message needs a VerticalLayoutGroup. The canvas is refreshed first, so
                // text sizes are current when the message layout is rebuilt.
                Canvas.ForceUpdateCanvases();
                childLayout.CalculateLayoutInputHorizontal();
                childLayout.CalculateLayoutInputVertical();
                childLayout.SetLayoutHorizontal();
                childLayout.SetLayoutVertical();
                // With 5 messages the list grows 5 units here, plus 1 more after the loop.
                listMessagePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(listMessagePanel.GetComponent<RectTransform>().sizeDelta.x, listMessagePanel.GetComponent<RectTransform>().sizeDelta.y + 1);
            }

            VerticalLayoutGroup listLayout = listMessagePanel.GetComponent<VerticalLayoutGroup>();
            Canvas.ForceUpdateCanvases();
            listLayout.CalculateLayoutInputHorizontal();
            listLayout.CalculateLayoutInputVertical();
            listLayout.SetLayoutHorizontal();
            listLayout.SetLayoutVertical();
            listMessagePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(listMessagePanel.GetComponent<RectTransform>().sizeDelta.x, listMessagePanel.GetComponent<RectTransform>().sizeDelta.y + 1);
            // Moves the list up 150 each time chat opens with messages in it.
            listMessagePanel.GetComponent<RectTransform>().localPosition = new Vector3(listMessagePanel.GetComponent<RectTransform>().localPosition.x,
            listMessagePanel.GetComponent<RectTransform>().localPosition.y + 150f,
            listMessagePanel.GetComponent<RectTransform>().localPosition.z);
        }
        btnChat.gameObject.SetActive(false);
    }
    public void btn_Close_OnClick(GameObject go)
    {
        go.SetActive(false);
    }
    #endregion
}
