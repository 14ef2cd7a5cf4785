/*
 * Shows the player's VIP level, progress and a table of levels, and lets the player exchange VIP
 * points. On enable, RefreshAndLoad clears the list and starts two separate requests. loadVip
 * counts completed tiers from the profile and fills the level text, point text and progress bar.
 * description adds one ItemVip row per level. UpOnClick checks the typed amount against vipPoint
 * from the last profile load, posts the exchange and reloads on success. Request errors show a
 * modal dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Facebook.MiniJSON;

public class VIPController : MonoBehaviour {

    /// <summary>
    /// Body of the exchange request, serialized by JsonUtility into its userId and points fields.
    /// </summary>
    public class VipPointJSON
    {
        public string userId;
        public int points;
    }
    public UnityEngine.UI.Text txtVipPoint;
    public Text txt_Vip_outside;
    public Text txt_Vip_inside;
    public Image Avatar_inside;
    public Image Avatar_outside;
    public Text vipDetails;
    public Text Username_inside;
    public GameObject Vip_Popup;
    /// <summary>
    /// Fraction of the current tier already done, used as the progress bar's fillAmount.
    /// </summary>
    private float percent;
    public Image _percent;
    public Transform ListItem;

    public static VIPController instance;
    /// <summary>
    /// Set to the done points of the last tier loadVip reads. UpOnClick uses it as the upper limit
    /// for an exchange and refuses any exchange when it is 0.
    /// </summary>
    public float vipPoint;

    void OnEnable ()
    {
        RefreshAndLoad();
    }

    void RefreshAndLoad()
    {
        // Existing rows are destroyed before description adds new ones, so refreshing does not
        // duplicate them; Unity performs the Destroy at the end of the frame.
        if(ListItem != null)
        foreach (Transform child in ListItem)
        {
            GameObject.Destroy(child.gameObject);
        }
        if (ListItem != null)
            ListItem.localPosition = new Vector3(ListItem.localPosition.x,0f,ListItem.localPosition.z);
        // Both calls only start coroutines, so their UI updates happen later, when the responses
        // arrive, in either order.
        loadVip();
        
        description();
    }

    public void loadVip()
    {
        
        // Copies the outer avatar sprite to the inner one before the request starts.
        Avatar_inside.sprite = Avatar_outside.sprite;
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", StaticData.user.userId);

        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "user/get-profile", data, (www) =>
        {
            Debug.Log(www.downloadHandler.text);
            if (www.error == null)
            {
               
                int level = 0;
                IDictionary dataResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);

                IDictionary dataVip = (IDictionary)dataResult["data"];
                IList vipLevel = (IList)dataVip["vipCompletionStates"];
                Username_inside.text = dataVip["username"].ToString();
                float requireVipPoint=0;
                // Counts consecutive completed tiers from the start and stops at the first
                // incomplete one, so the point values left are that tier's. For example, states
                // [done, done, not done] give level 2 and the third tier's points; if every tier
                // is completed, the last tier's values remain.
                for (int i = 0; i < vipLevel.Count; i++)
                {
                    IDictionary vip = (IDictionary)vipLevel[i];
                    bool completed = (bool)vip["completed"];
                    vipPoint = float.Parse(vip["donePoints"].ToString());
                    requireVipPoint = float.Parse(vip["requiredPoints"].ToString());
                    if (completed)
                    {
                        level += 1;

                    }
                    else
                    {

                        break;
                    }

                }

                StaticData.VIP_LEVEL = level;
                
                txt_Vip_outside.text = StaticData.VIP_LEVEL.ToString();
                txt_Vip_inside.text = txt_Vip_outside.text;
                // Points are floored for display, so 12.7 of 50 shows (12/50). percent uses the
                // unfloored values: 12.7/50 = 0.254.
                vipDetails.text = "(" + Mathf.FloorToInt(vipPoint) +"/" +  Mathf.FloorToInt(requireVipPoint)   +")";
                percent = vipPoint / requireVipPoint;
                _percent.fillAmount = percent;
            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            }
        }));  
    }

    private Sprite GetSpritById(int id)
    {
        Debug.Log("Sprites/VIP/level" + id);
        // The path is Sprites/VIP/level followed by the id, for example level3 for id 3.
        return Resources.Load<Sprite>("Sprites/VIP/level" + id);
    }

    public void description()
    {

        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("userId", StaticData.user.userId);

        StartCoroutine(Syrevia.Commons.GetDataAPI(Syrevia.Commons.URLEndpoint.Main, "cms/get-vip-levels", data, (www) =>
        {
            Debug.Log("Detail");
            if (www.error == null)
            {
                Debug.Log(www.downloadHandler.text);
                IDictionary dataResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IList description = (IList)dataResult["data"];
                

                if (description.Count > 0)
                {

                    // Each entry's description list is read by position: index 0 for chips, 1 for
                    // points, 2 for prominent. All three must exist.
                    for (int i = 0; i < description.Count; i++)
                    {
                        IDictionary item = (IDictionary)description[i];
                        int level = int.Parse(item["level"].ToString());
                        IList des = (IList)item["description"];
                        string chips = des[0].ToString();
                        string points = des[1].ToString();
                        string prominent = des[2].ToString();                   
                     
                        // A new VipItem prefab is loaded and instantiated for every level.
                        // SetParent with false keeps its local layout values under ListItem.
                        GameObject clone = (GameObject)Instantiate(Resources.Load("Prefaps/PlayerInfo/VipItem"));
                       
                        clone.GetComponent<ItemVip>().SetVip(chips, points, prominent, level);
                        clone.transform.SetParent(ListItem, false);
                       
                    }
                }

            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            }
        }));
    }

    public void CloseOnClick()
    {
        Vip_Popup.SetActive(false);
    }

    public void UpOnClick()
    {
        int points;
        // Text that is not a number leaves points at 0, which the checks below reject.
        int.TryParse(txtVipPoint.text, out points);
        VipPointJSON data = new VipPointJSON
        {
            userId = StaticData.user.userId,
            points = points
        };

        // The checks run in order: no VIP points at all, then an amount outside 1..vipPoint. For
        // example, with vipPoint 120, amounts of 0 or 150 are refused and 50 is sent.
        if (vipPoint == 0)
        {
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Điểm VIP của bạn không đủ để thực hiện giao dịch");
        }
        else if (points <= 0 || points > vipPoint)
            ModalDialogInstance.Init().Show("THÔNG BÁO", "Bạn cần nhập điểm VIP trao đổi hợp lệ!");  
        else {
            StartCoroutine(Syrevia.Commons.PostData("/user/exchange-vip-points", JsonUtility.ToJson(data), StaticData.user.accessToken, (www) =>
            {
                Debug.Log(www.downloadHandler.text);
                // A null or empty error string counts as success. The body must then contain
                // statusCode, and only the value Ok counts as a completed exchange.
                if (www.error == null || www.error == string.Empty)
                {

                    IDictionary dataResult = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                    string status = dataResult["statusCode"].ToString();
                    if (status == "Ok")
                    {
                        // RefreshAndLoad returns once its requests start, so Hide runs right away,
                        // before the reloaded data arrives.
                        TELRINIA.UI.Prefaps.ModalLoading.Show();
                        RefreshAndLoad();
                        TELRINIA.UI.Prefaps.ModalLoading.Hide();
                        ModalDialogInstance.Init().Show("CHÚC MỪNG", "Đổi điểm VIP thành công");

                    }
                    else
                    {
                        ModalDialogInstance.Init().Show("THÔNG BÁO", "Có lỗi xảy ra,vui lòng thử lại sau!");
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
