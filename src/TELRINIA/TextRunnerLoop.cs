/*
 * Runs the announcement ticker. BroadCastItem describes one message, and
 * StaticData.BroadCastListItem is the shared queue whose head is element 0. TextRunnerLoop turns
 * that head into a TextRunItem copy that slides left inside Holder. AddBroadCast puts urgent items
 * at the front and others at the back, then restarts the scroll coroutine. CreateTextRun always
 * drops the head and re-appends Normal items, and Loop items with loops left, so the queue
 * rotates. The coroutine spawns the next message once the single visible one has moved far enough,
 * destroys items past the left edge and ends when none remain.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TELRINIA.Extension;

using TELRINIA.Utility;

namespace TELRINIA
{
    public class BroadCastItem
    {
        public string msg;
        public string eventID;
        public LifeCycle lifeCycle;
        public BroadcastType type;
        public BroadcastPriority order;
        public int loopTime;
        /// <summary>
        /// The constructor leaves this at 0 unless set afterwards. CreateTextRun copies it, but
        /// SetupText then replaces it with 64 or 128.
        /// </summary>
        public int speed;

        public BroadCastItem(string _msg, LifeCycle _lifeCycle, BroadcastType _type, BroadcastPriority _order, string _eventID, int _loopTime)
        {
            msg = _msg;
            lifeCycle = _lifeCycle;
            type = _type;
            order = _order;
            loopTime = _loopTime;
            eventID = _eventID;
        }
    }
    public class TextRunnerLoop : MonoBehaviour
    {
        public GameObject Holder;
        public TextRunItem TextRunItem;
        public TextAnchor TextAlign;

        string newText;
        List<TextRunItem> listText;
        float holderWidth;
        Coroutine cRunner;

        float oldSpeed;
        float newSpeed;
        /// <summary>
        /// Set in Awake, so when several instances exist the last one to wake is used.
        /// </summary>
        public static TextRunnerLoop Instance;

        float deltaX;

        private void Awake()
        {
            Instance = this;
            holderWidth = Holder.GetComponent<RectTransform>().rect.width;
            // Replacing only a null or empty list keeps any messages queued earlier, for example
            // before a scene load.
            if (StaticData.BroadCastListItem == null || StaticData.BroadCastListItem.Count == 0)
            {
                StaticData.BroadCastListItem = new List<BroadCastItem>();
            }

            listText = new List<TextRunItem>();

            // Starting speed. newSpeed stays 0 until the first CreateTextRun sets it.
            oldSpeed = 64;
            Run();
        }
        void Run()
        {
            if (cRunner != null)
            {
                StopCoroutine(cRunner);
            }

            cRunner = StartCoroutine(run());
        }
        IEnumerator run()
        {
            // Spawns only when nothing is on screen, so a restart from AddBroadCast does not add a
            // second copy of the items in view.
            if (listText.Count == 0 && StaticData.BroadCastListItem.Count > 0)
            {
                CreateTextRun(StaticData.BroadCastListItem[0]);
            }

            // Every restart through Run passes through this wait, so items already on screen pause
            // for a second.
            yield return new WaitForSeconds(1);


            while (true)
            {
                if (newSpeed != oldSpeed)
                {
                    // Eases by a fraction of the gap each frame. Going from 64 toward 128 at 0.016
                    // s moves to about 65.0 on the first frame and only approaches the target
                    // gradually.
                    oldSpeed = Mathf.Lerp(oldSpeed, newSpeed, Time.deltaTime);
                }
                // The step is per frame, not scaled by time: at 128 the items move 2.56 local
                // units every frame.
                deltaX = oldSpeed * 0.02f;

                for (int i = 0; i < listText.Count; i++)
                {
                    listText[i].gameObject.transform.localPosition = new Vector3(listText[i].gameObject.transform.localPosition.x - deltaX, 0, 0);
                    // The next message is spawned only while a single item is visible, which keeps
                    // at most two on screen.
                    if (listText.Count < 2)
                    {
                        // Spawns the next queued message once this item's screen x plus its width
                        // falls to half the holder width, so a gap opens before the next one
                        // starts.
                        if (Camera.main.WorldToScreenPoint(listText[i].transform.position).x + listText[i].gameObject.GetComponent<RectTransform>().rect.width <= holderWidth / 2)
                        {
                            if (StaticData.BroadCastListItem.Count > 0)
                            {
                                CreateTextRun(StaticData.BroadCastListItem[0]);
                            }
                        }
                    }

                    // An item counts as gone once its anchored x is at or beyond minus its own
                    // width, meaning it is fully past the left edge.
                    if (listText[i].GetComponent<RectTransform>().anchoredPosition.x <= -1 * listText[i].gameObject.GetComponent<RectTransform>().rect.width)
                    {
                        Destroy(listText[i].gameObject);
                        listText.RemoveAt(i);
                    }

                    if (listText.Count == 0)
                    {
                        // Ends the coroutine once the screen is empty. A later AddBroadCast calls
                        // Run to start it again.
                        yield break;
                    }
                }
                yield return null;
            }
        }
        void CreateTextRun(BroadCastItem item)
        {
            TextRunItem newItem = Instantiate<TextRunItem>(TextRunItem);
            // Passing false keeps the local layout values instead of the prefab's world position,
            // and the next lines reset position and scale anyway.
            newItem.transform.SetParent(Holder.transform, false);
            newItem.transform.localPosition = Vector3.zero;
            newItem.transform.localScale = Vector3.one;
            newItem.lifeCycle = item.lifeCycle;
            newItem.Type = item.type;
            // The trailing spaces pad the gap before the next message.
            newItem.message = item.msg + "     ";
            newItem.order = item.order;
            newItem.speed = item.speed;

            newItem.eventID = item.eventID;

            newItem.SetupText();

            // Makes the run loop ease toward this item's speed, 64 or 128.
            newSpeed = newItem.speed;

            LayoutElement textLayout = newItem.GetComponent<LayoutElement>();
            listText.Add(newItem);
            if (item.lifeCycle == LifeCycle.Loop)
            {
                // Counts down the shows left. With loopTime 3 the item is re-added after the first
                // and second shows and dropped after the third. A value of 0 or 1 shows it once.
                item.loopTime--;
                if (item.loopTime > 0)
                {
                    StaticData.BroadCastListItem.Add(item);
                }
            }
            // Normal items go back to the tail every time, so they repeat for as long as the
            // ticker runs. Any lifecycle other than Normal or Loop is shown once and dropped.
            if (item.lifeCycle == LifeCycle.Normal)
            {
                StaticData.BroadCastListItem.Add(item);
            }
            // Both callers pass element 0, so this removes the item just shown, after any copy of
            // it was appended to the tail.
            StaticData.BroadCastListItem.RemoveAt(0);
        }
        public void AddBroadCast(string msg, LifeCycle lifeCycle, BroadcastType type, BroadcastPriority order = BroadcastPriority.Normal, string eventID = "", int loop = 0)
        {
            BroadCastItem item = new BroadCastItem(msg, lifeCycle, type, order, eventID, loop);
            // An urgent item becomes the next one shown, but it does not interrupt messages
            // already scrolling.
            if (order == BroadcastPriority.Immediately)
            {
                StaticData.BroadCastListItem.Insert(0, item);
            }
            else
            {
                StaticData.BroadCastListItem.Add(item);
            }
            Run();
        }

        /// <summary>
        /// Same queueing as the overload above, for an item built by the caller. Its speed field is
        /// overridden once shown.
        /// </summary>
        public void AddBroadCast(BroadCastItem item)
        {
            if (item.order == BroadcastPriority.Immediately)
            {
                StaticData.BroadCastListItem.Insert(0, item);
            }
            else
            {
                StaticData.BroadCastListItem.Add(item);
            }
            Run();
        }
    }
}
