/*
 * Holds one shared SmartFox client in static fields, behind a hidden host object that survives
 * scene loads. Reading or setting Connection creates the host, and the host's FixedUpdate pumps
 * the client's queued events. Setting Connection registers OnResponse, which dispatches extension
 * responses by command name: chat goes to the mini Tai Xiu chat, jackpot totals go to the game
 * list icons, and global messages go to notifications, balance text, the mail icon or the wheel
 * spin count. Balance changes animate tagged Text objects through a coroutine run on the host. A
 * newer update stops any pending one and first snaps the text to that update's target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Syrevia;
using Syrevia.ChatPopup;
using TELRINIA;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scripts.Network
{
    public class ConnectionManager : MonoBehaviour
    {
        /// <summary>
        /// Host component whose coroutines OnResponse starts, so it must exist before a response
        /// arrives; Connection's getter and setter both create it on first use.
        /// </summary>
        private static ConnectionManager mInstance;
        private static SmartFox sfs;
        private static Coroutine ieUpdateMoney;
        /// <summary>
        /// The running cash animation and its target total; UpdateCurrencyTextBox resets the total
        /// to 0 when it finishes, so 0 means no animation is pending.
        /// </summary>
        private static Coroutine coroutineUpdateCash;
        private static double lastUpdateTotalCash;

        public static SmartFox Connection
        {
            get
            {
                if (mInstance == null)
                {
                    // A fresh GameObject carries the component, and its Awake marks it
                    // DontDestroyOnLoad.
                    mInstance = new GameObject("ConnectionManager").AddComponent(typeof(ConnectionManager)) as ConnectionManager;
                }
                return sfs;
            }
            set
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject("ConnectionManager").AddComponent(typeof(ConnectionManager)) as ConnectionManager;
                }
                sfs = value;
                // Each assignment re-registers the response handler on the new client.
                AddListenerHandleGlobalMessage();
            }
        }

        public static bool IsInitialized
        {
            // True as soon as a client is assigned, whether or not it is connected.
            get { return sfs != null; }
        }

        public static void SendRequest(string cmd, ISFSObject parameters, string roomName)
        {
            // Writes the room name into the caller's own parameters object before sending.
            parameters.PutUtfString("room", roomName);
            sfs.Send(new ExtensionRequest(cmd, parameters));
        }

        public static void SendRequest(string cmd, ISFSObject parameters)
        {
            // All three overloads use sfs directly, so calling them before Connection is set, or
            // after a disconnect, throws a NullReferenceException.
            sfs.Send(new ExtensionRequest(cmd, parameters));
        }

        public static void SendRequest(string cmd)
        {
            sfs.Send(new ExtensionRequest(cmd, new SFSObject()));
        }

        private void Awake()
        {
            // Keeps the host, and with it the event pumping and any running cash animation, alive
            // across scene loads.
            DontDestroyOnLoad(this);
        }

        void FixedUpdate()
        {
            if (sfs != null)
            {
                // SmartFox holds incoming events in a queue until ProcessEvents, so OnResponse
                // runs here on Unity's main thread, once per fixed step, and can touch scene
                // objects.
                sfs.ProcessEvents();
            }
        }

        // When the application quits, a disconnection is fired (if the SmartFoxServer instance is still valid)
        public void OnApplicationQuit()
        {
            if (sfs != null)
            {
                if (sfs.IsConnected)
                {
                    sfs.Disconnect();
                }

                // Clearing sfs sets IsInitialized to false and stops the pumping until a new
                // client is assigned.
                sfs = null;
            }
        }

        public void Disconnect()
        {
            OnApplicationQuit();
        }

        public static void AddListenerHandleGlobalMessage()
        {
            if (sfs != null)
            {
                // Removing first keeps repeated assignments from registering OnResponse twice,
                // which would handle every response twice.
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
                sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            }
        }

        private static void OnResponse(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];
            Debug.Log(cmd);
            SFSObject responseParams = (SFSObject)evt.Params["params"];
            // Chat is forwarded only while the mini Tai Xiu object is active in the hierarchy;
            // otherwise it is dropped.
            if ("CHAT_SEND_MESS".Equals(cmd) && HUDCanvas.Instance.objTaixiuMini != null && HUDCanvas.Instance.objTaixiuMini.activeInHierarchy)
            {

                HUDCanvas.Instance.objTaixiuMini.gameObject.GetComponent<MiniTaiXiuController>().ChatDialog.GetComponent <ChatPopupManager>().Send_Message(responseParams);
            }
            if ("LIST_JACKPOT".Equals(cmd))
            {
                ISFSObject data = evt.Params["params"] as SFSObject;
                // List_Jackpot is a JSON object keyed by bet "100", "1000" and "10000". Each value
                // is itself a JSON string, parsed again below, holding Diamond, HoaQua and AiCap
                // totals.
                string jsonStr = data.GetUtfString("List_Jackpot");
                IDictionary jackpotsByBet = (IDictionary)Json.Deserialize(jsonStr);
                List<double> diamondJackpots = new List<double>();
                List<double> hoaQuaJackpots = new List<double>();
                List<double> aiCapJackpots = new List<double>();
                string betJackpotsJson = string.Empty;
                // If any one of the three bets is missing, the whole message is ignored and no
                // icon changes.
                if (!jackpotsByBet.Contains("100") || !jackpotsByBet.Contains("1000") || !jackpotsByBet.Contains("10000")) {
                    return;
                }
                // The lists fill in bet order, so index 0 is bet 100, index 1 is 1000 and index 2
                // is 10000.
                for(int i=0;i<3;i++)
                {
                    if (i==0)
                    {
                        betJackpotsJson = jackpotsByBet["100"].ToString();
                        IDictionary jackpots = (IDictionary)Json.Deserialize(betJackpotsJson);
                        // double.Parse throws on a missing key or non-numeric text, which ends the
                        // handler for this response.
                        diamondJackpots.Add(double.Parse(jackpots["Diamond"].ToString()));
                        hoaQuaJackpots.Add(double.Parse(jackpots["HoaQua"].ToString()));
                        aiCapJackpots.Add(double.Parse(jackpots["AiCap"].ToString()));
                    }
                    else if (i == 1)
                    {
                        betJackpotsJson = jackpotsByBet["1000"].ToString();
                        IDictionary jackpots = (IDictionary)Json.Deserialize(betJackpotsJson);
                        diamondJackpots.Add(double.Parse(jackpots["Diamond"].ToString()));
                        hoaQuaJackpots.Add(double.Parse(jackpots["HoaQua"].ToString()));
                        aiCapJackpots.Add(double.Parse(jackpots["AiCap"].ToString()));
                    }
                    else if (i == 2)
                    {
                        betJackpotsJson = jackpotsByBet["10000"].ToString();
                        IDictionary jackpots = (IDictionary)Json.Deserialize(betJackpotsJson);
                        diamondJackpots.Add(double.Parse(jackpots["Diamond"].ToString()));
                        hoaQuaJackpots.Add(double.Parse(jackpots["HoaQua"].ToString()));
                        aiCapJackpots.Add(double.Parse(jackpots["AiCap"].ToString()));
                    }
                }
                // GameObject.Find only sees active objects, so the icons update only while both
                // the controller and the game list are showing.
                if (GameObject.Find("GameController")!=null&& GameObject.Find("PanelGameList"))
                {
                    Transform panelGame = GameObject.Find("GameController").GetComponent<TELRINIA.UI.Game.GamesController>().PanelGameList;
                    int index = 0;
                    // The first three children get the Diamond, HoaQua and AiCap totals in that
                    // order, and each needs a GameIcon; any further children are skipped.
                    foreach (Transform child in panelGame)
                    {

                        if (index == 0)
                        {
                            child.gameObject.GetComponent<TELRINIA.UI.Prefaps.GameIcon>().setTextHu(diamondJackpots[0], diamondJackpots[1], diamondJackpots[2]);
                        }
                        if (index == 1)
                        {
                            child.gameObject.GetComponent<TELRINIA.UI.Prefaps.GameIcon>().setTextHu(hoaQuaJackpots[0], hoaQuaJackpots[1], hoaQuaJackpots[2]);
                        }
                        if (index == 2)
                        {
                            child.gameObject.GetComponent<TELRINIA.UI.Prefaps.GameIcon>().setTextHu(aiCapJackpots[0], aiCapJackpots[1], aiCapJackpots[2]);
                        }                        
                        index++;
                        
                    }
                }
            }
            if ("GLOBAL_MESSAGE".Equals(cmd))
            {
                ISFSObject data = evt.Params["params"] as SFSObject;

                // Nothing is shown or updated unless the message carries a type.
                if (data.ContainsKey(Params.GLOBAL_MESSAGE_TYPE))
                {
                    string message = data.GetUtfString("message");
                    if (!string.IsNullOrEmpty(message))
                    {
                        // DROP_DOWN shows a drop-down notification, and JACKPOT also adds the text
                        // to the looping ticker. Without DROP_DOWN the text opens a modal dialog.
                        if (data.ContainsKey("DROP_DOWN"))
                        {
                            mInstance.StartCoroutine(NotificationShowInstance.Init().ShowNoti(string.Empty, message));
                            if (data.ContainsKey("JACKPOT"))
                            {
                                
                                BroadCastItem broadCastItem = new BroadCastItem(message, LifeCycle.Loop, BroadcastType.Normal, BroadcastPriority.Normal, string.Empty, 1);
                                TextRunnerLoop.Instance.AddBroadCast(broadCastItem);
                            }
                        }
                        else
                        {
                            ModalDialogInstance.Instance.Show(message);
                        }
                    }

                    // The type is checked after any text is shown, so one message can both display
                    // text and update state.
                    string globalMessageType = data.GetUtfString(Params.GLOBAL_MESSAGE_TYPE);
                    if (globalMessageType.Equals(Params.GLOBAL_MESSAGE_UPDATE_CASH))
                    {
                        Debug.Log(data.GetDump());
                        double changeCash = data.GetDouble("userCashAffect");
                        // For a normal payout with RUB at 1000 and userCashAffect -200, RUB
                        // becomes 800 and so does totalCash. If the mini-game flag and
                        // jackpotBanker are both present but TAG is absent, totalCash stays -1.
                        double totalCash = -1;
                        // Mini-game payouts don't change the stored balance, so totalCash is the
                        // stored balance unless TAG supplies jackpotBanker.
                        if (!data.ContainsKey(Params.GLOBAL_MINI_GAME))
                        {
                            StaticData.baseUser.balances.RUB = StaticData.baseUser.balances.RUB + changeCash;
                            Debug.Log(StaticData.baseUser.balances.RUB);
                            totalCash = StaticData.baseUser.balances.RUB;
                        }
                        else if (!data.ContainsKey("jackpotBanker"))
                        {
                            totalCash = StaticData.baseUser.balances.RUB;
                        }
                        // TextUserCash is the default tag, and TAG redirects the update to other
                        // Text objects, such as a game's own balance.
                        string objectTag = "TextUserCash";
                        if (data.ContainsKey("TAG"))
                        {
                            objectTag = data.GetUtfString("TAG");
                            if (data.ContainsKey("jackpotBanker"))
                            {
                                totalCash = data.GetDouble("jackpotBanker");
                            }
                        }
                        var delayTime = 0f;
                        if (data.ContainsKey("delay"))
                        {
                            delayTime = data.GetFloat("delay");
                        }
                        // Every active object with the tag gets an animation toward the same
                        // total.
                        for (int i = 0; i < GameObject.FindGameObjectsWithTag(objectTag).Length; i++)
                        {
                            if (GameObject.FindGameObjectsWithTag(objectTag)[i].activeInHierarchy)
                            {
                                GameObject goUserCash = GameObject.FindGameObjectsWithTag(objectTag)[i];
                                if (goUserCash != null)
                                {
                                    // A nonzero lastUpdateTotalCash means an earlier animation is
                                    // still pending. It is stopped and this object's text jumps to
                                    // that earlier target, and the new animation then starts from
                                    // it.
                                    if (coroutineUpdateCash != null && lastUpdateTotalCash != 0)
                                    {
                                        mInstance.StopCoroutine(coroutineUpdateCash);
                                        Text txtUserCash = goUserCash.GetComponent<Text>();
                                        txtUserCash.text = Commons.GetFriendlyNumber(lastUpdateTotalCash);
                                    }
                                    lastUpdateTotalCash = totalCash;
                                    coroutineUpdateCash = mInstance.StartCoroutine(UpdateCurrencyTextBox(goUserCash, changeCash, totalCash, delayTime));
                                }
                            }
                        }
                    }
                    else if (globalMessageType.Equals(Params.GLOBAL_MESSAGE_NEW_MAIL))
                    {
                        // Only lights the mail badge; the mail itself is not fetched here.
                        HUDCanvas.Instance.red_icon_mail.SetActive(true);
                    }
                    else if (globalMessageType.Equals("broadCast"))
                    {
                        string userName = data.GetUtfString(Params.BROADCAST_USER_NAME);
                        double winCash = data.GetDouble(Params.BROADCAST_WIN_CASH);
                        string roomName = Commons.GetRoomName(data.GetUtfString(Params.BROADCAST_ROOM_NAME));
                    }
                    else if (globalMessageType.Equals(Params.GLOBAL_MESSAGE_EVENTS))
                    {
                        string jsonDataEvent = data.GetUtfString(Params.JSON_DATA_EVENT);
                        Debug.Log("Broadcast update: " + jsonDataEvent);
                    }
                    else if (globalMessageType.Equals("VQMM_GET_STATE"))
                    {
                        Debug.Log("SO LAN QUAY :"+ data.GetInt("soLuotQuay"));
                        // Stores the server's remaining spin count and refreshes the new-item icon
                        // from it.
                        HUDCanvas.Instance.notiNumberVongQuay = data.GetInt("soLuotQuay");
                        HUDCanvas.Instance.SetIconNew();
                       
                    }
                }

            }
        }

        public static IEnumerator UpdateCurrencyTextBox(GameObject goUserCash, double changeCash, double totalCash, float delayTime)
        {
            // The optional delay lets the balance change wait, for example until a game's own
            // result animation ends.
            if (delayTime > 0)
            {
                yield return new WaitForSeconds(delayTime);
            }
            Text txtUserCash = goUserCash.GetComponent<Text>();
            double oldCash = 0;
            // The start value is read back from the displayed text, so text that does not parse as
            // a double makes the count start from 0.
            if (!double.TryParse(txtUserCash.text, out oldCash))
            {
                oldCash = 0;
            }
            // Yielding on the nested coroutine waits until the one-second count from oldCash to
            // totalCash has finished.
            yield return mInstance.StartCoroutine(Commons.CurrencyChange(txtUserCash, oldCash, totalCash, 1f, true));
            txtUserCash.text = Commons.GetFriendlyNumber(totalCash);
            // Marks that no animation is pending, so the next update will not stop this one or
            // overwrite the text.
            lastUpdateTotalCash = 0;
        }
    }
}
