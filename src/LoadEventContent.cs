/*
 * Fills the shared event popup with a title and body, then sets up its single button by event
 * type. For "goldTime" the button first asks the server whether the bonus is available, and posts
 * the claim only if it is. For a null type the button opens the stored event URL, and any other
 * type leaves the button hidden. setTextEvent must run before a click, since it stores urlEvent
 * and rebinds the listener. Replies are parsed with MiniJSON into IDictionary values, and failures
 * are reported in a modal dialog or a notify box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Networking;
using Facebook.MiniJSON;


public class LoadEventContent : MonoBehaviour
{

    public Text txtContent;
    public Text txtTitle;
    public string urlEvent;

    public Button btnNhanXu;

    public void setTextEvent(string _txttitle, string _txtcontent, string _eventType, string _urlEvent)
    {
        this.txtTitle.text = _txttitle;
        this.txtContent.text = _txtcontent;
        urlEvent = _urlEvent;
        // Hidden first so that only the two branches below can show it; an event type other than
        // "goldTime" or null ends with no button.
        btnNhanXu.gameObject.SetActive(false);
        if (_eventType == "goldTime")
        {
            // The same popup object keeps its scale between calls, so every branch sets it;
            // null-type events use 1.3 and the others reset to 1.
            this.GetComponent<RectTransform>().transform.localScale = new Vector3(1f, 1f, 1f);
            btnNhanXu.gameObject.SetActive(true);
            btnNhanXu.GetComponentInChildren<Text>().text = "NHẬN SAO";
            // The popup is reused for every banner, so earlier listeners are cleared; without
            // this, one click would also fire the handlers bound for events shown before.
            btnNhanXu.onClick.RemoveAllListeners();
            btnNhanXu.onClick.AddListener(btnNhanXu_Onclick);
        }
        else
        if (_eventType == null)
        {
            this.GetComponent<RectTransform>().transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            btnNhanXu.gameObject.SetActive(true);
            btnNhanXu.GetComponentInChildren<Text>().text = "CHI TIẾT";
            btnNhanXu.onClick.RemoveAllListeners();
            btnNhanXu.onClick.AddListener(btnLoadUrl_Onclick);
        }
        else
        {
            this.GetComponent<RectTransform>().transform.localScale = new Vector3(1f, 1f, 1f);
        }


    }

    public void ExitEventContent()
    {
        this.gameObject.SetActive(false);
    }


    //open url event
    public void btnLoadUrl_Onclick()
    {
        // Opens whatever URL the most recent setTextEvent call stored.
        Application.OpenURL(urlEvent);
    }

    void OpenFacebookPage()
    {
        float timeAtStart = Time.timeSinceLevelLoad;
        Application.OpenURL("fb://profile/100000000000001"); // Will not open an external app - staying in Unity
        if ((Time.timeSinceLevelLoad - timeAtStart) <= 1f)
        { // This will be true if the OS couldn't open the special fb:// URL because the user doesn't have the FB app installed      
            Application.OpenURL(urlEvent); // Open in web browser instead!
        }
    }
    /*---------------------------------------------------*/
    public void btnNhanXu_Onclick()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userId", TELRINIA.Utility.StaticData.user.userId);

        // The eligibility check comes first; GetEventGioVang runs only when the reply's
        // data.available is true, so a click never posts a claim without a positive check.
        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "user/check-gold-time-bonus-availability", dic, delegate (UnityWebRequest www)
        {
            if (www.error == null)
            {
                Debug.Log(www.downloadHandler.text);
                IDictionary results = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                string statusCode = results["statusCode"].ToString();
                IDictionary data = (IDictionary)results["data"];
                // Expects data.available to be a JSON boolean; the cast throws on any other shape,
                // and then no dialog is shown.
                bool available = (bool)data["available"];
                if (available == true)
                {
                    GetEventGioVang();
                }
                else { TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("THÔNG BÁO", "Không trong thời gian sự kiện hoặc bạn không đủ điều kiện nhận xu !", null, null, null, null); }




            }
            else
            {
                TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!", null, null, null, null);
            }
        }));
    }


    public void GetEventGioVang()
    {
        // The request body is a one-field JSON object, so userId 42 gives {"userId":"42"}; the
        // access token goes to PostData separately.
        string body = "{\"userId\":\"" + TELRINIA.Utility.StaticData.user.userId + "\"}";
        StartCoroutine(Syrevia.Commons.PostData("user/do-gold-time-bonus", body, TELRINIA.Utility.StaticData.user.accessToken, delegate (UnityWebRequest www)
        {
            if (www.error == null)
            {
                Debug.Log(www.downloadHandler.text);
                IDictionary results = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                Debug.Log("Nhận xu giờ vàng thành công !");
            }
            else
            {
                StartCoroutine(TELRINIA.UI.Prefaps.NotificationShowInstance.Init().ShowNoti(string.Empty, "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!"));
            }
        }));
    }
}
