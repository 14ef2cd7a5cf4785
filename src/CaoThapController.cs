/*
 * Drives a mini card game panel that talks to a SmartFox server through extension requests named
 * MINI_CAOTHAP_GET_STATE, MINI_CAOTHAP_START, MINI_CAOTHAP_OPEN and MINI_CAOTHAP_STOP, each
 * carrying the bet level kept in PlayerPrefs under MucCuocCaoThap. Replies are routed by their
 * cmd, and only the GET_STATE reply is acted on. LoadState reads that reply, tweens the jackpot
 * text, starts the CountTime countdown and runs the aniCard coroutine, which shuffles card faces,
 * shows the final card, then fills the amounts and history row and unlocks the buttons. The
 * checkPlay flag (a round in progress, per the server) and checkDangChay (an animation running)
 * gate the button handlers. FixedUpdate pumps the connection's queued events, and ShowPopup,
 * GetOpenCard, GetGameStop and GetState re-register ResponseReceived before sending. Cards are
 * integer ids whose rank is id / 4 and suit id % 4, with ranks 11 to 14 drawn as J, Q, K and A.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Syrevia;
using UnityEngine;
using UnityEngine.UI;
using static Syrevia.Commons;

/// <summary>
/// All state is held in instance fields, except the bet level, which lives in PlayerPrefs and so
/// survives closing and reopening the panel.
/// </summary>
public class CaoThapController : MonoBehaviour
{
    /// <summary>
    /// Connection taken from ConnectionManager on demand. It stays null until ShowPopup, a sender
    /// or the scene-change branch in FixedUpdate sets it, and GetGameStart sends nothing while it
    /// is null.
    /// </summary>
    SmartFox sfs;
    public GameObject thanhTich;
    public GameObject huongDan;
    public GameObject lichSu;
    private double tienNguoiChoi;

    public Button btnCao, btnThap, btnLuotMoi;
    public GameObject btnPlay;
    public Text txtHuCaoThap, txtTienDat, txtTienAnCao, txtTienAnThap, txtTime;
    /// <summary>
    /// Markers switched on in aniCard, one per ace among the opened cards, so the array needs at
    /// least as many entries as aces that can be opened.
    /// </summary>
    public GameObject[] aaa;
    /// <summary>
    /// Replaced in Start by every sprite under Resources/Sprites/quanbai; SetImageCard looks
    /// sprites up in it by name.
    /// </summary>
    public Sprite[] CaoThapCard;
    /// <summary>
    /// Five bet buttons in the order 1000, 10000, 50000, 100000, 500000, matching the indexes
    /// setImgBtn uses. Their Button components are locked by GetGameStart and unlocked by LoadState
    /// and OnEnable.
    /// </summary>
    public GameObject[] listMucCuoc;
    /// <summary>
    /// Index 1 is the highlighted bet button sprite and index 0 the normal one.
    /// </summary>
    public Sprite[] listButton;
    /// <summary>
    /// Suit icons for the history row, indexed by id % 4.
    /// </summary>
    public Sprite[] listChat;
    public Transform listLichSu;
    public GameObject itemLichSu;
    public Text txtThongBao;
    public GameObject animJackpot;

    /// <summary>
    /// Mirrors the server's playing flag from the last GET_STATE reply.
    /// </summary>
    bool checkPlay;
    bool checkCountTime;
    /// <summary>
    /// True while aniCard is animating; the choice, stop and bet handlers refuse to act while it is
    /// set.
    /// </summary>
    bool checkDangChay;
    /// <summary>
    /// Set in aniCard: 1 when the current card is an ace (only btnThap may act), -1 when its id is
    /// below 12 (only btnCao may act), and 0 otherwise.
    /// </summary>
    int checkBtnCaoThap;
    int numberCard;

    float leftBorder;
    float rightBorder;
    float topBorder;
    float botBorder;
    bool isPointerDown;
    public GameObject card;
    public Image hinhDaiDien, chat, giaTri;
    /// <summary>
    /// Starting x of the history row, restored by setListCard before each rebuild.
    /// </summary>
    float lichSuX;
    void Start()
    {
        CaoThapCard = Resources.LoadAll<Sprite>("Sprites/quanbai");
        lichSuX = listLichSu.localPosition.x;
        // The cast throws unless this component sits on a UI object with a RectTransform.
        RectTransform rt = (RectTransform)transform;
        leftBorder = rt.rect.width / 2;
        rightBorder = Screen.width - rt.rect.width / 2;
        topBorder = Screen.height - rt.rect.height / 2;
        botBorder = rt.rect.height / 2;
        // Markers start hidden; aniCard shows them again from the opened cards.
        for (int i = 0; i < aaa.Length; i++)
        {
            aaa[i].SetActive(false);
        }
        checkDangChay = false;
        checkPlay = false;
        txtHuCaoThap.text = "0";
        txtTime.text = "00:00";
        checkBtnCaoThap = 0;
        // The choice and next-round buttons stay locked until aniCard unlocks them for a running
        // round.
        btnCao.interactable = false;
        btnThap.interactable = false;
        btnLuotMoi.interactable = false;
        btnPlay.GetComponentInChildren<Button>().interactable = true;

    }


    private void OnEnable()
    {
        // Asks for state each time the panel opens. The reply arrives later through
        // ResponseReceived, after the history row below has been cleared.
        GetState();
        foreach (Transform transformLichSu in listLichSu)
        {
            Destroy(transformLichSu.gameObject);
        }
        // Hides the jackpot animation, which aniCard may have left on if the panel closed during
        // its 3 s wait, since a deactivated object's coroutines stop.
        animJackpot.SetActive(false);
        for (int i = 0; i < listMucCuoc.Length; i++)
        {
            listMucCuoc[i].GetComponent<Button>().interactable = true;
        }
        // If aniCard was cut off while the panel was closed, its final reset never ran. Clearing
        // the flag here unlocks the handlers again.
        checkDangChay = false;
    }
    // Closed or destroyed: the panel stops listening; OnEnable's GetState listens again.
    private void OnDisable()
    {
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
    }
    /// <summary>
    /// Polled each physics step. It dispatches queued SmartFox events, so ResponseReceived runs
    /// here on the main thread.
    /// </summary>
    private void FixedUpdate()
    {
        if (sfs != null)
        {
            sfs.ProcessEvents();
        }

        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }

        // After a scene change the connection is fetched again and the listener is moved to it.
        // Removing before adding keeps a single registration.
        if (TELRINIA.Utility.StaticData.CheckChangeScene)
        {
            sfs = Scripts.Network.ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            TELRINIA.Utility.StaticData.CheckChangeScene = false;
        }
    }

    public void btnThanhTich_Onclick()
    {
        thanhTich.SetActive(true);
    }

    public void btnHuongDan_Onclick()
    {
        huongDan.SetActive(true);
    }

    public void btnLichSu_Onclick()
    {
        lichSu.SetActive(true);
    }
    /// <summary>
    /// Acts only on MINI_CAOTHAP_GET_STATE replies; any other cmd is ignored here.
    /// </summary>
    private void ResponseReceived(BaseEvent evt)
    {
        var reqName = (string)evt.Params["cmd"];

        SFSObject pars = (SFSObject)evt.Params["params"];
        if (reqName == "MINI_CAOTHAP_GET_STATE")
        {
            LoadState(pars);
            Debug.Log("Lay thong tin");
        }
    }
    /// <summary>
    /// Applies a GET_STATE reply, reading statusMini, message, playing, jackpotBanker, currentCard
    /// and jackpotAmount, plus openedCards, mucCuoc, timeCountDown, earnValue, highValue and
    /// lowValue while a round is on.
    /// </summary>
    private void LoadState(SFSObject pars)
    {
        string msg = pars.GetUtfString("message");
        bool status = pars.GetBool("status");
        bool statusMini = pars.GetBool("statusMini");
        Debug.Log("msg: " + msg);
        // Bet buttons are unlocked on every reply, including a refusal, which undoes
        // GetGameStart's lock.
        for (int i = 0; i < listMucCuoc.Length; i++)
        {
            listMucCuoc[i].GetComponent<Button>().interactable = true;
        }
        // When statusMini is false, the server message is shown in a dialog and nothing else on
        // the panel changes.
        if (!statusMini)
        {
            TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show(msg);
            return;
        }

        List<double> lsMucCuoc = pars.GetDoubleArray("dsMucCuoc").ToList();
        Debug.Log("lsMucCuoc: " + lsMucCuoc.Count);
        for (int i = 0; i < lsMucCuoc.Count; i++)
        {
            Debug.Log("lsMucCuoc: " + lsMucCuoc[i]);
        }
        checkPlay = pars.GetBool("playing");
        Debug.Log("playing:" + checkPlay);
        // Math.Round uses banker's rounding, so 1234.5 becomes 1234 and 1235.5 becomes 1236.
        double amountHu = Math.Round(pars.GetDouble("jackpotBanker"));
        Debug.Log($"Tiền trong hũ {PlayerPrefs.GetInt("MucCuocCaoThap")} :" + amountHu);

        // The tag is keyed by bet level, e.g. txtHuMiniCaoThap_10000. The jackpot is tweened on
        // the active object carrying that tag, starting from txtHuCaoThap's current text, or 0
        // when that text does not parse.
        txtHuCaoThap.tag = $"txtHuMiniCaoThap_{PlayerPrefs.GetInt("MucCuocCaoThap")}";
        if(GameObject.FindGameObjectWithTag(txtHuCaoThap.tag) != null)
        {
            double shownJackpot = 0;
            double.TryParse(txtHuCaoThap.text, out shownJackpot);
            StartCoroutine(CurrencyChange(GameObject.FindGameObjectWithTag(txtHuCaoThap.tag).GetComponent<Text>(), shownJackpot, amountHu, 0.5f));
        }
        int _currentIndexCard = pars.GetInt("currentCard");
        Debug.Log("Index lá bài mới nhất: " + _currentIndexCard);
        // Re-enables the play button that btnPlay_Onclick disabled.
        btnPlay.GetComponentInChildren<Button>().interactable = true;
        double currentJackpotValue = pars.GetDouble("jackpotAmount");
        // A round is in progress, so the panel restores it as the server describes, using the bet
        // the server recorded rather than the stored one.
        if (checkPlay)
        {
            btnPlay.SetActive(false);
            List<int> lsCards = pars.GetIntArray("openedCards").ToList();
            Debug.Log("lsCards.Count: " + lsCards.Count);
            for (int i = 0; i < lsCards.Count; i++)
            {
                Debug.Log("lsCards: " + lsCards[i]);
            }
            double _mucCuoc = pars.GetDouble("mucCuoc");
            setImgBtn(_mucCuoc);
            int timeCountDown = pars.GetInt("timeCountDown");
            Debug.Log("timeCountDown: " + timeCountDown);
            // Restarts the countdown from the server's remaining seconds.
            StartCoroutine(CountTime(timeCountDown, true));
            // Rounded before becoming strings, so aniCard's double.Parse reads whole numbers.
            double earnValue = Math.Round(pars.GetDouble("earnValue"));
            double highValue = Math.Round(pars.GetDouble("highValue"));
            double lowValue = Math.Round(pars.GetDouble("lowValue"));
            Debug.Log(earnValue + "-" + highValue + "-" + lowValue);
            StartCoroutine(aniCard(_currentIndexCard, lsCards, earnValue.ToString(), highValue.ToString(), lowValue.ToString(), currentJackpotValue));

        }
        else
        {
            // With no round, both choices are locked and any running countdown is stopped; it
            // notices the cleared checkCountTime within about a second and resets to 00:00.
            btnCao.interactable = false;
            btnThap.interactable = false;
            checkCountTime = false;
            setImgBtn(PlayerPrefs.GetInt("MucCuocCaoThap"));
            // The bet level is passed as the staked amount text, and the null card list leaves the
            // history row empty.
            StartCoroutine(aniCard(_currentIndexCard, null, PlayerPrefs.GetInt("MucCuocCaoThap").ToString(), "0", "0", currentJackpotValue));
        }
    }
    /// <summary>
    /// Starts a round. It registers the listener on the current connection, then GetGameStart sends
    /// the start request over that connection.
    /// </summary>
    public void ShowPopup()
    {
        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }
        sfs = Scripts.Network.ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        GetGameStart();
    }

    /// <summary>
    /// _index is the action sent to the server: btnCao passes 1 and btnThap passes -1.
    /// </summary>
    public void GetOpenCard(int _index)
    {
        Debug.Log("index cao thap : " + _index);
        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }
        sfs = Scripts.Network.ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

        if (sfs != null)
        {
            Debug.Log("Send request: MINI_CAOTHAP_OPEN");
            ISFSObject objOut = SFSObject.NewInstance();
            objOut.PutInt("actionType", _index);
            // The bet goes out as a double, although PlayerPrefs keeps it as an int.
            objOut.PutDouble("mucCuoc", (double)PlayerPrefs.GetInt("MucCuocCaoThap"));
            objOut.PutUtfString("miniGame", "caothap");
            objOut.PutUtfString("cmd", "MINI_CAOTHAP_OPEN");
            sfs.Send(new ExtensionRequest("MINI_CAOTHAP_OPEN", objOut));
        }
    }
    /// <summary>
    /// Sends MINI_CAOTHAP_STOP for the stored bet; btnChoiMoi_Onclick is its caller.
    /// </summary>
    public void GetGameStop()
    {
        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }
        sfs = Scripts.Network.ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

        if (sfs != null)
        {
            Debug.Log("Send request: MINI_CAOTHAP_STOP");
            ISFSObject objOut = SFSObject.NewInstance();
            objOut.PutDouble("mucCuoc", (double)PlayerPrefs.GetInt("MucCuocCaoThap"));
            objOut.PutUtfString("miniGame", "caothap");
            objOut.PutUtfString("cmd", "MINI_CAOTHAP_STOP");
            sfs.Send(new ExtensionRequest("MINI_CAOTHAP_STOP", objOut));
        }
    }
    public void GetState()
    {
        if (!Scripts.Network.ConnectionManager.IsInitialized)
        {
            return;
        }
        sfs = Scripts.Network.ConnectionManager.Connection;
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

        if (sfs != null)
        {
            Debug.Log("Send request: MINI_CAOTHAP_GET_STATE");
            ISFSObject objOut = SFSObject.NewInstance();
            // Any stored value other than the five bet levels is reset to 1000 before sending.
            // This includes the 0 that GetInt returns when the key is missing.
            switch (PlayerPrefs.GetInt("MucCuocCaoThap"))
            {
                case 1000: break;
                case 10000: break;
                case 50000: break;
                case 100000: break;
                case 500000: break;
                default:
                    PlayerPrefs.SetInt("MucCuocCaoThap", 1000);
                    break;
            }
            objOut.PutDouble("mucCuoc", (double)PlayerPrefs.GetInt("MucCuocCaoThap"));
            objOut.PutUtfString("miniGame", "caothap");
            objOut.PutUtfString("cmd", "MINI_CAOTHAP_GET_STATE");
            sfs.Send(new ExtensionRequest("MINI_CAOTHAP_GET_STATE", objOut));
        }
    }
    /// <summary>
    /// Sends nothing unless sfs was set earlier, as ShowPopup does just before calling it.
    /// </summary>
    public void GetGameStart()
    {
        if (sfs != null)
        {
            Debug.Log("Send request: MINI_CAOTHAP_START");
            ISFSObject objOut = SFSObject.NewInstance();
            objOut.PutDouble("mucCuoc", (double)PlayerPrefs.GetInt("MucCuocCaoThap"));
            objOut.PutUtfString("miniGame", "caothap");
            objOut.PutUtfString("cmd", "MINI_CAOTHAP_START");
            sfs.Send(new ExtensionRequest("MINI_CAOTHAP_START", objOut));
            // Bet buttons stay locked until the next GET_STATE reply or OnEnable unlocks them.
            for (int i = 0; i < listMucCuoc.Length; i++)
            {
                listMucCuoc[i].GetComponent<Button>().interactable = false;
            }
        }
    }

    /// <summary>
    /// Builds one history item per card id, labelling ranks 2 to 10 by number and 11 to 14 as J, Q,
    /// K and A. For example, id 45 is rank 11, suit 1, and is shown as J with listChat[1].
    /// </summary>
    public void setListCard(List<int> _listCard)
    {
        if (_listCard == null || _listCard.Count < 1)
            return;
        // The list is built again from its first card, so the row starts from where it was.
        listLichSu.localPosition = new Vector3(lichSuX, listLichSu.localPosition.y, listLichSu.localPosition.z);
        for (int i = 0; i < _listCard.Count; i++)
        {
            // Created under this panel, then moved into the row with worldPositionStays false so
            // it keeps its local layout values.
            GameObject g = Instantiate(itemLichSu, transform, false);
            g.transform.SetParent(listLichSu, false);
            int rank = _listCard[i] / 4;
            int suit = _listCard[i] % 4;
            Sprite chatSpr = listChat[0];
            string rankText = rank.ToString();
            switch (rank)
            {
                case 11: rankText = "J"; break;
                case 12: rankText = "Q"; break;
                case 13: rankText = "K"; break;
                case 14: rankText = "A"; break;
                default: rankText = rank.ToString(); break;
            }
            switch (suit)
            {
                case 0: chatSpr = listChat[0]; break;
                case 1: chatSpr = listChat[1]; break;
                case 2: chatSpr = listChat[2]; break;
                case 3: chatSpr = listChat[3]; break;
            }
            g.GetComponent<ItemCaoThap>().SetItem(rankText, chatSpr);
            // Called once per card, so n cards leave the row 10 * n units left of lichSuX; for
            // example, 3 cards put it at lichSuX - 30.
            LoadLayoutGroup(listLichSu);
        }
    }
    /// <summary>
    /// The play button stays disabled until LoadState re-enables it.
    /// </summary>
    public void btnPlay_Onclick()
    {
        ShowPopup();
        btnPlay.GetComponentInChildren<Button>().interactable = false;
    }
    public void btnChoiMoi_Onclick()
    {
        // Stopping is allowed only inside a round and not during an animation. The play button
        // reappears at once, before any reply arrives.
        if (checkPlay && !checkDangChay)
        {
            GetGameStop();
            btnPlay.SetActive(true);
        }
        else
        {
            Debug.Log("Chưa bắt đầu chơi !");
        }
    }

    public void btnCao_Onclick()
    {
        // checkBtnCaoThap is 1 after an ace is drawn, when only btnThap can act.
        if (checkBtnCaoThap == 1)
        {
            Debug.Log("Chỉ được chọn thấp !");
            return;
        }
        // All three buttons stay locked until aniCard unlocks them from the next state.
        if (checkPlay && !checkDangChay)
        {
            GetOpenCard(1);
            btnCao.interactable = false;
            btnThap.interactable = false;
            btnLuotMoi.interactable = false;
        }
        else
        {
            Debug.Log("Click vào play để bắt đầu chơi !");
        }
    }
    public void btnThap_Onclick()
    {
        // checkBtnCaoThap is -1 when the current card id is below 12.
        if (checkBtnCaoThap == -1)
        {
            Debug.Log("Chỉ được chọn cao !");
            return;
        }
        if (checkPlay && !checkDangChay)
        {
            GetOpenCard(-1);
            btnCao.interactable = false;
            btnThap.interactable = false;
            btnLuotMoi.interactable = false;
        }
        else
        {
            Debug.Log("Click vào play để bắt đầu chơi !");
        }
    }
    public void btnChonMucCuoc_Onclick(int _indexMucCuoc)
    {
        // The bet level cannot change inside a round or while a card animates.
        if (checkPlay || checkDangChay)
        {
            Debug.Log("Không thể chọn mức cược khi đang trong ván chơi !");
            return;
        }
        // Only the five levels are stored. Any other value leaves PlayerPrefs unchanged but is
        // still used for the tag and for setImgBtn, which then highlights nothing.
        if (_indexMucCuoc == 1000)
        {
            Debug.Log("Chọn mức cược 1k game Cao Thấp");
            PlayerPrefs.SetInt("MucCuocCaoThap", 1000);
        }
        else if (_indexMucCuoc == 10000)
        {
            Debug.Log("Chọn mức cược 10k game Cao Thấp");
            PlayerPrefs.SetInt("MucCuocCaoThap", 10000);
        }
        else if (_indexMucCuoc == 50000)
        {
            Debug.Log("Chọn mức cược 50k game Cao Thấp");
            PlayerPrefs.SetInt("MucCuocCaoThap", 50000);
        }
        else if (_indexMucCuoc == 100000)
        {
            Debug.Log("Chọn mức cược 100k game Cao Thấp");
            PlayerPrefs.SetInt("MucCuocCaoThap", 100000);
        }
        else if (_indexMucCuoc == 500000)
        {
            Debug.Log("Chọn mức cược 500k game Cao Thấp");
            PlayerPrefs.SetInt("MucCuocCaoThap", 500000);
        }
        txtHuCaoThap.tag = $"txtHuMiniCaoThap_{_indexMucCuoc}";
        // Requests the state for the new level; its jackpot comes back through LoadState.
        GetState();
        setImgBtn(_indexMucCuoc);
    }
    /// <summary>
    /// Gives the button for the given level listButton[1] and the other four listButton[0]. Values
    /// outside the five levels leave all sprites as they were, and listMucCuoc needs at least five
    /// entries.
    /// </summary>
    void setImgBtn(double _muccuoc)
    {
        if (_muccuoc == 1000)
        {
            listMucCuoc[0].GetComponent<Image>().sprite = listButton[1];
            listMucCuoc[1].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[2].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[3].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[4].GetComponent<Image>().sprite = listButton[0];
        }
        else if (_muccuoc == 10000)
        {
            listMucCuoc[0].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[1].GetComponent<Image>().sprite = listButton[1];
            listMucCuoc[2].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[3].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[4].GetComponent<Image>().sprite = listButton[0];
        }
        else if (_muccuoc == 50000)
        {
            listMucCuoc[0].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[1].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[2].GetComponent<Image>().sprite = listButton[1];
            listMucCuoc[3].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[4].GetComponent<Image>().sprite = listButton[0];
        }
        else if (_muccuoc == 100000)
        {
            listMucCuoc[0].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[1].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[2].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[3].GetComponent<Image>().sprite = listButton[1];
            listMucCuoc[4].GetComponent<Image>().sprite = listButton[0];
        }
        else if (_muccuoc == 500000)
        {
            listMucCuoc[0].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[1].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[2].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[3].GetComponent<Image>().sprite = listButton[0];
            listMucCuoc[4].GetComponent<Image>().sprite = listButton[1];
        }
    }

    /// <summary>
    /// Clears the mini game flag on the shared HUD canvas and resets its scale to 1. It then hides
    /// the three sub-panels and finally the mini game object.
    /// </summary>
    public void btnClose_Onclick()
    {
        Syrevia.HUDCanvas.Instance.isDisplayMiniGame = false;
        Syrevia.HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
        huongDan.SetActive(false);
        thanhTich.SetActive(false);
        lichSu.SetActive(false);
        Syrevia.HUDCanvas.Instance.objCaoThapMini.SetActive(false);
    }

    public void btnCloseHuongDan()
    {
        huongDan.SetActive(false);
    }

    public void btnCloseThanhTich()
    {
        thanhTich.SetActive(false);
    }
    /// <summary>
    /// Records the offset at press time for Panel_OnDrag to apply. For example, a panel at (500,
    /// 300) pressed at (520, 310) gives offset (-20, -10), and dragging to (600, 400) places it at
    /// (580, 390).
    /// </summary>
    public void OnPointerDown(GameObject go)
    {
        isPointerDown = true;
        var pos_x = Input.mousePosition.x;
        var pos_y = Input.mousePosition.y;
        grabOffsetX = go.transform.position.x - pos_x;
        grabOffsetY = go.transform.position.y - pos_y;



    }

    /// <summary>
    /// grabOffsetX and grabOffsetY hold the offset from the pointer to the panel at press time, so
    /// the panel does not jump to the cursor while dragging.
    /// </summary>
    private float grabOffsetX, grabOffsetY;
    /// <summary>
    /// Moves the panel in screen pixels, because transform.position is set from
    /// Input.mousePosition, and only while a press recorded by OnPointerDown is active.
    /// </summary>
    public void Panel_OnDrag(GameObject go)
    {
        if (isPointerDown)
        {
            var pos_x = Input.mousePosition.x;
            var pos_y = Input.mousePosition.y;
            go.transform.position = new Vector2(pos_x + grabOffsetX, pos_y + grabOffsetY);
        }
    }

    public void Panel_OnEndDrag()
    {
        isPointerDown = false;
    }
    /// <summary>
    /// Builds three sprite names from the id and assigns each match found in CaoThapCard:
    /// cardNumberBe for the value image, cardColorBe plus "be" for the suit image and cardNameBe
    /// for the picture. For example, id 45 (rank 11, suit 1) gives "jden", "tepbe" and "quanjden",
    /// and id 9 (rank 2, suit 1) gives "2den", "tepbe" and "tepto".
    /// </summary>
    void SetImageCard(int idCard)
    {
        int rank = (idCard / 4);
        int suit = (idCard % 4);
        string cardColorBe = string.Empty;
        string cardNameBe = string.Empty;
        string cardNumberBe = string.Empty;
        switch (suit + 1)
        {
            case 1:
                cardColorBe = "bich";
                cardNumberBe = "den";
                break;
            case 2:
                cardColorBe = "tep";
                cardNumberBe = "den";
                break;
            case 3:
                cardColorBe = "co";
                cardNumberBe = "do";
                break;
            case 4:
                cardNumberBe = "do";
                cardColorBe = "ro";
                break;                                                     
        }
        // Face cards stretch the picture 1.7 by 1.9 and move it to (-50, 68.8). Aces and number
        // cards use (-40, 48), at scale 1.2 and 1 respectively.
        switch (rank)
        {
            case 11:
                cardNumberBe = "j" + cardNumberBe;  // "jden","jdo"
                cardNameBe = "quan" + cardNumberBe; // "quanjdo"..
                hinhDaiDien.rectTransform.localScale = new Vector3(1.7f, 1.9f, 1);
                hinhDaiDien.rectTransform.anchoredPosition = new Vector2(-50, 68.8f);
                break;
            case 12:
                cardNumberBe = "q" + cardNumberBe;
                cardNameBe = "quan" + cardNumberBe;
                hinhDaiDien.rectTransform.localScale = new Vector3(1.7f, 1.9f, 1);
                hinhDaiDien.rectTransform.anchoredPosition = new Vector2(-50, 68.8f);
                break;
            case 13:
                cardNumberBe = "k" + cardNumberBe;
                cardNameBe = "quan" + cardNumberBe;
                hinhDaiDien.rectTransform.localScale = new Vector3(1.7f, 1.9f, 1);
                hinhDaiDien.rectTransform.anchoredPosition = new Vector2(-50, 68.8f);
                break;
            case 14:
                cardNumberBe = "at" + cardNumberBe;
                cardNameBe = cardColorBe + "to";
                hinhDaiDien.rectTransform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                hinhDaiDien.rectTransform.anchoredPosition = new Vector2(-40, 48f);
                break;
            default:
                cardNumberBe = rank + cardNumberBe;
                cardNameBe = cardColorBe + "to";
                hinhDaiDien.rectTransform.localScale = new Vector3(1, 1, 1);
                hinhDaiDien.rectTransform.anchoredPosition = new Vector2(-40, 48f);
                break;
        }
        cardColorBe = cardColorBe + "be";       
        // A name with no matching sprite leaves that image showing the previous card's sprite.
        for (int i = 0; i < CaoThapCard.Length; i++)
        {
            // Kiểm tra tên trùng hình
            if (CaoThapCard[i].name == cardNumberBe)
                giaTri.sprite = CaoThapCard[i];
            else if (CaoThapCard[i].name == cardColorBe)
                chat.sprite = CaoThapCard[i];
            else if (CaoThapCard[i].name == cardNameBe)
                hinhDaiDien.sprite = CaoThapCard[i];
        }
    }
    /// <summary>
    /// Plays the reveal for _idcard, then applies the round's amounts and buttons. checkDangChay is
    /// held true from the shuffle to the end, so the handlers wait.
    /// </summary>
    IEnumerator aniCard(int _idcard, List<int> _lsCards, string _earnValue, string _highValue, string _lowValue, double _jackpotCash)
    {
        // Id 0 with no round means there is nothing to reveal, so only the idle display is set and
        // checkDangChay is left untouched.
        if (_idcard == 0 && checkPlay == false)
        {
            btnPlay.SetActive(true);
            txtTienDat.text = _earnValue;
            txtTienAnCao.text = "0";
            txtTienAnThap.text = "0";
            txtTime.text = "00:00";
            txtTime.color = Color.white;
            yield break;
        }
        checkDangChay = true;
        // Shows 31 random frames 0.05 s apart, about 1.55 s, before the real card. Range(9, 55)
        // excludes 55, so the shuffle shows ids 9 to 54 and never an ace.
        for (int i = 0; i <= 30; i++)
        {
            yield return new WaitForSeconds(0.05f);
            int randomCard = UnityEngine.Random.Range(9, 55);
            SetImageCard(randomCard);
        }
        yield return new WaitForSeconds(0.05f);
        SetImageCard(_idcard);

        // A positive jackpot amount in the reply shows the jackpot animation for 3 s before the
        // rest is applied.
        if (_jackpotCash > 0)
        {
            animJackpot.SetActive(true);
            yield return new WaitForSeconds(3f);
            animJackpot.SetActive(false);
        }
        // The round is over: after 2 s the table goes back to idle, with the bet shown as the
        // staked amount.
        if (!checkPlay)
        {
            yield return new WaitForSeconds(2f);
            if (_idcard != 0)
            {
                btnPlay.SetActive(true);
            }
            btnLuotMoi.interactable = false;
            foreach (Transform transformLichSu in listLichSu)
            {
                Destroy(transformLichSu.gameObject);
            }
            for (int i = 0; i < aaa.Length; i++)
            {
                aaa[i].SetActive(false);
            }
            txtTienDat.text = _earnValue;
            txtTienAnCao.text = "0";
            txtTienAnThap.text = "0";

        }
        else
        {
            // Each amount tweens from the value now shown (0 if that text does not parse) to the
            // new one; double.Parse relies on the numeric strings LoadState built.
            btnPlay.SetActive(false);
            double shownAmount = 0;
            double.TryParse(txtTienDat.text, out shownAmount);
            StartCoroutine(CurrencyChange(txtTienDat, shownAmount, double.Parse(_earnValue), 0.5f));
            double.TryParse(txtTienAnCao.text, out shownAmount);
            StartCoroutine(CurrencyChange(txtTienAnCao, shownAmount, double.Parse(_highValue), 0.5f));
            double.TryParse(txtTienAnThap.text, out shownAmount);
            StartCoroutine(CurrencyChange(txtTienAnThap, shownAmount, double.Parse(_lowValue), 0.5f));
            foreach (Transform transformLichSu in listLichSu)
            {
                Destroy(transformLichSu.gameObject);
            }
            // The history row is cleared, then rebuilt from the opened cards.
            setListCard(_lsCards);
            if (_lsCards != null)
            {
                // A new turn needs at least two opened cards.
                if (_lsCards.Count >= 2)
                {
                    btnLuotMoi.interactable = true;
                }
                else
                {
                    btnLuotMoi.interactable = false;
                }
                // Ids above 55 are aces (rank 14), so only btnThap stays enabled. Ids below 12 are
                // rank 2 (ids 8 to 11), so only btnCao stays enabled.
                if (_idcard > 55)
                {
                    checkBtnCaoThap = 1;
                    btnCao.interactable = false;
                    btnThap.interactable = true;
                }
                else if (_idcard < 12)
                {
                    checkBtnCaoThap = -1;
                    btnCao.interactable = true;
                    btnThap.interactable = false;
                }
                else
                {
                    checkBtnCaoThap = 0;
                    btnCao.interactable = true;
                    btnThap.interactable = true;
                }
                for (int i = 0; i < aaa.Length; i++)
                {
                    aaa[i].SetActive(false);
                }
                // Lights one marker per ace among the opened cards; for example, opened ids 20, 57
                // and 58 light aaa[0] and aaa[1].
                int aceCount = 0;
                for (int i = 0; i < _lsCards.Count; i++)
                {
                    if (_lsCards[i] > 55)
                    {
                        aceCount++;
                    }
                }
                for (int i = 0; i < aceCount; i++)
                {
                    aaa[i].SetActive(true);
                }
            }
        }

        // Reached after either branch, which frees the button handlers.
        checkDangChay = false;
    }
    /// <summary>
    /// Counts down once per second from _time seconds, then asks for the state. Clearing
    /// checkCountTime from outside stops the countdown and resets the display to "00:00".
    /// </summary>
    public IEnumerator CountTime(int _time, bool _checkTime)
    {
        txtTime.color = Color.white;
        // Clearing the flag first stops any older countdown that checks it during this first
        // second; the flag is set again after the wait.
        checkCountTime = false;
        yield return new WaitForSeconds(1);
        checkCountTime = true;
        // For example, 75 s splits into 1 min 15 s. After the first wait each pass takes a second
        // and shows 1:14 down through 1:0 and 0:59. The 75th pass reaches 0:0 and asks for state,
        // about 75 s in.
        int phut = _time / 60;
        int giay = _time % 60;
        // When _time is 0 or less the loop does not run, the text is left as it was and no state
        // is requested.
        for (int i = 0; i < _time; i++)
        {
            if (checkCountTime == false)
            {
                checkCountTime = true;
                txtTime.text = "00:00";
                yield break;
            }
            giay--;
            if (phut <= 0 && giay <= 0)
            {
                txtTime.text = "00:00";
                txtTime.color = Color.white;
                // The round's time is up: the state that answers brings the ended round.
                GetState();
                yield break;
            }
            if (giay == -1)
            {
                giay = 59;
                phut--;
            }
            // The text turns red for the final 15 seconds of the last minute.
            if (phut == 0 && giay <= 15)
            {
                txtTime.color = Color.red;
            }
            yield return new WaitForSeconds(1f);
            txtTime.text = phut.ToString() + ":" + giay.ToString();
        }
    }
    void LoadLayoutGroup(Transform hg)
    {
        // Each call shifts the history row 10 units to the left, once per card added since
        // setListCard put it back.
        hg.GetComponent<RectTransform>().localPosition = new Vector3(hg.GetComponent<RectTransform>().localPosition.x - 10,
                                                                        hg.GetComponent<RectTransform>().localPosition.y,
                                                                        hg.GetComponent<RectTransform>().localPosition.z);
    }
}
