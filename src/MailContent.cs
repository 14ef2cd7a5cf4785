/*
 * Shows one opened mail and acts on it: SetViewMail fills the view, UpdateMail posts state 1 for
 * the mail's ids, and DeleteMail posts a batch delete. Going back or a successful delete clears
 * the rows under PanelItemBox, asks the MailBoxDialog object's MailDialogControl to fetch the
 * inbox again, and switches from the content view to the list.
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
/// Request body for the state change; UpdateMail always sends state 1.
/// </summary>
[Serializable]
public class MailContentJson{
    public string userId;
	public List<string> mailIds;
	public int state;
}
public class MailContent : MonoBehaviour {
	public 	GameObject btnBack;
	public 	GameObject contentMail;
	public	GameObject listMail;
	public Transform PanelItemBox;
	public	GameObject deleteContentmail;
	private	string QuestId;
	public	Text contentText,titleText,dateText;
    private List<string>mailDelete;
    private string stypeIdUser;
   
	public void SetViewMail(string title, string content,string date,List<string>mailId,string stypeId){
		titleText.text = title;
		contentText.text = content;
		dateText.text = date;
        mailDelete = mailId;
        stypeIdUser = stypeId;
        // Mail whose sender id is the literal "[all]" hides the delete button; every other value
        // shows it.
        if(stypeIdUser =="[all]"){
            deleteContentmail.SetActive(false);
        }else{
            deleteContentmail.SetActive(true);
        }

	}
	public void ClickBack(){
		// Old rows are removed before the refetch because GetMailBox only adds rows and never
		// clears PanelItemBox itself.
		foreach (Transform item in PanelItemBox)
		{
			Destroy(item.gameObject);	
			}
			// GameObject.Find only returns an active object, so the mailbox dialog must still be
			// active here.
			GameObject.Find("MailBoxDialog").GetComponent< MailDialogControl >().GetMailBox();
		btnBack.SetActive(false);
		contentMail.SetActive(false);
		listMail.SetActive(true);
        Debug.Log("click back");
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
			listMail.SetActive(true);
            foreach (Transform item in PanelItemBox)
		{
			Destroy(item.gameObject);	
			}
			GameObject.Find("MailBoxDialog").GetComponent< MailDialogControl >().GetMailBox();
		btnBack.SetActive(false);
		contentMail.SetActive(false);
      
      }else{
          
          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        return;
      }
      }));
		
		}
    public void UpdateMail(List<string>mailId){
        
	 MailContentJson mailUpdate = new MailContentJson {
		 userId = TELRINIA.Utility.StaticData.user.userId,
		 mailIds = mailId,
		 state = 1
	 };
     
			  StartCoroutine(Commons.PostDataBlaze("user/batch-update-mail-state", JsonUtility.ToJson(mailUpdate), StaticData.user.accessToken, www => {
		 	if(www.error == null)
          {
	        Debug.Log(www.downloadHandler.text);
	        IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
      
      }else{
          
          ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
        return;
      }
      }));

	}
}
