/*
 * Requests the user's last 30 game transactions once when the component starts and adds one
 * numbered HistoryIItem row per record under List, all inside the callback with no waits between
 * rows. A failed request shows the same connection-error dialog as the history panel. Three
 * classes follow that only hold public fields: a user id with old and new password, profile
 * details, and a gift code.
 */
using Facebook.MiniJSON;
using Syrevia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class LoadRank : UnityEngine.MonoBehaviour
{
    public Transform List;
    public GameObject HistoryItem;
    void Start()
    {
        loadRank();
    }
    /// <summary>
    /// There is no clearing or loading flag here, so each call appends rows to whatever List
    /// already holds.
    /// </summary>
    void loadRank()
    {
        Dictionary<string, string> query = new Dictionary<string, string>();
        query.Add("userId", TELRINIA.Utility.StaticData.user.userId);
        query.Add("size", "30");
        StartCoroutine(Syrevia.Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "/user/get-last-game-trans", query, delegate (UnityWebRequest www)
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    var jsonDict = Json.Deserialize(www.downloadHandler.text) as IDictionary;
                    var data = jsonDict["data"] as IList;
                    // Row numbers start at 1. Every record needs gameType, roomId, reason, amt and
                    // time.
                    for (int i = 0; i < data.Count; i++)
                    {
                        var dataItem = data[i] as IDictionary;
                        var type = dataItem["gameType"].ToString();
                        var roomId = dataItem["roomId"].ToString();
                        var reason = dataItem["reason"].ToString();
                        var amt = double.Parse(dataItem["amt"].ToString());
                        var time = double.Parse(dataItem["time"].ToString());

                        GameObject UserItem = Instantiate(HistoryItem, transform.position, Quaternion.identity);
                        UserItem.GetComponent<HistoryIItem>().UserItemIndex = i + 1;
                        UserItem.GetComponent<HistoryIItem>().SetUp(roomId, reason, type, amt, time);
                        UserItem.transform.SetParent(List, false);

                    }
                }
                else
                {
                    TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    return;
                }
            }));
    }
}

/// <summary>
/// Serializable lets Unity serialize the public fields of this class.
/// </summary>
[System.Serializable]
public class ChanePassJsonBody
{
    public string userId;
    public string oldPwd;
    public string newPwd;
}
public class UpdateJsonBody
{
    public string userId;
    public string phone;
    public string email;
    public string dob;
    /// <summary>
    /// sex is stored as an integer, not text.
    /// </summary>
    public int sex;
}
[System.Serializable]
public class GiftCodeJson
{
    public string userId;
    public string giftCode;
}
