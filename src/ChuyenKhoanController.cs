/*
 * Runs a transfer form. On start it asks the server for the transfer conditions, keeps the
 * returned fee as a static fraction in rate, and appends the listed rules to txtGhiChu. Each time
 * the form is enabled it redraws the cached RUB balance, hides DailyPanel and issues a fresh check
 * code. change_text_SoSaoNhan previews the net amount using rate. click_ThanhToan checks the form
 * in a fixed order, posts the transfer, and on an "Ok" status lowers the cached balance and
 * animates both balance displays.
 */
using TELRINIA.Entities;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Syrevia;

public class ChuyenKhoanController : MonoBehaviour
{

    public Text txtSoDuSao, txtTaiKhoan, txtTaiKhoanNhapLai, txtSoSaoChuyen, txtSoSaoNhan, txtLyDo, txtCapcha, txtInputCapcha, txtReport;
    public GameObject DailyPanel;
    public Text txtGhiChu;
    /// <summary>
    /// Static, so every instance shares it. It stays 0 until a conditions request succeeds, and
    /// until then the preview shows the full amount as received.
    /// </summary>
    static double rate;

    void Start()
    {
        loadNoticeAndFee();
    }

    void OnEnable()
    {
        txtSoDuSao.text = Syrevia.Commons.GetFriendlyNumber(StaticData.baseUser.balances.RUB);
        DailyPanel.SetActive(false);
        GenerateCapcha();
    }

