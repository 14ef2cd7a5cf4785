/*
 * Drives a spin-wheel panel over a SmartFox connection, with the award cells indexed 0 to 15. Show
 * attaches ResponseReceived to the shared connection and requests the config once, and
 * ResponseReceived routes each extension response by its cmd. The config response caches award
 * icons in PlayerPrefs and builds awardConfigList, and LoadConfig then fills the cells, fees and
 * balance for the selected currencyCode. A spin click disables the buttons and sends QUAY_SO_ROLL;
 * the reply moves a highlight along awardList to the winning cell, copies it into a result slot
 * and re-enables the buttons. awardIdx holds the highlight position shared by every spin, so each
 * animation starts where the previous one stopped.
 */
using TELRINIA.Utility;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.QuaySo
{
    public class QuaySoManager : MonoBehaviour
    {
        public GameObject quaySoPanel;

        public Button btnKraoSelect; // Button đổi sang loại coin Krao
        public Button btnSilingSelect; // Button đổi sang loại coin Siling

        public Button btnQuay1Lan; // Button quay 1 lần
        public Button btnQuay10Lan; // Button quay 10 lần

        public Image imgPlayerCoin; // Ảnh coin user
        public Text txtPlayerCash;

        public Text txtFreeRemain;
        public Image img1LanCoin; // Image coin của nút quay 1 lần
        public Text txt1LanCash; // Money of 1 money to pay to quay 1 times

        public Image img10LanCoin; // Image coin của nút quay 10 lần
        public Text txt10LanCash; //  Money of 10 money to pay to quay 10 times

        public ScrollRect recentAwardHolder; // Holder 10 awards of recent users are quay right awards

        public GameObject awards1LanHolder;
        public GameObject awards10LanHolder;
        public Transform awardListHolder; // Holder of 16 award item
        /// <summary>
        /// Built in Awake from the grandchildren of awardListHolder in hierarchy order; a cell's
        /// index here is the same index LoadConfig uses in awardIDList.
        /// </summary>
        List<AwardItem> awardList;

        private int _freeRemains;
        /// <summary>
        /// The setter also writes the count to txtFreeRemain, so assigning the property is how that
        /// label is refreshed.
        /// </summary>
        public int FreeRemains
        {
            get => _freeRemains;
            set
            {
                _freeRemains = value;
                txtFreeRemain.text = value.ToString();
            }
        }

        private double _quay1LanFee;
        public double Quay1LanFee
        {
            set
            {
                _quay1LanFee = value;
                txt1LanCash.text = Commons.GetFriendlyNumber(value) + "/1 lượt";
            }
            get => _quay1LanFee;
        }

        private double _quay10LanFee;
        public double Quay10LanFee
        {
            set
            {
                _quay10LanFee = value;
                txt10LanCash.text = Commons.GetFriendlyNumber(value) + "/10 lượt";
            }
            get => _quay10LanFee;
        }

        private double _playerCash;
        /// <summary>
        /// Handle of the running balance animation, kept so that a new PlayerCash value can stop it
        /// before starting another on the same Text.
        /// </summary>
        private Coroutine _playerCashCoroutine;
        public double PlayerCash
        {
            set
            {
                // An unchanged value starts no animation.
                if (_playerCash == value)
                {
                    return;
                }

                // Cancel previous currency change progress
                if (_playerCashCoroutine != null)
                {
                    StopCoroutine(_playerCashCoroutine);
                }

                // Start new currency change process
                _playerCashCoroutine = StartCoroutine(CurrencyChange(txtPlayerCash, _playerCash, value, 1f, true));
                // Stored after the coroutine starts so that CurrencyChange counts from the
                // previous value; a new value that interrupts a running count restarts from that
                // stored value, not from the number on screen.
                _playerCash = value;
            }
            get => _playerCash;
        }

        /// <summary>
        /// The shared connection, taken in Show; it stays null until then, so FixedUpdate and the
        /// send methods depend on Show having run first.
        /// </summary>
        private SmartFox sfs;
        private List<AwardConfig> awardConfigList;
        /// <summary>
        /// Set only after the first config response has been fully processed; while it is false,
        /// Show requests the config instead of applying it.
        /// </summary>
        private bool isConfigLoaded;

        private void Awake()
        {            
            awardList = new List<AwardItem>();
            // Walks two levels down: each child of awardListHolder is a group, and each of that
            // group's children is one AwardItem cell, added group by group.
            for (int i = 0; i < awardListHolder.childCount; i++)
            {
                for (int j = 0; j < awardListHolder.GetChild(i).childCount; j++)
                {
                    AwardItem aItem = awardListHolder.GetChild(i).GetChild(j).GetComponent<AwardItem>();
                    awardList.Add(aItem);
                }
            }
        }

        private void ResponseReceived(BaseEvent evt)
        {
            // Waiting.Stop() runs for every extension response that reaches this listener,
            // including commands the switch ignores.
            Waiting.Stop();
            string cmd = (string) evt.Params["cmd"];
            var pars = (SFSObject) evt.Params["params"];

            switch (cmd)
            {
                case "QUAY_SO_CONFIG":
                    LoadConfig_Response(pars);
                    break;
                case "QUAY_SO_ROLL":
                    StartCoroutine(ShowResult(pars));
                    break;
                case "QUAY_SO_RECENT_AWARD":
                    RecentAward(pars);
                    break;
            }
        }

        /// <summary>
        /// SmartFox dispatches queued events when ProcessEvents is called, so ResponseReceived runs
        /// here on the main thread; nothing is processed before Show sets sfs.
        /// </summary>
        void FixedUpdate()
        {
            if (sfs != null)
            {
                sfs.ProcessEvents();
            }
        }

        public void Quay1Lan_OnClick()
        {
            // A single spin is allowed when a free spin remains or the balance covers one fee;
            // otherwise the panel closes with a modal message.
            if (FreeRemains <= 0 && PlayerCash < Quay1LanFee)
            {
                Hide();
                ModalPanel.Instance().Show("Không đủ coin để quay!!!");
                return;
            }

            // The buttons stay disabled until ShowResult finishes, so neither a second roll nor a
            // currency switch can start mid-animation.
            ActiveButton(false);

            // Hides every previous result slot in both holders before the new result fills them.
            for (int i = awards1LanHolder.transform.childCount - 1; i >= 0; i--)
            {
                awards1LanHolder.transform.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = awards10LanHolder.transform.childCount - 1; i >= 0; i--)
            {
                awards10LanHolder.transform.GetChild(i).gameObject.SetActive(false);
            }

            awards1LanHolder.SetActive(true);
            awards10LanHolder.SetActive(false);

            ISFSObject sendPars = SFSObject.NewInstance();
            sendPars.PutUtfString("currencyCode", currencyCode);
            // quaySoType 0 is sent for a single spin and 1 for ten; the reply arrives as
            // QUAY_SO_ROLL and goes to ShowResult.
            sendPars.PutInt("quaySoType", 0);
            sfs.Send(new ExtensionRequest("QUAY_SO_ROLL", sendPars));
        }

        public void Quay10Lan_OnClick()
        {
            double totalCash = Quay10LanFee;
            if (FreeRemains > 0)
            {
                // With free spins left, only the spins not covered are charged at the single fee:
                // 3 free spins and a fee of 100 give 100 × 7 = 700 instead of Quay10LanFee.
                totalCash = Quay1LanFee * (10 - FreeRemains);
            }

            if (PlayerCash < totalCash)
            {
                Hide();
                ModalPanel.Instance().Show("Không đủ coin để quay!!!");
                return;
            }

            ActiveButton(false);

            for (int i = awards1LanHolder.transform.childCount - 1; i >= 0; i--)
            {
                awards1LanHolder.transform.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = awards10LanHolder.transform.childCount - 1; i >= 0; i--)
            {
                awards10LanHolder.transform.GetChild(i).gameObject.SetActive(false);
            }

            awards1LanHolder.SetActive(false);
            awards10LanHolder.SetActive(true);

            ISFSObject sendPars = SFSObject.NewInstance();
            sendPars.PutUtfString("currencyCode", currencyCode);
            sendPars.PutInt("quaySoType", 1);
            sfs.Send(new ExtensionRequest("QUAY_SO_ROLL", sendPars));
        }

        public void GetConfig()
        {
            // Sends an empty request; the answer is handled by LoadConfig_Response.
            sfs.Send(new ExtensionRequest("QUAY_SO_CONFIG", SFSObject.NewInstance()));
        }

        public void Show()
        {
            sfs = Scripts.Network.ConnectionManager.Connection;
            // Removing before adding keeps a single registration when Show is called repeatedly.
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

            // Collapses the panel to zero scale and makes the root full size before the 0.3 s
            // Commons.MoveObjectToLocalPos call below targets Vector3.one.
            quaySoPanel.transform.localScale = Vector3.zero;
            gameObject.transform.localScale = Vector3.one;

            // The first Show fetches the config from the server; later calls reapply the cached
            // config for the current currencyCode.
            if (!isConfigLoaded)
            {
                GetConfig();
            }
            else
            {
                LoadConfig(currencyCode);
            }

            StartCoroutine(Commons.MoveObjectToLocalPos(quaySoPanel.gameObject, quaySoPanel.transform.localPosition, Vector3.one, 0.3f));
        }

        public void Hide()
        {
            StartCoroutine(hide());
        }

        private IEnumerator hide()
        {
            StartCoroutine(Commons.MoveObjectToLocalPos(quaySoPanel.gameObject, quaySoPanel.transform.localPosition, Vector3.zero, 0.3f));
            // Waits 0.4 s, slightly longer than the 0.3 s panel move, before collapsing the root
            // object.
            yield return new WaitForSeconds(0.4f);
            gameObject.transform.localScale = Vector3.zero;
        }

        private void LoadConfig_Response(ISFSObject pars)
        {
            // A false status drops the response and leaves isConfigLoaded false, so the next Show
            // asks again.
            if (!pars.GetBool("status"))
            {
                return;
            }

            StartCoroutine(_LoadConfig_Response(pars));
        }

        private IEnumerator _LoadConfig_Response(ISFSObject pars)
        {
            if (!pars.GetBool("status"))
            {
                yield break;
            }

            // Tải icon
            ISFSArray configArr = pars.GetSFSArray("quaySoConfigList");
            // Every icon is downloaded into the PlayerPrefs cache before parsing, so the LoadIcon
            // calls below read finished data synchronously.
            yield return StartCoroutine(GetIcon(configArr));

            // Replaced wholesale, so a later config response discards the earlier entries.
            awardConfigList = new List<AwardConfig>();

            for (int i = 0; i < configArr.Size(); i++)
            {
                ISFSObject configItem = configArr.GetSFSObject(i);
                AwardConfig aConfig = new AwardConfig();
                aConfig.CurrencyCode = configItem.GetUtfString("currencyCode");
                aConfig.Quay1LanFee = configItem.GetDouble("quaySo1LanCash");
                aConfig.Quay10LanFee = configItem.GetDouble("quaySo10LanCash");
                aConfig.AwardList = new List<AwardConfigItem>();

                ISFSArray awardArr = configItem.GetSFSArray("quaySoAwardList");
                for (int j = 0; j < awardArr.Size(); j++)
                {
                    ISFSObject awardItem = awardArr.GetSFSObject(j);
                    AwardConfigItem acItem = new AwardConfigItem();
                    acItem.itemID = awardItem.GetUtfString("quaySoItemID");
                    acItem.title = awardItem.GetUtfString("quaySoItemTitle");
                    acItem.importantLevel = awardItem.GetInt("quaySoItemILevel");

                    string iconUrl = awardItem.GetUtfString("quaySoItemIcon");
                    // LoadIcon returns a 1×1 blank texture when the download failed; the done
                    // flags are set at once because loading here is synchronous, and LoadAwardItem
                    // waits on them.
                    acItem.icon = LoadIcon(iconUrl);
                    acItem.isLoadIconDone = true;

                    // The inactive variant's URL inserts _inactive before the last four
                    // characters, so icons/a.png becomes icons/a_inactive.png; a URL shorter than
                    // four characters throws here.
                    iconUrl = iconUrl.Insert(iconUrl.Length - 4, "_inactive");
                    acItem.icon_inactive = LoadIcon(iconUrl);
                    acItem.isLoadIconInactiveDone = true;

                    aConfig.AwardList.Add(acItem);
                }

                awardConfigList.Add(aConfig);
            }

            // Blanks the three text fields of every recent-award row before the server's list
            // refills them.
            for (int i = 0; i < recentAwardHolder.transform.GetChild(0).childCount; i++)
            {
                Transform item = recentAwardHolder.transform.GetChild(0).GetChild(i);
                item.GetChild(0).GetComponent<Text>().text = string.Empty;
                item.GetChild(1).GetComponent<Text>().text = string.Empty;
                item.GetChild(2).GetComponent<Text>().text = string.Empty;
            }

            ISFSArray recentArr = pars.GetSFSArray("quaySoRecentAwardList");
            // Each NewRecentAward moves the bottom row to the top, so the last entry in the list
            // ends up first on screen.
            for (int i = 0; i < recentArr.Size(); i++)
            {
                ISFSObject recentItem = recentArr.GetSFSObject(i);
                string recName = recentItem.GetUtfString("quaySoRecentName");
                string recText = recentItem.GetUtfString("quaySoRecentText");
                NewRecentAward(recName, recText);
            }

            // Marked as loaded only after all parsing is done, and then the current currency is
            // applied.
            isConfigLoaded = true;
            LoadConfig(currencyCode);
        }

        /// <summary>
        /// Downloads one at a time: each award's icon and then its _inactive variant, waiting for
        /// one SaveIcon to finish before starting the next.
        /// </summary>
        private IEnumerator GetIcon(ISFSArray configArr)
        {
            for (int i = 0; i < configArr.Size(); i++)
            {
                ISFSObject configItem = configArr.GetSFSObject(i);
                ISFSArray awardArr = configItem.GetSFSArray("quaySoAwardList");

                for (int j = 0; j < awardArr.Size(); j++)
                {
                    ISFSObject awardItem = awardArr.GetSFSObject(j);
                    string iconUrl = awardItem.GetUtfString("quaySoItemIcon");

                    yield return StartCoroutine(SaveIcon(iconUrl));

                    iconUrl = iconUrl.Insert(iconUrl.Length - 4, "_inactive");

                    yield return StartCoroutine(SaveIcon(iconUrl));
                }
            }
        }

        /// <summary>
        /// IDs of the current currency's awards in config order; entry i is the award placed in
        /// awardList cell i, so IndexOf gives the cell a result lands on.
        /// </summary>
        List<string> awardIDList = new List<string>();
        /// <summary>
        /// IDs whose importantLevel is 0; these get an extra pause before the spin stops and a
        /// faster, longer blink.
        /// </summary>
        List<string> awardIDImportantList = new List<string>();
        /// <summary>
        /// The selected currency; RUB picks the Krao branch in LoadConfig and ShowResult, and any
        /// other code picks the Siling branch.
        /// </summary>
        private string currencyCode = "RUB";
        /// <summary>
        /// Row count of the recent-award list; _newRecentAward recycles the child at index
        /// totalRecentItems - 1, so the content needs at least that many rows.
        /// </summary>
        private int totalRecentItems = 10;
        /// <summary>
        /// Index of the highlighted cell, shared by all spin animations; it is -1 until LoadConfig
        /// first runs and sets it to 0.
        /// </summary>
        private int awardIdx = -1;

        public void LoadConfig(string _currencyCode)
        {
            if (awardIdx < 0)
            {
                awardIdx = 0;
            }

            currencyCode = _currencyCode;

            // RUB reads RollFreeK and UserCash and shows the Krao sprites; a missing free-spin
            // variable counts as 0.
            if (currencyCode.Equals("RUB"))
            {
                btnKraoSelect.GetComponent<Image>().color = Color.white;
                // Color32 with alpha 1 of 255 makes the unselected button almost transparent,
                // while the selected one is opaque white.
                btnSilingSelect.GetComponent<Image>().color = new Color32(255, 255, 255, 1);
                FreeRemains = sfs.MySelf.ContainsVariable("RollFreeK") ? sfs.MySelf.GetVariable("RollFreeK").GetIntValue() : 0;
                PlayerCash = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
                imgPlayerCoin.sprite = Resources.Load<Sprite>(string.Format("Sprites/Coins/Krao"));
                img1LanCoin.sprite = Resources.Load<Sprite>(string.Format("Sprites/Coins/Krao"));
                img10LanCoin.sprite = Resources.Load<Sprite>(string.Format("Sprites/Coins/Krao"));
            }
            else
            {
                btnKraoSelect.GetComponent<Image>().color = new Color32(255, 255, 255, 1);
                btnSilingSelect.GetComponent<Image>().color = Color.white;
                FreeRemains = sfs.MySelf.ContainsVariable("RollFreeS") ? sfs.MySelf.GetVariable("RollFreeS").GetIntValue() : 0;
                PlayerCash = sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue();
                imgPlayerCoin.sprite = Resources.Load<Sprite>(string.Format("Sprites/Coins/Silling"));
                img1LanCoin.sprite = Resources.Load<Sprite>(string.Format("Sprites/Coins/Silling"));
                img10LanCoin.sprite = Resources.Load<Sprite>(string.Format("Sprites/Coins/Silling"));
            }

            // Both ID lists are rebuilt for the chosen currency so that IndexOf in the spin
            // animations matches the cells being filled.
            awardIDImportantList.Clear();
            awardIDList.Clear();
            for (int i = 0; i < awardConfigList.Count; i++)
            {
                // Only the first config with a matching currency is applied; with no match, the
                // fees keep their old values and the ID lists stay empty.
                if (awardConfigList[i].CurrencyCode.Equals(currencyCode))
                {
                    AwardConfig aConfig = awardConfigList[i];

                    Quay1LanFee = aConfig.Quay1LanFee;
                    Quay10LanFee = aConfig.Quay10LanFee;

                    for (int j = 0; j < aConfig.AwardList.Count; j++)
                    {
                        // Config award j goes into cell j; each coroutine waits for that award's
                        // icon flags before filling the cell.
                        StartCoroutine(LoadAwardItem(j, j, i));

                        awardIDList.Add(aConfig.AwardList[j].itemID);

                        if (aConfig.AwardList[j].importantLevel == 0)
                        {
                            awardIDImportantList.Add(aConfig.AwardList[j].itemID);
                        }
                    }

                    break;
                }
            }

            // Lights the cell the next spin starts from.
            awardList[awardIdx].IsActive = true;
        }

        private void RecentAward(ISFSObject pars)
        {
            string recName = pars.GetUtfString("quaySoRecentName");
            string recText = pars.GetUtfString("quaySoRecentText");

            NewRecentAward(recName, recText);
        }

        private void NewRecentAward(string name, string award)
        {
            StartCoroutine(_newRecentAward(name, award));
        }

        private IEnumerator _newRecentAward(string name, string award)
        {
            // Reuses the bottom row: its texts are overwritten and it is moved to first sibling,
            // so the oldest entry disappears and the newest shows on top.
            Transform item = recentAwardHolder.transform.GetChild(0).GetChild(totalRecentItems - 1);
            item.GetChild(0).GetComponent<Text>().text = name;
            item.GetChild(1).GetComponent<Text>().text = "Vừa nhận được:";
            item.GetChild(2).GetComponent<Text>().text = award;
            item.SetAsFirstSibling();
            // Scrolls the list to the top after one second.
            yield return new WaitForSeconds(1f);
            recentAwardHolder.ScrollToTop();
        }

        private IEnumerator ShowResult(ISFSObject pars)
        {
            // A failed roll shows the server's message, closes the panel and re-enables the
            // buttons without animating.
            if (!pars.GetBool("status"))
            {
                ModalPanel.Instance().Show(pars.GetUtfString("message"));
                Hide();
                ActiveButton(true);
                yield break;
            }

            string[] resultArr = pars.GetUtfStringArray("quaySoResultList");
            // One result plays the slow spin; any other count is handled as ten results and plays
            // ten fast spins in a row.
            if (resultArr.Length == 1)
            {
                yield return StartCoroutine(ShowResultSlow(resultArr[0]));
            }
            else
            {
                List<string> idList = new List<string>(resultArr);
                yield return StartCoroutine(Quay10Lan(idList));
            }

            ActiveButton(true);

            // Balance and free spins are reread from the user variables after the animation, so
            // the PlayerCash setter shows the change only once the result is visible.
            if (currencyCode == "RUB")
            {
                PlayerCash = sfs.MySelf.GetVariable("UserCash").GetDoubleValue();
                FreeRemains = sfs.MySelf.ContainsVariable("RollFreeK") ? sfs.MySelf.GetVariable("RollFreeK").GetIntValue() : 0;
            }
            else
            {
                PlayerCash = sfs.MySelf.GetVariable("UserCash_S").GetDoubleValue();
                FreeRemains = sfs.MySelf.ContainsVariable("RollFreeS") ? sfs.MySelf.GetVariable("RollFreeS").GetIntValue() : 0;
            }
        }

        private IEnumerator ShowResultSlow(string id)
        {
            // Số vòng cần quay
            int soVong = Util.randomInt(5, 9);
            int resultIdx = awardIDList.IndexOf(id); // Vị trí thưởng chính xác
            int count = soVong * 16;

            // count is the number of single steps: whole laps of 16 plus the forward distance from
            // awardIdx to resultIdx. With 5 laps, awardIdx 5 and resultIdx 2, this branch adds 2 -
            // 5 + 16 = 13, so 93 steps end on cell (5 + 93) mod 16 = 2; equal indices add one
            // extra full lap.
            if (awardIdx >= resultIdx)
            {
                count += resultIdx - awardIdx + 16;
            }
            else
            {
                count += resultIdx - awardIdx;
            }

            // The step delay starts at 0.8 s and is shaped by the branches below.
            float delay = 0.8f;

            for (int i = 0; i < count; i++)
            {
                awardList[awardIdx].IsActive = false;
                awardIdx++; // Tăng lên 1 đơn vị để tô đậm khung tiếp theo
                if (awardIdx > 15)
                {
                    awardIdx = 0;
                }

                awardList[awardIdx].IsActive = true;

                int p = Util.randomInt(10, 13);

                // The delay first drops by 0.1 s per step to about 0.1 s; while more than 20 steps
                // remain it then drops by 0.01 s per step to about 0.01 s; it holds steady until
                // the last p steps, where it rises by 0.1 s per step up to 1 s.
                if (i < count - 10 && delay > 0.1f)
                {
                    delay -= 0.1f;
                }
                else if (i < count - 20 && delay > 0.01f)
                {
                    delay -= 0.01f;
                }
                else if (i > count - p && delay < 1f)
                {
                    delay += 0.1f;
                }

                // On the second-to-last step, a 1 s pause is added if the lit cell or the next
                // cell, where the highlight will land, holds an important award.
                if (i == count - 2)
                {
                    int nextAwardIdx = awardIdx + 1;
                    if (nextAwardIdx > 15)
                    {
                        nextAwardIdx = 0;
                    }

                    if (awardIDImportantList.Contains(awardList[awardIdx].ID) || awardIDImportantList.Contains(awardList[nextAwardIdx].ID))
                    {
                        delay += 1f;
                    }
                }

                yield return new WaitForSeconds(delay);
            }

            // Trả về giải thưởng
            GameObject cloneObject = awards1LanHolder.transform.GetChild(0).gameObject;
            AwardItem cloneItem = cloneObject.GetComponent<AwardItem>();
            AwardItem aItem = awardList[awardIdx].gameObject.GetComponent<AwardItem>();
            cloneItem.SetInfo(aItem);
            cloneObject.SetActive(true);

            // The result blinks 3 times at 0.2 s, or 9 times at 0.1 s for an important award.
            int blinkCount = 3;
            delay = 0.2f;
            if (awardIDImportantList.Contains(awardList[awardIdx].ID))
            {
                blinkCount = 9;
                delay = 0.1f;
            }
            for (int i = 0; i < blinkCount; i++)
            {
                yield return new WaitForSeconds(delay);
                cloneItem.IsActive = false;
                yield return new WaitForSeconds(delay);
                cloneItem.IsActive = true;
            }

            ActiveButton(true);
        }

        private IEnumerator Quay10Lan(List<string> idList)
        {
            // Reads exactly ten IDs; result i goes into slot i of awards10LanHolder, and each spin
            // starts where the previous one stopped.
            for (int i = 0; i < 10; i++)
            {
                yield return StartCoroutine(ShowResultFast(idList[i], i));
            }

            ActiveButton(true);
        }

        private IEnumerator ShowResultFast(string id, int idx)
        {
            int resultIdx = awardIDList.IndexOf(id);
            // Uses the same step formula as ShowResultSlow, but with one base lap and a fixed 0.01
            // s per step.
            int count = 16; // Toàn bộ vòng
            if (awardIdx >= resultIdx)
            {
                count += resultIdx - awardIdx + 16;
            }
            else
            {
                count += resultIdx - awardIdx;
            }

            float delay = 0.01f;

            for (int i = 0; i < count; i++)
            {
                awardList[awardIdx].IsActive = false;
                awardIdx++; // Tăng lên 1 đơn vị để tô đậm khung tiếp theo
                if (awardIdx > 15)
                {
                    awardIdx = 0;
                }

                awardList[awardIdx].IsActive = true;

                yield return new WaitForSeconds(delay);
            }

            // Trả về giải thưởng
            GameObject cloneObject = awards10LanHolder.transform.GetChild(idx).gameObject;
            AwardItem cloneItem = cloneObject.GetComponent<AwardItem>();
            AwardItem aItem = awardList[awardIdx].gameObject.GetComponent<AwardItem>();
            cloneItem.SetInfo(aItem);
            cloneObject.SetActive(true);

            int blinkCount = 3;
            delay = 0.2f;
            if (awardIDImportantList.Contains(awardList[awardIdx].ID))
            {
                blinkCount = 9;
                delay = 0.1f;
            }
            for (int i = 0; i < blinkCount; i++)
            {
                yield return new WaitForSeconds(delay);
                cloneItem.IsActive = false;
                yield return new WaitForSeconds(delay);
                cloneItem.IsActive = true;
            }
        }

        private IEnumerator SaveIcon(string iconUrl)
        {
            // PlayerPrefs serves as the icon cache, keyed by the full URL; a URL already cached is
            // not downloaded again.
            if (PlayerPrefs.HasKey(iconUrl))
            {
                yield break;
            }

            WWW www = new WWW(iconUrl);
            yield return www;
            // A failed download keeps nothing, so the next load asks again.
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }
            // Stores the texture re-encoded as PNG in base64 text, the form that LoadIcon decodes.
            string stringData = Convert.ToBase64String(www.texture.EncodeToPNG());
            PlayerPrefs.SetString(iconUrl, stringData);
        }

        private Texture2D LoadIcon(string url)
        {
            Texture2D icon = new Texture2D(1, 1);
            // A missing cache entry yields a 1×1 placeholder rather than null, so the caller still
            // gets a texture.
            if (!PlayerPrefs.HasKey(url))
            {
                return icon;
            }
            // LoadImage replaces the 1×1 size with the decoded image's size.
            icon.LoadImage(Convert.FromBase64String(PlayerPrefs.GetString(url)));
            icon.Apply();
            return icon;
        }

        /// <summary>
        /// Caches the downloaded texture under its URL as SaveIcon does, but encoded as JPG instead
        /// of PNG.
        /// </summary>
        private IEnumerator GetIcon(string iconUrl, int configListIdx, int awardListIdx)
        {
            if (PlayerPrefs.HasKey(iconUrl))
            {
                yield break;
            }

            WWW www = new WWW(iconUrl);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }
            string stringData = Convert.ToBase64String(www.texture.EncodeToJPG());
            PlayerPrefs.SetString(iconUrl, stringData);
        }

        /// <summary>
        /// Downloads the _inactive variant without the cache, writes it straight into
        /// awardConfigList, and marks that award's inactive icon as loaded once the request
        /// completes.
        /// </summary>
        private IEnumerator GetIconInActive(string iconUrl, int configListIdx, int awardListIdx)
        {
            iconUrl = iconUrl.Insert(iconUrl.Length - 4, "_inactive");
            WWW www = new WWW(iconUrl);
            yield return www;
            awardConfigList[configListIdx].AwardList[awardListIdx].icon_inactive = www.texture;
            awardConfigList[configListIdx].AwardList[awardListIdx].isLoadIconInactiveDone = true;
        }

        private IEnumerator LoadAwardItem(int awardListIdx, int configAwardListIdx, int configIdx)
        {
            AwardConfig aConfig = awardConfigList[configIdx];

            // Polls once per frame until both icon flags of that award are set, then copies its
            // title, icons and ID into the cell.
            while (!aConfig.AwardList[configAwardListIdx].isLoadIconDone || !aConfig.AwardList[configAwardListIdx].isLoadIconInactiveDone)
            {
                yield return null;
            }

            awardList[awardListIdx].SetInfo(aConfig.AwardList[configAwardListIdx].title, aConfig.AwardList[configAwardListIdx].icon, aConfig.AwardList[configAwardListIdx].icon_inactive, aConfig.AwardList[configAwardListIdx].itemID);
        }

        private void ActiveButton(bool isActive)
        {
            // Covers both currency buttons as well as the spin buttons, so awardIDList cannot be
            // rebuilt during an animation.
            btnQuay1Lan.interactable = isActive;
            btnQuay10Lan.interactable = isActive;
            btnKraoSelect.interactable = isActive;
            btnSilingSelect.interactable = isActive;
        }

        private IEnumerator CurrencyChange(Text textToDisplay, double orgNum, double desNum, float timePlay, bool DisplayZero)
        {
            float timeSinceStarted = 0f;
            // Counts linearly from orgNum to desNum over timePlay seconds: from 1000 to 2000 over
            // 1 s, the text reads 1,250 after 0.25 s, since N0 adds group separators and drops
            // decimals.
            while (true)
            {
                timeSinceStarted += Time.deltaTime;
                double fracJourney = timeSinceStarted / timePlay;
                // Clamping to 1 makes curNum equal desNum exactly, which is what ends the loop.
                if (fracJourney > 1)
                {
                    fracJourney = 1;
                }

                double curNum = (desNum - orgNum) * fracJourney + orgNum;

                textToDisplay.text = string.Format("{0:N0}", curNum);

                if (curNum == desNum)
                {
                    // A zero target shows blank only when DisplayZero is false; PlayerCash passes
                    // true.
                    if (desNum == 0 && !DisplayZero)
                    {
                        textToDisplay.text = string.Empty;
                    }
                    yield break;
                }

                yield return null;
            }
        }
    }
}
