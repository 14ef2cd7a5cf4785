/*
 * Shows the amounts of six pots at three stakes, 100, 1000 and 10000, each stake in its own panel.
 * ShowPopup attaches ResponseReceived to the shared connection, first removing it so it is never
 * attached twice. ShowPopup runs from Start and OnEnable, and FixedUpdate repeats the same
 * attachment after a scene change. FixedUpdate also calls ProcessEvents, so replies are dispatched
 * there. A LIST_JACKPOT reply carries JSON text whose three stake entries are themselves JSON;
 * SetHu parses one stake, builds sorted rows on the first visible update and later only updates
 * amounts. OpenPanelMucCuoc picks which stake panel and tab button are shown.
 */
using Facebook.MiniJSON;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TopHuController : MonoBehaviour
{
    SmartFox sfs;

    public GameObject btn100;
    public GameObject btn1000;
    public GameObject btn10000;

    public GameObject panel100;
    public GameObject panel1000;
    public GameObject panel10000;

    public Transform listItem100;
    public Transform listItem1000;
    public Transform listItem10000;

    public GameObject topHuItem;

    public GameObject iconTopHu;
    /// <summary>
    /// Cached in Start; SetHu takes row sprites from its spriteItemTopHu. Replies are only
    /// dispatched from FixedUpdate, which Unity runs after Start, so this is set before any row is
    /// built.
    /// </summary>
    private iconTopHu _iconTopHu;

    void Start()
    {
        // On first activation OnEnable has already called ShowPopup; the remove-then-add there
        // leaves a single listener after this second call.
        ShowPopup();
        _iconTopHu = iconTopHu.GetComponent<iconTopHu>();
    }

    private void OnEnable()
    {
        ShowPopup();
    }

    void FixedUpdate()
    {
        // ProcessEvents only starts once sfs has been set by ShowPopup or by the scene-change
        // branch below.
        if (sfs != null)
        {
            sfs.ProcessEvents();
        }

        if (!ConnectionManager.IsInitialized)
            return;

        // StaticData.CheckChangeScene is a static flag: this object re-attaches to the current
        // connection and clears it, so any reader checking afterwards sees false.
        if (TELRINIA.Utility.StaticData.CheckChangeScene)
        {
            sfs = ConnectionManager.Connection;
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);

            TELRINIA.Utility.StaticData.CheckChangeScene = false;
        }
    }

    void ResponseReceived(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];

        SFSObject pars = (SFSObject)evt.Params["params"];

        if ("LIST_JACKPOT".Equals(cmd))
        {
            string listJackPots = pars.GetUtfString("List_Jackpot");
            // The outer JSON is keyed by stake as text, and SetHu deserializes each of its values
            // again.
            IDictionary objToJson = (IDictionary)Json.Deserialize(listJackPots);

            // A reply missing any one of the three stakes updates nothing.
            if (!objToJson.Contains("100") || !objToJson.Contains("1000") || !objToJson.Contains("10000"))
            {
                return;
            }

            SetHu(objToJson, 100);
            SetHu(objToJson, 1000);
            SetHu(objToJson, 10000);
        }
    }

    void OnDestroy()
    {
        if (sfs != null)
        {
            sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }
    }

    public void ShowPopup()
    {
        Debug.Log("Show popup");
        if (!ConnectionManager.IsInitialized)
            return;
        sfs = ConnectionManager.Connection;
        // Removing before adding keeps one handler attached however often ShowPopup runs.
        sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
    }

    /// <summary>
    /// Only 100, 1000 and 10000 do anything. The chosen panel is shown, its tab Image enabled and
    /// its label yellow, while the other two panels are hidden, their Images turned off and their
    /// labels white.
    /// </summary>
    public void OpenPanelMucCuoc(int index)
    {
        if (index == 100)
        {
            Debug.Log("Click 100");
            panel100.SetActive(true);
            panel1000.SetActive(false);
            panel10000.SetActive(false);

            btn100.GetComponent<Image>().enabled = true;
            btn1000.GetComponent<Image>().enabled = false;
            btn10000.GetComponent<Image>().enabled = false;

            btn100.GetComponentInChildren<Text>().color = Color.yellow;
            btn1000.GetComponentInChildren<Text>().color = Color.white;
            btn10000.GetComponentInChildren<Text>().color = Color.white;
        }
        else if (index == 1000)
        {
            Debug.Log("Click 1000");
            panel100.SetActive(false);
            panel1000.SetActive(true);
            panel10000.SetActive(false);

            btn100.GetComponent<Image>().enabled = false;
            btn1000.GetComponent<Image>().enabled = true;
            btn10000.GetComponent<Image>().enabled = false;

            btn100.GetComponentInChildren<Text>().color = Color.white;
            btn1000.GetComponentInChildren<Text>().color = Color.yellow;
            btn10000.GetComponentInChildren<Text>().color = Color.white;
        }
        else if (index == 10000)
        {
            Debug.Log("Click 10000");

            panel100.SetActive(false);
            panel1000.SetActive(false);
            panel10000.SetActive(true);

            btn100.GetComponent<Image>().enabled = false;
            btn1000.GetComponent<Image>().enabled = false;
            btn10000.GetComponent<Image>().enabled = true;

            btn100.GetComponentInChildren<Text>().color = Color.white;
            btn1000.GetComponentInChildren<Text>().color = Color.white;
            btn10000.GetComponentInChildren<Text>().color = Color.yellow;
        }
    }

    public void SetHu(IDictionary jackpots, int stake)
    {
        // The stake's value is turned into text and deserialized a second time, so it must be a
        // JSON string holding the six pot amounts.
        string potsJson = jackpots[stake.ToString()].ToString();
        IDictionary pots = (IDictionary)Json.Deserialize(potsJson);

        // Any stake other than the three known ones falls back to listItem100.
        Transform thisPanel = listItem100;
        if (stake == 100)
        {
            thisPanel = listItem100;
        }
        else if (stake == 1000)
        {
            thisPanel = listItem1000;
        }
        else if (stake == 10000)
        {
            thisPanel = listItem10000;
        }

        // double.Parse follows the current culture, and each of the six keys must be present in
        // the stake's JSON.
        double miniSlot = double.Parse(pots["MiniSlot"].ToString());
        double miniBaCay = double.Parse(pots["MiniBaCay"].ToString());
        double miniPoker = double.Parse(pots["MiniPoker"].ToString());
        double hoaQua = double.Parse(pots["HoaQua"].ToString());

        double diamond = double.Parse(pots["Diamond"].ToString());
        double aiCap = double.Parse(pots["AiCap"].ToString());

        // The six amounts go into a new array sorted largest first, so rows are created in
        // descending order while the named variables keep their values for matching.
        double[] sortedPots = SapXepAmGiamDan(new double[] { miniSlot, miniBaCay, miniPoker, hoaQua, diamond, aiCap }, 6);

        // Rows are built only when the panel is empty and visible; a hidden panel is skipped
        // entirely and is built by the first reply that arrives while it is shown.
        if (thisPanel.childCount < 1 && thisPanel.gameObject.activeInHierarchy)
        {
            for (int i = 0; i < sortedPots.Length; i++)
            {
                // Each sorted value gets a new row parented into the panel before the checks, so
                // the child scans below include this row too.
                GameObject newRow = Instantiate(topHuItem, transform, false);

                newRow.transform.SetParent(thisPanel, false);
                // A row is labelled by matching its value back to a pot, with keys mapped to
                // indexGame numbers MiniSlot 1, MiniBaCay 2, MiniPoker 4, HoaQua 5, Diamond 6,
                // AiCap 7 and fixed sprite indexes. The checks are separate ifs, so equal amounts
                // can match one row more than once; each scan looks for a child already carrying
                // that pot's indexGame before labelling.
                if (sortedPots[i] == miniSlot)
                {
                    bool hasTrungPhatLoc = false;
                    foreach (Transform child in thisPanel)
                    {
                        if (child.gameObject.GetComponent<TopHuItem>().indexGame == 1)
                        {
                            hasTrungPhatLoc = true;
                        }
                    }
                    if (!hasTrungPhatLoc)
                        newRow.GetComponent<TopHuItem>().SetItemTopHu("Trứng Phát Lộc", sortedPots[i], 1, _iconTopHu.spriteItemTopHu[5]);
                }

                if (sortedPots[i] == miniBaCay)
                {
                    bool hasMiniLieng = false;
                    foreach (Transform child in thisPanel)
                    {
                        if (child.gameObject.GetComponent<TopHuItem>().indexGame == 2)
                        {
                            hasMiniLieng = true;
                        }
                    }
                    if (!hasMiniLieng)
                        newRow.GetComponent<TopHuItem>().SetItemTopHu("Mini Liêng", sortedPots[i], 2, _iconTopHu.spriteItemTopHu[3]);
                }

                if (sortedPots[i] == miniPoker)
                {
                    bool hasMiniPoker = false;
                    foreach (Transform child in thisPanel)
                    {
                        if (child.gameObject.GetComponent<TopHuItem>().indexGame == 4)
                        {
                            hasMiniPoker = true;
                        }
                    }
                    if (!hasMiniPoker)
                        newRow.GetComponent<TopHuItem>().SetItemTopHu("Mini Poker", sortedPots[i], 4, _iconTopHu.spriteItemTopHu[4]);
                }

                if (sortedPots[i] == hoaQua)
                {
                    bool hasHoaQua = false;
                    foreach (Transform child in thisPanel)
                    {
                        if (child.gameObject.GetComponent<TopHuItem>().indexGame == 5)
                        {
                            hasHoaQua = true;
                        }
                    }
                    if (!hasHoaQua)
                        newRow.GetComponent<TopHuItem>().SetItemTopHu("Lộc Tây Du", sortedPots[i], 5, _iconTopHu.spriteItemTopHu[1]);
                }

                if (sortedPots[i] == diamond)
                {
                    bool hasDiamond = false;
                    foreach (Transform child in thisPanel)
                    {
                        if (child.gameObject.GetComponent<TopHuItem>().indexGame == 6)
                        {
                            hasDiamond = true;
                        }
                    }
                    if (!hasDiamond)
                        newRow.GetComponent<TopHuItem>().SetItemTopHu("Tam Quốc Lộc", sortedPots[i], 6, _iconTopHu.spriteItemTopHu[0]);
                }

                if (sortedPots[i] == aiCap)
                {
                    bool hasAicap = false;
                    foreach (Transform child in thisPanel)
                    {
                        if (child.gameObject.GetComponent<TopHuItem>().indexGame == 7)
                        {
                            hasAicap = true;
                        }
                    }
                    if (!hasAicap)
                        newRow.GetComponent<TopHuItem>().SetItemTopHu("Kim Cương Đỉnh", sortedPots[i], 7, _iconTopHu.spriteItemTopHu[2]);
                }
            }
        }
        else
        {
            // Later updates keep the row order from the first build and only pass each row the
            // amount for its indexGame, so rows are not re-sorted when amounts change rank.
            if (thisPanel.gameObject.activeInHierarchy)
            {
                foreach (Transform child in thisPanel)
                {
                    if (child.gameObject.GetComponent<TopHuItem>().indexGame == 1)
                    {
                        child.gameObject.GetComponent<TopHuItem>().SetMoney(miniSlot);
                    }
                    else if (child.gameObject.GetComponent<TopHuItem>().indexGame == 2)
                    {
                        child.gameObject.GetComponent<TopHuItem>().SetMoney(miniBaCay);
                    }
                    else if (child.gameObject.GetComponent<TopHuItem>().indexGame == 4)
                    {
                        child.gameObject.GetComponent<TopHuItem>().SetMoney(miniPoker);
                    }
                    else if (child.gameObject.GetComponent<TopHuItem>().indexGame == 5)
                    {
                        child.gameObject.GetComponent<TopHuItem>().SetMoney(hoaQua);
                    }
                    else if (child.gameObject.GetComponent<TopHuItem>().indexGame == 6)
                    {
                        child.gameObject.GetComponent<TopHuItem>().SetMoney(diamond);
                    }
                    else if (child.gameObject.GetComponent<TopHuItem>().indexGame == 7)
                    {
                        child.gameObject.GetComponent<TopHuItem>().SetMoney(aiCap);
                    }
                }
            }
        }
    }


    /// <summary>
    /// Sorts the first n items of a in place, largest first, and returns the same array. For {5, 9,
    /// 2}: at i=0 the 9 is swapped forward to give {9, 5, 2}, and no later pair is out of order.
    /// </summary>
    private double[] SapXepAmGiamDan(double[] a, int n)
    {
        for (int i = 0; i < n - 1; i++)
        {
            for (int j = i + 1; j < n; j++)
            {
                if (a[j] > a[i])
                {
                    double temp = a[i];
                    a[i] = a[j];
                    a[j] = temp;
                }
            }
        }
        return a;
    }
}
