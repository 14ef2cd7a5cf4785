/*
 * Defines one inbox row and the JSON body for deleting mail. A row is filled by SetItemMail, opens
 * the shared content view and posts a state update on click, and can delete its own mail or every
 * mail id the mailbox dialog has listed. A single delete drops the id from the dialog's idMail
 * list, delete-all hides the rows, and both then refresh the HUD mail state.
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



/// <summary>
/// Used by both single and bulk delete; mailIds holds the ids sent.
/// </summary>
public class DeleteJsonBody{
	public string userId;
	public List<string> mailIds;
}
public class MailItem : MonoBehaviour {
	
	public 	Text contentMail;
	public 	Text dateMail;
	public	Text	titleMail;
	public	Button clickMail;
	public GameObject deleteItemMail,deleteContentMail;
	public	GameObject btnBack, MailContent,DialogMail;
	public 	Transform ModalContent ;
	MailContent mc;
	public string idMail;
    string stypeIdUser;
	MailDialogControl maildialog;
    List<string>mailDelete;
    string QuestId;
	
	void Start () {
		clickMail.onClick.AddListener(ViewMail);
		// Looked up by object name, so the dialog must be active when this row starts.
		maildialog = GameObject.Find("MailBoxDialog").GetComponent< MailDialogControl >();
		mc = MailContent.GetComponent< MailContent >();
		
	}
	public void SetItemMail (string id,string content, string title, string date,List<string>mailIds,string typeUserId)
	{
		titleMail.text = title;
		contentMail.text = content;
		dateMail.text = date;
		idMail = id;
        mailDelete = mailIds;
        stypeIdUser = typeUserId;
        // A sender id of "[all]" hides this row's delete button.
        if(typeUserId =="[all]"){
            deleteItemMail.SetActive(false);
        }else{
            deleteItemMail.SetActive(true);
        }

	}
	public		void ViewMail(){
		
			// The content panel is activated before UpdateMail because a coroutine cannot be
			// started on an inactive object.
			MailContent.SetActive(true);
			mc.SetViewMail(titleMail.text, contentMail.text,dateMail.text ,mailDelete,stypeIdUser);
            // mailDelete is the one-id list from GetMailBox, so only this mail's state is updated.
            mc.UpdateMail(mailDelete);
			DialogMail.SetActive(false);
			btnBack.SetActive(true);
        
        Debug.Log("click");
	}

	
    public	 void DeleteMail(){
        Debug.Log(mailDelete);


		DeleteJsonBody deleteJson = new DeleteJsonBody { 
		 userId = TELRINIA.Utility.StaticData.user.userId,
		 mailIds = mailDelete
		};
        
		Debug.Log(JsonUtility.ToJson(deleteJson));
        

        StartCoroutine(Commons.PostDataBlaze("/user/batch-delete-mail", JsonUtility.ToJson(deleteJson), StaticData.user.accessToken, www => {
		if(www.error == null)
          {
	        Debug.Log(www.downloadHandler.text);
	        IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
           // The row is destroyed and its id dropped from the dialog's list, so a later delete-all
           // no longer sends it.
           Destroy(this.gameObject);
           maildialog.idMail.Remove(idMail);
           // Refreshed once the server has deleted the mail, so the indicator no longer counts it.
           Syrevia.HUDCanvas.Instance.loadMailState();
      
      }else{
          
          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        return;
      }
      }));
		}
        public	 void DeleteAllMail(){
        DeleteJsonBody deleteAllJson = new DeleteJsonBody { 
		 userId = TELRINIA.Utility.StaticData.user.userId,
		 mailIds = FindObjectOfType<MailDialogControl>().idMail
		};
        Debug.Log(JsonUtility.ToJson(deleteAllJson));
		StartCoroutine(Commons.PostDataBlaze("/user/batch-delete-mail", JsonUtility.ToJson(deleteAllJson), StaticData.user.accessToken, www => {
		 	if(www.error == null)
          {
	            Debug.Log(www.downloadHandler.text);
	            IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
                // transform.parent is the row panel, so this hides every row including this one;
                // they stay in the hierarchy until the dialog clears PanelItemBox.
                foreach (Transform item in transform.parent) { item.gameObject.SetActive(false); }
                // Like single delete, this refresh waits for the server reply.
                Syrevia.HUDCanvas.Instance.loadMailState();
      
        }else{
          
            ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            return;
      }
      }));
      }

}
