/*
 * Runs a player profile panel that loads the current user's stats from the server and lets them
 * change password, redeem a gift code or set a phone number. Each server call is started as a
 * coroutine through Syrevia.Commons. Its callback receives the finished UnityWebRequest, parses
 * the body with MiniJSON and reports results in a ModalDialogInstance dialog. Every request
 * identifies the user by StaticData.user.userId, and the posting calls also pass
 * StaticData.user.accessToken. The sub-panels are plain GameObjects that the button handlers
 * switch on and off, and their input fields are cleared when they open.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class PlayerInfoController : MonoBehaviour
{
    public GameObject goMainBackground;
    public GameObject Presonal;
    public Button btnVip;
    public GameObject btnUpdate;
    public Text txt_name;
    public Text txt_Money;
    public Text txt_phone;
    public Text txt_UID;
    public Text total_time_play;
    public Text win_percent;
    public Text max_win;
    public Text txt_Vip;
    public GameObject Avatar;
    public Image img_avatar_a;
    public Image img_avatar_b;
    public Text txt_notify;
    public GameObject UpdatePhoneNumber;
    public GameObject ChangePassPanel;
    public GameObject GiftCodePanel;
    public GameObject ChiTietVipPopup;
    public GameObject LichSuGiaoDichPanel;
    public RectTransform InfoContainer;
    public GameObject ListAvatar;
    //UI-ChangepassPanel
    public InputField txtOldPass;
    public InputField txtNewPass;
    public InputField txtRetypePass;
    //UpdatePhonePanel
    public InputField txtPhone;
    public InputField txtGifCode;
    public Text Notify;
    public Text txtCash;
    public Button btnChangPass;
    bool isLoaded = false;

    /// <summary>
    /// Shows the waiting indicator and requests user/get-profile with the userId as a query
    /// parameter. The callback stops the indicator before checking for errors, so it clears on both
    /// success and failure.
    /// </summary>
    private void LoadProfile()
    {
        Syrevia.Waiting.Start();

        Dictionary<string, string> query = new Dictionary<string, string>();
        query.Add("userId", StaticData.user.userId);

        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "user/get-profile", query, (UnityWebRequest www) =>
        {
            Syrevia.Waiting.Stop();

            if (www.error == null)
            {
                // The casts assume the JSON shape: an object with a "data" object. A different
                // shape throws inside the callback, and the labels keep their previous text.
                IDictionary jsonObject = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IDictionary data = (IDictionary)jsonObject["data"];
                if (data != null)
                {
                    // The VIP level is the number of leading completed entries, because the loop
                    // stops at the first incomplete one. For example, [true, true, false, true]
                    // gives 2.
                    int count_vip_complete = 0;
                    IList vipCompletionStates = (IList)data["vipCompletionStates"];
                    for (int i = 0; i < vipCompletionStates.Count; ++i)
                    {
                        IDictionary item = (IDictionary)vipCompletionStates[i];

                        bool completed = (bool)item["completed"];
                        if (completed)
                        {
                            count_vip_complete++;
                        }
                        else
                        {
                            break;
                        }

                    }
                    txt_Vip.text = count_vip_complete.ToString();
                  

                    txt_UID.text = data["userId"].ToString();
                    txt_phone.text = data["phone"].ToString();
                    // The update button is shown only when the server returns an empty phone
                    // string.
                    if (txt_phone.text.Length == 0)
                    {
                        btnUpdate.SetActive(true);
                    }
                    else
                    {
                        btnUpdate.SetActive(false);
                    }

                    // Thời gian chơi
                    long totalPlayedTime = long.Parse(data["totalPlayedTime"].ToString());
                    // totalPlayedTime is in milliseconds. Hours are found by dividing by
                    // 3,600,000, and minutes by dividing the remainder by 60,000. For example,
                    // 5,430,000 ms gives 1 hour with a remainder of 1,830,000, which is 30 minutes
                    // after truncation.
                    long totalHours = totalPlayedTime / (1000 * 60 * 60);
                    long totalMinutes = (totalPlayedTime % (1000 * 60 * 60)) / (1000 * 60);
                    total_time_play.text = Commons.GetFriendlyNumber(totalHours) +
                        " Giờ " + totalMinutes + " Phút";

                    // Tỉ lệ thắng
                    float wonPercent = float.Parse(data["wonPercent"].ToString());
                    // wonPercent is a fraction that is scaled to percent and rounded to one
                    // decimal. For example, 0.4567 becomes 45.67 and shows as "45.7%".
                    win_percent.text = string.Format("{0:0.0}", wonPercent * 100f) + "%";

                    // Thắng lớn nhất
                    IDictionary biggestWonAmt = (IDictionary)data["biggestWonAmt"];
                    // An empty dictionary shows zero. A non-empty dictionary without a "RUB" key
                    // leaves max_win with whatever text it had before.
                    if (biggestWonAmt.Count > 0)
                    {
                        if (biggestWonAmt.Contains("RUB"))
                        {
                            double value = double.Parse(biggestWonAmt["RUB"].ToString());
                            max_win.text = Commons.GetFriendlyNumber(value) + " Sao";
                        }
                    }
                    else
                    {
                        max_win.text = "0 Sao";
                    }

                    IDictionary balances = (IDictionary)data["balances"];
                    txt_name.text = data["displayName"].ToString();
                    txt_phone.text = data["phone"].ToString();
                }

            }
            else
            {
                // On a transport error, only the dialog appears and the labels are left unchanged.
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            }
        }));

    }

    /// <summary>
    /// Re-enabling the password button is needed because deactivating this GameObject stops its
    /// coroutines. That means the re-enable at the end of changePass never runs if the panel closes
    /// mid-flow. LoadProfile is called here and again inside Show, so each enable sends two profile
    /// requests.
    /// </summary>
    private void OnEnable()
    {
        btnChangPass.interactable = true;
        // Both avatar images take the sprite currently on the BasePlayer component of Avatar.
        img_avatar_b.sprite = img_avatar_a.sprite = Avatar.GetComponent<BasePlayer>().imgAvatar.sprite;
        LoadProfile();
        Show();
        // The money label copies whatever txtCash shows at this moment, not a value from the
        // profile response.
        txt_Money.text = txtCash.text;
    }

    public void loadVipLevel()
    {


    }

    public void Show()
    {
        // The panel starts at zero scale and grows to full size over 0.3 seconds while keeping its
        // current position.
        goMainBackground.transform.localScale = Vector3.zero;
        StartCoroutine(Commons.MoveObjectToPos(goMainBackground, goMainBackground.transform.position, Vector3.one, 0.3f));
        LoadProfile();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
    /// <summary>
    /// This and BackToPersonal both slide InfoContainer to local origin.
    /// </summary>
    public void btnUpdatePassClick()
    {
        StartCoroutine(MoveInfoPanel(new Vector3(0f, 0f, 0f)));
    }

    private IEnumerator MoveInfoPanel(Vector3 newPos)
    {
        // Yielding on the nested coroutine makes this one finish only after the move completes.
        yield return StartCoroutine(Commons.MoveObjectToLocalPos(InfoContainer.gameObject, newPos, Vector3.one, 0.3f));
    }

    public void ChangeAvaOnClick()
    {
        ListAvatar.SetActive(true);
    }

    public void btnCloseChiTietVip()
    {
        ChiTietVipPopup.SetActive(false);
    }
    public void BackToPersonal()
    {
        StartCoroutine(MoveInfoPanel(new Vector3(0f, 0f, 0f)));

    }
    public void open_LichSuGiaoDich()
    {
        LichSuGiaoDichPanel.SetActive(true);
    }
    /// <summary>
    /// The password fields are cleared on both close and open, so text typed earlier never carries
    /// over.
    /// </summary>
    public void close_ChangePass()
    {
        ChangePassPanel.SetActive(false);
        txtNewPass.text = string.Empty;
        txtOldPass.text = string.Empty;
        txtRetypePass.text = string.Empty;
    }
    public void close_GiftCode()
    {
        GiftCodePanel.SetActive(false);
    }
    public void ChiTietVip_Click()
    {
        ChiTietVipPopup.SetActive(true);
    }
    public void closeUpdate()
    {
        UpdatePhoneNumber.SetActive(false);
    }

    public void btnChangePass_Click()
    {
        ChangePassPanel.SetActive(true);
        txtNewPass.text = string.Empty;
        txtOldPass.text = string.Empty;
        txtRetypePass.text = string.Empty;
    }
    public void btnGiftCode_Click()
    {
        GiftCodePanel.SetActive(true);
        txtGifCode.text = string.Empty;
    }
    /// <summary>
    /// Disables the button for the whole flow to block repeated submits, waiting 0.2 seconds before
    /// validating. Empty fields or a mismatched retype show a dialog, and the button is re-enabled
    /// after one second. Otherwise, both passwords are MD5-hashed with Util.CalculateMD5Hash and
    /// posted.
    /// </summary>
    IEnumerator changePass()
    {
        btnChangPass.interactable = false;
        yield return new WaitForSeconds(0.2f);
        if (txtNewPass.text.Length == 0 || txtOldPass.text.Length == 0 || txtRetypePass.text.Length == 0)
        {
            ModalDialogInstance.Init().Show(null, "Vui lòng kiểm tra lại thông tin!!!");
            yield return new WaitForSeconds(1.0f);
            btnChangPass.interactable = true;

        }
        else
        {
            if (txtNewPass.text != txtRetypePass.text)
            {
                ModalDialogInstance.Init().Show(null, "Mật khẩu xác nhận không chính xác!!!");
                yield return new WaitForSeconds(1.0f);
                btnChangPass.interactable = true;
            }
            else
            {
                string newPass = TELRINIA.Utility.Util.CalculateMD5Hash(txtNewPass.text);
                string oldPass = TELRINIA.Utility.Util.CalculateMD5Hash(txtOldPass.text);

                ChanePassJsonBody data = new ChanePassJsonBody
                {
                    userId = TELRINIA.Utility.StaticData.user.userId,
                    oldPwd = oldPass,
                    newPwd = newPass
                };
                StartCoroutine(Syrevia.Commons.PostData("/user/change-password", JsonUtility.ToJson(data),
                    TELRINIA.Utility.StaticData.user.accessToken, (UnityWebRequest www) =>
                    {

                        if (www.error == null)
                        {
                            Debug.Log(www.downloadHandler.text);
                            IDictionary jsonObject = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                            string statusCode = jsonObject["statusCode"].ToString();
                            // On success, the fields are cleared and "0" is written to the
                            // auto_login, is_login_fb and is_login_play_now keys in UserData. Then
                            // the panel closes.
                            if (statusCode == "Ok")
                            {
                                ModalDialogInstance.Init().Show(null, "Đổi mật khẩu thành công!!!");
                                txtNewPass.text = string.Empty;
                                txtOldPass.text = string.Empty;
                                txtRetypePass.text = string.Empty;
                                UserData.SetString("auto_login", "0");
                                UserData.SetString("is_login_fb", "0");
                                UserData.SetString("is_login_play_now", "0");
                                ChangePassPanel.SetActive(false);
                            }
                            else
                            {
                                // A non-Ok status shows the first server message. This throws if
                                // "messages" is missing or empty.
                                ModalDialogInstance.Init().Show(null, ((IList)jsonObject["messages"])[0].ToString());
                            }

                        }
                        else
                        {
                            ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                        }
                    }));
            }
            // This wait starts right after the request is launched and does not wait for the
            // response. The button therefore becomes clickable again after one second, whether or
            // not the server has answered.
            yield return new WaitForSeconds(1.0f);
            btnChangPass.interactable = true;
        }
    }
    public void btnChangePass_Onclick()
    {
        StartCoroutine(changePass());
    }
    public void UpdatePhoneNumberOnClick()
    {
        UpdatePhoneNumber.SetActive(true);
    }
    /// <summary>
    /// Only an exactly empty code is rejected locally. Whitespace or any other text is sent to the
    /// server as typed.
    /// </summary>
    public void btnGifCode_Onclick()
    {
        if (txtGifCode.text == string.Empty)
        {
            ModalDialogInstance.Init().Show(null, "Vui lòng nhập mã Gift Code");
        }
        else
        {
            GiftCodeJson data = new GiftCodeJson
            {
                userId = TELRINIA.Utility.StaticData.user.userId,
                giftCode = txtGifCode.text
            };
            StartCoroutine(Syrevia.Commons.PostDataBlaze("/user/do-use-giftcode", JsonUtility.ToJson(data),
                  TELRINIA.Utility.StaticData.user.accessToken, (UnityWebRequest www) =>
                  {

                      if (www.error == null)
                      {
                          Debug.Log(www.downloadHandler.text);
                          IDictionary jsonObject = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                          string statusCode = jsonObject["statusCode"].ToString();
                          // The message is read before the status check, so both outcomes show the
                          // server's first message. This also means a response without messages
                          // throws before either branch runs.
                          var messages = (IList)jsonObject["messages"];
                          string message = messages[0].ToString();
                          // giftcode success
                          if (statusCode == "Ok")
                          {
                              IDictionary giftData = (IDictionary)jsonObject["data"];
                              string amt = giftData["amt"].ToString();

                              ModalDialogInstance.Init().Show("THÔNG BÁO", message);

                              // The input is cleared only on success. After a rejection, the code
                              // stays in the field so it can be edited.
                              txtGifCode.text = string.Empty;
                          }
                          // giftcode not exit or 
                          else
                          {
                              ModalDialogInstance.Init().Show("THÔNG BÁO", message);
                          }

                      }
                      else
                      {
                          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                      }
                  }));
        }
    }
    /// <summary>
    /// Validation checks only that there are at least ten characters. Any characters pass, and
    /// shorter input shows a report in Notify instead of a dialog.
    /// </summary>
    public void UpdateOnClick()
    {
        if (txtPhone.text.Length < 10)
        {
            StartCoroutine(Commons.showReportText(Notify, "Vui lòng kiểm tra lại số điện thoại!!"));
        }
        else
        {

            // Besides the phone number, the body carries fixed values for sex, dob and email.
            UpdateJsonBody data = new UpdateJsonBody
            {
                userId = TELRINIA.Utility.StaticData.user.userId,
                phone = txtPhone.text,
                sex = 0,
                dob = "//",
                email = ""
            };
            Debug.Log(JsonUtility.ToJson(data));
            StartCoroutine(Syrevia.Commons.PostData("user/update-info", JsonUtility.ToJson(data),
                TELRINIA.Utility.StaticData.user.accessToken, (UnityWebRequest www) =>
                {

                    if (www.error == null)
                    {
                        IDictionary jsonObject = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                        string statusCode = jsonObject["statusCode"].ToString();
                        Debug.Log(www.downloadHandler.text);
                        // Only an Ok status gives feedback. Any other status code closes nothing
                        // and shows no dialog.
                        if (statusCode == "Ok")
                        {
                            ModalDialogInstance.Init().Show("THÔNG BÁO", "Cập nhật số điện thoại thành công!!!");
                            // Closing this panel stops its coroutines. The next OnEnable reloads
                            // the profile, so the new phone number appears there.
                            gameObject.SetActive(false);
                            UpdatePhoneNumber.SetActive(false);
                        }

                    }
                    else
                    {
                        ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }));
        }
    }

}
