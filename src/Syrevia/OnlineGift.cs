/*
 * Keeps a running clock of the player's online time and a total of cash gifts that have been
 * earned but not yet claimed. Init reads the gift thresholds from the server, builds the working
 * list and sums every threshold already passed since the last claim. It must run before anything
 * counts, because the list is null and counting is off until then. After that, Update advances the
 * clock one second at a time, adds a gift's cash as each next threshold is reached, and pulses the
 * gift box through the effect coroutines. GiftReceive_OnClick sends the claim to the server and
 * clears the local total.
 */
using Syrevia;
using TELRINIA.UI.Prefaps;
using Sfs2X;
using Sfs2X.Entities.Data;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class OnlineGift : MonoBehaviour
    {
        public Image imgGiftBox;
        public Text txtTimeCount;
        public Image imgKrao;
        public Text txtCash;

        /// <summary>
        /// oggList is the working list of thresholds in rising time order, grown while the player
        /// stays online; orgList keeps the base list from the server and is the pattern each growth
        /// step repeats.
        /// </summary>
        List<OnlineGiftConfig> oggList, orgList;

        /// <summary>
        /// The total is in seconds, the same unit as each threshold's timeOnline; Update advances
        /// the hour, minute and second parts itself instead of going through the property.
        /// </summary>
        int _onlineTimeCount, _onlineTimeHour, _onlineTimeMin, _onlineTimeSecond;
        /// <summary>
        /// Holds the fraction of a second carried from one frame to the next.
        /// </summary>
        float _secondCount;
        bool _isCountUp;

        /// <summary>
        /// Counts the gifts already claimed, so it is also the index of the first unclaimed entry
        /// in oggList.
        /// </summary>
        int receivedGiftCount;
        double _totalCashNotReceive;
        /// <summary>
        /// Index of the last threshold reached; it is -1 when nothing has been received or reached
        /// yet.
        /// </summary>
        int currentGiftIndex;

        Coroutine cEffect;

        private int onlineTimeCount
        {
            get => _onlineTimeCount;
            // Splits the total into clock parts and redraws the label; for example, 3725 gives 1
            // hour, 2 minutes and 5 seconds, shown as "01:02:05".
            set
            {
                _onlineTimeCount = value;
                _onlineTimeHour = _onlineTimeCount / 3600;
                _onlineTimeMin = (_onlineTimeCount % 3600) / 60;
                // This equals the total modulo 60, because 3600 is a multiple of 60.
                _onlineTimeSecond = (_onlineTimeCount % 3600) % 60;
                // PadLeft only pads up to two digits, so 100 or more hours prints three digits.
                txtTimeCount.text = _onlineTimeHour.ToString().PadLeft(2, '0') + ':' + _onlineTimeMin.ToString().PadLeft(2, '0') + ':' + _onlineTimeSecond.ToString().PadLeft(2, '0');
            }
        }

        private double totalCashNotReceive {
            get => _totalCashNotReceive;
            set
            {
                _totalCashNotReceive = value;
                txtCash.text = Commons.GetFriendlyNumber(value);
            }
        }

        void Start()
        {   
            // Stays hidden and idle until Init turns it on and enables counting.
            gameObject.SetActive(false);
            imgKrao.sprite = Resources.Load<Sprite>("Sprites/Coins/Krao");
            _isCountUp = false;
            _secondCount = 0;
        }

        void Update()
        {
            if (!gameObject.activeSelf) return;

            if (_isCountUp)
            {
                _secondCount += Time.deltaTime;
                // At most one second is counted per frame; after a 2.5 s frame, 1.5 s carries over
                // to the next frames.
                if (_secondCount < 1) return;

                _secondCount--;
                // Writes the field directly and so skips the property setter, which is why the
                // label is rebuilt by hand below.
                _onlineTimeCount++;

                _onlineTimeSecond++;
                if (_onlineTimeSecond >= 60)
                {
                    _onlineTimeSecond -= 60;
                    _onlineTimeMin++;

                    if (_onlineTimeMin == 60)
                    {
                        _onlineTimeMin = 0;
                        _onlineTimeHour++;
                    }
                }

                txtTimeCount.text = _onlineTimeHour.ToString().PadLeft(2, '0') + ':' + _onlineTimeMin.ToString().PadLeft(2, '0') + ':' + _onlineTimeSecond.ToString().PadLeft(2, '0');

                // Looks one entry ahead, so an entry must always exist after currentGiftIndex; the
                // growth step below keeps one there.
                if (_onlineTimeCount >= oggList[currentGiftIndex + 1].timeOnline)
                {
                    currentGiftIndex++;
                    totalCashNotReceive += oggList[currentGiftIndex].cashEarn;

                    // When the last entry is reached, a copy of the base list is appended, offset
                    // by that last time; base times 600, 1800 and 3600 reached at 3600 add 4200,
                    // 5400 and 7200.
                    if (currentGiftIndex == oggList.Count - 1)
                    {
                        //add more config for higher gift
                        int lastIndex = oggList.Count - 1;
                        for (int i = 0; i < orgList.Count; i++)
                        {
                            OnlineGiftConfig ogg = new OnlineGiftConfig();
                            ogg.timeOnline = orgList[i].timeOnline + oggList[lastIndex].timeOnline;
                            ogg.cashEarn = orgList[i].cashEarn;
                            oggList.Add(ogg);
                        }
                    }

                    //Start effect
                    if (totalCashNotReceive > 0)
                    {
                        StartEffect();
                    }
                }
            }
        }

        public void GiftReceive_OnClick()
        {
            // With nothing pending, no request is sent.
            if (totalCashNotReceive <= 0)
                return;

            Debug.Log("GiftReceive_OnClick");
            SmartFox sfs = Scripts.Network.ConnectionManager.Connection;
            ISFSObject param = SFSObject.NewInstance();
            // Sends an empty parameter object and resets the local state at once, without waiting
            // for a server reply.
            sfs.Send(new Sfs2X.Requests.ExtensionRequest("ONLINE_GIFT_RECEIVE", param));

            StopEffect();
            totalCashNotReceive = 0;
            // Marks everything up to the current threshold as claimed, matching the server's
            // received count used by Init.
            receivedGiftCount = currentGiftIndex + 1;
        }

        public void Init(ISFSObject sfsOnlineConfig)
        {
            gameObject.SetActive(true);

            //Create online gift config list
            ISFSArray ogcList = sfsOnlineConfig.GetSFSArray(Params.ONLINE_GIFT_CONFIG_LIST);
            // Assumes the server list is non-empty and in rising time order; the look-ahead and
            // offset maths rely on the last entry being the largest.
            oggList = new List<OnlineGiftConfig>();
            for (int i = 0; i < ogcList.Count; i++)
            {
                OnlineGiftConfig ogg = new OnlineGiftConfig();
                ISFSObject entry = ogcList.GetSFSObject(i);
                ogg.timeOnline = entry.GetInt(Params.ONLINE_GIFT_TIME);
                ogg.cashEarn = entry.GetDouble(Params.ONLINE_GIFT_CASH);
                oggList.Add(ogg);
            }

            // Assigned through the property so the label shows the starting time.
            onlineTimeCount = sfsOnlineConfig.GetInt(Params.ONLINE_GIFT_TIME_COUNT);
            receivedGiftCount = sfsOnlineConfig.GetInt(Params.ONLINE_GIFT_RECEIVED_COUNT);
            Debug.Log("onlineTimeCount:" + onlineTimeCount);
            Debug.Log("receivedGiftCount:" + receivedGiftCount);

            // Copied before any growth, so orgList keeps only the base entries.
            orgList = new List<OnlineGiftConfig>(oggList);

            if (_onlineTimeCount >= oggList[oggList.Count - 1].timeOnline)
            {
                // With a last base time of 3600 and 8000 s online, this gives 8000 / 3600 + 1 = 3
                // cycles, reaching 14400 and leaving an entry beyond the current time.
                int cycles = (_onlineTimeCount / oggList[oggList.Count - 1].timeOnline) + 1;
                for (int j = 0; j < cycles; j++)
                {
                    //add more config for higher gift
                    int lastIndex = oggList.Count - 1;
                    for (int i = 0; i < orgList.Count; i++)
                    {
                        OnlineGiftConfig ogg = new OnlineGiftConfig();
                        ogg.timeOnline = orgList[i].timeOnline + oggList[lastIndex].timeOnline;
                        ogg.cashEarn = orgList[i].cashEarn;
                        oggList.Add(ogg);
                    }
                }
            }

            totalCashNotReceive = 0;

            // With times 600, 1800 and 3600, one gift received and 2000 s online, only index 1 is
            // added; the loop stops at 3600, so currentGiftIndex becomes 1.
            currentGiftIndex = receivedGiftCount - 1;
            for (int i = receivedGiftCount; i < oggList.Count; i++)
            {
                if (onlineTimeCount < oggList[i].timeOnline) break;
                totalCashNotReceive += oggList[i].cashEarn;
                currentGiftIndex = i;
            }

            if (totalCashNotReceive > 0)
            {
                StartEffect();
            }

            _isCountUp = true;
        }

        void StartEffect()
        {
            // Unity does not start coroutines on an inactive object, so the effect is skipped
            // while the panel is hidden.
            if (!gameObject.activeSelf) return;

            // StartCoroutine runs _stopEffect up to its first yield at once, so the old pulse is
            // stopped before cEffect is replaced.
            StopEffect();

            cEffect = StartCoroutine(_startEffect());
        }

        IEnumerator _startEffect()
        {
            bool isScaleUp = true;
            GameObject go = imgGiftBox.gameObject;

            while (true)
            {
                if (isScaleUp)
                {
                    // Waits on each call's result before switching targets, alternating between
                    // 1.2 and one every 0.5 until StopCoroutine ends the loop.
                    yield return Commons.MoveObjectToLocalPos(go, go.transform.localPosition, new Vector3(1.2f, 1.2f, 1.2f), 0.5f, true);

                    isScaleUp = false;
                }
                else
                {
                    yield return Commons.MoveObjectToLocalPos(go, go.transform.localPosition, Vector3.one, 0.5f, true);

                    isScaleUp = true;
                }
            }
        }

        void StopEffect()
        {
            if (!gameObject.activeSelf) return;

            StartCoroutine(_stopEffect());
        }

        IEnumerator _stopEffect()
        {
            // Does nothing if no pulse has ever been started.
            if (cEffect != null)
            {
                StopCoroutine(cEffect);

                GameObject go = imgGiftBox.gameObject;
                yield return Commons.MoveObjectToLocalPos(go, go.transform.localPosition, Vector3.one, 0.5f, true);
            }
        }
    }
}
