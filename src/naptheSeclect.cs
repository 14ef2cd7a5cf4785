/*
 * Switches between two payment tabs by swapping the Visa and Card label colours. The card tab
 * reveals the type and serial fields, while the other tab requests a list from the Main endpoint's
 * SMS path.
 */
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Syrevia;
using TELRINIA.Utility;
using TELRINIA.UI.Prefaps;
using System;

public class naptheSeclect : MonoBehaviour {
    public GameObject selectTypeC,seriPass;
	public Text Visa,Card;

	public void OnEnable(){
		
		
	}
	public void napthe(){
		selectTypeC.SetActive(true);
		seriPass.SetActive(true);
		Visa.color=Color.black;
		Card.color=Color.white;
		
	}
	public void visa(){

		Visa.color=Color.white;
		Card.color=Color.black;
        Debug.Log("aaaaaaaaaaaaaaa");
		GetSMS();
		}
	public void GetSMS () {
		 Debug.Log("aaaaaaaaaaaaaaa");
        Dictionary<string,string> dict = new Dictionary<string,string>();
       // No parameters are added to the dictionary passed with the path.
       StartCoroutine(Syrevia.Commons.GetDataAPI(Commons.URLEndpoint.Main, "/depo/get-sms-list", dict, www => {
          if(www.error == null)
          {
        Debug.Log(www.downloadHandler.text);
        IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
        IList smsList = (IList)data["data"];
        for (int i = 0; i < smsList.Count; i++)
		{
			// Each list entry is cast to IDictionary, which throws if an entry is not a JSON
			// object.
			IDictionary info = (IDictionary)smsList[i];
		}
      
      }else{
          
          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        return;
      }
      }));
    }
}
