/*
 * Drives the game lobby scene. On Awake it drops any earlier SmartFox connection, opens a new one
 * from the user's stored host, port and login code, and logs in to the initial zone. FixedUpdate
 * pumps the client's event queue, so every server callback runs on the main thread. A successful
 * login builds the game icons, a trailing Tai Xiu icon, news, broadcasts and event banners, then
 * asks for server time, wheel state and the CMS app config, whose replies set balance, gold-time
 * and jackpot badges, Tai Xiu totals and ticker messages. A refused login is retried once with a
 * fresh login code, then falls back to a full web re-login, and most state is shared through
 * StaticData and the HUD canvas.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA.Entities;
using TELRINIA.UI.Login;
using TELRINIA.Utility;
using TELRINIA.UI.Prefaps;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Sfs2X.Util;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace TELRINIA.UI.Game
{
    public class GamesController : MonoBehaviour
    {
        public RectTransform MidPanel;
        public RectTransform PanelGameList;
        public GameObject Login;
        /// <summary>
        /// The SmartFox client for this scene. Awake and JoinOtherZone replace it, and GetStatea
        /// swaps it for ConnectionManager.Connection. The events it queues are only dispatched when
        /// FixedUpdate calls ProcessEvents.
        /// </summary>
        SmartFox sfs;
        /// <summary>
        /// Counts login retries for the lifetime of this controller. OnLoginError fetches a fresh
        /// code only while this is 0, so any later refusal goes straight to the error dialog.
        /// </summary>
        int retryLoginCount=0;
        int cout = 0;
        public UnityEngine.UI.Image[] ListImgEvent;
        /// <summary>
        /// Jackpot badge sprites, indexed by an event's value minus 2 in SetItemHu. Value 2 picks
        /// element 0 and value 4 picks element 2.
        /// </summary>
        public Sprite[] ListImgJackpot;
        private Image BG;

        /// <summary>
        /// displayTaiXiu shows this sprite for scores above 10 and the next one for scores of 10 or
        /// less.
        /// </summary>
        public Sprite taiShowImg;
        public Sprite xiuSHowImg;
        /// <summary>
        /// Full length of the current Tai Xiu round in seconds, taken from timeWaiting or 60 when
        /// that key is absent. TimerCountDown gets it as the total against which timeRemainTemp is
        /// drawn.
        /// </summary>
        private float timeWait = 0f;
        /// <summary>
        /// Seconds left in the Tai Xiu round. FixedUpdate counts it down only while it is above
        /// zero, and each MINI_TAI_XIU_HOME_STATE reply sets it again.
        /// </summary>
        private float timeRemainTemp = 0f;
        /// <summary>
        /// Last bet total for each side. It is the start value of the next count-up animation, and
        /// MINI_TAI_XIU_CAN_CUA shows these figures.
        /// </summary>
        private double taiCashTemp = 0;
        private double xiuCashTemp = 0;
        /// <summary>
        /// The extra Tai Xiu icon that OnLogin appends after the server's games. It is null until a
        /// login with a game config arrives, and the Tai Xiu handlers write into it.
        /// </summary>
        private GameIcon TaiXiuIcon;
        /// <summary>
        /// Awake builds a fresh client and starts connecting before Start runs. CreateConnection
        /// has to come after the new SmartFox is assigned, because it registers the handlers on
        /// sfs.
        /// </summary>
        private void Awake()
        {
            Debug.Log("awake game");
            StaticData.SOUND_IS_PLAYING = "Games";
            // Listeners are removed before Disconnect, so the disconnect does not reach handlers
            // still registered on the old client. The shared slot is then cleared until
            // OnConnection publishes the new client.
            if (ConnectionManager.IsInitialized)
            {
                ConnectionManager.Connection.RemoveAllEventListeners();
                ConnectionManager.Connection.Disconnect();
            }
            ConnectionManager.Connection = null;
            sfs = new SmartFox();
            StaticData.CheckChangeScene = true;
            CreateConnection();
             // setVolume gets 1 or 0 as its first argument, following the saved background-sound
             // setting.
             if(StaticData.SOUND_BACKGROUND_ON)
            {
              Syrevia.HUDCanvas.Instance.setVolume(1, 0, 0);
            }
            else{
              Syrevia.HUDCanvas.Instance.setVolume(0, 0, 0);
            }
            
        }
        

        /// <summary>
        /// Start sets lobby flags and HUD parts. Play-now guests lose the exit button, while other
        /// users get their avatar icon loaded. CheckEnable applies whatever feature flags
        /// StaticData holds now, and loadData applies them again once the CMS config arrives.
        /// </summary>
        private void Start()
        {
            StaticData.IN_SCENE_GAMES = true;
            if (UserData.GetBool("is_login_play_now", false))
            {
                Syrevia.HUDCanvas.Instance.btnThoat.SetActive(false);
            }
            else
            {
                Syrevia.HUDCanvas.Instance.LoadAvataIcon();
            }
            // The objBeforeLogin toggle waits in a coroutine, because the HUD canvas parent may
            // not be active yet at Start.
            StartCoroutine(checkSetEnable());
            StaticData.IN_GAME_PLAY = false;
            Syrevia.HUDCanvas.Instance.panelButtonIngame.SetActive(false);
            
            
            Syrevia.HUDCanvas.Instance.PanelHeaderGame.SetActive(false);
            // The welcome line goes on the ticker only outside review mode. Here APP_IN_REVIEW
            // still holds its earlier value, since this login's in_review const arrives later in
            // OnLogin.
            if(!StaticData.APP_IN_REVIEW)
            {
            Syrevia.HUDCanvas.Instance.BroadCast.SetActive(true);
            TextRunnerLoop.Instance.AddBroadCast("Chào mừng Bạn đến với Phát Phát Lộc.",LifeCycle.Loop
                                                    ,BroadcastType.Normal,BroadcastPriority.Normal,string.Empty, 1);
            }
            CheckEnable();
            
            // The change-password button is shown only for username accounts. Facebook and
            // play-now logins hold no password here.
            if (UserData.GetBool("is_login_fb", false) || UserData.GetBool("is_login_play_now", false))
            {
                Syrevia.HUDCanvas.Instance.btnChangerPass.SetActive(false);
            }
            else
            {
                Syrevia.HUDCanvas.Instance.btnChangerPass.SetActive(true);
            }
            // login_to_games is consumed once. The HUD is activated and set to full scale, then
            // the flag is written as "0", so later visits skip this block.
            if (UserData.GetBool("login_to_games", false))
            {
                Syrevia.HUDCanvas.Instance.gameObject.SetActive(true);
                Syrevia.HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                UserData.SetString("login_to_games", "0");
            }
        }

        /// <summary>
        /// Polls roughly once per frame, waiting Time.deltaTime seconds, until the HUD canvas
        /// parent is active in the hierarchy. It then calls SetEnable once and ends. If the parent
        /// never activates, the loop keeps running.
        /// </summary>
        private IEnumerator checkSetEnable()
        {
            while(true)
            {
                if(Syrevia.HUDCanvas.Instance.transform.parent.gameObject.activeInHierarchy)
                {
                    SetEnable();
                    break;
                }
                 yield return new WaitForSeconds(Time.deltaTime);
            }
            
        }
        /// <summary>
        /// The objBeforeLogin block is visible only for play-now sessions.
        /// </summary>
        private void SetEnable()
        {
            if (UserData.GetBool("is_login_play_now", false))
            {
                Syrevia.HUDCanvas.Instance.objBeforeLogin.SetActive(true);
            }
            else
            {
                Syrevia.HUDCanvas.Instance.objBeforeLogin.SetActive(false);
            }
        }
        /// <summary>
        /// OnEnable runs every time this object is enabled, including before Start. The PlayNow
        /// player pref, which LogoutClick sets to 1, picks the guest layout: mini logo shown, and
        /// the reward, avatar background and logout buttons hidden.
        /// </summary>
        void OnEnable()
        {
            if(Syrevia.HUDCanvas.Instance.LeftPanel != null)
            {
                Syrevia.HUDCanvas.Instance.LeftPanel.SetActive(true);
            }
            Syrevia.HUDCanvas.Instance.btnThoat.SetActive(false);
           if(PlayerPrefs.GetInt("PlayNow") == 1)
           {
                Syrevia.HUDCanvas.Instance.btnDoiThuong.SetActive(false);
                Syrevia.HUDCanvas.Instance.AvartarBG.SetActive(false);
                Syrevia.HUDCanvas.Instance.LogoMini.SetActive(true);
                Syrevia.HUDCanvas.Instance.btnDangXuat.SetActive(false);
           }
           else
            {
                Syrevia.HUDCanvas.Instance.LogoMini.SetActive(false);
                Syrevia.HUDCanvas.Instance.btnDoiThuong.SetActive(true);
                Syrevia.HUDCanvas.Instance.AvartarBG.SetActive(true);
                Syrevia.HUDCanvas.Instance.btnDangXuat.SetActive(true);
            }
        }

        /// <summary>
        /// Cleared so other code reading IN_SCENE_GAMES knows the lobby is no longer showing. Start
        /// sets it back.
        /// </summary>
        void OnDisable()
        {
            StaticData.IN_SCENE_GAMES = false;
        }

        /// <summary>
        /// Runs at the fixed timestep, so server callbacks and the Tai Xiu countdown move at that
        /// rate. With a fixedDeltaTime of 0.02, a 5 second remainder takes 250 steps to reach zero.
        /// </summary>
        private void FixedUpdate()
        {
            if (sfs != null)
            {
                // ProcessEvents delivers the queued SmartFox events. Every handler below therefore
                // runs here, on Unity's main thread.
                sfs.ProcessEvents();
            }
            // TaiXiuIcon is non-null whenever timeRemainTemp is positive, because only the
            // MINI_TAI_XIU_HOME_STATE branch sets it, and that branch first checks the icon.
            if(timeRemainTemp > 0)
            {
                timeRemainTemp -= Time.fixedDeltaTime;
                Commons.TimerCountDown(TaiXiuIcon.TimeDownImg, timeWait, timeRemainTemp);

            }
        }
        /// <summary>
        /// Asks for confirmation before logging out. On confirm it drops the access token and
        /// auto-login, marks the session as play-now for OnEnable, hides the reward, avatar
        /// background and avatar, and returns to the login screen.
        /// </summary>
        public void LogoutClick()
        {
            if (cout % 2 == 0)
            {
                ModalDialogInstance.Instance.Show("THÔNG BÁO", "Bạn muốn đăng xuất tài khoản?",
                      "HỦY BỎ", null,
                      "ĐỒNG Ý", () =>
                      {
                          // Clearing the token and auto_login means the login screen will not sign
                          // back in by itself.
                          StaticData.user.accessToken = string.Empty;
                          StaticData.LAST_SCENE = "Games";
                          UserData.SetString("auto_login", "0");
                          // The PlayNow pref is set to 1 so the next OnEnable hides the
                          // account-only buttons.
                          PlayerPrefs.SetInt("PlayNow",1);
                        Syrevia.HUDCanvas.Instance.btnDoiThuong.SetActive(false);
                        Syrevia.HUDCanvas.Instance.AvartarBG.SetActive(false);
                        Syrevia.HUDCanvas.Instance.Avatar.SetActive(false);
                          Syrevia.HUDCanvas.Instance.BackToLogin();
                      });
            }
            else
            {
                cout++;
            }
        }
        void OnJoinRoom(BaseEvent evt)
        {
        }
        /// <summary>
        /// Registers all handlers before connecting, so the CONNECTION event can reach
        /// OnConnection. With no game login code it returns to the login screen without connecting.
        /// Otherwise it shows the loading modal, which OnConnection or a later response hides.
        /// </summary>
        private void CreateConnection()
        {
            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.ROOM_JOIN, OnJoinRoom);
            if (!sfs.IsConnected)
            {
                if (string.IsNullOrEmpty(StaticData.user.gameLoginCode))
                {
                    Syrevia.HUDCanvas.Instance.BackToLogin();
                    return;
                }
                ModalLoading.Show();
                ConfigData cfg = new ConfigData();
                // The default host is written back into the user record, so later reads of
                // gameHost see the host actually used.
                if (string.IsNullOrEmpty(StaticData.user.gameHost))
                {
                    StaticData.user.gameHost = Config.SFS_DEFAULT_HOST;
                }
                cfg.Host = StaticData.user.gameHost;
                int port;
                // A missing or non-numeric stored port, such as an empty string, falls back to the
                // default TCP port.
                if (!int.TryParse(StaticData.user.gamePort, out port))
                {
                    port = Config.SFS_DEFAULT_TCP_PORT;
                }
                cfg.Port = port;
                cfg.Zone = Config.SFS_INIT_ZONE;
                sfs.Connect(cfg);
            }
        }
        /// <summary>
        /// Logs in to the initial zone with the user id as the name and an empty password. The game
        /// login code travels only inside the params object. OnConnection calls this, and so do the
        /// login-code refresh and every re-login path, always on the current sfs.
        /// </summary>
        private void SendLoginRequest()
        {
            var isParams = SFSObject.NewInstance();

            isParams.PutUtfString(Params.LOGIN_CODE, StaticData.user.gameLoginCode);

            var uid = StaticData.user.userId;
            this.sfs.Send(new LoginRequest(uid, "", Config.SFS_INIT_ZONE, isParams));
        }

        #region Sfs2X
        /// <summary>
        /// The client is published to ConnectionManager only on success, and the login follows
        /// right away. On failure the loading modal is hidden, and the dialog's only button returns
        /// to the login screen.
        /// </summary>
        void OnConnection(BaseEvent evt)
        {
            if ((bool)evt.Params["success"])
            {
                ConnectionManager.Connection = sfs;
                SendLoginRequest();
            }
            else
            {
                ModalLoading.Hide();
                ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, vui lòng thử lại sau.",
                    null, null,
                    "ĐÓNG", Syrevia.HUDCanvas.Instance.BackToLogin);
            }
        }

        /// <summary>
        /// Any dropped connection resets the stored login flags: auto-login off, play-now on,
        /// Facebook off. The user then sees a reason and returns to the login screen when the
        /// dialog closes.
        /// </summary>
        void OnConnectionLost(BaseEvent evt)
        {
            UserData.SetString("auto_login", "0");
            UserData.SetString("is_login_play_now", "1");
            UserData.SetString("is_login_fb", "0");
            string reason = "Kết nối tới máy chủ bị gián đoạn, vui lòng thử đăng nhập lại.";
            // The reason is matched in lower case. "idle" and "kick" get their own messages, and
            // any other reason keeps the generic text.
            if (evt.Params["reason"].ToString().ToLower().Contains("idle"))
            {
                reason = "Kết nối tới máy chủ bị gián đoạn do người chơi không thực hiện thao tác nào trong thời gian dài. Vui lòng đăng nhập lại";
            }
            else if (evt.Params["reason"].ToString().ToLower().Contains("kick"))
            {
                reason = "Tài khoản của bạn đã đăng nhập vào hệ thống trên thiết bị khác.";
            }

            ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", reason,
                null, null,
                "ĐÓNG", () =>
                {
                    StaticData.LAST_SCENE = "Games";

                    Syrevia.HUDCanvas.Instance.BackToLogin();
                });
        }

        /// <summary>
        /// Handles every extension response by command name. incomingData is used without a null
        /// check in every case, so each known command needs a params object. Unknown or null
        /// commands fall through to the closing ModalLoading.Hide.
        /// </summary>
        void OnResponse(BaseEvent evt)
        {
            var cmd = evt.Params["cmd"] as string;
            ISFSObject incomingData = evt.Params["params"] as SFSObject;
            if (cmd != null)
            { 
                switch (cmd)
                {
                    case "GET_GAME_INFO":
                        // The JSON user record is applied only when the reply carries it.
                        // Otherwise the command changes nothing.
                        if (incomingData.ContainsKey(Params.JSON_DATA))
                        {
                            StoreStaticUserData(incomingData.GetUtfString(Params.JSON_DATA));
                        }
                        break;
                    case "PLAYER_CHANGE_CASH":
                        // Cash changes are ignored until this client has a logged-in user, because
                        // the fallback reads MySelf's variables.
                        if (sfs.MySelf != null)
                        {
                            string userMessageAffect = incomingData.GetUtfString("userMessageAffect");
                            if (!string.IsNullOrEmpty(userMessageAffect))
                            {
                                ModalDialogInstance.Instance.Show(userMessageAffect);
                            }
                            // An explicit userCashAffect value wins. Otherwise the balance is read
                            // from the UserCash user variable. Either way the avatar's BasePlayer
                            // is then updated to the new balance.
                            if (incomingData.ContainsKey("userCashAffect"))
                            {
                                StaticData.baseUser.balances.RUB = incomingData.GetDouble("userCashAffect");
                            }
                            else
                            {
                                StaticData.baseUser.balances.RUB = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
                            }
                            Syrevia.BasePlayer basePlayer = Syrevia.HUDCanvas.Instance.Avatar.GetComponentInChildren<Syrevia.BasePlayer>(true);
                            basePlayer.UserCash = StaticData.baseUser.balances.RUB;
                        }
                        break;
                    case "USER_JOIN_ROOM":
                        // Passes the server-chosen room id and password to Util.JoinRoom.
                        Util.JoinRoom(incomingData.GetInt("roomID"), incomingData.GetUtfString("password"));
                        break;
                        
                        case "GET_TIME":
                    // The server time is in milliseconds since the Unix epoch, which is what
                    // ConvertToDateTime and ConvertToTimestamp expect.
                    double dateTime = incomingData.GetLong("date_time");
                    for(int i =0; i< StaticData.eventInfo.Length;i++)
                    {
                        EventInfo eventInfo = StaticData.eventInfo[i];
                        // Only goldTime events with configured time frames are checked. Each
                        // frame's begin and end times are read as HHMMSS strings.
                        if(eventInfo.eventType == "goldTime" && eventInfo.eventData.cfgData != null && eventInfo.eventData.cfgData.timeFrames != null)
                        {
                            for(int j=0; j< eventInfo.eventData.cfgData.timeFrames.Length;j++)
                            {
                            // A beginTime of "083000" splits into "08", "30" and "00", giving
                            // 08:30:00 on today's local date. The last part is everything after
                            // the fourth character.
                            string beginH = eventInfo.eventData.cfgData.timeFrames[j].beginTime.Substring(0,2);
                            string beginM = eventInfo.eventData.cfgData.timeFrames[j].beginTime.Substring(2,2);
                            string beginS = eventInfo.eventData.cfgData.timeFrames[j].beginTime.Substring(4);
                            string endH = eventInfo.eventData.cfgData.timeFrames[j].endTime.Substring(0,2);
                            string endM = eventInfo.eventData.cfgData.timeFrames[j].endTime.Substring(2,2);
                            string endS = eventInfo.eventData.cfgData.timeFrames[j].endTime.Substring(4);
                            // Both frame bounds are built on the local calendar day of the server
                            // time. ConvertToTimestamp later treats these unspecified-kind values
                            // as local time.
                            DateTime dateCheckBegin = new DateTime(ConvertToDateTime(dateTime).Year, ConvertToDateTime(dateTime).Month, ConvertToDateTime(dateTime).Day, int.Parse(beginH), int.Parse(beginM), int.Parse(beginS));
                            DateTime dateCheckEnd = new DateTime(ConvertToDateTime(dateTime).Year, ConvertToDateTime(dateTime).Month, ConvertToDateTime(dateTime).Day, int.Parse(endH), int.Parse(endM), int.Parse(endS));
                            Double bgTimestamp = eventInfo.eventData.fromTime;
                            Double egTimestamp = eventInfo.eventData.toTime;
                            // The frame must be enabled and the server time strictly inside the
                            // event's fromTime to toTime range. Then the gold-time icon shows,
                            // dated to local midnight of the current day.
                            if(eventInfo.eventData.cfgData.timeFrames[j].enabled && dateTime < egTimestamp && dateTime > bgTimestamp)
                            {
                             Syrevia.HUDCanvas.Instance.ItemGioVang.SetActive(true);
                             Syrevia.HUDCanvas.Instance.ItemGioVang.GetComponent<EvenIconGioVang>().ShowIconEventBefore(eventInfo.title, eventInfo.content, new DateTime(ConvertToDateTime(dateTime).Year, ConvertToDateTime(dateTime).Month, ConvertToDateTime(dateTime).Day, 0, 0, 0), eventInfo.id, eventInfo.eventType);
                               // Inside today's frame, the countdown runs for the span until the
                               // frame ends. Example: server time 09:00:00 and end "100000" give a
                               // one-hour span.
                               if(dateTime > ConvertToTimestamp(dateCheckBegin) && dateTime < ConvertToTimestamp(dateCheckEnd))
                                {
                                    TimeSpan subtract = dateCheckEnd - ConvertToDateTime(dateTime);
                                    StartCoroutine(Syrevia.HUDCanvas.Instance.ItemGioVang.GetComponent<EvenIconGioVang>().ShowIconEven(eventInfo.title, subtract, eventInfo.id ));
                                    // This return leaves OnResponse entirely, so for this reply
                                    // the jackpot badges below are not refreshed and the final
                                    // ModalLoading.Hide is not reached.
                                    return;
                                }
                            }else
                            {                          
                                // A disabled frame or a time outside the event range hides the
                                // icon. Because frames and events are checked in order, a later
                                // one can show the icon again or hide it.
                                Syrevia.HUDCanvas.Instance.ItemGioVang.SetActive(false);
                            }
                            }
                        }
                            
                    }
                      // Jackpot badges are placed with the same server time once the gold-time
                      // scan finds no active frame.
                      if(StaticData.jackpotEvent != null && StaticData.jackpotEvent.Length> 0)
                    {
                      SetItemHu(dateTime);
                    }
                    break;
                    case "VQMM_GET_STATE":
                        // Stores the remaining spin count for the HUD. Whether or not the wheel
                        // opens, SetIconNew runs afterwards.
                        Syrevia.HUDCanvas.Instance.notiNumberVongQuay = incomingData.GetInt("soLuotQuay");
                        // The wheel opens by itself only when spins remain, the session came from
                        // login to the games, and CHECK_ENABLE_VQMM is still set.
                        if (Syrevia.HUDCanvas.Instance.notiNumberVongQuay > 0 && StaticData.LOGIN_TO_GAME == true && StaticData.CHECK_ENABLE_VQMM == true)
                        {
                            Syrevia.HUDCanvas.Instance.vongQuayDialog.SetActive(true);
                            // The news panel is scaled to zero rather than disabled, so it is
                            // hidden behind the wheel but keeps its state; closing the wheel
                            // scales it back.
                            Syrevia.HUDCanvas.Instance.PanelReadNews.transform.localScale = new Vector3(0, 0, 0);
                            // Clearing the flag means only the first qualifying reply opens the
                            // wheel automatically while it stays false.
                            StaticData.CHECK_ENABLE_VQMM = false; 
                        }
                        Syrevia.HUDCanvas.Instance.SetIconNew();
                        break;
                    case "broadCast":
                      {
                        string userName = incomingData.GetUtfString(Params.BROADCAST_USER_NAME);
                        double winCash = incomingData.GetDouble(Params.BROADCAST_WIN_CASH);
                        // The room name is passed through Commons.GetRoomName and the win amount
                        // through GetFriendlyNumber before they go into the ticker text.
                        string roomName = Commons.GetRoomName(incomingData.GetUtfString(Params.BROADCAST_ROOM_NAME));
                        string thongBao = string.Format("Người chơi {0} thắng {1} tại game {2} ", userName, Commons.GetFriendlyNumber(winCash), roomName);
                        if(!StaticData.APP_IN_REVIEW)
                        {
                        // Server win messages are queued on the ticker. The 0 is the
                        // repeat count passed to BroadCastItem.
                        BroadCastItem broadCastItem = new BroadCastItem(thongBao, LifeCycle.Loop, BroadcastType.Normal, BroadcastPriority.Normal, string.Empty, 0);
                        TextRunnerLoop.Instance.AddBroadCast(broadCastItem);
                        }
                      }
                      break;
                      case "MINI_TAI_XIU_HOME_STATE":
                      {
                         // Ignored until OnLogin has created the Tai Xiu icon. While a round runs,
                         // the time text replaces the result image.
                         if( TaiXiuIcon != null)
                        {
                          TaiXiuIcon.txtTime.gameObject.SetActive(true);
                          TaiXiuIcon.TaiXiuImgShow.gameObject.SetActive(false);
                          // timeWaiting is optional. Without it the round length is taken as 60
                          // seconds.
                          if (incomingData.ContainsKey("timeWaiting"))
                          timeWait = incomingData.GetFloat("timeWaiting");
                          else
                          timeWait = 60f;
                          TaiXiuIcon.txtTime.fontSize = 60;
                            // Both totals count up over 0.5 seconds from the previous values to
                            // the new ones. The new values are stored afterwards, so the next
                            // reply animates from them.
                            StartCoroutine(Commons.CurrencyChange(
                                   TaiXiuIcon.txtTai,
                                   taiCashTemp,
                                   incomingData.GetDouble("taiTotalCash"),
                                   0.5f, true));
                            StartCoroutine(Commons.CurrencyChange(
                                   TaiXiuIcon.txtXiu,
                                   xiuCashTemp,
                                   incomingData.GetDouble("xiuTotalCash"),
                                   0.5f, true));
                            taiCashTemp = incomingData.GetDouble("taiTotalCash");
                            xiuCashTemp = incomingData.GetDouble("xiuTotalCash");
                            TaiXiuIcon.txtTime.text = (incomingData.GetFloat("timeRemain")).ToString();

                         // With no timeRemain key the countdown stops, because FixedUpdate only
                         // ticks while timeRemainTemp is above zero.
                         if (incomingData.ContainsKey("timeRemain"))
                         {
                            timeRemainTemp = incomingData.GetFloat("timeRemain");
                         }
                         else
                         {
                            timeRemainTemp = 0;
                         }                   
                        }
                      }
                      break;
                      case "MINI_TAI_XIU_CAN_CUA":
                      {
                         // The label of the larger side is set to the smaller side's total.
                         // Example: Tai 5,000 and Xiu 3,000 set txtTai to 3,000. On a tie the Xiu
                         // label gets the Tai total, which is the same figure.
                         if(taiCashTemp > xiuCashTemp )
                         {
                            TaiXiuIcon.txtTai.text = Syrevia.Commons.GetFriendlyNumber(xiuCashTemp);
                         }
                         else
                         {
                            TaiXiuIcon.txtXiu.text = Syrevia.Commons.GetFriendlyNumber(taiCashTemp);
                         }
                         // The time text switches to a waiting message at font size 20. The next
                         // MINI_TAI_XIU_HOME_STATE sets it back to 60.
                         TaiXiuIcon.txtTime.text = "Chờ cân cửa...";
                         TaiXiuIcon.txtTime.fontSize = 20;
                      }
                      break;
                      case "GLOBAL_MESSAGE":
                      {
                          // A global message counts as a Tai Xiu result only if it carries the
                          // TAI_XIU key. SCORE then picks the result image.
                          if (incomingData.ContainsKey("TAI_XIU"))
                          {
                            int score = incomingData.GetInt("SCORE");
                             StartCoroutine(displayTaiXiu(score));
                          }
                      }
                      break;
                }
            }
            // Reached for every response except a GET_TIME reply that returns early, so any
            // ordinary reply also clears a loading modal left by earlier steps.
            ModalLoading.Hide();         
        }
          /// <summary>
          /// Waits two seconds, then shows the result image in place of the time text. A score of
          /// 11 or more shows the Tai sprite, and 10 or less shows the Xiu sprite.
          /// </summary>
          private IEnumerator displayTaiXiu(int score)
        {
            yield return new WaitForSeconds(2f);
            TaiXiuIcon.txtTime.gameObject.SetActive(false);
            TaiXiuIcon.TaiXiuImgShow.gameObject.SetActive(true);

            if(score > 10)
            {
             TaiXiuIcon.TaiXiuImgShow.sprite = taiShowImg;
            }
            else
            {
             TaiXiuIcon.TaiXiuImgShow.sprite = xiuSHowImg;
            }
        }

        /// <summary>
        /// Replaces the whole StaticData.baseUser with the parsed record and copies its display
        /// name, avatar URI and RUB balance onto the avatar's BasePlayer.
        /// </summary>
        void StoreStaticUserData(String jsonUserData)
        {   
            BaseUserInfo svcUser = JsonUtility.FromJson<BaseUserInfo>(jsonUserData);
            StaticData.baseUser = svcUser;
            Syrevia.BasePlayer basePlayer = Syrevia.HUDCanvas.Instance.Avatar.GetComponentInChildren<Syrevia.BasePlayer>(true);
             basePlayer.DisplayName = string.Format("{0}",svcUser.displayName, StaticData.user.userId);
             basePlayer.UserAvatar = svcUser.avatarUri;
             basePlayer.UserCash = svcUser.balances.RUB;
        }

        /// <summary>
        /// Runs after the zone login succeeds. It fills the lobby from the login reply, then starts
        /// the follow-up requests. Every block depends only on whether its key is present, so a
        /// reply missing a key simply leaves that part as it was.
        /// </summary>
        void OnLogin(BaseEvent evt)
        {
            Debug.Log("OnLogin");
            // The first request after login asks the server to refresh user variables from its
            // cache and reports the platform.
            ISFSObject updateObj = SFSObject.NewInstance();
            updateObj.PutUtfString("deviceType", TELRINIA.Utility.Config.PLATFORM);
            sfs.Send(new ExtensionRequest("UPDATE_USER_VAR_FROM_CACHE", updateObj));

            User user = (User)evt.Params["user"];
            ISFSObject resObj = (ISFSObject)evt.Params["data"];

            if (resObj.ContainsKey(Params.JSON_CONFIG))
            {
                Debug.Log("--------------------------" + resObj.GetUtfString(Params.JSON_CONFIG)); 
                GameConfigList svcGameOptions = JsonUtility.FromJson<GameConfigList>(resObj.GetUtfString(Params.JSON_CONFIG));
               
          
                // Inactive games are skipped. The icons are created in the server's order, and
                // that order decides which child SetItemHu treats as Diamond, HoaQua and AiCap.
                foreach (GameConfig config in svcGameOptions.games)
                {
                    if (config.active)
                    {
                         Debug.Log(config.name);
                        var iconPrefab = UnityEngine.Resources.Load<GameObject>("Prefaps/Game/GameIcon");
                        var iconObject = GameObject.Instantiate(iconPrefab);
                        GameIcon gameIcon = iconObject.GetComponent<GameIcon>();
                        gameIcon.url = config.url;
                        gameIcon.Config = config;
                        gameIcon.setTextHu(0, 0, 0);
                        // SetParent keeps world values here, so scale and local position are reset
                        // afterwards to let the list layout place the icon.
                        iconObject.transform.SetParent( this.PanelGameList);
                        iconObject.transform.localScale = new Vector3(1f,1f,1f);
                        iconObject.transform.localPosition = new Vector3(0f,0f,0f);
                    }
                }
                // add Tai Xiu
                var icon = UnityEngine.Resources.Load<GameObject>("Prefaps/Game/GameIcon");
                // The Tai Xiu icon is added after all server games, so it is the last child
                // created in this call. It gets a GameConfig built locally rather than one from
                // the server.
                var taiXiuObject = GameObject.Instantiate(icon);
                TaiXiuIcon = taiXiuObject.GetComponent<GameIcon>();
                {
                    GameConfig config = new GameConfig();
                    config.SetValue("TaiXiu","","","",true,false);
                    TaiXiuIcon.Config = config;
                    TaiXiuIcon.transform.SetParent( this.PanelGameList);
                    TaiXiuIcon.transform.localScale = new Vector3(1f,1f,1f);
                    TaiXiuIcon.transform.localPosition = new Vector3(0f,0f,0f);
                }
                // Keys not listed are ignored. in_review and mini_enable are true only for the
                // exact strings "true" or "1", so "True" counts as false.
                foreach (ConstConfig config in svcGameOptions.consts)
                {
                    switch (config.key)
                    {
                        case "social_url":
                            StaticData.SOCIAL_URL = config.value;
                            // The friends list is requested only after the social URL is stored.
                            UserFriends.GetFriends();
                            break;
                        case "ip_ping":
                            StaticData.IP_PING = config.value;
                            break;
                        case "in_review":
                            bool inReview=false;
                            if("true".Equals(config.value) || "1" .Equals(config.value))
                            {
                            inReview=true;
                            }
                            StaticData.APP_IN_REVIEW =inReview;
                            break;
                        case "mini_enable":
                            bool mini_enable=false;
                            if("true".Equals(config.value) || "1" .Equals(config.value))
                            {
                            mini_enable=true;
                            }
                            StaticData.MINI_ENABLE=mini_enable;
                            break;
                        case "hot_line":
                            StaticData.HOT_LINE = config.value;
                            break;
                        case "email":
                            StaticData.EMAIL = config.value;
                            break;
                    }
                }
                
            }
            if (resObj.ContainsKey(Params.JSON_DATA))
            {
                BaseUserInfo svcUser = JsonUtility.FromJson<BaseUserInfo>(resObj.GetUtfString(Params.JSON_DATA));
                Debug.Log("user : " + svcUser);
                StaticData.baseUser = svcUser;
                StartCoroutine(FindAvata(svcUser));
               
            }
            // The online-time gift counter (on the HUD canvas) starts from the login data.
            OnlineGift onlineGift = Syrevia.HUDCanvas.Instance.transform.parent.GetComponentInChildren<OnlineGift>(true);
            // Skipped when the HUD has no OnlineGift component or the login data carries no gift
            // info.
            if (onlineGift != null && resObj.ContainsKey(Params.ONLINE_GIFT_INFO))
            {
                onlineGift.Init(resObj.GetSFSObject(Params.ONLINE_GIFT_INFO));
            }
            // Dòng broadcast
            if (resObj.ContainsKey(Params.JSON_DATA_BROAD_CAST_MSG)&& !StaticData.APP_IN_REVIEW)
            {
                AddServerBroadcastMessage(resObj.GetUtfString(Params.JSON_DATA_BROAD_CAST_MSG));
            }
            //Thông báo new
            if(PlayerPrefs.GetInt("PlayNow") != 1)
            {
                if (!StaticData.isNewLogin )
                {
                    if (resObj.ContainsKey(Params.POPUP_EVENT) && resObj.GetUtfString(Params.POPUP_EVENT) != null)
                    {
                        // An existing non-empty news list is never replaced, which keeps news
                        // items from being built twice on a later login.
                        if(StaticData.NewsArray == null || StaticData.NewsArray.Length==0 )
                        {
                            StaticData.NewsArray = JsonHelper.getJsonArray<NewsItem>(resObj.GetUtfString(Params.POPUP_EVENT));
                            if (StaticData.NewsArray!= null &&StaticData.NewsArray.Length > 0)
                            {          
                                StartCoroutine(reloadLayoutNew());
                            }
                        }
                    }
                }
            }
                //jackpot event
                if (resObj.ContainsKey(Params.JACKPOT_EVENT))
                {
                    // Stored before the event block sends GET_TIME, and SetItemHu reads it when
                    // that reply arrives.
                    StaticData.jackpotEvent = JsonHelper.getJsonArray<JackpotEventInfo>(resObj.GetUtfString(Params.JACKPOT_EVENT));
                }
            // even settings
            if (resObj.ContainsKey(Params.JSON_DATA_EVENT))
            {
               
                // The event list drives both the banner strip here and the gold-time check in the
                // GET_TIME reply.
                StaticData.eventInfo = JsonHelper.getJsonArray<EventInfo>(resObj.GetUtfString(Params.JSON_DATA_EVENT));
                // The old dots and banners leave the strip before the new banners come: Destroy
                // only acts at the end of the frame, and the counts below are of the new ones.
                foreach (Transform child in Syrevia.HUDCanvas.Instance.scrollDot)
                {
                    Destroy(child.gameObject);
                }
                // Detaching makes the dot count zero at once, even though the Destroy calls above
                // only take effect at the end of the frame.
                Syrevia.HUDCanvas.Instance.scrollDot.DetachChildren();
                // Walks backwards because SetParent(null) removes a child and shifts the later
                // indices. Only banners with an enabled Button are removed, and the others stay in
                // the strip.
                for (int i = Syrevia.HUDCanvas.Instance.ListAds.childCount - 1; i >= 0; i--)
                {
                    Transform child = Syrevia.HUDCanvas.Instance.ListAds.GetChild(i);
                    if(child.gameObject.GetComponent<Button>().enabled == true)
                    {
                       child.SetParent(null);
                       Destroy(child.gameObject);
                    }          
                }
                for(int i=0; i < StaticData.eventInfo.Length; i++)
                {
                    Debug.Log(StaticData.eventInfo.Length);
                    EventInfo eventInfo = StaticData.eventInfo[i];
                    // Each new banner is reparented without keeping world position, then loads its
                    // image from the event URL and stores its text, type, link and priority.
                    GameObject newAds = Instantiate(Syrevia.HUDCanvas.Instance.BtnAds,transform);
                    newAds.transform.SetParent( Syrevia.HUDCanvas.Instance.ListAds,false);
                    newAds.GetComponent<LoadImgEvent>().SetImgAdsByUrl(eventInfo.image);
                    newAds.GetComponent<LoadImgEvent>().SetEvent(eventInfo.title,eventInfo.content,eventInfo.eventType,eventInfo.url,eventInfo.priority);
                }               
              
                // Asks for server time. The reply places the gold-time icon and, when jackpot
                // events exist, the jackpot badges.
                sfs.Send(new ExtensionRequest("GET_TIME", SFSObject.NewInstance()));
                // The strip's current x is saved on the HUD before it is reset to 0. slideEvent
                // then shifts it from 0.
                Syrevia.HUDCanvas.Instance.posAdsX = Syrevia.HUDCanvas.Instance.ListAds.gameObject.GetComponent<RectTransform>().localPosition.x;
                Syrevia.HUDCanvas.Instance.ListAds.GetComponent<RectTransform>().localPosition=new Vector3(0,0);
                if(Syrevia.HUDCanvas.Instance.ListAds.childCount >=0)
                {           
                    // Dot padding depends on the banner count: fewer than 3 banners give 100 on
                    // each side, 3 or 4 give 80, and more leave the padding as it was.
                    if(Syrevia.HUDCanvas.Instance.ListAds.childCount < 3)
                    {
                         Syrevia.HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.left = 100;
                         Syrevia.HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.right = 100;
                    }else if(Syrevia.HUDCanvas.Instance.ListAds.childCount <= 4)
                    {
                         Syrevia.HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.left = 80;
                         Syrevia.HUDCanvas.Instance.scrollDot.GetComponent<HorizontalLayoutGroup>().padding.right = 80;
                    }
                    // One dot per banner, including kept ones. The first dot starts with the
                    // highlighted sprite, which matches slideEvent starting at index 1.
                    for(int i = 0; i < Syrevia.HUDCanvas.Instance.ListAds.childCount; i++)
                    { 
                        GameObject scrollDot = Instantiate(Syrevia.HUDCanvas.Instance.dot, transform.position, Quaternion.identity); 
                        scrollDot.transform.SetParent( Syrevia.HUDCanvas.Instance.scrollDot,false);   
                        if(i == 0)
                        {
                            scrollDot.GetComponent<Image>().sprite = Syrevia.HUDCanvas.Instance.dot2;  
                        }           
                    }
                   
                }
                if(Syrevia.HUDCanvas.Instance.ListAds.childCount >= 0)
                {
                  // Starts the automatic slide with 290 units between banners.
                  StartCoroutine(slideEvent(290));
                }
            }

            // Account sessions load the wheel state and mail state, and bring the HUD to full size
            // unless a mini game is showing, then clear the loading modal.
            if(!UserData.GetBool("is_login_play_now", false))
            {
                GetStatea();
                Syrevia.HUDCanvas.Instance.loadMailState();
                if(!Syrevia.HUDCanvas.Instance.isDisplayMiniGame)
                {
                    Syrevia.HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                }
                ModalLoading.Hide();
            }
            else
            {
                // Play-now sessions hide the HUD by scaling it to zero, which leaves it active.
                Syrevia.HUDCanvas.Instance.gameObject.transform.localScale = new Vector3(0f, 0f, 0f);
            }                     
            // The CMS config is fetched after the login data is applied. Its reply arrives later,
            // so its appInReview value, when present, replaces the in_review const.
            loadData();
            Syrevia.HUDCanvas.Show();
        }
        /// <summary>
        /// The first pass opens the news panel and sets isNewLogin if any item has a non-empty
        /// title. The second pass builds one News_Item per entry, titled or not.
        /// </summary>
        IEnumerator reloadLayoutNew()
        {
            for(int i=0; i < StaticData.NewsArray.Length; i++)
            {
                Debug.Log(StaticData.NewsArray.Length);
                NewsItem newsItem = StaticData.NewsArray[i];
                if(newsItem.title != string.Empty)
                {
                    Syrevia.HUDCanvas.Instance.PanelReadNews.SetActive(true);
                    StaticData.isNewLogin = true;
                }
            }
            for (int i = 0; i < StaticData.NewsArray.Length; i++)
            {
                Debug.Log(StaticData.NewsArray.Length);
                NewsItem newsItem = StaticData.NewsArray[i];
                var newsPrefab = UnityEngine.Resources.Load<GameObject>("Prefaps/Slot/News_Item");
                var newsObject = GameObject.Instantiate(newsPrefab);
                newsObject.GetComponent<News>().title.text = newsItem.title;
                newsObject.GetComponent<News>().content.text=newsItem.content;
                newsObject.transform.SetParent(Syrevia.HUDCanvas.Instance.PanelNewsList ,false);
            }
            
            // The ContentSizeFitter is turned off and back on across short waits, so the list size
            // is worked out again with the new items in place.
            Syrevia.HUDCanvas.Instance.PanelNewsList.gameObject.GetComponent<ContentSizeFitter>().enabled = false;
            yield return new WaitForSeconds(0.1f);
            Syrevia.HUDCanvas.Instance.PanelNewsList.gameObject.GetComponent<ContentSizeFitter>().enabled = true;
            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.1f);
            // After the layout settles, the list moves to y = 0, its first item.
            Syrevia.HUDCanvas.Instance.PanelNewsList.localPosition = new Vector3(Syrevia.HUDCanvas.Instance.PanelNewsList.localPosition.x, 0, 0);
        }

        /// <summary>
        /// Downloads the bundle through GameResourcesManager and loads the first scene path it
        /// contains. Nothing happens if the bundle comes back null.
        /// </summary>
        IEnumerator loadScene()
        {
            IEnumerator downloadCoroutine = GameResourcesManager.instance.loadBundle("aicap-scene", ( AssetBundle bundle ) => {
                if(bundle != null)
                {
                    Debug.Log(bundle.GetAllScenePaths()[0]);
                SceneManager.LoadScene(bundle.GetAllScenePaths()[0]);
                }

            });
            yield return StartCoroutine(downloadCoroutine);
        }
        public void LoadImgEvent(int index, string _urlImg)
        {
        }
        /// <summary>
        /// On the first refusal, unless the error code is 6, it shows the loading modal and fetches
        /// a new game login code. Otherwise it records the lobby as the last scene and shows an
        /// error dialog that returns to the login screen.
        /// </summary>
        void OnLoginError(BaseEvent evt)
        {
            int errorCode = 0;
            // If the error code cannot be parsed it stays 0, which is treated as retryable.
            int.TryParse(evt.Params["errorCode"].ToString(), out errorCode);
            if (retryLoginCount == 0 && errorCode != 6)
            {
                retryLoginCount++;
                ModalLoading.Show();
                RequestGameLoginCode();
            }
            else
            {
                StaticData.LAST_SCENE = "Games";

                ModalLoading.Hide();
                string message = "Không kết nối được tới máy chủ, vui lòng thử lại sau.";
                // For code 6 the dialog shows the server's own error message instead of the
                // generic text.
                if (errorCode == 6)
                {
                    message = evt.Params["errorMessage"].ToString();
                }
                ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", message,
                    null, null,
                    "ĐÓNG", Syrevia.HUDCanvas.Instance.BackToLogin);
            }
        }

        /// <summary>
        /// Tears down the current client, then connects a new thread-safe one, whose events wait
        /// for ProcessEvents, to the given zone and port on the default host. The same handlers are
        /// registered, so the new zone's login flows through OnConnection and OnLogin.
        /// </summary>
        void JoinOtherZone(string otherZone, string host, int port, string serverId)
        {
            if (sfs != null)
            {
                sfs.RemoveAllEventListeners();
                sfs.Disconnect();
            }
            sfs = new SmartFox();
            sfs.ThreadSafeMode = true;

            sfs.AddEventListener(SFSEvent.CONNECTION, OnConnection);
            sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
            sfs.AddEventListener(SFSEvent.LOGIN, OnLogin);
            sfs.AddEventListener(SFSEvent.LOGIN_ERROR, OnLoginError);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            ConfigData cfg = new ConfigData();

            cfg.Host = Config.SFS_DEFAULT_HOST;
            cfg.Port = port;
            cfg.Zone = otherZone;
            sfs.Connect(cfg);
        }
        #endregion

        public void Close(GameObject go)
        {
            go.SetActive(false);
        }

        /// <summary>
        /// The server broadcast JSON is a list of objects. Each becomes one ticker item, unless it
        /// targets other users.
        /// </summary>
        private void AddServerBroadcastMessage(string json)
        {
            Debug.Log("ttttttttttttttttttttttttttttttttttttttt json event:" + json);
            IList datas =(IList) Json.Deserialize(json);
            for(int i=0; i < datas.Count; i++)
            {
                IDictionary data = (IDictionary) datas[i];
                // target, repeat and priority are parsed with int.Parse, so a missing key or a
                // non-numeric value throws and stops the remaining items.
                int target = int.Parse(data["target"].ToString());
                int repeat = int.Parse(data["repeat"].ToString());
                LifeCycle lifeCycle;
                // A repeat count above 0 makes the item loop that many times. A count of 0 or less
                // makes it Forever. Example: repeat 3 gives Loop with count 3.
                if(repeat > 0)
                {
                    lifeCycle = LifeCycle.Loop;
                }else{
                    lifeCycle = LifeCycle.Forever;
                }
                // Target 2 is a user-specific message. It is skipped unless targetUsers contains
                // this user's id.
                if(target == 2)
                {
                    IList listUser = (IList)data["targetUsers"];
                    if(!listUser.Contains(TELRINIA.Utility.StaticData.user.userId))
                    continue;
                }
                string message = data["title"].ToString();
                // A missing or null eventId turns into an empty string, which keeps the type
                // Normal. Any eventId makes it an Event broadcast that carries the id.
                string eventId = data["eventId"] != null? data["eventId"].ToString() : string.Empty;
                BroadcastType broadCastType = BroadcastType.Normal;
                if(eventId != string.Empty)
                {
                    broadCastType = BroadcastType.Event;
                }
                // The number is cast straight to BroadcastPriority, so it must match one of the
                // enum's values.
                int priority = int.Parse(data["priority"].ToString());
                TextRunnerLoop.Instance.AddBroadCast(message, lifeCycle, broadCastType, (BroadcastPriority)priority, eventId, repeat);
            }
        }

        public void btnDoiThuong_Onclick()
        {
            Syrevia.HUDCanvas.Instance.LoadDoiThuongDialog();
        }

        public void btnVongQuay_Onclick()
        {
            Syrevia.HUDCanvas.Instance.LoadVongQuayDialog();
        }

        public void Close()
        {
            
        }

        
        /// <summary>
        /// Polls about once per frame until both the HUD and ObjectHideOnPlayNow are active in the
        /// hierarchy. It then fills the avatar's name, picture, balance and formatted cash text
        /// once and stops.
        /// </summary>
        private IEnumerator FindAvata(BaseUserInfo user)
        {
            while(true)
            {
                if(Syrevia.HUDCanvas.Instance.gameObject.activeInHierarchy && Syrevia.HUDCanvas.Instance.ObjectHideOnPlayNow.activeInHierarchy)
                {
                Syrevia.BasePlayer basePlayer = Syrevia.HUDCanvas.Instance.Avatar.GetComponentInChildren<Syrevia.BasePlayer>(true);
                basePlayer.DisplayName = string.Format("{0}", user.displayName, StaticData.user.userId);
                basePlayer.UserAvatar = user.avatarUri;
                basePlayer.UserCash = user.balances.RUB;
                basePlayer.txtCash.text = Syrevia.Commons.GetFriendlyNumber(basePlayer.UserCash);
                break;
                }     
                yield return new WaitForSeconds(Time.deltaTime);
            }


        }
        /// <summary>
        /// Asks the web service for a new game login code. The digest is MD5 over userId, zone,
        /// clientInfo and the secret key joined in that order, so the server must join them the
        /// same way. A transport error, a non-200 reply or a refusal falls back to a full re-login in
        /// RequestGame.
        /// </summary>
        private void RequestGameLoginCode()
        {
            var jsonObj = new LoginCodeJson
            {
                userId = StaticData.user.userId,
                zoneName = StaticData.user.gameZone,
                clientInfo = new ClientInfo()
            };
            string svcDigest = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", jsonObj.userId, jsonObj.zoneName, jsonObj.clientInfo, Config.SECRET_KEY));

            // In the reply, a successful request that carries messages is treated as a refusal.
            // Otherwise the new code is stored and the zone login is sent again on the existing
            // connection.
            StartCoroutine(Commons.PostData("user/request-glc", JsonUtility.ToJson(jsonObj), svcDigest, (UnityWebRequest www) =>
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    var svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                    if (www.responseCode == 200)
                    {
                        Debug.Log(www.downloadHandler.text);
                        if (svcResult.messages.Count > 0)
                        {
                            RequestGame();
                            return;
                        }
                        // The fresh code replaces the one the server refused, and SendLoginRequest
                        // reads it from the user record.
                        StaticData.user.gameLoginCode = svcResult.data.gameLoginCode;
                        SendLoginRequest();
                    }
                    else
                    {
                        Debug.Log("response code: " + www.responseCode);
                        RequestGame();
                    }
                }
                else
                {
                    Debug.Log(www.error);
                    RequestGame();
                }
            }));
        }
        /// <summary>
        /// A full web re-login picked by stored flags: Facebook, play-now device, or stored
        /// username. Each success replaces StaticData.user and sends the zone login again. The
        /// Facebook and device failures show a dialog with no buttons.
        /// </summary>
        private void RequestGame()
        {
            if (UserData.GetBool("is_login_fb", false))
            {
                // The time value in the request is the local DateTime tick count. The digest
                // includes it, so body and digest must use the same value.
                var time = DateTime.Now.Ticks;
                var jsonObj = new UserInfoFB
                {
                    fbSocialId = StaticData.SOCIAL_ID,
                    fbAccessToken = StaticData.SOCIAL_TOKEN,
                    fbDisplayName = StaticData.SOCIAL_DISP_NAME,
                    fbAvatar = StaticData.URL_AVATAR,
                    partnerId = Config.PARTNER,
                    clientInfo = new ClientInfo(),
                    ski = Config.SKI,
                    time = time
                };
                // The Facebook digest joins the social id, an empty string, the time and the
                // secret key.
                string svcDigest = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", StaticData.SOCIAL_ID, "", jsonObj.time, Config.SECRET_KEY));
                StartCoroutine(Commons.PostData("user/login-by-facebook", JsonUtility.ToJson(jsonObj), svcDigest, (UnityWebRequest www) =>
                {
                    if (www.error == null)
                    {
                        var svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                        if (www.responseCode == 200)
                        {
                            // The whole user record is replaced, including the new game login code
                            // that SendLoginRequest reads.
                            StaticData.user = svcResult.data;
                            SendLoginRequest();
                        }
                        else
                        {
                            var popup = ModalDialogInstance.Init();
                            // A server message, when one exists, is shown as the error text.
                            // Otherwise a generic overload message is shown.
                            if (svcResult.messages.Count > 0)
                            {
                                popup.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0], null, null, null, null);
                            }
                            else
                            {
                                popup.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!",
                                   null, null, null, null);
                            }
                        }
                    }
                    else
                    {
                        Debug.Log(www.error);
                        ModalDialogInstance.Init().Show("LỖI ĐĂNG NHẬP", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!",
                                     null, null, null, null);
                    }
                }));
            }
            else if (UserData.GetBool("is_login_play_now", false))
            {
                // Device login uses the device's unique id as identity and its model as the
                // display name, with an empty phone number.
                var jsonObj = new JsonLoginNow
                {
                    deviceId = SystemInfo.deviceUniqueIdentifier,
                    displayName = SystemInfo.deviceModel,
                    phoneNumber = string.Empty,
                    partnerId = Config.PARTNER,
                    clientInfo = new ClientInfo(),
                    ski = Config.SKI,
                    time = DateTime.Now.Ticks
                };
                {
                    // The device digest joins the display name, the empty phone number, the time
                    // and the secret key.
                    string svcDigest = Util.CalculateMD5Hash(string.Format("{0}{1}{2}{3}", jsonObj.displayName, jsonObj.phoneNumber, jsonObj.time, Config.SECRET_KEY));
                    StartCoroutine(Commons.PostData("user/login-by-device", JsonUtility.ToJson(jsonObj), svcDigest, (UnityWebRequest www) =>
                    {
                        if (www.error == null)
                        {
                            var svcResult = JsonUtility.FromJson<SvcUserResult>(www.downloadHandler.text);
                            if (www.responseCode == 200)
                            {
                                StaticData.user = svcResult.data;
                                SendLoginRequest();
                            }
                            else
                            {
                                var popup = ModalDialogInstance.Init();
                                if (svcResult.messages.Count > 0)
                                {
                                    popup.Show("LỖI ĐĂNG NHẬP", svcResult.messages[0], null, null, null, null);
                                }
                                else
                                {
                                    popup.Show("LỖI ĐĂNG NHẬP", "Máy chủ đang quá tải, mời bạn thử lại sau ít phút!",
                                        null, null, null, null);
                                }
                            }
                        }
                        else
                        {
                            Debug.Log(www.error);
                            ModalDialogInstance.Init().Show("Lỗi đăng nhập", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!",
                                         null, null, null, null);
                        }
                    }));
                }
            }
            else
            {
                string username = UserData.GetString("uname");
                // The password is stored as the MD5 that SignIn sends.
                string password = UserData.GetString("password");
                StartCoroutine(Commons.SignIn(username, password, (SvcUserResult svcResult) =>
                {
                    // A null result or any server message counts as failure. The loading modal is
                    // hidden and the dialog returns to the login screen.
                    if (svcResult != null && svcResult.messages.Count == 0)
                    {
                        StaticData.user = svcResult.data;
                        SendLoginRequest();
                    }
                    else
                    {
                        ModalLoading.Hide();
                        ModalDialogInstance.Instance.Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, vui lòng thử lại sau.",
                            null, null,
                            "ĐÓNG", Syrevia.HUDCanvas.Instance.BackToLogin);
                    }

                }));
            }
        }
         /// <summary>
         /// Turns milliseconds since the Unix epoch into local time. The epoch value has an
         /// unspecified kind, which ToLocalTime treats as UTC. Example: 0 gives 1970-01-01 00:00
         /// UTC shown in the device zone.
         /// </summary>
         private DateTime ConvertToDateTime(double ts)
        {
          System.DateTime st = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
          return st.AddMilliseconds(ts).ToLocalTime();
        }
        /// <summary>
        /// The inverse of ConvertToDateTime. 621355968000000000 is the tick count of 1970-01-01,
        /// and dividing by 10,000 turns ticks into milliseconds. Unspecified-kind dates are treated
        /// as local before conversion.
        /// </summary>
        private long ConvertToTimestamp(DateTime value)
        {
          return (value.ToUniversalTime().Ticks - 621355968000000000L) / 10000;
        }

        /// <summary>
        /// Hides the card top-up panel and its tab in the top-up dialog.
        /// </summary>
        private void DisableNapthe()
        {
          Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().napthePanel.SetActive(false);
          Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Card.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the SMS panel and the tab named Visa in the top-up dialog.
        /// </summary>
        private void DisableSms()
        {
          Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().SMSSendMess.SetActive(false);
          Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Visa.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows the card and item exchange buttons according to the two flags. When both are 0,
        /// the reward button and the second panel and tab of panelNapDoiChuyen are hidden. Values
        /// other than 0 or 1 match no branch and leave the buttons as they were.
        /// </summary>
        private void CheckEnableDoiThuong()
        {
          if(StaticData.CARD_BUY_ENABLED == 1 && StaticData.ITEM_BUY_ENABLE == 1)
          {
            Syrevia.HUDCanvas.Instance.doiThuongDialog.GetComponent<Syrevia.Game.DoiThuongController>().btnDoiThe.SetActive(true);
            Syrevia.HUDCanvas.Instance.doiThuongDialog.GetComponent<Syrevia.Game.DoiThuongController>().btnDoiQua.SetActive(true);
          }
          else if(StaticData.CARD_BUY_ENABLED == 1 && StaticData.ITEM_BUY_ENABLE == 0)
          {
            Syrevia.HUDCanvas.Instance.doiThuongDialog.GetComponent<Syrevia.Game.DoiThuongController>().btnDoiThe.SetActive(true);
            Syrevia.HUDCanvas.Instance.doiThuongDialog.GetComponent<Syrevia.Game.DoiThuongController>().btnDoiQua.SetActive(false);
          }
          else if(StaticData.CARD_BUY_ENABLED == 0 && StaticData.ITEM_BUY_ENABLE == 1)
          {
            Syrevia.HUDCanvas.Instance.doiThuongDialog.GetComponent<Syrevia.Game.DoiThuongController>().btnDoiThe.SetActive(false);
            Syrevia.HUDCanvas.Instance.doiThuongDialog.GetComponent<Syrevia.Game.DoiThuongController>().btnDoiQua.SetActive(true);
          }
          else if(StaticData.CARD_BUY_ENABLED == 0 && StaticData.ITEM_BUY_ENABLE == 0)
          {
            Syrevia.HUDCanvas.Instance.btnDoiThuong.SetActive(false);
            Syrevia.HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().Panels[1].SetActive(false);
            Syrevia.HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().imgsActive[1].transform.parent.gameObject.SetActive(false);
          }
        }


        /// <summary>
        /// Applies feature flags to the HUD. Start calls it with the current StaticData, and
        /// loadData calls it again after the CMS config updates the flags. Each branch sets
        /// visibility both ways so a later call can undo an earlier one.
        /// </summary>
        private void CheckEnable()
        {
            if(!StaticData.BROKER_ENABLE)
            {
                Syrevia.HUDCanvas.Instance.btnDaiLy.SetActive(false);
            }
            else
            {
                Syrevia.HUDCanvas.Instance.btnDaiLy.SetActive(true);
            }
        
            if(StaticData.IAP_ENABLE == false)
            {
                Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().IAP.gameObject.SetActive(false);
                Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().panelIAP.SetActive(false);
            }else
            {
                Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().IAP.gameObject.SetActive(true);
            }
            Syrevia.HUDCanvas.Instance.btnChitietvip.SetActive(true);
            Syrevia.HUDCanvas.Instance.logoVip.SetActive(true);
         // Review mode hides the second and third panels and tabs of panelNapDoiChuyen, the VIP
         // items, the reward button, every hotline child, and card and SMS top-up. IAP alone
         // decides whether top-up stays.
         if(StaticData.APP_IN_REVIEW == true)
         {
            Syrevia.HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().Panels[1].SetActive(false);
            Syrevia.HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().Panels[2].SetActive(false);
            Syrevia.HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().imgsActive[1].transform.parent.gameObject.SetActive(false);
            Syrevia.HUDCanvas.Instance.panelNapDoiChuyen.GetComponent<SaoManager>().imgsActive[2].transform.parent.gameObject.SetActive(false);
            Syrevia.HUDCanvas.Instance.btnChitietvip.SetActive(false);
            Syrevia.HUDCanvas.Instance.logoVip.SetActive(false);
            Syrevia.HUDCanvas.Instance.btnDoiThuong.SetActive(false);
            foreach (Transform child in Syrevia.HUDCanvas.Instance.btnHotline.transform)
            {
              child.gameObject.SetActive(false);
            }
            DisableNapthe();
            DisableSms();
            // In review mode the top-up button and the IAP panel are shown only when IAP is
            // enabled.
            if(StaticData.IAP_ENABLE)
            {
            Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().IAP.gameObject.SetActive(true);
            Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().panelIAP.SetActive(true);
            Syrevia.HUDCanvas.Instance.btnNapTien.SetActive(true);
            }else
            {
            Syrevia.HUDCanvas.Instance.btnNapTien.SetActive(false);
            }
         }else
         {
          // Outside review mode, card and SMS top-up follow their integer flags, where 1 means
          // shown, and exchange follows CheckEnableDoiThuong.
          if(StaticData.CARD_CHARGE_ENABLE == 1)
          {
          Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Card.gameObject.SetActive(true);
          }else
          {
          DisableNapthe();
          }
          if(StaticData.SMS_ENABLE == 1)
          {
          Syrevia.HUDCanvas.Instance.napTienDialog.GetComponent<SelectType>().Visa.gameObject.SetActive(true);
          }else
          {
          DisableSms();
          }
          CheckEnableDoiThuong();
         }
        }
        /// <summary>
        /// Moves the banner strip one banner to the left every 4 seconds, then jumps back to the
        /// first after the last. With h = 290 and 4 banners, the strip first moves right by 435 to
        /// center the row.
        /// </summary>
        private IEnumerator slideEvent(float h)
        {
            int index = 1;
            RectTransform listAds = Syrevia.HUDCanvas.Instance.ListAds.gameObject.GetComponent<RectTransform>();  
             listAds.localPosition = new Vector3(listAds.localPosition.x + h * (listAds.childCount - 1) / 2 , listAds.localPosition.y,listAds.localPosition.z);
            while (listAds.childCount>=0)
            {
                yield return new WaitForSeconds(4f);
                // index is the 1-based banner in view. On the last banner the strip moves right by
                // h times (count - 1) in steps of 10 times (count - 1). With 4 banners that is 870
                // in steps of 30.
                if (index == listAds.childCount)
                {
                    for (int t = 0; t < h * (listAds.childCount - 1); t += 10*(listAds.childCount-1))
                    {
                        listAds.localPosition = new Vector3(listAds.localPosition.x + 10*(listAds.childCount-1), listAds.localPosition.y,listAds.localPosition.z);
                        yield return new WaitForSeconds(0.01f);
                    }
                    index = 1;
                }
                else
                {
                    // Otherwise it moves left by h in steps of 10, one step every 0.01 seconds, so
                    // 29 steps for 290.
                    for (int t = 0; t < h; t += 10)
                    {
                        listAds.localPosition = new Vector3(listAds.localPosition.x - 10, listAds.localPosition.y,listAds.localPosition.z);
                        yield return new WaitForSeconds(0.01f);
                    }
                    index = index + 1;
                }
                // Highlights the dot whose 1-based position equals the new index and resets the
                // others to the plain sprite.
                int dotIndex = 1;
                foreach (Transform child in Syrevia.HUDCanvas.Instance.scrollDot)
                {
                   child.GetComponent<Image>().sprite = Syrevia.HUDCanvas.Instance.dot1;  
                    if(dotIndex == index)
                    {
                      child.GetComponent<Image>().sprite = Syrevia.HUDCanvas.Instance.dot2;  
                    }
               dotIndex ++;
            }
        }  
        }
    /// <summary>
    /// Opens the event content panel and sets its text to the given content.
    /// </summary>
    public void Event_Onclick( string txtContent)
        {
            Syrevia.HUDCanvas.Instance.EventContenPanal.SetActive(true);
            LoadEventContent loadEventContent = Syrevia.HUDCanvas.Instance.EventContenPanal.gameObject.GetComponent<LoadEventContent>();
            
            loadEventContent.txtContent.text = txtContent;

        }
        /// <summary>
        /// Does nothing until ConnectionManager is initialized. It then adopts the shared
        /// connection and asks for the lucky wheel state, which comes back as VQMM_GET_STATE in
        /// OnResponse.
        /// </summary>
        public void GetStatea()
        {
            if (!ConnectionManager.IsInitialized)
            {
                    return;
            }
            sfs = ConnectionManager.Connection;
            // Removing before adding keeps only one copy of the handler on the shared connection,
            // so each response is handled once even if this runs again.
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);     
            var data = SFSObject.NewInstance();
            data.PutUtfString("cmd", "VQMM_GET_STATE");
            sfs.Send(new ExtensionRequest("VQMM_GET_STATE", data));
        }
        /// <summary>
        /// Rebuilds all jackpot badges from scratch for the given server time. It clears the 3x3
        /// StaticData.checkJackpotEvent table, hides the three badge slots on every game list
        /// child, then marks each running event.
        /// </summary>
        private void SetItemHu(double serverTime)
        {
            StaticData.checkJackpotEvent[0] = new int[3];
            StaticData.checkJackpotEvent[1] = new int[3];
            StaticData.checkJackpotEvent[2] = new int[3];
            for (int i = 0; i < StaticData.checkJackpotEvent.Length; i++)
            {
                for (int j = 0; j < StaticData.checkJackpotEvent[i].Length; j++)
                {
                    StaticData.checkJackpotEvent[i][j] = 0;
                }
            }
            // Every child of PanelGameList, the Tai Xiu icon included, must have a GameIcon with
            // at least three imgJackPot entries.
            foreach(Transform child in PanelGameList)
                   {
                    for(int i =0; i < 3; i ++)
                    {
                        child.gameObject.GetComponent<GameIcon>().imgJackPot[i].gameObject.SetActive(false);
                    }
                        
                   }
            
            for(int i=0; i< StaticData.jackpotEvent.Length; i++) { 
            JackpotEventInfo jackpotEventInfo = StaticData.jackpotEvent[i];
               // An event applies when the server time lies within its start and end, both ends
               // included. A later event for the same room and bet overwrites an earlier one.
               if(serverTime >= StaticData.jackpotEvent[i].startTime && serverTime <= StaticData.jackpotEvent[i].endTime)
               {
                  // The room name picks the child position and the bet picks the badge slot: 100
                  // gives slot 0, 1000 slot 1, 10000 slot 2. Other names or bets are ignored, and
                  // betCoin is truncated to int before the switch.
                  if(jackpotEventInfo.roomName == "Diamond")
                  {
                        int j =0;

                    switch((int)jackpotEventInfo.betCoin)
                    {
                        
                       case 100:
                         foreach(Transform child in PanelGameList)
                   {
                        // The badge goes on the room's child of PanelGameList (Diamond 0, HoaQua
                        // 1, AiCap 2), in the bet level's slot. Children follow creation order in
                        // OnLogin, so reordering the game list moves the badges.
                        if(j == 3)
                        {
                          break;
                        }
                        if(j==0)
                        {
                          // Example: a Diamond event with bet 100 and value 3 gets sprite index 1
                          // on the first child's slot 0, and checkJackpotEvent[0][0] becomes 3.
                          child.gameObject.GetComponent<GameIcon>().imgJackPot[0].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                          child.gameObject.GetComponent<GameIcon>().imgJackPot[0].gameObject.SetActive(true);
                          StaticData.checkJackpotEvent[0][0] = jackpotEventInfo.value;
                        }
                        j ++;
                   } 
                
                        break;
                       case 1000:
                      foreach(Transform child in PanelGameList)
                   {
                     if(j == 3)
                        {
                          break;
                        }
                    if(j==0)
                    {
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[1].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[1].gameObject.SetActive(true);
                       StaticData.checkJackpotEvent[0][1] = jackpotEventInfo.value;
                    }
                    j++;
                   } 
                        break;
                      case 10000:
                      
                 foreach(Transform child in PanelGameList)
                   {
                    if(j == 3)
                        {
                          break;
                        }
                     if(j==0)
                     {
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[2].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[2].gameObject.SetActive(true);
                       StaticData.checkJackpotEvent[0][2] = jackpotEventInfo.value;
                     }   
                        j ++;
                   } 
                        break;
                    }
                  }else if(jackpotEventInfo.roomName == "HoaQua")
                  {
                     int j =0;
            
                    switch((int)jackpotEventInfo.betCoin)
                    {
                       case 100:
                    
                        foreach(Transform child in PanelGameList)
                   {
                        if(j == 3)
                        {
                          break;
                        }
                        // The HoaQua badge goes on the second child. Row 1 of checkJackpotEvent
                        // records the value.
                        if(j==1)
                        {
                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                        child.gameObject.GetComponent<GameIcon>().imgJackPot[0].gameObject.SetActive(true);
                         StaticData.checkJackpotEvent[1][0] = jackpotEventInfo.value;
                        }
                        j ++;
                   } 
                        break;
                       case 1000:
      
                        foreach(Transform child in PanelGameList)
                   {
                    if(j == 3)
                        {
                          break;
                        }
                    if(j==1)
                    {
                      child.gameObject.GetComponent<GameIcon>().imgJackPot[1].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                      child.gameObject.GetComponent<GameIcon>().imgJackPot[1].gameObject.SetActive(true);
                         StaticData.checkJackpotEvent[1][1] = jackpotEventInfo.value;
                    }
                        j ++;
                   } 
                        break;
                      case 10000:
                       
                 foreach(Transform child in PanelGameList)
                   {
                    if(j == 3)
                        {
                          break;
                        }
                     if(j==1)
                     {
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[2].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[2].gameObject.SetActive(true);
                       StaticData.checkJackpotEvent[1][2] = jackpotEventInfo.value;
                     }
                        j ++;
                   } 
                        break;
                    }
                  }else if(jackpotEventInfo.roomName == "AiCap")
                  {
                     int j =0;
                         
                    switch((int)jackpotEventInfo.betCoin)
                    {
                       case 100:
                    
                        foreach(Transform child in PanelGameList)
                   {
                        if(j == 3)
                        {
                          break;
                        }
                        // The AiCap badge goes on the third child. Example: bet 1000 and value 4
                        // give sprite index 2 in slot 1, and checkJackpotEvent[2][1] becomes 4.
                        if(j==2)
                        {
                          child.gameObject.GetComponent<GameIcon>().imgJackPot[0].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                          child.gameObject.GetComponent<GameIcon>().imgJackPot[0].gameObject.SetActive(true);
                          StaticData.checkJackpotEvent[2][0] = jackpotEventInfo.value;
                        }
                        j ++;
                   } 
                        break;
                       case 1000:
                      
                        foreach(Transform child in PanelGameList)
                   {
                     if(j == 3)
                        {
                          break;
                        }
                       if(j==2)
                     {
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[1].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[1].gameObject.SetActive(true);
                       StaticData.checkJackpotEvent[2][1] = jackpotEventInfo.value;
                     }
                        j ++;
                   } 
                        break;
                      case 10000:
                     
                 foreach(Transform child in PanelGameList)
                   {
                    if(j == 3)
                        {
                          break;
                        }
                     if(j==2)
                     {
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[2].sprite =  ListImgJackpot[jackpotEventInfo.value- 2];
                       child.gameObject.GetComponent<GameIcon>().imgJackPot[2].gameObject.SetActive(true);
                       StaticData.checkJackpotEvent[2][2] = jackpotEventInfo.value;
                     }
                        j ++;
                   } 
                        break;
                    }
                  }
               
               }
            }
        }

        /// <summary>
        /// Fetches the CMS app config for this build and copies contact details and feature flags
        /// into Config and StaticData, then calls CheckEnable so the HUD reflects them. A request
        /// error shows a dialog and leaves the flags unchanged.
        /// </summary>
        private void loadData()
        {
            ClientInfo clientInfo = new ClientInfo();
            string buildInfo = clientInfo.buildInfo;
            Dictionary<string, string> paramsUrl = new Dictionary<string, string>();
            {
                paramsUrl.Add("buildInfo", buildInfo);
            }
            StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Main, "cms/get-game-app-config", paramsUrl, (UnityWebRequest www) =>
            {
                // Both a null and an empty error string count as success.
                if (www.error == null || www.error == string.Empty)
                {
                    var json = Json.Deserialize(www.downloadHandler.text) as IDictionary;
                    // Each key is optional. A key that is absent leaves the earlier value in
                    // place.
                    IDictionary dict = (IDictionary)json["data"];
                    {
                        if (dict != null)
                        {
                            if (dict.Contains("email"))
                            {
                                Config.KW_CONTACT_EMAIL = dict["email"].ToString();
                            }
                            if (dict.Contains("hotLine"))
                            {
                                Config.KW_CONTACT_PHONE = dict["hotLine"].ToString();
                                Syrevia.HUDCanvas.Instance.Hotline.text = Config.KW_CONTACT_PHONE;
                            }
                            if (dict.Contains("fanpage"))
                            {
                                Config.KW_FANPAGE = dict["fanpage"].ToString();
                            }
                            // appInReview, brokersEnable and iapEnable are true only for "true" in
                            // any letter case. Any other text sets them false.
                            if (dict.Contains("appInReview"))
                            {
                                StaticData.APP_IN_REVIEW = dict["appInReview"].ToString().ToLower().Equals("true");
                                Debug.Log(StaticData.APP_IN_REVIEW);
                            }
                            if (dict.Contains("cardBuyEnable"))
                            {
                                // The card, item and SMS flags are parsed with int.Parse, so a
                                // non-numeric value throws and the remaining keys and CheckEnable
                                // are skipped.
                                StaticData.CARD_BUY_ENABLED =int.Parse(dict["cardBuyEnable"].ToString());
                            }
                            if (dict.Contains("cardChargeEnable"))
                            {
                                StaticData.CARD_CHARGE_ENABLE = int.Parse(dict["cardChargeEnable"].ToString());
                                
                            }
                            if (dict.Contains("itemBuyEnable"))
                            {
                               StaticData.ITEM_BUY_ENABLE = int.Parse(dict["itemBuyEnable"].ToString());
                            }
                            if (dict.Contains("smsEnable"))
                            {
                               StaticData.SMS_ENABLE = int.Parse(dict["smsEnable"].ToString());
                            }
                            if (dict.Contains("brokersEnable"))
                            {
                                 StaticData.BROKER_ENABLE = dict["brokersEnable"].ToString().ToLower().Equals("true");
                                 
                            }
                            if (dict.Contains("iapEnable"))
                            {
                                StaticData.IAP_ENABLE = dict["iapEnable"].ToString().ToLower().Equals("true");
                            }
                            CheckEnable();
                        }
                    }
                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!",
                                null, null, null, null);
                }
            }, ""));
        }
    }
}
