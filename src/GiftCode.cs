/*
 * Redeems a gift code: it checks the entered text, posts the user id and code as JSON with the
 * user's access token, and reports the server's answer in a modal dialog. A statusCode of "Ok"
 * shows the credited amount and clears the fields; any other status shows a rejection message.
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
/// Field names become the JSON keys of the redeem request body.
/// </summary>
[System.Serializable]
public class GiftCodeJs
{
	public	string userId;
	public	string giftCode;
}
public class GiftCode : MonoBehaviour {
	public InputField Pass;
	public Text txtPass;
	public Text txtNotify;
	public void AcceptOnClick(){
		if (txtPass.text == string.Empty) {
			txtNotify.text = "Vui lòng nhập mã Gift Code";
			return;
		} else {
			txtNotify.text = "Vui lòng đợi trong ít phút";}
			// Reached only with non-empty text, since the empty case returns above.
			GiftCodeJs giftCodeJs = new GiftCodeJs { 
			  userId = TELRINIA.Utility.StaticData.user.userId,
			  giftCode = txtPass.text
			};

		StartCoroutine(Syrevia.Commons.PostDataBlaze("/user/do-use-giftcode", JsonUtility.ToJson(giftCodeJs),TELRINIA.Utility.StaticData.user.accessToken, www =>
          {
           if (www.error == null)
              {
            Debug.Log(www.downloadHandler.text);
            IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);
            string statusCode = (data["statusCode"]).ToString();
						if (statusCode == "Ok") {
							// data.amt is converted to double and formatted by GetFriendlyNumber
							// for the message.
							ModalDialogInstance.Init().Show("THÔNG BÁO", "Chúc mừng bạn đã nhận được " + Commons.GetFriendlyNumber(Convert.ToDouble(((IDictionary)data["data"])["amt"])) + " từ GiftCode!!! ");
							Pass.text = string.Empty;
							txtNotify.text = string.Empty;
						} else {
							ModalDialogInstance.Init().Show("THÔNG BÁO", "Gift code không hợp lệ hoặc đã được sử dụng!!! ");
							txtNotify.text = string.Empty;
						}
						}
            else
            {
              ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
            }
          }));
		}
	
}
