/*
 * Holds two serializable records that pair a button label or icon code with a click event for the
 * Inspector, plus a chat panel that sends public SmartFox messages. ChatManager takes the shared
 * connection in Start, subscribes to public messages (the handler does nothing) and unsubscribes
 * in OnDestroy, while FixedUpdate pumps queued events. Submitting text or a quick chat sends a
 * PublicMessageRequest tagged isIcon=false and then collapses the panel. Show and Hide animate the
 * panel's first child, and the emoticon and quick chat buttons swap their sprites and which list's
 * parent is visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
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

namespace Syrevia
{
	[Serializable]
	public class QuickChatItem
	{
		public string buttonName;

		//Su kien click tin nhan nhanh
		public Button.ButtonClickedEvent quickChatClick;
	}

	[Serializable]
	public class ChatIconItem
	{
		//Icon text code
		public string iconCode;

		//Su kien click icon chat
		public Button.ButtonClickedEvent IconButtonClick;
	}

	public class ChatManager : MonoBehaviour
	{
		//Panel cuoi cua nut chat
		public GameObject _panelContent;

		//Panel quick chat
		public GameObject _panelQuickChatList;

		//Panel emoticon chat
		public GameObject _panelEmoticonList;

		//Nut submit chat
		public Button _btnSubmit;

		public Button _btnEmo;
		public Button _btnQuickChat;

		//Text id chat
		public Text _txtChatList;

		//Group id chat
		public GameObject _listChatPanel;

		public InputField _txtChatContent;

		private SmartFox sfs;


		void Awake()
		{
			Application.runInBackground = true;
		}

		void Start()
		{
			// Without an initialized connection sfs stays null, so no listener is added and
			// FixedUpdate does nothing.
			if (!ConnectionManager.IsInitialized) return;

			sfs = ConnectionManager.Connection;

			//add event
			sfs.AddEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
			//Auto scroll bottom
			ScrollRect listChatPanel = _listChatPanel.GetComponent<ScrollRect>();
			// Starts the chat list scrolled to its end.
			listChatPanel.ScrollToBottom();
		}

		void FixedUpdate()
		{
			if (sfs != null)
			{
				sfs.ProcessEvents();
			}
		}

		// The shared connection outlives this chat, so its listener goes with it.
		void OnDestroy()
		{
			if (sfs != null)
			{
				sfs.RemoveEventListener(SFSEvent.PUBLIC_MESSAGE, OnPublicMessage);
			}
		}

		#region "button control"
		//Do nhan vao button submit
		void DoQuickChat(string msg)
		{
			ISFSObject param = new SFSObject();
			param.PutBool("isIcon", false);
			// The isIcon flag marks the text as a plain message and not an icon code.
			sfs.Send(new PublicMessageRequest(msg, param));
			StartCoroutine(Hide());
		}

		void OnPublicMessage(BaseEvent evt)
		{
		}

		//delay khi chat
		void SetSubmitChatEnable(bool enable)
		{
			_btnSubmit.enabled = enable;
		}

		/// <summary>
		/// Disables the submit button for 3 seconds and then enables it again; a disabled Button
		/// component ignores clicks.
		/// </summary>
		IEnumerator ChatDelay()
		{
			SetSubmitChatEnable(false);
			yield return new WaitForSeconds(3);
			SetSubmitChatEnable(true);
		}

		//Nut close Bot chat form
		public void ChatClose_OnClick()
		{
			RectTransform bgTransform = _panelContent.transform.GetChild(0).GetComponent<RectTransform>();
			Vector2 pointer = Input.mousePosition;
			Vector3[] worldCorners = new Vector3[4];
			bgTransform.GetWorldCorners(worldCorners);
			// Closes only when the pointer is outside the first child's rectangle: with corners
			// (100,100) and (500,400), a click at (600,200) has x > 500 and hides the panel, while
			// one at (300,200) leaves it open.
			if (pointer.x < worldCorners[0].x || pointer.x > worldCorners[2].x || pointer.y < worldCorners[0].y || pointer.y > worldCorners[2].y)
			{
				StartCoroutine(Hide());
			}
		}

		//Nut submit chat form
		public void ChatSubmit_OnClick()
		{
			string msg = _txtChatContent.text;
			// An empty field sends nothing and keeps the panel open; text of spaces alone is still
			// sent.
			if (msg.Length == 0) return;
			_txtChatContent.text = string.Empty;
			ISFSObject param = new SFSObject();
			param.PutBool("isIcon", false);
			sfs.Send(new PublicMessageRequest(msg, param));
			StartCoroutine(Hide());
		}

		public void Emoticon_OnClick()
		{
			_btnEmo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Button/gameplay-emo-active");
			_btnQuickChat.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Button/gameplay-chat");
			// The lists are toggled through their parents, the objects that hold the ScrollRects
			// Show looks up.
			_panelEmoticonList.transform.parent.gameObject.SetActive(true);
			_panelQuickChatList.transform.parent.gameObject.SetActive(false);
		}

		public void QuickChat_OnClick()
		{
			_btnEmo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Button/gameplay-emo");
			_btnQuickChat.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Button/gameplay-chat-active");
			_panelEmoticonList.transform.parent.gameObject.SetActive(false);
			_panelQuickChatList.transform.parent.gameObject.SetActive(true);
		}

		#endregion

		#region "Game Popup"
		public void Show()
		{
			_panelContent.SetActive(true);
			_panelContent.transform.GetChild(0).localScale = new Vector3(1, 0, 1);
			StartCoroutine(Commons.MoveObjectToLocalPos(_panelContent.transform.GetChild(0).gameObject, _panelContent.transform.GetChild(0).localPosition, Vector3.one, 0.3f));
			ScrollRect contentPanel = null;


			// Whichever list's parent is active is scrolled to its top, so the panel always
			// reopens at the start of the visible list.
			if (_panelEmoticonList.transform.parent.gameObject.activeSelf)
			{
				contentPanel = _panelEmoticonList.transform.parent.GetComponent<ScrollRect>();

			}
			else
			{
				contentPanel = _panelQuickChatList.transform.parent.GetComponent<ScrollRect>();
			}


			contentPanel.ScrollToTop();
		}

		/// <summary>
		/// A coroutine, so it has effect only when started with StartCoroutine; the 0.4 s wait lets
		/// the 0.3 s animation finish before the panel is deactivated.
		/// </summary>
		public IEnumerator Hide()
		{
			_panelContent.transform.GetChild(0).localScale = Vector3.one;
			StartCoroutine(Commons.MoveObjectToLocalPos(_panelContent.transform.GetChild(0).gameObject, _panelContent.transform.GetChild(0).localPosition, new Vector3(1, 0, 1), 0.3f));

			yield return new WaitForSeconds(0.4f);
			_panelContent.SetActive(false);
		}
		#endregion
	}
}
