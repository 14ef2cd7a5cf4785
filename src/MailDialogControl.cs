/*
 * Runs the mailbox dialog: enabling it clears old rows, scales the background in, shows the list
 * view and fetches the inbox. GetMailBox turns each mail entry into a MailItem row under
 * PanelItemBox, hands it the content view, list view and back button, and records its id in
 * idMail. Disabling the dialog refreshes the HUD mail state unless the is_login_play_now flag is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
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

/// <summary>
/// Owns the inbox list; idMail holds the ids of the mail listed and feeds delete-all.
/// </summary>
public class MailDialogControl : MonoBehaviour {
    public List<string>idMail = new List<string>();
    public	GameObject goMainBackground;
    public Transform PanelItemBox;
    public GameObject MailBoxtItem;
    public GameObject MailContent;
    public	GameObject MailList;
    public  GameObject backMail;
    private GameObject[]gb;
    void OnEnable () {
        foreach (Transform item in PanelItemBox)
        {
            Destroy(item.gameObject);	
        }
        Show();
    }
    void OnDisable(){
        if(!UserData.GetBool("is_login_play_now")){
        Syrevia.HUDCanvas.Instance.loadMailState();
        }
    }
    public void GetMailBox()
    {	
        Dictionary<string,string> dict = new Dictionary<string,string>();
		dict.Add("userId",TELRINIA.Utility.StaticData.user.userId);
		 StartCoroutine(Syrevia.Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "user/get-mail-inbox", dict, www => {
          if(www.error == null)
          {
        // Each entry must carry subject, body, userId, time and id keys; time is read as
        // milliseconds since the Unix epoch.
        IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
        IList itemMail = (IList)data["data"];
       
        Debug.Log("so mail: " + itemMail.Count);
        idMail.Clear();
        for (int i = 0; i < itemMail.Count; i++)
        {
            IDictionary info = (IDictionary)itemMail[i];
			var mailSubject = info["subject"].ToString();
			var mailContent= info["body"].ToString();
			var userTypeId = info["userId"].ToString();
            Debug.Log("typeUserId: " + userTypeId);
			 var dateTime = ConvertToDateTime(Double.Parse(info["time"].ToString()));
			string mailid = info["id"].ToString();
            // The list is cleared on each fetch, so it holds the ids of the rows shown.
            idMail.Add(info["id"].ToString());
            // Each row gets its own one-element id list, which it later passes to MailContent for
            // the state update and delete.
            List<string>listMailId= new List<string>{mailid};

            
			var itemMailDlg = Instantiate(MailBoxtItem, transform.position, Quaternion.identity);
			itemMailDlg.GetComponent< MailItem >().SetItemMail(mailid,mailContent,mailSubject,dateTime,listMailId,userTypeId);
            // Passing false keeps the prefab's local layout values instead of preserving the world
            // position it was instantiated at.
            itemMailDlg.transform.SetParent(PanelItemBox, false);
            // These references are set right after Instantiate, before the row's Start runs and
            // reads MailContent.
            itemMailDlg.GetComponent< MailItem >().MailContent = MailContent;
            itemMailDlg.GetComponent< MailItem >().DialogMail = MailList;
			itemMailDlg.GetComponent< MailItem >().btnBack = backMail;
		}
      
      }else{
          
          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        return;
      }
      }));
    }

    private string ConvertToDateTime(double ts)
    {
        
     // The epoch value has unspecified kind, which ToLocalTime treats as UTC. For example ts =
     // 90000000 is one day and one hour after the epoch, shifted to the device's time zone and
     // printed as day-month-year.
     System.DateTime dt = new System.DateTime(1970,1,1,0,0,0,0);

     DateTime timeDate= dt.AddMilliseconds(ts).ToLocalTime();
    return timeDate.ToString("dd-MM-yyyy");
    }
   
   public void Show()
	{
		goMainBackground.transform.localScale = Vector3.zero;
		StartCoroutine(Syrevia.Commons.MoveObjectToPos(goMainBackground, goMainBackground.transform.position, Vector3.one, 0.3f, true, false, 0f));
		MailList.SetActive(true);
        MailContent.SetActive(false);
        backMail.SetActive(false);
        GetMailBox();
	}
    public	void ExitMail(){
        // Deactivating first runs OnDisable and its HUD refresh; the rows are destroyed
        // afterwards.
        this.gameObject.SetActive(false);
			foreach (Transform item in PanelItemBox)
			{
				Destroy(item.gameObject);	
			}
    }
}