    public void loadNoticeAndFee()
    {
        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", StaticData.user.userId);
        // The request runs as a coroutine and the callback fires later. Until it does, rate and
        // the rules text are unchanged.
        StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Main, "/user/get-transfer-cash-condition", param, delegate (UnityWebRequest www)
        {
            Debug.Log(www.downloadHandler.text);
            if (www.error == null)
            {
                IDictionary invDict = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IDictionary data = (IDictionary)invDict["data"];
                // The flag is compared as the text "false" in any case, so a JSON boolean false
                // (MiniJSON gives "False") counts too. Any other value is treated as enabled.
                string enabled = data["enabled"].ToString().ToLower();
                IList reasons = (IList)data["reasons"];
                if (enabled == "false")
                {
                    // Only the first reason is shown. Nothing else from the response is read in
                    // this branch.
                    ModalDialogInstance.Init().Show("CÓ LỖI", reasons[0].ToString(), null, null, null, null);
                }
                else
                {
                    // double.Parse throws if any of these values is missing or not numeric. Only
                    // feePercent is kept after this block.
                    double quotaMin = double.Parse(data["quotaMin"].ToString());
                    double quotaMax = double.Parse(data["quotaMax"].ToString());
                    double feePercent = double.Parse(data["feePercent"].ToString());
                    // Treated as a fraction by change_text_SoSaoNhan. For example, 0.05 turns 1000
                    // sent into 950 received.
                    rate = feePercent;
                    IList conditions = (IList)data["conditions"];
                    string allConditions = "Quy định:" + "\n";
                    if(conditions != null && conditions.Count > 0)
                    {
                        for (int i = 0; i < conditions.Count; i++)
                        {
                            allConditions = allConditions + "\t - " + conditions[i] + "\n";
                        }
                    }
                    // Appends to the text that is already there instead of replacing it.
                    txtGhiChu.text = txtGhiChu.text + allConditions;
                }
            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
            }
        }));
    }

    public void open_panel_daily()
    {
        DailyPanel.SetActive(true);
    }

    public void GenerateCapcha()
    {
        // click_ThanhToan compares the upper-cased input against this four-character key. A new
        // key is drawn after every failed check and after every submission.
        txtCapcha.text = Util.GetUniqueKey(4);
    }

    public void change_text_SoSaoNhan()
    {
        // An empty field leaves the previous preview in place. Text that double.Parse can't read,
        // such as a lone "-", throws.
        if(txtSoSaoChuyen.text != null && txtSoSaoChuyen.text.Length != 0)
        {
            double soSaoChuyen = double.Parse(txtSoSaoChuyen.text.ToString());
            // Example with rate 0.1: 200 sent minus 20 gives 180 received.
            double soSaoNhan = soSaoChuyen - (soSaoChuyen * rate);
            txtSoSaoNhan.text = Syrevia.Commons.GetFriendlyNumber(soSaoNhan);
        }
    }

    public void click_ThanhToan()
    {
        // The checks run in this order and stop at the first failure. Each failure shows a timed
        // message in txtReport and replaces the check code.
        if (txtTaiKhoan.text.Length == 0)
        {
            StartCoroutine(Syrevia.Commons.showReportText(txtReport, "Bạn cần nhập tên tài khoản chuyển sao !!!"));
            GenerateCapcha();
        }
        else if (!txtTaiKhoanNhapLai.text.Equals(txtTaiKhoan.text))
        {
            StartCoroutine(Syrevia.Commons.showReportText(txtReport, "Tài khoản nhập lại không chính xác !!!"));
            GenerateCapcha();
        }
        else if (!double.TryParse(txtSoSaoChuyen.text, out double soSao) || soSao <= 0)
        {
            // Reached when the text isn't a number or is zero or below, so the parses further down
            // only ever see a positive number.
            StartCoroutine(Syrevia.Commons.showReportText(txtReport, "Số sao bạn nhập không hợp lệ !!!"));
            GenerateCapcha();
        }
        else if (double.Parse(txtSoSaoChuyen.text) > StaticData.baseUser.balances.RUB)
        {
            // The amount is compared against the locally cached balance, not a value fetched from
            // the server.
            StartCoroutine(Syrevia.Commons.showReportText(txtReport, "Số dư của bạn không đủ để thực hiện giao dịch !!!"));
            GenerateCapcha();
        }
        else if (txtLyDo.text.Length == 0)
        {
            StartCoroutine(Syrevia.Commons.showReportText(txtReport, "Bạn cần nhập lý do chuyển sao !!!"));
            GenerateCapcha();
        }
        else if (!txtInputCapcha.text.ToUpper().Equals(txtCapcha.text))
        {
            // Only the input is upper-cased, so the comparison matches only if the generated code
            // is in upper case.
            StartCoroutine(Syrevia.Commons.showReportText(txtReport, "Mã xác minh không chính xác !!!"));
            GenerateCapcha();
        }
        else
        {
            // The body carries the sender id, the recipient name exactly as typed, and the amount.
            ChuyenKhoanJson postData = new ChuyenKhoanJson
            {
                userId = StaticData.user.userId,
                toUserId = txtTaiKhoan.text.ToString(),
                amt = double.Parse(txtSoSaoChuyen.text)
            };
            StartCoroutine(Syrevia.Commons.PostData("/user/transfer-cash", JsonUtility.ToJson(postData), StaticData.user.accessToken, delegate (UnityWebRequest www)
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    IDictionary invDict = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    string statusCode = invDict["statusCode"].ToString();
                    if (statusCode == "Ok")
                    {
                        // The amount is re-parsed from the field when the response arrives.
                        // Example: a balance of 5000 with 1200 typed gives 3800.
                        double tiSoSauGD = StaticData.baseUser.balances.RUB - double.Parse(txtSoSaoChuyen.text);
                        StartCoroutine(Syrevia.Commons.CurrencyChange(HUDCanvas.Instance.Avatar.GetComponentInChildren<BasePlayer>().txtCash, HUDCanvas.Instance.Avatar.GetComponentInChildren<BasePlayer>().UserCash, tiSoSauGD, 1, true));
                        // Starts from the cached balance the text shows.
                        StartCoroutine(Syrevia.Commons.CurrencyChange(txtSoDuSao, StaticData.baseUser.balances.RUB, tiSoSauGD, 1, true));
                        txtSoDuSao.text = (StaticData.baseUser.balances.RUB - double.Parse(txtSoSaoChuyen.text)).ToString();
                        // The cache is updated only after both animations have started, so they
                        // animate from the old value.
                        StaticData.baseUser.balances.RUB = tiSoSauGD;
                        ModalDialogInstance.Init().Show("THÔNG BÁO", "Chuyển khoản thành công !!!", null, null, null, null);
                    }
                    else
                    {
                        // On a non-Ok status, only the first server message is shown.
                        IList messages = (IList)invDict["messages"];
                        string msg = messages[0].ToString();
                        ModalDialogInstance.Init().Show("THÔNG BÁO", msg, null, null, null, null);
                    }
                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
                }
            }));

            // Runs as soon as the post starts, before any response arrives.
            GenerateCapcha();
        }
    }
}
