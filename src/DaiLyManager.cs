/*
 * Refills a list with one row per entry each time the object is enabled. OnEnable clears old rows
 * and resets the list's vertical position, then getData sends the user id and build info to the
 * cms/get-brokers-list endpoint. The callback parses the JSON reply and instantiates one prefab
 * row per element of its data array. If the request failed, it shows an error dialog instead.
 */
using TELRINIA;
using Syrevia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Facebook.MiniJSON;
using TELRINIA.UI;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using TELRINIA.Entities;
using UnityEngine.UI;

public class DaiLyManager : MonoBehaviour
{
    public Transform list;
    public GameObject prefab;
    void OnEnable()
    {
        if (list != null)
        {
            foreach (Transform child in list.transform)
            {
                // Unity defers Destroy to the end of the frame, so removing children while
                // iterating the transform does not disturb the loop.
                Destroy(child.gameObject);
            }
        }
        if (list != null)
        {
            list.localPosition = new Vector3(list.localPosition.x, 0, list.localPosition.z);
        }
        getData();
    }
    private void getData()
    {

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("userId", StaticData.user.userId);
        ClientInfo aClientInfo = new ClientInfo();
        string buildInfo = aClientInfo.buildInfo;

        dic.Add("buildInfo", buildInfo);
        StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Main, "cms/get-brokers-list", dic, (UnityWebRequest www) =>
        {
            if (www.error == null)
            {
                Debug.Log(www.downloadHandler.text);
                IDictionary dict = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                IList lstData = (IList)dict["data"];
                if (lstData.Count > 0)
                {
                    if (lstData != null)
                    {
                        for (int i = 0; i < lstData.Count; ++i)
                        {
                            IDictionary element = (IDictionary)lstData[i];
                            // Row numbers are one-based, so the third element gets "3".
                            string No = (i + 1).ToString();
                            string name = element["name"].ToString();
                            string phone = element["phone"].ToString();
                            string address = element["address"].ToString();
                            string fbLink = element["fbLink"].ToString();
                            var row = Instantiate(prefab, transform.position, Quaternion.identity);
                            // The Text components are filled in the order GetComponentsInChildren
                            // returns them. The prefab therefore needs at least five of them,
                            // arranged as number, name, phone, address and fbLink.
                            row.GetComponentsInChildren<Text>()[0].text = No;
                            row.GetComponentsInChildren<Text>()[1].text = name;
                            row.GetComponentsInChildren<Text>()[2].text = phone;
                            row.GetComponentsInChildren<Text>()[3].text = address;
                            row.GetComponentsInChildren<Text>()[4].text = fbLink;
                            // Passing false keeps the prefab's local position, rotation and scale
                            // relative to list instead of its world placement.
                            row.transform.SetParent(list, false);

                        }
                    }
                }
            }
            else
            {
                ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            }

        }));
    }
}
