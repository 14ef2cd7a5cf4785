/*
 * Shows one dice session fetched from the server: the three dice faces and their total, the
 * session date, and a row per bettor on the Tai and Xiu sides with each side's bet and returned
 * totals. LoadResult sends the request as a coroutine through Commons.GetDataAPI and fills the
 * panel in its callback. BackSession and NextSession step the number in txtSessionID by one and
 * reload. The callback only ever adds rows, so RefreshTransform empties both containers on enable
 * and before each step. Failed requests and non-Ok statuses end in a modal dialog.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.MiniJSON;
using Syrevia;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class ChiTietPhienTXController : MonoBehaviour
{
    private static int datasize;

    public Text txtTime, txtSessionID, txtTongHoanTai, txtTongDatTai, txtTongHoanXiu, txtTongDatXiu;
    public GameObject Dices;
    /// <summary>
    /// Face value p uses element p - 1, so the sprites run in face order from 1; a 6 shows element
    /// 5.
    /// </summary>
    public Sprite[] list_value_dices;
    public Text txtResultPoint;
    public Text[] valueBtnsChoice;
    public Button btnToStart, btnBack, btnNext, btnToEnd;

    public GameObject PrefabItem_Tai;
    public Transform TaiTransform;
    public GameObject PrefabItem_Xiu;
    public Transform XiuTransform;

    /// <summary>
    /// Deletes every row under the container and moves it back to local y 0. Destroy is deferred to
    /// the end of the frame, so the old rows stay children until then.
    /// </summary>
    private void RefreshTransform(Transform ts)
    {
        if (ts != null)
        {
            foreach (Transform tr in ts)
            {
                Destroy(tr.gameObject);
            }
        }

        if (ts != null) ts.localPosition = new Vector3(ts.localPosition.x, 0, ts.localPosition.z);
    }

    private void OnEnable()
    {
        RefreshTransform(TaiTransform);
        RefreshTransform(XiuTransform);
    }

    private void SetImageForDices(Image img, int point)
    {
        img.sprite = list_value_dices[point - 1];
    }

    public void LoadResult(string SessionID)
    {
        var param = new Dictionary<string, string>();
        if (txtSessionID.text != null)
        {
            param.Add("sessionId", SessionID);
        }
        Debug.Log(SessionID);
        // Everything in the lambda runs later, when the response arrives, after LoadResult has
        // returned.
        StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "/game/get-taixiumini-session-info", param, (www) =>
        {
            Debug.Log(www.downloadHandler.text);
            if (www.error == null)
            {
                // MiniJSON yields nested dictionaries and lists; a null data object with status Ok
                // leaves the panel unchanged and shows no dialog.
                var _data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                var data = (IDictionary)_data["data"];
                var statusCode = _data["statusCode"].ToString();
                if (statusCode == "Ok")
                {
                    if (data != null)
                    {
                        txtSessionID.text = SessionID.ToString();
                        var _DicePoints = (IList)data["dicePoints"];
                        // The first three Image components under Dices, in hierarchy order, show
                        // the dice; e.g. points 3, 5 and 6 give a total of 14.
                        SetImageForDices(Dices.GetComponentsInChildren<Image>()[0], int.Parse(_DicePoints[0].ToString()));
                        SetImageForDices(Dices.GetComponentsInChildren<Image>()[1], int.Parse(_DicePoints[1].ToString()));
                        SetImageForDices(Dices.GetComponentsInChildren<Image>()[2], int.Parse(_DicePoints[2].ToString()));
                        int TotalPoint = int.Parse(_DicePoints[0].ToString()) + int.Parse(_DicePoints[1].ToString()) + int.Parse(_DicePoints[2].ToString());
                        txtResultPoint.text = TotalPoint.ToString();

                        // time is milliseconds since the Unix epoch, shown by ConvertToDateTime as
                        // a date only.
                        var _time = double.Parse(data["time"].ToString());
                        txtTime.text = ConvertToDateTime(_time).ToString();
                        // The bettor list is parsed again from its field's string form, so it
                        // arrives as JSON text nested inside data.
                        var _XiuUsers = (IList)Json.Deserialize(data["xiuBettors"].ToString());
                        // When a side has no bettors its total labels show 0.
                        if (_XiuUsers.Count > 0)
                        {
                            double totalXiu = 0, returnedAmtXiu = 0;
                            for (int i = 0; i < _XiuUsers.Count; i++)
                            {
                                var item = (IDictionary)_XiuUsers[i];
                                var _userName = item["userName"].ToString();
                                var _time_item = double.Parse(item["time"].ToString());
                                double _returnedAmt = double.Parse(item["returnedAmt"].ToString());
                                double _betAmt = double.Parse(item["betAmt"].ToString());
                                // Stakes and returns are summed per side; e.g. bets of 1000 and
                                // 500 give 1500 before GetFriendlyNumber formats it.
                                totalXiu = totalXiu + _betAmt;
                                returnedAmtXiu = returnedAmtXiu + _returnedAmt;
                                var item_load = Instantiate(PrefabItem_Xiu, transform.position, Quaternion.identity);
                                item_load.GetComponent<ChiTietPhienItem>().SetData(_time_item, _userName, _returnedAmt, _betAmt);
                                // Rows are appended under the side's container in the order the
                                // server lists the bettors.
                                item_load.transform.SetParent(XiuTransform, false);
                            }
                            txtTongDatXiu.text = Syrevia.Commons.GetFriendlyNumber(totalXiu);
                            txtTongHoanXiu.text = Syrevia.Commons.GetFriendlyNumber(returnedAmtXiu);
                        }
                        else
                        {
                            txtTongDatXiu.text = "0";
                            txtTongHoanXiu.text = "0";
                        }
                        var _TaiUsers = (IList)Json.Deserialize(data["taiBettors"].ToString());
                        if (_TaiUsers.Count > 0)
                        {
                            double totalTai = 0, returnedAmtTai = 0;
                            for (int i = 0; i < _TaiUsers.Count; i++)
                            {
                                var item = (IDictionary)_TaiUsers[i];
                                var _userName = item["userName"].ToString();
                                var _time_item = double.Parse(item["time"].ToString());
                                double _returnedAmt = double.Parse(item["returnedAmt"].ToString());
                                double _betAmt = double.Parse(item["betAmt"].ToString());
                                totalTai = totalTai + _betAmt;
                                returnedAmtTai = returnedAmtTai + _returnedAmt;
                                var item_load = Instantiate(PrefabItem_Tai, transform.position, Quaternion.identity);
                                item_load.GetComponent<ChiTietPhienItem>().SetData(_time_item, _userName, _returnedAmt, _betAmt);
                                item_load.transform.SetParent(TaiTransform, false);
                            }
                            txtTongDatTai.text = Syrevia.Commons.GetFriendlyNumber(totalTai);
                            txtTongHoanTai.text = Syrevia.Commons.GetFriendlyNumber(returnedAmtTai);
                        }
                        else
                        {
                            txtTongDatTai.text = "0";
                            txtTongHoanTai.text = "0";
                        }

                    }

                }
                else
                {
                    // The panel keeps what it showed before, and the label keeps any number
                    // BackSession or NextSession already wrote.
                    TELRINIA.UI.Prefaps.ModalDialogInstance.Init()
                        .Show("CÓ LỖI", "Phiên bạn chọn không đúng hoặc đã hết hạn!");
                    return;
                }
            }
            else
            {
                TELRINIA.UI.Prefaps.ModalDialogInstance.Init()
                    .Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                return;
            }
        }));
    }

    public void BackSession()
    {
        // The label is parsed as a long and decreased before the request, e.g. "1000" becomes
        // "999"; long.Parse throws if it is not a whole number.
        txtSessionID.text = (long.Parse(txtSessionID.text) - 1).ToString();
        RefreshTransform(TaiTransform);
        RefreshTransform(XiuTransform);
        LoadResult(txtSessionID.text);
    }

    public void NextSession()
    {
        // Same steps one session forward, e.g. "1000" becomes "1001".
        txtSessionID.text = (long.Parse(txtSessionID.text) + 1).ToString();
        RefreshTransform(TaiTransform);
        RefreshTransform(XiuTransform);
        LoadResult(txtSessionID.text);
    }

    public void loadValueSessionOnButton()
    {

    }

    /// <summary>
    /// The epoch has unspecified kind, which ToLocalTime treats as UTC; only the local day, month
    /// and year are returned.
    /// </summary>
    private string ConvertToDateTime(double ts)
    {
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtDateTime = dtDateTime.AddMilliseconds(ts).ToLocalTime();
        return dtDateTime.ToString("dd/MM/yyyy");
    }

    /// <summary>
    /// Rows stay until OnEnable clears them on the next open.
    /// </summary>
    public void Close_Popup()
    {
        gameObject.SetActive(false);
    }
}
