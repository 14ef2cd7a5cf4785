/*
 * Requests chat history from a SmartFox server extension and turns the reply into message rows in
 * a scrolling list. ShowPopup takes the shared connection, registers ResponseReceived and sends
 * CHAT_HISTORY. The reply clears the list and starts CheckHistory, which waits until the HUD
 * canvas's parent is active before ReceiveMessage builds rows. The "color" table in that reply
 * fills three parallel lists that ReceiveMessage and Send_Message both use to colour names and
 * text by sender type. Send_OnClick sends typed text as CHAT_SEND_MESS, and FixedUpdate pumps
 * queued SmartFox events so these handlers run on the main thread.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.MiniJSON;
using Syrevia.World;
using TELRINIA.PopupSystem;
using TELRINIA.Utility;
using Scripts;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Syrevia.ChatPopup
{
	public class ChatPopupManager : MonoBehaviour
	{
		public GameObject chatPopupPanel;
		public GameObject mainMessagePanel;
		public GameObject listMessagePanel;
		public InputField txtMessage;
		public GameObject taiXiuController;
		private SmartFox sfs;
		private string selectedRoomId;
		/// <summary>
		/// Filled only by ReceiveMessage from the "color" array; the three lists share indices, so
		/// entry j of each describes the same sender type, and new entries are appended on every
		/// history reply.
		/// </summary>
		private List<string> lsColorName = new List<string>();
		private List<string> lsColorTxt = new List<string>();
		private List<string> lsSenderType = new List<string>();
		void Awake()
		{
			// Keeps the player loop running while the app is unfocused, so FixedUpdate keeps
			// pumping network events.
			Application.runInBackground = true;
		}
		void Start()
		{
			ShowPopup();
		}

		void OnEnable()
		{
			// On first activation OnEnable runs before Start, so ShowPopup runs from both and
			// history is requested twice.
			ShowPopup();
		}

		void OnDisable()
		{
			// Clears every row so a later enable rebuilds the list from a fresh history reply
			// instead of stacking on old rows.
			foreach (Transform item in listMessagePanel.transform)
			{
				Destroy(item.gameObject);
			}
		}

		public void ShowPopup()
		{
			Debug.Log("Show popup");
			// Without an initialized connection nothing is requested and sfs keeps its previous
			// value, which is null the first time.
			if (!ConnectionManager.IsInitialized) return;
			sfs = ConnectionManager.Connection;
			// Removing before adding keeps at most one registration of ResponseReceived, however
			// often ShowPopup and Send_OnClick run.
			sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
		
			LoadData();
		}
		public void GetState()
		{
		}
		void ResponseReceived(BaseEvent evt)
		{
			Waiting.Stop();
			string cmd = (string)evt.Params["cmd"];
			SFSObject param = (SFSObject)evt.Params["params"];
			switch (cmd)
			{
				case "CHAT_HISTORY":
					Debug.Log("Sevver đã gửi history");
					// A history reply replaces the list: existing rows are destroyed before the
					// new ones are built.
					foreach (Transform item in listMessagePanel.transform)
					{
						Destroy(item.gameObject);
					}
					// Rows are built later, from a coroutine, because they must wait for the HUD
					// to become active.
					StartCoroutine(CheckHistory(param));
					break;
				// The send reply is only logged; no row is added here, so a sent message appears
				// only through Send_Message or a later history reply.
				case "CHAT_SEND_MESS":
					Debug.Log("Sevver đã gửi");
					break;
				default:
					break;
			}
		}

		

		/// <summary>
		/// Checks about once per frame until the HUD canvas's parent is active, then builds the
		/// rows once and stops; the coroutine ends early if this object is deactivated.
		/// </summary>
		IEnumerator CheckHistory(SFSObject p)
		{
			while (true)
			{
				if (HUDCanvas.Instance.transform.parent.gameObject.activeInHierarchy)
				{
					ReceiveMessage(p);
					yield break;
				}
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}

		/// <summary>
		/// Same polling pattern as CheckHistory, but it runs ShowPopup once the HUD becomes active.
		/// </summary>
		IEnumerator CheckShowPopup()
		{
			while (true)
			{
				if (HUDCanvas.Instance.transform.parent.gameObject.activeInHierarchy)
				{
					ShowPopup();
					yield break;
				}
				yield return new WaitForSeconds(Time.deltaTime);
			}
		}
		void FixedUpdate()
		{
			if (sfs != null)
			{
				sfs.ProcessEvents();
			}
		}

		/// <summary>
		/// Sends an empty parameter object; the command name alone selects the history request.
		/// </summary>
		void LoadData()
		{
			SFSObject param = SFSObject.NewInstance();
			//request the list
			sfs.Send(new ExtensionRequest("CHAT_HISTORY", param));
		}

		void ReceiveMessage(SFSObject pars)
		{
			string jsonString = pars.GetUtfString("message_list");
			// "color" is optional; when present it must be a JSON array of objects, each with
			// type, nameColor and textColor.
			var color = pars.GetUtfString("color");
			if (color != null && color != string.Empty)
			{
				var json = (IList)Json.Deserialize(color);

				if (json != null)
				{
					for (int i = 0; i < json.Count; i++)
					{
						IDictionary dic = json[i] as IDictionary;
						// Each element must be an object holding all three keys, or the dictionary
						// access fails; the values are stored as strings.
						lsSenderType.Add(dic["type"].ToString());
						lsColorName.Add(dic["nameColor"].ToString());
						lsColorTxt.Add(dic["textColor"].ToString());
					}
				}
			}

			// A null or invalid "message_list" makes messageList null, and Count throws.
			var messageList = (IList)Json.Deserialize(jsonString);
			for (int i = 0; i < messageList.Count; i++)
			{
				// Each message object must carry Sender, Time, SenderType and Content.
				IDictionary data = (IDictionary)messageList[i];
				GameObject newSms = null;
				newSms = (GameObject)Instantiate(Resources.Load("Prefaps/Slot/chat_own_item"));
				SmsItem newItem = newSms.GetComponent<SmsItem>();
				newItem.displayName.text = data["Sender"].ToString();
				newItem.datetime.text = "(" + data["Time"].ToString() + ")";
				// The first matching sender type wins: for SenderType "2" matching
				// lsSenderType[1], the row uses lsColorName[1] and lsColorTxt[1]; with no match,
				// displayName stays the plain sender name and the message text is left as the
				// prefab set it.
				for (int j = 0; j < lsSenderType.Count; j++)
				{
					if (data["SenderType"].ToString() == lsSenderType[j])
					{
						// Builds rich text as coloured "Sender: " then coloured content. Sender
						// and content are format arguments, so braces in them are kept as text.
						newItem.message.text = string.Format("<color={0}>{2}: </color><color={1}>{3}</color>", lsColorName[j], lsColorTxt[j], data["Sender"].ToString(), data["Content"].ToString());
						newItem.displayName.text = string.Format("<color={0}>{1}: </color>", lsColorName[j], data["Sender"].ToString());
						break;
					}
				}
				newItem.transform.SetParent(listMessagePanel.transform, false);
				VerticalLayoutGroup vli = listMessagePanel.GetComponent<VerticalLayoutGroup>();
				// Forces a layout pass so the new row has its size and position at once, rather
				// than on the next canvas rebuild.
				Canvas.ForceUpdateCanvases();
				vli.CalculateLayoutInputHorizontal();
				vli.CalculateLayoutInputVertical();

				vli.SetLayoutHorizontal();
				vli.SetLayoutVertical();

				// Each row grows the panel by 1 unit and moves it up by 150, so ten history rows
				// make it 10 units taller and 1500 units higher than before.
				listMessagePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(listMessagePanel.GetComponent<RectTransform>().sizeDelta.x, listMessagePanel.GetComponent<RectTransform>().sizeDelta.y +1);
				listMessagePanel.GetComponent<RectTransform>().localPosition = new Vector3(listMessagePanel.GetComponent<RectTransform>().localPosition.x, listMessagePanel.GetComponent<RectTransform>().localPosition.y +150,
							 listMessagePanel.GetComponent<RectTransform>().localPosition.z);
			}
		}

		public void Hide()
		{
			StartCoroutine(hide());
		}

		/// <summary>
		/// Sends CHAT_DEACTIVED, moves the panel back to its origin over 0.3 s, then waits 0.4 s so
		/// the move ends before the whole object is scaled to zero. Scaling does not disable the
		/// object, so OnDisable does not run and the rows stay.
		/// </summary>
		IEnumerator hide()
		{
			if (sfs != null)
			{
				ISFSObject param = SFSObject.NewInstance();
				sfs.Send(new ExtensionRequest("CHAT_DEACTIVED", param));
			}
			StartCoroutine(Commons.MoveObjectToLocalPos(chatPopupPanel.gameObject, chatPopupPanel.transform.localPosition, Vector3.zero, 0.3f));
			yield return new WaitForSeconds(0.4f);
			transform.localScale = Vector3.zero;
		}

		public void Hide_Popup_Click()
		{
			// The null checks let this popup work without the mini game controller; when one is
			// set, its chat button is shown again and its hide button is hidden.
			if (taiXiuController != null)
			{
				taiXiuController.GetComponent<MiniTaiXiuController>().btnChat.gameObject.SetActive(true);
			}
			
			chatPopupPanel.SetActive(false);
			if (taiXiuController != null)
			{
				taiXiuController.GetComponent<MiniTaiXiuController>().btnHideChat.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Builds one row from userName, message, date_time and userType. Colouring uses the tables
		/// loaded by a history reply, so with no "color" data rows stay uncoloured; unlike
		/// ReceiveMessage, the loop does not stop at a match, so the last matching entry wins.
		/// </summary>
		public void Send_Message(SFSObject pars)
		{
			GameObject newSms = null;
			newSms = (GameObject)Instantiate(Resources.Load("Prefaps/Slot/chat_own_item"));
			SmsItem newItem = newSms.GetComponent<SmsItem>();
			newItem.displayName.text = pars.GetUtfString("userName") + ":";
			newItem.message.text = pars.GetUtfString("message");
			newItem.transform.SetParent(listMessagePanel.transform, false);
			newItem.datetime.text = "(" + pars.GetUtfString("date_time") + ")";

			for (int j = 0; j < lsSenderType.Count; j++)
			{
				if (pars.GetUtfString("userType") == lsSenderType[j])
				{
					newItem.displayName.text = string.Format("<color={0}>{1}:  </color>", lsColorName[j], pars.GetUtfString("userName"));
					newItem.message.text = string.Format("<color={0}>{2}:  </color><color={1}>{3}</color>", lsColorName[j], lsColorTxt[j], pars.GetUtfString("userName"), pars.GetUtfString("message"));
					if (pars.ContainsKey("date_time"))
					{
						newItem.datetime.text = "(" + pars.GetUtfString("date_time") + ")";
					}
				}
			}
			newItem.transform.SetParent(listMessagePanel.transform, false);

			// Lays out the row itself first, so its height is settled before the list arranges its
			// children.
			VerticalLayoutGroup itemLayout = newSms.GetComponent<VerticalLayoutGroup>();
			Canvas.ForceUpdateCanvases();
			itemLayout.CalculateLayoutInputHorizontal();
			itemLayout.CalculateLayoutInputVertical();

			itemLayout.SetLayoutHorizontal();
			itemLayout.SetLayoutVertical();

			VerticalLayoutGroup listLayout = listMessagePanel.GetComponent<VerticalLayoutGroup>();
			Canvas.ForceUpdateCanvases();
			listLayout.CalculateLayoutInputHorizontal();
			listLayout.CalculateLayoutInputVertical();

			listLayout.SetLayoutHorizontal();
			listLayout.SetLayoutVertical();

			// Same adjustment as for history rows: 1 unit taller and 150 units higher for each
			// added row.
			listMessagePanel.GetComponent<RectTransform>().sizeDelta = new Vector2(listMessagePanel.GetComponent<RectTransform>().sizeDelta.x, listMessagePanel.GetComponent<RectTransform>().sizeDelta.y +1);
			listMessagePanel.GetComponent<RectTransform>().localPosition = new Vector3(listMessagePanel.GetComponent<RectTransform>().localPosition.x, listMessagePanel.GetComponent<RectTransform>().localPosition.y + 150,
						 listMessagePanel.GetComponent<RectTransform>().localPosition.z);
		}

		public void Send_OnClick()
		{
			// In play-now mode Commons.needLogin is called instead and nothing is sent.
			if (UserData.GetBool("is_login_play_now", false))
			{
				Commons.needLogin();
				return;
			}
			
			if (!ConnectionManager.IsInitialized) return;

			
			// Registers the response handler here as well, so a reply can be handled even if
			// ShowPopup found no connection earlier.
			sfs = ConnectionManager.Connection;
			sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
			sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
			// Only null or empty text is rejected; text of spaces alone is still sent.
			if (string.IsNullOrEmpty(txtMessage.text))
			{
				return;
			}
			if (sfs != null)
			{
				ISFSObject param = SFSObject.NewInstance();
				param.PutUtfString("message", txtMessage.text);
				//request the list

				sfs.Send(new ExtensionRequest("CHAT_SEND_MESS", param));

				// The input is cleared only after the request is sent, so rejected attempts keep
				// the typed text.
				txtMessage.text = string.Empty;
				Debug.Log("send mess");
			}


		}
	}
}
