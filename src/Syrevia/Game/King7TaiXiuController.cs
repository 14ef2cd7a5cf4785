/*
 * Drives an admin screen for room 05U0BA1X: it loads, edits and saves the room's cash list, bet
 * and result times and state, sends an in-game message, and hands the room's jar to a user. Awake
 * takes over the shared SmartFox connection and requests the config. Every request is
 * ROOM_TAIXIU_CONFIG with an action field, and OnResponse dispatches the replies by that action.
 * Values from the last config reply are kept as defaults, which BtnCancel_Click copies back into
 * the inputs. Handing out the jar takes two steps joined by isClickJarDelivery: the button fetches
 * the amount, and only that reply opens the confirm panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TELRINIA.Utility;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Syrevia.Game
{
    public class King7TaiXiuController : MonoBehaviour
    {
        #region Private fields
        private SmartFox sfs;
        private ModalPanel modalPanel;
        private DisplayManager displayManager;

        public InputField inputCashList, inputBetTime, inputResultTime, inputMessageIngame, inputJarUserID;
        public Text txtJarAmt, txtJarMessage;
        public Button btnGameState;
        /// <summary>
        /// The last values loaded from the server; defaultGameState also flips on each ChangeState
        /// reply. A state of 0 shows one label on btnGameState and any other value shows the other.
        /// </summary>
        public int defaultBetTime, defaultResultTime, defaultGameState;
        public double defaultJarAmt;
        public string defaultCashBetList = string.Empty;

        //flag
        public bool isClickJarDelivery = false;

        public GameObject panelMessageIngame;
        public GameObject panelTraoHu;

        public List<double> lstMoneyCash;
        #endregion

        #region Unity lifecycle methods
        /// <summary>
        /// Unity Awake function.
        /// </summary>
        private void Awake()
        {
            // Get the SmartFox client instance and set event callbacks
            if (ConnectionManager.IsInitialized)
            {
                sfs = ConnectionManager.Connection;
                // The lobby's listeners leave with its scene, as when a slot scene takes the
                // connection over.
                sfs.RemoveAllEventListeners();
                // RemoveAllEventListeners also dropped the global message handler, so it is added
                // back before this screen's own three listeners.
                ConnectionManager.AddListenerHandleGlobalMessage();

                sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
                sfs.AddEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
                sfs.AddEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);

                // Sent before modalPanel is assigned below; the reply is only handled when Update
                // pumps events, by which time Awake has finished.
                LoadRoomConfig();
            }
            else
            {
                // Without a connection the screen goes to the Games scene and skips the panel
                // setup.
                AutoFade.LoadLevel("Games");
                return;
            }

            //Get Modal Panel
            modalPanel = ModalPanel.Instance();
            modalPanel.Opacity = 0.9f;
            modalPanel.Style = ModelStyle.DEFAULT;

            // Init display
            displayManager = DisplayManager.Instance();
        }

        /// <summary>
        /// Unity Start function.
        /// </summary>
        private void Start()
        {
        }

        /// <summary>
        /// Destroyed, by any scene change: its listeners leave the shared connection.
        /// </summary>
        private void OnDestroy()
        {
            if (sfs != null)
            {
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
                sfs.RemoveEventListener(SFSEvent.CONNECTION_LOST, OnConnectionLost);
                sfs.RemoveEventListener(SFSEvent.ROOM_VARIABLES_UPDATE, OnRoomVariablesUpdate);
            }
        }

        /// <summary>
        /// Frame update by Unity.
        /// </summary>
        private void Update()
        {
            if (sfs != null)
            {
                // ProcessEvents hands the events SmartFox has queued to the listeners on the main
                // thread; FixedUpdate calls it as well, so queued events go out at the first of
                // either call.
                sfs.ProcessEvents();
            }
        }

        /// <summary>
        /// Physics update by Unity.
        /// </summary>
        private void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }
        #endregion
        #region Event handlers

        /// <summary>
        /// Response callback method.
        /// </summary>
        /// <param name="evt">Event data.</param>
        private void OnResponse(BaseEvent evt)
        {
            // The waiting indicator stops on any extension response, before the command is
            // checked; only ROOM_TAIXIU_CONFIG is acted on.
            Waiting.Stop();

            // Get event parameters
            string cmd = evt.Params["cmd"] as string;
            ISFSObject pms = evt.Params["params"] as SFSObject;
            if (cmd == "ROOM_TAIXIU_CONFIG")
            {
                if (pms.GetBool("status"))
                {
                    // A successful MessageIngame reply matches no action here and shows nothing,
                    // while a false status shows the server message for any action.
                    string action = pms.GetUtfString("action");
                    if (action == "LoadRoomConfig")
                    {
                        defaultCashBetList = pms.GetUtfString("cash");
                        defaultBetTime = pms.GetInt("betTime");
                        defaultResultTime = pms.GetInt("resultTime");
                        defaultGameState = pms.GetInt("state");

                        inputCashList.text = defaultCashBetList;
                        inputBetTime.text = defaultBetTime.ToString();
                        inputResultTime.text = defaultResultTime.ToString();

                        btnGameState.GetComponentInChildren<Text>().text = defaultGameState != 0 ? "Tạm dừng" : "Bắt đầu";
                    }
                    else if (action == "ChangeState")
                    {
                        // The new state is not read from the reply: the stored one is flipped,
                        // matching the flipped value BtnGameState_Click sent, so 0 becomes 1 and
                        // the label switches.
                        defaultGameState = defaultGameState == 0 ? 1 : 0;
                        btnGameState.GetComponentInChildren<Text>().text = defaultGameState != 0 ? "Tạm dừng" : "Bắt đầu";
                    }
                    else if (action == "UpdateConfig" || action == "UpdateState")
                    {
                        modalPanel.Show("Cập nhật thành công");
                    }
                    else if (action == "JarDelivery")
                    {
                        modalPanel.Show("Trao thưởng thành công");
                    }
                    else if (action == "JarInfo")
                    {
                        defaultJarAmt = pms.GetDouble("jarAmt");
                        txtJarAmt.text = Commons.GetFriendlyNumber(defaultJarAmt);

                        if (isClickJarDelivery)
                        {
                            txtJarMessage.text = "Bạn sẽ trao " + Commons.GetFriendlyNumber(defaultJarAmt) + " cho user ?";
                            ShowTraoHu();
                        }

                        isClickJarDelivery = false;
                    }

                }
                else
                {
                    modalPanel.Show(pms.GetUtfString("message"));
                }
            }
        }

        /// <summary>
        /// Keeps the jar amount live from room variables, but only for the room whose roomname
        /// variable is 05U0BA1X. A room without roomname counts as empty and is skipped, and a
        /// missing jarAmt shows 0.
        /// </summary>
        private void OnRoomVariablesUpdate(BaseEvent evt)
        {
            Room room = (Room)evt.Params["room"];

            string roomName = !room.ContainsVariable("roomname") ? string.Empty : ((UserVariable)room.GetVariable("roomname")).GetStringValue();
            if (roomName == "05U0BA1X")
            {
                double jarAmt = !room.ContainsVariable("jarAmt") ? 0 : ((UserVariable)room.GetVariable("jarAmt")).GetDoubleValue();
                txtJarAmt.text = Commons.GetFriendlyNumber(jarAmt);
            }
        }

        /// <summary>
        /// Connection closed.
        /// </summary>
        /// <param name="evt">Event data.</param>
        private void OnConnectionLost(BaseEvent evt)
        {
            // Return to login scene
            if (sfs.MySelf == null)
            {
                // Only when the client has no own user left does the screen leave for Games;
                // otherwise nothing changes.
                AutoFade.LoadLevel("Games");
            }
        }
        #endregion


        /// <summary>
        /// Opens the message panel by setting its first child to zero scale and running
        /// MoveObjectToPos towards full scale over 0.3 seconds; the jar panel uses the same
        /// pattern.
        /// </summary>
        public void BtnThongBao_OnClick()
        {
            panelMessageIngame.SetActive(true);

            GameObject _panelContent = panelMessageIngame.transform.GetChild(0).gameObject;

            _panelContent.transform.localScale = Vector3.zero;

            StartCoroutine(Commons.MoveObjectToPos(_panelContent, _panelContent.transform.position, Vector3.one, 0.3f, true));
        }

        public void ThongBao_Close()
        {
            StartCoroutine(Hide());
        }

        /// <summary>
        /// The 0.4-second wait lets the 0.3-second shrink run before the panel is deactivated;
        /// HideTraoHu does the same for the jar panel.
        /// </summary>
        public IEnumerator Hide()
        {
            GameObject _panelContent = panelMessageIngame.transform.GetChild(0).gameObject;

            _panelContent.transform.localScale = Vector3.one;

            StartCoroutine(Commons.MoveObjectToPos(_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f, true));

            yield return new WaitForSeconds(0.4f);
            panelMessageIngame.SetActive(false);
        }

        /// <summary>
        /// The text is sent as typed, with no emptiness check, and the panel closes at once without
        /// waiting for the reply.
        /// </summary>
        public void SendMessageIngame()
        {
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("action", "MessageIngame");
            pms.PutUtfString("roomCode", "05U0BA1X");
            pms.PutUtfString("message", inputMessageIngame.text);
            ConnectionManager.SendRequest("ROOM_TAIXIU_CONFIG", pms);

            ThongBao_Close();
        }

        /// <summary>
        /// This only asks for the jar amount; the confirm panel opens from the JarInfo reply in
        /// OnResponse. Setting the flag after sending still comes before the reply is handled,
        /// since replies wait for ProcessEvents in Update.
        /// </summary>
        public void BtnTraoHu_OnClick()
        {
            //send request get jar amt
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("action", "JarInfo");
            pms.PutUtfString("roomCode", "05U0BA1X");
            ConnectionManager.SendRequest("ROOM_TAIXIU_CONFIG", pms);

            isClickJarDelivery = true;
        }

        #region Trao thuong

        public void ShowTraoHu()
        {
            panelTraoHu.SetActive(true);

            GameObject _panelContent = panelTraoHu.transform.GetChild(0).gameObject;

            _panelContent.transform.localScale = Vector3.zero;

            StartCoroutine(Commons.MoveObjectToPos(_panelContent, _panelContent.transform.position, Vector3.one, 0.3f, true));
        }

        public void BtnTraoHu_Close()
        {
            StartCoroutine(HideTraoHu());
        }

        public IEnumerator HideTraoHu()
        {
            GameObject _panelContent = panelTraoHu.transform.GetChild(0).gameObject;

            _panelContent.transform.localScale = Vector3.one;

            StartCoroutine(Commons.MoveObjectToPos(_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f, true));

            yield return new WaitForSeconds(0.4f);
            panelTraoHu.SetActive(false);
        }



        /// <summary>
        /// Only an empty ID is refused. The untrimmed text goes as toUserId with no amount in the
        /// request, and the panel closes before the reply, which reports its result through
        /// OnResponse.
        /// </summary>
        public void SendTraoHu_Click()
        {
            if (string.IsNullOrEmpty(inputJarUserID.text))
            {
                modalPanel.Show("ID không được trống");
                return;
            }

            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("action", "JarDelivery");
            pms.PutUtfString("roomCode", "05U0BA1X");
            pms.PutUtfString("toUserId", inputJarUserID.text);
            ConnectionManager.SendRequest("ROOM_TAIXIU_CONFIG", pms);

            BtnTraoHu_Close();
        }

        #endregion


        /// <summary>
        /// The reply fills the defaults and the inputs in OnResponse; no waiting indicator is
        /// started for this request.
        /// </summary>
        public void LoadRoomConfig()
        {
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("action", "LoadRoomConfig");
            pms.PutUtfString("roomCode", "05U0BA1X");
            ConnectionManager.SendRequest("ROOM_TAIXIU_CONFIG", pms);
        }

        /// <summary>
        /// Asks for the opposite of the stored state, so 0 sends 1 and any other value sends 0. The
        /// stored state only changes when the reply arrives.
        /// </summary>
        public void BtnGameState_Click()
        {
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("action", "ChangeState");
            pms.PutUtfString("roomCode", "05U0BA1X");
            pms.PutInt("state", defaultGameState == 0 ? 1 : 0);
            ConnectionManager.SendRequest("ROOM_TAIXIU_CONFIG", pms);
        }

        /// <summary>
        /// Checks every field before sending and stops at the first bad one with its own message.
        /// The cash list is split on commas and each part must parse as an int. int.TryParse allows
        /// surrounding spaces, so "100, 200" passes, while "100,,200" or a trailing comma leaves an
        /// empty part and fails. The cash goes as trimmed text and the times as parsed ints.
        /// </summary>
        public void BtnSaveConfig_Click(int roomID)
        {
            string[] cashParts = inputCashList.text.Split(',');
            if (string.IsNullOrEmpty(inputCashList.text))
            {
                modalPanel.Show("Tiền cược không được trống");
                return;
            }
            int parsed;
            foreach (var item in cashParts)
            {
                if (!int.TryParse(item, out parsed))
                {
                    modalPanel.Show("Tiền cược không đúng định dạng");
                    return;
                }
            }
            if (string.IsNullOrEmpty(inputBetTime.text))
            {
                modalPanel.Show("Thời gian cược không được trống");
                return;
            }

            if (!int.TryParse(inputBetTime.text, out parsed))
            {
                modalPanel.Show("Thời gian cược không đúng định dạng");
                return;
            }

            if (string.IsNullOrEmpty(inputResultTime.text))
            {
                modalPanel.Show("Thời gian hiện kết quả không được trống");
                return;
            }

            if (!int.TryParse(inputResultTime.text, out parsed))
            {
                modalPanel.Show("Thời gian hiện kết quả không đúng định dạng");
                return;
            }
            // Stopped by OnResponse when the UpdateConfig reply arrives; a successful save does
            // not update the defaults.
            Waiting.Start();
            ISFSObject pms = SFSObject.NewInstance();
            pms.PutUtfString("action", "UpdateConfig");
            pms.PutUtfString("roomCode", "05U0BA1X");
            pms.PutUtfString("cash", inputCashList.text.Trim());
            pms.PutInt("betTime", int.Parse(inputBetTime.text.Trim()));
            pms.PutInt("resultTime", int.Parse(inputResultTime.text.Trim()));

            ConnectionManager.SendRequest("ROOM_TAIXIU_CONFIG", pms);

        }

        public void BackLoginScreen_Click()
        {
            // Every listener is dropped and the client disconnected before Games loads, so no
            // reply reaches this screen during the fade.
            Waiting.Start();
            sfs.RemoveAllEventListeners();
            sfs.Disconnect();
            ConnectionManager.Connection = sfs;
            AutoFade.LoadLevel("Games");
        }

        /// <summary>
        /// Restores the inputs and the state label from the defaults, which come from the last
        /// LoadRoomConfig reply, with the state also updated by ChangeState, not from the last
        /// save.
        /// </summary>
        public void BtnCancel_Click()
        {
            inputCashList.text = defaultCashBetList;
            inputBetTime.text = defaultBetTime.ToString();
            inputResultTime.text = defaultResultTime.ToString();

            btnGameState.GetComponentInChildren<Text>().text = defaultGameState != 0 ? "Tạm dừng" : "Bắt đầu";

        }
    }
}
