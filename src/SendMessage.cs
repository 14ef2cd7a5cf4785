/*
 * Posts a support message for the signed-in user. SendOnClick checks a cooldown against a Unix
 * timestamp kept in PlayerPrefs under "Time", then sends the fields as JSON with the access token
 * in a coroutine. The callback reads statusCode from the MiniJSON reply and clears both inputs
 * after any server reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Syrevia;
using TELRINIA.Utility;
using Facebook.MiniJSON;
using TELRINIA.UI.Prefaps;

public class SendMessage : MonoBehaviour {
	public Text txtHeaderMess;
	public Text txtContentMess;
	public Text txtNotify;
	public InputField HeaderMess;
	public InputField ContentMess;
	/// <summary>
	/// Only hides the panel, so the typed text stays in the fields.
	/// </summary>
	public void CloseOnClick()
	{
		this.gameObject.SetActive (false);
	}
	public void SendOnClick()
	{
		DateTime utcNow = DateTime.UtcNow;
		TimeSpan t = utcNow.Subtract(new DateTime(1970,1,1));
		int unixTimestamp = (int)(t.TotalSeconds);
		// A missing key yields 0, so the first send always passes; a saved 1000 with now at 1090
		// gives 90, which is still blocked.
		int time = PlayerPrefs.GetInt ("Time");
		int counter = (unixTimestamp - time);
		Debug.Log (counter);
		Debug.Log (unixTimestamp);
		if(counter < 120)
		{
			txtNotify.text ="Bạn mới gửi tin nhắn.Vui lòng đợi ít phút!!!";
		}else{
			if(txtContentMess.text == string.Empty)
			{
				txtNotify.text ="Bạn chưa nhập nội dung!!!";
			}else{
				txtNotify.text = "Vui lòng đợi trong ít phút!!!";
				SendMessJsonBody message = new SendMessJsonBody ();
				message.userId = StaticData.user.userId;
				message.subject = txtHeaderMess.text;
				message.body = txtContentMess.text;

				StartCoroutine (Syrevia.Commons.PostDataBlaze ("/user/mail-to-system", JsonUtility.ToJson (message), StaticData.user.accessToken, (www) => {
					if (www.error == null)
					{
						Debug.Log(www.downloadHandler.text);
						Dictionary<string, object> blazeAPIMsgDic = (Dictionary<string,object>)Json.Deserialize(www.downloadHandler.text);
						string statusCode = blazeAPIMsgDic ["statusCode"].ToString ();
						if(statusCode == "Ok")
						{
						txtNotify.text = "Gửi thư thành công!!!";
						// The cooldown starts only after the server replies Ok, so a failed send
						// can be retried at once.
						PlayerPrefs.SetInt("Time",unixTimestamp);

						}else{
							txtNotify.text = "Gửi thất bại.Vui lòng kiểm tra lại!!!";
						}
						HeaderMess.text = string.Empty;
						ContentMess.text = string.Empty;
					}else{
						ModalDialogInstance.Init()
							.Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!",
								  null, null, null, null);
						return;
					}
				}));
			}
			
		}
	}
}
