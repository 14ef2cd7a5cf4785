/*
 * Runs a five-reel slot table over a SmartFox connection: Awake reuses the shared connection or
 * opens a new one and logs in, and FixedUpdate pumps its queued events into the handlers here. A
 * spin click takes the stake off the on-screen balance, sends PLAYER_SPIN with bet per line,
 * balance, free-spin flag and chosen lines, and starts the reels in random order. OnSpinResponse
 * stores the win, the symbol ids and the winning-lines JSON, and counts free spins and gold-miner
 * turns from it. setResult and playAnim read those stored values, so they only show a spin once
 * its response has arrived; playAnim credits the win, plays the line animations and, on a
 * gold-miner win, sends PLAY_GOLD_MINER before opening its panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;
using Sfs2X.Core;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Requests;
using TELRINIA.Utility;
using TELRINIA.Entities;
using Scripts.Network;
using Syrevia;
using TELRINIA.UI.Prefaps;
using UnityEngine.Events;
using System;

public class CowBoyController : MonoBehaviour
{

    /// <summary>
    /// Reels; Spin starts each once, and its five-index pool assumes five of them.
    /// </summary>
    public CowBoyAnim[] arrSlot;
    /// <summary>
    /// Symbol cells, filled by setResult from indexes 0 to 14 and addressed per line through
    /// Constant.LineMaker.
    /// </summary>
    public ItemCell[] arrItem;
    public Sprite[] SpriteItem;
    /// <summary>
    /// LineShow and linesImgShow are parallel, indexed by the lineId the server sends; Start walks
    /// both with LineShow's length.
    /// </summary>
    public GameObject[] LineShow;
    public GameObject[] linesImgShow;

    public AudioSource spinSound;
    public AudioSource scatterSound;
    public AudioSource reelSpinningSound;
    public AudioSource reelStopSound;
    public AudioSource stopSound;

    public GameObject Auto;
    public GameObject Quick;
	public Image ClickedAuto;
	public Image ClickedQuick;

    public Text txtSoDong;
    public Text txtMucCuoc;
    public Text txtThang;
    public Text txtDat;
    public Text txtXu;
    public Text WinCashRecvTxt;

    public GameObject GameCanVas;
    public GameObject ChonDongPanel;		
    public GameObject DaoVangPanel;			
    public GameObject napTienDialog; 
	public Text txtMoney;

    public AudioSource soundBackground;
	public static CowBoyController instance;

    SmartFox sfs;
    private int retryLoginCount;

    /// <summary>
    /// Balance as shown on screen; spins and wins change it locally, and login, reconnect and the
    /// gold-miner response overwrite it with the server's value.
    /// </summary>
    public double User_Cash = 10000000;
    public int[] arrLineSelect;
	public IEnumerator IEPlaySpinAnim;
	string lineResult;
    int[] arresult;

    /// <summary>
    /// Stake per selected line, cycled by cuoc_OnClick; the total stake is this times
    /// arrLineSelect.Length.
    /// </summary>
    public double MucCuoc;
    public double Win_Cash;

    /// <summary>
    /// checkfree marks whether the spin just sent was free; countfree is the number of free spins
    /// still owed from scatter wins.
    /// </summary>
    bool checkfree;
    int countfree;
    /// <summary>
    /// Gold-miner turns won by the current spin, reset to 0 on each spin click and sent with
    /// PLAY_GOLD_MINER.
    /// </summary>
    public int soLuotDaoVang;
    /// <summary>
    /// Index of the reel Spin started last, which is not always reel 4, because reels start in
    /// random order.
    /// </summary>
    public int checkLastSlotAnimStop;
    public bool checkAutoSpin = false;
    IEnumerator autoSpinRoutine;
    List<int> arrDongAn;
    IList listLineRsult;
    /// <summary>
    /// Makes playAnim run once per spin: Spin clears it and playAnim's first call sets it.
    /// </summary>
    bool isShowFinishAnim = false;
    // tap cac iemnum
    List<IEnumerator> DelayAnimIE;
    GameObject line;
    public bool isSpining;
    bool checkQuickSpin;

    public double Miner_cash; //tien dao vang
    public bool checkDaoVang;

    /// <summary>
    /// Latest per-line animation, stopped when a new spin begins so a highlighted line cannot
    /// outlive it.
    /// </summary>
    IEnumerator lineAnimRoutine;

    void Start()
    {
        // Each line label shows its GameObject's name, and its second child Image is switched on;
        // delayAnimation switches that Image off while its line is highlighted.
        for (int i = 0; i < LineShow.Length; i++)
        {
            LineShow[i].SetActive(false);
            linesImgShow[i].GetComponentInChildren<Text>().text = linesImgShow[i].name;
            linesImgShow[i].GetComponentsInChildren<Image>()[1].enabled = true;
        }

        instance = this;
        arrLineSelect = new int[0];
        arrDongAn = new List<int>();
        // 100 is the first step of the 100, 1000, 10000 cycle in cuoc_OnClick.
        MucCuoc = 100;
        // Created once, so stopping and restarting auto spin resumes this same enumerator rather
        // than a fresh loop.
        autoSpinRoutine = AutoSpin();
        DelayAnimIE = new List<IEnumerator>();
        line = linesImgShow[0].GetComponentsInChildren<Image>()[1].gameObject;
        // Awake runs before Start, so a balance read by CreateConnection on an already-connected
        // client is shown here.
        txtXu.text = Commons.GetFriendlyNumber(User_Cash);
        txtDat.text = "0";
        txtMucCuoc.text = Commons.GetFriendlyNumber(100);
    }

    void Awake()
    {
        soundBackground.Play();

        ChonDongPanel.SetActive(false);
        // A reused connection still carries the previous scene's handlers; clearing them first
        // keeps CreateConnection's handlers the only ones attached.
        if (ConnectionManager.IsInitialized)
        {
            this.sfs = ConnectionManager.Connection;
            this.sfs.RemoveAllEventListeners();
            ConnectionManager.AddListenerHandleGlobalMessage();
        }
        else
        {
            this.sfs = new SmartFox();
        }
        CreateConnection();
    }

    void FixedUpdate()
    {
        // SmartFox queues events; ProcessEvents dispatches them here, so every handler below runs
        // on Unity's main thread during FixedUpdate.
        if (this.sfs != null)
        {
            this.sfs.ProcessEvents();
        }
    }

    void OnDestroy()
    {
        // Leaving the table ends a spin still running, for the HUD's back button.
        StaticData.isSpining = false;
    }

    public void chonDong_OnClick()
    {
        if(isSpining == false)
            ChonDongPanel.SetActive(true);
    }

    public void cuoc_OnClick()
    {
        // The stake is locked while a spin runs. Any value other than 100 or 1000, e.g. 10000,
        // goes back to 100.
        if (isSpining == false)
        {
            if (MucCuoc == 100)
            {
                MucCuoc = 1000;
            }
            else if (MucCuoc == 1000)
            {
                MucCuoc = 10000;
            }
            else
            {
                MucCuoc = 100;
            }
            txtMucCuoc.text = Commons.GetFriendlyNumber(MucCuoc);
            // Total stake, e.g. 1000 per line with 9 lines shows 9000; BtnSpinClick later parses
            // this text as the amount to take.
            txtDat.text = Commons.GetFriendlyNumber(MucCuoc * arrLineSelect.Length);
           
        }
    }

    // ChonDongManager.Btn_Thoat: các dòng được chọn
    public void setDongChon(int[] lines)
    {
        // The array is kept by reference, and it is sent as the spin's Lines.
        arrLineSelect = lines;
        txtSoDong.text = lines.Length.ToString();
        txtDat.text = Commons.GetFriendlyNumber(MucCuoc * arrLineSelect.Length);
    }

	public void exit_OnCLick()
	{
		
        // Drops handlers and the socket, and clears the shared connection, so the next scene has
        // none to reuse.
        if (sfs != null)
        {
            sfs.RemoveAllEventListeners();
            if (sfs.IsConnected)
            {
                sfs.Disconnect();
            }
            sfs = null;
            ConnectionManager.Connection = sfs;
        }
        TELRINIA.Utility.AutoFade.LoadLevel("Games");
    }

	public void setting_Onclick()
	{
        GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>().Show();
	}

	public void napthe_Onclick()
	{
		napTienDialog.SetActive(true);
	}


    private void CreateConnection()
    {
        // ROOM_JOIN is only logged; all game replies arrive through EXTENSION_RESPONSE.
        this.sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        this.sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        this.sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        this.sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
        this.sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        this.sfs.AddEventListener(SFSEvent.INVITATION, OnInvitation);

        this.sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);

        // A missing login code means there is nothing to log in with, so the player goes straight
        // back.
        if (sfs.IsConnected == false)
        {
            if (string.IsNullOrEmpty(StaticData.user.gameLoginCode))
            {
                BackToLogin();
                return;
            }
            ModalLoading.Show();
            var config = new ConfigData();
            // An empty host is replaced in StaticData as well, so later connects see the default
            // too.
            if (string.IsNullOrEmpty(StaticData.user.gameHost))
            {
                StaticData.user.gameHost = Config.SFS_DEFAULT_HOST;
            }
            config.Host = StaticData.user.gameHost;
            var port = 0;
            // A port that is not a number, or is empty, falls back to the default TCP port.
            if (int.TryParse(StaticData.user.gamePort, out port) == false)
            {
                port = Config.SFS_DEFAULT_TCP_PORT;
            }
            config.Port = port;
            var zone = StaticData.SELECTED_GAME;
            // A room id above 0 selects the user's own zone; otherwise the selected game's name is
            // the zone. SendLoginRequest chooses the same way.
            if (StaticData.user.gameRoomId > 0)
            {
                zone = StaticData.user.gameZone;
            }
            config.Zone = zone;
            this.sfs.Connect(config);
        }
        else
        {
            // Already logged in, so the balance is taken from the UserCash user variable instead
            // of waiting for OnLogin.
            User_Cash = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
            ModalLoading.Hide();
        }
    }

	void OnConnection(BaseEvent evt)
	{
		// A successful connect only publishes the client to ConnectionManager and logs in; the
		// balance comes later in OnLogin.
		if ((bool)evt.Params["success"])
		{
			ConnectionManager.Connection = sfs;
            SendLoginRequest();
		}
		else
		{
            Debug.Log(evt.Params["errorMessage"]);
            ModalLoading.Hide();
            ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, vui lòng thử lại sau.", null, null, "ĐÓNG", BackToLogin);
        }
	}

    private void OnConnectionLost(BaseEvent evt)
    {
        Debug.Log("OnConnectionLost:" + evt.Params["reason"]);
        var msg = "Kết nối tới máy chủ bị gián đoạn, vui lòng thử đăng nhập lại.";
        // The reason text is matched case-insensitively: one containing "idle" gets the inactivity
        // message, "kick" the other-device message, and anything else the generic one.
        if (evt.Params["reason"].ToString().ToLower().Contains("idle"))
        {
            msg = "Kết nối tới máy chủ bị gián đoạn do người chơi không thực hiện thao tác nào trong thời gian dài. Vui lòng đăng nhập lại";
        }
        else if (evt.Params["reason"].ToString().ToLower().Contains("kick"))
        {
            msg = "Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.";
        }
        ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", msg, null, null, "ĐÓNG", () =>
        {
            StaticData.LAST_SCENE = "Games";
            BackToLogin();
        });
    }

    private void OnResponse(BaseEvent evt)
    {
        var cmd = evt.Params["cmd"] as string;
        Debug.Log("Received response with command: " + cmd);
        var param = evt.Params["params"] as SFSObject;
        // A failed status is only logged here; each command's handler decides what to do with it.
        if (!param.GetBool("status"))
        {
            Debug.Log(cmd + ":" + param.GetUtfString("message"));
        }
        // Every extension reply hides the loading modal, whatever its command; unknown commands
        // are otherwise ignored.
        ModalLoading.Hide();
        switch (cmd)
        {
         
            case "USER_JOIN_ROOM":
                UserJoinRoom_Response(param);
                break;

            case "PLAYER_SPIN":
                OnSpinResponse(param);
                break;
             case "PLAY_GOLD_MINER":
                GetDataDaoVang(param);
                break;
        }
    }
    /*======================SETUP DATA ===============================*/
    void  OnSpinResponse(ISFSObject param)
    {
        // The response's fields below are read whether or not the spin was accepted.
        if (!param.GetBool("status"))
        {
            // A refused spin takes no stake: BtnSpinClick's stake goes back on screen, with the reason.
            User_Cash = User_Cash + (checkfree ? 0 : double.Parse(txtDat.text));
            txtXu.text = Commons.GetFriendlyNumber(User_Cash);
            ModalDialogInstance.Init().Show(param.GetUtfString("message"));
        }
        Win_Cash = param.GetDouble("Win_Cash");
        Debug.Log(Win_Cash);
        lineResult = param.GetUtfString("Lines_Result");
        arresult = param.GetIntArray("Result");
        Debug.Log(lineResult);

        // Bien** di qua xu ly` in Json
        IList listLineRsult = (IList)Facebook.MiniJSON.Json.Deserialize(lineResult);
        for (int j = 0; j < listLineRsult.Count; j++)
        {
            IDictionary dic = (IDictionary)listLineRsult[j];
            int winType = int.Parse(dic["winType"].ToString());
            int CountWinType = int.Parse (dic ["countWinType"].ToString ());
            // Winning type 6 adds free spins by count: 5 gives 15, 4 gives 5, 3 gives 1. Two such
            // entries in one result add up.
            if(winType == 6)
            {
                if (CountWinType == 5)
                {
                    countfree += 15;
                }
                else if (CountWinType == 4)
                {
                    countfree += 5;
                }
                else if (CountWinType == 3)
                {
                    countfree += 1;
                }
            }
            // Type 1 with 5 symbols multiplies Win_Cash by 8000; with 4 or 3 it adds 5 or 1
            // gold-miner turns. Any count sets checkDaoVang, which makes playAnim send
            // PLAY_GOLD_MINER.
            if(winType == 1)
            {
                if(CountWinType == 5)
                {
                    Win_Cash *= 8000;
                }
                else if (CountWinType == 4)
                {
                    soLuotDaoVang += 5;
                }
                else if (CountWinType == 3)
                {
                    soLuotDaoVang += 1;
                }
                checkDaoVang = true;
                Debug.Log("Duoc dao vang ne````````");
            }
        }
        Debug.Log("So luot dao vang: " + soLuotDaoVang);
        Debug.Log("So luot quay free: " + countfree);
    }

    private void OnJoinRoom(BaseEvent evt)
    {
        Debug.Log("OnJoinRoom Lobby");
    }

    void SendPlayCommand()
    {
        //noi luat cua he thong
        if(countfree <= 0)
        {
            checkfree = false;
        }
        else
        {
            checkfree = true;
            countfree--;
        }
        SFSObject param = SFSObject.NewInstance();
        param.PutDouble("Bet_Price", MucCuoc);
        // The client's balance is sent along, already reduced by BtnSpinClick's stake.
        param.PutDouble("User_Cash", User_Cash);
        param.PutBool("Free_Spin",checkfree);
        param.PutIntArray("Lines", arrLineSelect);

        this.sfs.Send(new ExtensionRequest("PLAYER_SPIN", param));
    }

    void OnLogin(BaseEvent evt)
    {
        Debug.Log("OnLogin");
        // Joins Lobby, reads the balance from the UserCash variable, then asks the server to
        // refresh user variables for this platform.
        this.sfs.Send(new JoinRoomRequest("Lobby"));
        User_Cash = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
        txtXu.text = Commons.GetFriendlyNumber(User_Cash);

        var param = SFSObject.NewInstance();
        param.PutUtfString("deviceType", Config.PLATFORM);

        this.sfs.Send(new ExtensionRequest("UPDATE_USER_VAR_FROM_CACHE", param));

        ModalLoading.Hide();
    }

    void OnLoginError(BaseEvent evt)
    {
        Debug.Log(evt.Params["errorMessage"].ToString());
        var errorCode = 0;
        int.TryParse(evt.Params["errorCode"].ToString(), out errorCode);
        // Only one silent retry: the first failure, unless its code is 6, signs in again with the
        // stored credentials and, on success, replaces StaticData.user and logs in again.
        if (retryLoginCount == 0 && errorCode != 6) // not alert custom message
        {
            retryLoginCount++;
            ModalLoading.Show();
            //try relogin
            var username = UserData.GetString("uname");
            var password = UserData.GetString("password");
            StartCoroutine(Commons.SignIn(username, password, (SvcUserResult svcResult) =>
            {
                if (svcResult != null && svcResult.messages.Count == 0)
                {
                    StaticData.user = svcResult.data;
                    SendLoginRequest();
                }
                else
                {
                    ModalLoading.Hide();
                    ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, vui lòng thử lại sau.", null, null, "ĐÓNG", BackToLogin);
                }
            }));
        }
        else
        {
            StaticData.LAST_SCENE = "Games";
            ModalLoading.Hide();
            var msg = "Không kết nối được tới máy chủ, vui lòng thử lại sau.";
            // Code 6 shows the server's own message; every other failure shows the generic one.
            if (errorCode == 6)
            {
                msg = evt.Params["errorMessage"].ToString();
            }
            ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", msg, null, null, "ĐÓNG", BackToLogin);
        }
    }

    void OnInvitation(BaseEvent evt)
    {
        // Invitations are shown unless the player turned the invite setting off; it is on by
        // default.
        if (UserData.GetBool("setting_invite", true))
        {
            Sfs2X.Entities.Invitation.Invitation invit = evt.Params["invitation"] as Sfs2X.Entities.Invitation.Invitation;
            var msg = invit.Params.GetUtfString(Syrevia.Params.MSG);
            var zoneName = invit.Params.GetUtfString("zone_name");
            var roomId = invit.Params.GetInt(Syrevia.Params.ROOMID);
            var roomPassword = invit.Params.GetUtfString(Syrevia.Params.PASSWORD);
            var host = invit.Params.ContainsKey(Syrevia.Params.HOST) ? invit.Params.GetUtfString(Syrevia.Params.HOST) : Config.SFS_DEFAULT_HOST;

            Debug.Log("Invite from room " + roomId);

            ModalDialogInstance.Init().Show("", msg, "Từ chối", () =>
            {
                roomId = -1;
                roomPassword = string.Empty;
                zoneName = string.Empty;
            }, "Đồng ý", () =>
            {
                // Accepting joins the room only when the invitation names no zone or names the
                // current zone.
                if (!string.IsNullOrEmpty(zoneName) && !zoneName.Equals(sfs.CurrentZone))
                {
                }
                else
                {
                    ModalLoading.Show();
                    TELRINIA.Utility.Util.JoinRoom(roomId, roomPassword);
                }
            });
        }
    }

    void JoinOtherZone(string otherZone, string host, int port, string serverId)
    {
        if (sfs != null)
        {
            // Drops the old client's handlers and connection before a new client is built for the
            // other zone.
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
        }
        sfs = new SmartFox();
        // With thread-safe mode the new client's events also wait for ProcessEvents in
        // FixedUpdate.
        sfs.ThreadSafeMode = true;
        sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
        sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
        sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
        sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
        sfs.AddEventListener(SFSEvent.INVITATION, OnInvitation);
        ConfigData cfg = new ConfigData();
        cfg.Host = Config.SFS_DEFAULT_HOST;
        cfg.Port = port;
        cfg.Zone = otherZone;
        sfs.Connect(cfg);
    }

    private void SendLoginRequest()
    {
        ISFSObject dataObj = SFSObject.NewInstance();
        dataObj.PutUtfString(Syrevia.Params.LOGIN_CODE, StaticData.user.gameLoginCode);
        var zone = StaticData.SELECTED_GAME;
        if (StaticData.user.gameRoomId > 0)
        {
            zone = StaticData.user.gameZone;
        }
        Debug.Log("Login to zone: " + zone);
        var username = StaticData.user.userId;
        // Logs in with the user id and an empty password; the server checks the login code sent in
        // the data object instead.
        sfs.Send(new LoginRequest(username, string.Empty, zone, dataObj));
    }

    private void UserJoinRoom_Response(ISFSObject pms)
    {
        Debug.Log(string.Format("Join room response - {0:HH:mm:ss}", DateTime.Now));
    }

    void BackToLogin()
    {
        // Same teardown as exit_OnCLick, used after connection and login failures.
        if (sfs != null)
        {
            sfs.RemoveAllEventListeners();
            if (sfs.IsConnected)
            {
                sfs.Disconnect();
            }
            sfs = null;
            ConnectionManager.Connection = sfs;
        }
        TELRINIA.Utility.AutoFade.LoadLevel("Games");
    }

    public void BtnSpinClick()
    {
        if (isSpining == false)
        {
            // The shared flag is set together with the local one; OnDestroy clears it.
            isSpining = StaticData.isSpining = true;
            if (lineAnimRoutine != null)
            {
                StopCoroutine(lineAnimRoutine);
            }
            checkDaoVang = false;
            // Clears what the previous spin left: shown lines and hidden line-label images.
            for (int i = 0; i < LineShow.Length; i++)
            {
                if (LineShow[i].activeSelf)
                {
                    LineShow[i].SetActive(false);
                }
                if (!linesImgShow[i].GetComponentsInChildren<Image>()[1].enabled)
                {
                    linesImgShow[i].GetComponentsInChildren<Image>()[1].enabled = true;
                }
            }

            spinSound.Play();
            StartCoroutine(NormalSpinSound());
            // A free spin (SendPlayCommand counts them down) takes no stake.
            User_Cash = User_Cash - (countfree > 0 ? 0 : double.Parse(txtDat.text));
            txtXu.text = Commons.GetFriendlyNumber(User_Cash);
            txtThang.text = "0";
            // Reset before the request goes out, so OnSpinResponse counts this spin's gold-miner
            // turns from zero.
            soLuotDaoVang = 0;
            XoaAnim();
            SendPlayCommand();
            StartCoroutine(Spin());
        }
    }
    
    /// <summary>
    /// Starts the reels one by one in random order, 0.25 s apart: if the first pick is 2, the pool
    /// becomes 0, 1, 3, 4, and so on until it is empty.
    /// </summary>
    IEnumerator Spin()
    {
        isShowFinishAnim = false;
        List<int> reelsLeft = new List<int>();
        reelsLeft.Add(0);
        reelsLeft.Add(1);
        reelsLeft.Add(2);
        reelsLeft.Add(3);
        reelsLeft.Add(4);
        for (int i = 0; i < arrSlot.Length; i++)
        {
            int pick = UnityEngine.Random.Range(0, reelsLeft.Count);
            int reel = reelsLeft[pick];
            reelsLeft.RemoveAt(pick);
            yield return new WaitForSeconds(0.25f);
            arrSlot[reel].startSpin();
            // The fifth start is the last, so its reel is recorded as the last to stop.
            if (i == 4)
            {
                checkLastSlotAnimStop = reel;
            }
        }
    }

    /// <summary>
    /// Sound timeline: scatter at once, reel spinning at 1.5 s, reel stop at 4 s.
    /// </summary>
    IEnumerator NormalSpinSound()
    {
        scatterSound.Play();
        yield return new WaitForSeconds(1.5f);
        reelSpinningSound.Play();
        yield return new WaitForSeconds(2.5f);
        reelStopSound.Play();
    }

    public void BtnAuToSpin_OnClick()
    {
        checkAutoSpin = !checkAutoSpin;
        // Auto spin also turns quick spin on, and turning it off turns quick spin off;
        // BtnQuickSpin_OnClick ignores the call while a spin runs, so the quick state can stay
        // unchanged.
        if (checkAutoSpin)
        {
            if (!checkQuickSpin)
            {
                BtnQuickSpin_OnClick();
            }
            StartCoroutine(autoSpinRoutine);
            Auto.SetActive(true);
        }
        else
        {
            if (checkQuickSpin)
            {
                BtnQuickSpin_OnClick();
            }
            StopCoroutine(autoSpinRoutine);
            Auto.SetActive(false);
        }
    }

    /// <summary>
    /// Clicks spin every 7.5 s; a click that lands while a spin is still running is ignored by
    /// BtnSpinClick.
    /// </summary>
    IEnumerator AutoSpin()
    {
        while (true)
        {
            BtnSpinClick();
            yield return new WaitForSeconds(7.5f);
        }
    }

    public void BtnQuickSpin_OnClick()
    {
        if (isSpining == true)
            return;
        checkQuickSpin = !checkQuickSpin;
        // Both branches call setQuickSpin on every reel; only the Quick marker differs.
        if (checkQuickSpin)
        {
            Quick.SetActive(true);
            for (int i = 0; i < arrSlot.Length; i++)
            {
                arrSlot[i].setQuickSpin();
            }
        }
        else
        {
            Quick.SetActive(false);
            for (int i = 0; i < arrSlot.Length; i++)
            {
                arrSlot[i].setQuickSpin();
            }
        }
    }

    /// <summary>
    /// Stops every cell's win animation before the new result is drawn.
    /// </summary>
    public void XoaAnim()
    {
        for (int i = 0; i < arrItem.Length; i++)
        {
            if (arrItem[i].GetComponent<Animator>().GetBool("runanim") == true)
            {
                arrItem[i].GetComponent<Animator>().SetBool("runanim", false);
            }
        }
    }

    public void setResult()
    {
        if (arresult != null)
        {
            // Copies the 15 server symbol ids into the cells and picks each sprite by id, so every
            // id must index SpriteItem. Before the first response, arresult is null and nothing
            // changes.
            for (int i = 0; i < 15; i++)
            {
                arrItem[i].ID_obj = arresult[i];
                arrItem[i].imgIcon.sprite = SpriteItem[arresult[i]];
            }
        }
    }

    /// <summary>
    /// After 0.25 s, shows every winning line at once for 2 s, then hides them.
    /// </summary>
    public IEnumerator AllLinesAnimWin()
    {
        yield return new WaitForSeconds(0.25f);
        if (lineResult != null)
        {
            IList listLineRsult = (IList)Facebook.MiniJSON.Json.Deserialize(lineResult);
            for (int i = 0; i < listLineRsult.Count; i++)
            {
                IDictionary dic = (IDictionary)listLineRsult[i];
                int lineId = int.Parse(dic["lineId"].ToString());
                LineShow[lineId].SetActive(true);
            }

            yield return new WaitForSeconds(2);

            for (int i = 0; i < listLineRsult.Count; i++)
            {
                IDictionary dic = (IDictionary)listLineRsult[i];
                int lineId = int.Parse(dic["lineId"].ToString());
                LineShow[lineId].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Asks the server to play the gold-miner turns this spin won, with the same stake per line and
    /// the current balance.
    /// </summary>
    void GuiLenhDaoVang()
    {
        //noi luat cua he thong
        SFSObject param = SFSObject.NewInstance();
        param.PutDouble("Bet_Price", MucCuoc);
        param.PutDouble("User_Cash", User_Cash);
        param.PutInt("Count_Miner", soLuotDaoVang);
        this.sfs.Send(new ExtensionRequest("PLAY_GOLD_MINER", param));
    }

    void GetDataDaoVang(ISFSObject param) //response nhan ve
    {
        Miner_cash = param.GetDouble("Miner_Cash");
        // The server's balance replaces the local one here.
        User_Cash = param.GetDouble("User_Cash");
        Debug.Log("------------Miner_cash: " + Miner_cash);
    }

    public IEnumerator playAnim()
    {
        // Coroutines run up to their first yield inside StartCoroutine, so SetCoinReceived reads
        // User_Cash before the win is added below.
        if (isShowFinishAnim == false)
        {
            isShowFinishAnim = true;
            StartCoroutine(AllLinesAnimWin());
            StartCoroutine(SetCoinReceived());
            // On a gold-miner win the request goes out and the panel opens 2.5 s later.
            if (checkDaoVang == true)
            {
                Debug.Log("Check Dao Vang: " + checkDaoVang);
                GuiLenhDaoVang();
                yield return new WaitForSeconds(2.5f);
                DaoVangPanel.SetActive(true);
            }
            txtThang.text = Commons.GetFriendlyNumber(Win_Cash);
            User_Cash = User_Cash + Win_Cash;
            IList listLineRsult = (IList)Facebook.MiniJSON.Json.Deserialize(lineResult);
            Debug.Log(lineResult);
            yield return new WaitForSeconds(2.5f);
            // Highlights winning lines one after another, 2.2 s apart; a new spin, auto spin or a
            // gold-miner win ends the sequence.
            for (int i = 0; i < listLineRsult.Count; i++)
            {
                if (isSpining || checkAutoSpin || checkDaoVang)
                {
                    break;
                }
                IDictionary dic = (IDictionary)listLineRsult[i];
                int lineId = int.Parse(dic["lineId"].ToString());
                int winType = int.Parse(dic["winType"].ToString());
                int winRate = int.Parse(dic["winRate"].ToString());
                int CountWinType = int.Parse(dic["countWinType"].ToString());
                List<ItemCell> listIC = new List<ItemCell>();

                // Constant.LineMaker[lineId][j] is the cell index of reel j on that line; only
                // cells showing the winning symbol id are animated.
                for (int j = 0; j < 5; j++)
                {
                    if (arrItem[Constant.LineMaker[lineId][j]].ID_obj == winType)
                    {
                        listIC.Add(arrItem[Constant.LineMaker[lineId][j]]);
                    }
                }

                lineAnimRoutine = delayAnimation(listIC, lineId);
                
                DelayAnimIE.Add(lineAnimRoutine);
                StartCoroutine(lineAnimRoutine);
                yield return new WaitForSeconds(2.2f);
            }
        }
    }

    public IEnumerator delayAnimation(List<ItemCell> listIC, int lineID)
    {
        // The label's image stays on if a spin is already running; either way it is switched back
        // on after 2 s.
        if (!isSpining)
        {
            linesImgShow[lineID].GetComponentsInChildren<Image>()[1].enabled = false;
        }
        LineShow[lineID].SetActive(true);
        foreach (ItemCell it in listIC)
        {
            it.GetComponent<Animator>().SetBool("runanim", true);
        }
        yield return new WaitForSeconds(2);
        linesImgShow[lineID].GetComponentsInChildren<Image>()[1].enabled = true;
        LineShow[lineID].SetActive(false);
        foreach (ItemCell it in listIC)
        {
            it.GetComponent<Animator>().SetBool("runanim", false);
        }

    }

    public void getUserWinCash()
    {
        // Adds the gold-miner win to the balance and shows the spin win plus miner win as the
        // total won.
        StartCoroutine(Syrevia.Commons.CurrencyChange(txtXu, User_Cash, User_Cash + Miner_cash, 1f));
        User_Cash = User_Cash + Miner_cash;
        txtXu.text = Commons.GetFriendlyNumber(User_Cash);
        txtThang.text = Commons.GetFriendlyNumber(Win_Cash + Miner_cash);
    }

    /// <summary>
    /// Floats a "+win" label to the balance over about 1.5 s, counts the balance up from the
    /// captured value, then hides the label and puts it back where it started.
    /// </summary>
    IEnumerator SetCoinReceived()
    {
        float duration = 5f;
        float UpPixel = 20;
        double cash = User_Cash; // before playAnim adds the win
        Debug.Log(txtXu.transform.position);
        Vector3 pos = WinCashRecvTxt.transform.position;
        WinCashRecvTxt.text = "+" + Commons.GetFriendlyNumber(Win_Cash);
        WinCashRecvTxt.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        StartCoroutine(Syrevia.Commons.MoveObjectToPos(WinCashRecvTxt.gameObject, txtXu.transform.position, new Vector3(1f, 1f, 1f), 1f));
        yield return new WaitForSeconds(1f);
        StartCoroutine(Syrevia.Commons.CurrencyChange(txtXu, cash, cash + Win_Cash, 1f));
        WinCashRecvTxt.gameObject.SetActive(false);
        WinCashRecvTxt.transform.position = pos;

    }

}
