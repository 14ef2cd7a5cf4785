/*
 * Requests the current user's friend list from the Blaze endpoint each time the panel is enabled,
 * and closes by deactivating itself, so reopening fetches again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Facebook.MiniJSON;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;
using System;



public class ListFriend : MonoBehaviour {
    public Transform PanelItem;
    void OnEnable (){
        LoadFriend();
    }



    void LoadFriend () {
        Dictionary<string,string> dict = new Dictionary<string,string>();
        // The user id is the only entry handed to GetDataAPI along with the path.
        dict.Add("userId",TELRINIA.Utility.StaticData.user.userId);
       StartCoroutine(Syrevia.Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "/user/get-friend-list", dict, www => {
          if(www.error == null)
          {
        Debug.Log(www.downloadHandler.text);
        IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
      
      }else{
          
          // A request error shows the shared connection-error modal and leaves the panel as it is.
          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        return;
      }
      }));
    }

    public void closeOnClick(){
        this.gameObject.SetActive(false);
    } 
}
