/*
 * Fills one history row from values passed in by a caller. Each SetUp method serves a different
 * row layout and writes only the Text fields that layout uses. Timestamps arrive as milliseconds
 * since the Unix epoch and are shown in local time, in a format chosen per row type.
 * SetUpDoiThuong stores a status that open_panel_option later reads, either to show the option
 * panel or to offer cancelling through a POST that carries transID. The copy and reDepo actions
 * read the serial, code and card type back from the displayed texts.
 */
using Facebook.MiniJSON;
using Syrevia;
using Syrevia.Game;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class HistoryIItem : MonoBehaviour
{
    public int UserItemIndex;

    /// <summary>
    /// A prefab only needs the fields its SetUp method touches; for example, SetUpPoker writes
    /// txtMucCuoc, but SetUpNapSao never does.
    /// </summary>
    public Text txtId, txtMucCuoc, txtReason, txtName, txtTime, txtSeri, txtCode, txtTypeCard, txtBet, txtReturn, txtMoney;
    /// <summary>
    /// Sent as transId when a pending card is cancelled; SetUpDoiThuong does not assign it, so it
    /// must already be set before open_panel_option runs.
    /// </summary>
    public string transID;
    public GameObject PanelOption;

    /// <summary>
    /// In open_panel_option, 0 opens PanelOption and 1 offers cancellation; any other value does
    /// nothing.
    /// </summary>
    public int status;

    public Sprite sprCo, sprRo, sprBich, sprTep;

    DoiThuongController doiThuong;
    void Start()
    {
        // The lookup runs once per item; if the scene has no active controller, doiThuong stays
        // null.
        doiThuong = FindObjectOfType<DoiThuongController>();
    }
    public void SetUpNapSao(double time, double price, string detail)
    {
        // ConvertToDateTime puts the date and the time on separate lines.
        txtTime.text = ConvertToDateTime(time);
        txtReason.text = string.Empty;
        txtMoney.text = Commons.GetFriendlyNumber(price) + " VNĐ";
        txtName.text = detail;
        txtName.fontSize = 20;
    }
    /// <summary>
    /// The text branch follows the new status stt; status keeps it for open_panel_option.
    /// </summary>
    public void SetUpDoiThuong(double time, double price, string hsd, string detail, string seri,string code,string type,int stt)
    {
        txtSeri.text = seri;
        txtCode.text = code;
        txtTypeCard.text = type;
        txtTime.text = ConvertToDateTime(time);
        // Here txtReason holds the price and txtMoney holds hsd, so the field names do not match
        // the columns they fill in this layout.
        txtReason.text = Commons.GetFriendlyNumber(price) + " Sao";
        txtMoney.text = hsd;

        // A non-zero status takes the controller's label once Start has found one; otherwise the
        // caller's detail is shown.
        if (stt != 0 && doiThuong != null)
        {
            doiThuong.SetTrangThaiGiaoDich(stt,txtName);

        }
        else
        {
            txtName.text = detail;
        }

        // Redemption rows use size 16, while the other SetUp methods use 20.
        txtName.fontSize = 16;
        status = stt;
    }
    public void SetUpOther(double time, double price, string reason)
    {
        txtTime.text = ConvertToDateTime(time);
        txtReason.text = string.Empty;
        txtMoney.text = Commons.GetFriendlyNumber(price) + " Sao";
        txtName.text = reason;
        txtName.fontSize = 20;
    }
    public void SetUp(string Id, string Reason, string Name, double Money, double Time)
    {

        // The sign of Money decides the reason text: positive is "Thắng", negative "Thua", zero
        // "Hoà".
        txtMoney.text = Commons.GetFriendlyNumber(Money) + " Sao";
        txtName.text = nameGame(Name);
        txtName.fontSize = 20;
        txtTime.text = ConvertToDateTime(Time);
        txtReason.text = WinLost(Money);
        // Both branches assign a color, so a color from an earlier SetUp on the same object never
        // carries over; a loss and a draw are both white.
        if (WinLost(Money).Equals("Thắng"))
        {
            txtReason.color = Color.green;
        }
        else
        {
            txtReason.color = Color.white;
        }
    }

    public void SetUpSlot(string Id, string Reason, double bet, double Money, double Time)
    {

        // The shown total is stake plus net result; for example, bet 1000 and Money 500 give 1500.
        txtMoney.text = Commons.GetFriendlyNumber((bet + Money));
        txtName.text = Commons.GetFriendlyNumber(bet);
        txtName.fontSize = 20;
        txtTime.text = ConvertToDateTimeTaiXiu(Time);
        txtReason.text = Reason;
    }

    public void SetUpPoker(double MucCuoc, string Reason, double Money, double Time)
    {
        txtMucCuoc.text = Commons.GetFriendlyNumber(MucCuoc);
        // Money is a net change, so a stake of 1000 with Money -1000 shows 0.
        txtMoney.text = Commons.GetFriendlyNumber(MucCuoc + Money);
        txtTime.text = ConvertToDateTimePoker(Time);

        // Zero counts as a win here, unlike WinLost, which returns "Hoà" for zero.
        if (Money>=0d)
        {
            txtReason.text = "Thắng";
        }
        else
        {
            txtReason.text = "Thua";
        }
    }
    public void SetUpBaCay(double MucCuoc, List<int> kq, double Money, double Time)
    {
        txtMucCuoc.text = Commons.GetFriendlyNumber(MucCuoc);
        txtMoney.text = Commons.GetFriendlyNumber(MucCuoc + Money);

        txtReason.text = setKetQua(kq);

        txtTime.text = ConvertToDateTimePoker(Time);
    }
    /// <summary>
    /// Appends each card's name followed by a comma and a space; an empty list gives an empty
    /// string.
    /// </summary>
    private string setKetQua(List<int> _ketqua)
    {
        string s = string.Empty;
        for (int i = 0; i < _ketqua.Count; i++)
        {
            s += setNameCard(_ketqua[i]) + ", ";
        }
        return s;
    }
    private string setNameCard(int _indexCard)
    {
        string s = string.Empty;
        // Index 41 gives suitIndex 1 and rankIndex 10, which becomes "J tép"; index 0 gives "A
        // bích".
        int suitIndex = _indexCard % 4;
        int rankIndex = _indexCard / 4;
        // Indices 0 to 51 cover ranks 1 to 13 in every suit; ranks 2 to 10 print as plain numbers.
        switch ((rankIndex + 1))
        {
            case 1:
                s = "A";
                break;
            case 11:
                s = "J";
                break;
            case 12:
                s = "Q";
                break;
            case 13:
                s = "K";
                break;
            default:
                s = (rankIndex + 1).ToString();
                break;
        }
        switch ((suitIndex + 1))
        {
            case 1:
                s += " bích";
                break;
            case 2:
                s += " tép";
                break;
            case 3:
                s += " cơ";
                break;
            case 4:
                s += " rô";
                break;
        }
        return s;
    }

    /// <summary>
    /// The result text kq is shown as given in txtName.
    /// </summary>
    public void SetUpTaiXiu(double time, string Reason, double Money,string kq)
    {

        txtTime.text = ConvertToDateTime(time);
        txtName.fontSize = 20;
        txtReason.text = WinLost(Money);
        if (WinLost(Money).Equals("Thắng"))
        {
            txtReason.color = Color.green;
        }
        else
        {
            txtReason.color = Color.white;
        }

        Debug.Log(Money);
        txtMoney.text = Commons.GetFriendlyNumber(Money) + " Sao";
        txtName.text = kq;
    }

    /// <summary>
    /// This layout reports the bet, the amount returned and the win in separate columns; Win is
    /// shown as received and is not added to the bet.
    /// </summary>
    public void SetUpTaiXiu(string session, double time, int betSide, double betCoin,double returnCoin, double Win,string kq)
    {
        txtId.text = "#" + session;
        txtTime.text = ConvertToDateTimeTaiXiu(time);
        // Only 1 means Tài; every other value shows Xỉu.
        if (betSide == 1)
        {
            txtName.text = "Tàì";
        }
        else
        {
            txtName.text = "Xỉu";
        }
        txtBet.text = Commons.GetFriendlyNumber(betCoin);
        txtReturn.text = Commons.GetFriendlyNumber(returnCoin);
        txtMoney.text = Commons.GetFriendlyNumber(Win);
        txtReason.text = kq;
    }

    string ConvertToDateTimeTaiXiu(double ts)
    {
        // A DateTime built this way has Kind Unspecified, which ToLocalTime treats as UTC; so ts 0
        // shows 1970-01-01 00:00 shifted to the device's time zone.
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtDateTime = dtDateTime.AddMilliseconds(ts).ToLocalTime();
        // Two-digit year and no seconds.
        return dtDateTime.ToString("dd-MM-yy HH:mm");
    }
    string ConvertToDateTimePoker(double ts)
    {
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtDateTime = dtDateTime.AddMilliseconds(ts).ToLocalTime();
        // Same conversion as above, but with seconds.
        return dtDateTime.ToString("dd-MM-yy HH:mm:ss");
    }
    string ConvertToDateTime(double ts)
    {
        System.DateTime dtDateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtDateTime = dtDateTime.AddMilliseconds(ts).ToLocalTime();
        // Four-digit year, with the time on a second line.
        return dtDateTime.ToString("dd-MM-yyyy\n HH:mm:ss");
    }

    /// <summary>
    /// Expects a bracketed triple of single digits such as "[3,4,5]"; Substring(1, 5) gives "3,4,5"
    /// without the brackets. A total above 10 is Tài, e.g. 3+4+5 = 12.
    /// </summary>
    string nameTaiXiu(string kq)
    {
        // Strings shorter than six characters make Substring throw; a value with more than one
        // digit does not fit the five-character window.
        string s = kq.Substring(1, 5);
        string[] ss = s.Split(',');

        int x1 = int.Parse(ss[0]);
        int x2 = int.Parse(ss[1]);
        int x3 = int.Parse(ss[2]);

        int tong = x1 + x2 + x3;
        if (tong > 10)
        {
            return "Tài - " + tong.ToString() + " điểm";
        }
        else
        {
            return "Xỉu - " + tong.ToString() + " điểm";
        }
    }

    string WinLost(double reason)
    {
        if (reason > 0)
        {
            return "Thắng";
        }
        else if (reason < 0)
        {
            return "Thua";
        }
        else
        {
            return "Hoà";
        }
    }
    /// <summary>
    /// Maps server game identifiers to display names; any identifier not listed falls back to "QUAY
    /// SLOT".
    /// </summary>
    private string nameGame(string name)
    {
        switch (name)
        {
            case "MPS_BaCayMini":
                return "Mini Game Ba Cây";
            case "MPS_PokerMini":
                return "Mini Game Poker";
            case "MPS_TaiXiuMini":
                return "Mini Game Tài Xỉu";
            case "SLOT":
                return "Quay SLOT";
            case "MPS_SlotMini3x3":
                return "Trứng Phát Lộc";
            case "MPS_CaoThapMini":
                return "Minigame Cao Thấp";
        }
        return "QUAY SLOT";
    }

    public void open_panel_option()
    {
        if (status == 0)
        {
            PanelOption.SetActive(true);
        }
        else
        if (status == 1)
        {
            // The request is only built inside the confirm callback, so choosing "HỦY BỎ" sends
            // nothing.
            ModalDialogInstance.Instance.Show("THÔNG BÁO", "Thẻ đang chờ được phê duyệt, bạn có muốn hủy giao dịch đổi thẻ này!", "HỦY BỎ",
                null, "ĐỒNG Ý", () =>
                {
                    HuyTheJson huy = new HuyTheJson();
                    huy.userId = StaticData.user.userId;
                    huy.transId = transID;
                    // The coroutine runs on this item, so it stops if the item is destroyed or
                    // deactivated before the reply arrives.
                    StartCoroutine(Commons.PostDataBlaze("/user/cancel-card-buy-trans", JsonUtility.ToJson(huy),StaticData.user.accessToken, (www) =>
                    {
                        Debug.Log(www.downloadHandler.text);
                        if (www.error == null)
                        {
                            // The first entry of messages is read before statusCode is checked, so
                            // the response needs a non-empty messages list for either outcome.
                            IDictionary response = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                            string statusCode = response["statusCode"].ToString();
                            IList messages = (IList)response["messages"];
                            string message = messages[0].ToString();
                            // The comparison is exact and case-sensitive; any other code shows the
                            // server's first message.
                            if (statusCode == "Ok")
                            {
                                ModalDialogInstance.Init().Show("THÔNG BÁO", "Hủy giao dịch thành công!", null, null, null
                                        , null);

                            }
                            else
                            {
                                ModalDialogInstance.Init().Show("THÔNG BÁO", message, null, null, null
                                        , null);

                            }

                        }
                        else
                        {
                            // On a transport error the body is not parsed, and only a generic
                            // connection message is shown.
                            ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!",
                                                        null, null, null, null);
                            return;
                        }
                    }));
                });
        }
    }


    public void close_panel_option()
    {
        PanelOption.SetActive(false);
    }

    public void copy_serial()
    {
        // Copies whatever text SetUpDoiThuong last displayed, not a separately stored value.
        UniClipboard.SetText(txtSeri.text);
    }

    public void copy_code()
    {
        UniClipboard.SetText(txtCode.text);
    }

    public void reDepo()
    {
        // The deposit body is built from the displayed card type, serial and code, so those texts
        // must still hold the redeemed card.
        ModalDialogInstance.Instance.Show("THÔNG BÁO", "Bạn có chắc chắn nạp thẻ này vào trò chơi?", "HỦY BỎ",
            null, "ĐỒNG Ý", () =>
            {
                LidJsonBody depositBody = new LidJsonBody();
                depositBody.userId = StaticData.user.userId;
                depositBody.cardType = txtTypeCard.text;
                depositBody.serial = txtSeri.text;
                depositBody.code = txtCode.text;
                StartCoroutine(Commons.PostData("/depo/deposit-card", JsonUtility.ToJson(depositBody),StaticData.user.accessToken, (www) =>
                {
                    if (www.error == null)
                    {
                        Debug.Log(www.downloadHandler.text);
                        IDictionary response = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                        string statusCode = response["statusCode"].ToString();
                        if (statusCode == "Ok")
                        {
                            IDictionary data = (IDictionary)response["data"];
                            // double.Parse throws if balance or newVipLevel is missing or not
                            // numeric.
                            double balance = double.Parse(data["balance"].ToString());
                            double newVIPLevel = double.Parse(data["newVipLevel"].ToString());
                        }
                        else
                        {
                            IList messages = (IList)response["messages"];
                            // An empty messages list shows nothing to the user.
                            if (messages.Count > 0)
                            {
                                Debug.Log(messages[0].ToString());
                                string m = messages[0].ToString();
                                // The error dialog is shown only while StaticData.CheckModalDialog
                                // is false.
                                if (StaticData.CheckModalDialog)
                                {
                                }
                                else
                                {
                                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", m,
                                        null, null, null, null);
                                }

                            }
                            return;
                        }
                    }
                }));
            });

    }
}
/// <summary>
/// JsonUtility serializes the public fields, so the JSON keys are exactly userId and transId.
/// </summary>
public class HuyTheJson
{
    public string userId;
    public string transId;
}
