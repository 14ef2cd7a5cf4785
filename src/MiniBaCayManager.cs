/*
 * Runs a mini-game panel over a SmartFox connection. ShowPopup takes the shared connection,
 * registers ResponseReceived for extension responses and requests the game state, while
 * Quay_OnClick sends a spin request at the current bet. FixedUpdate calls ProcessEvents each step,
 * and ResponseReceived routes the state reply to LoadState and the result reply to ShowResult.
 * Both handlers show the server message in a dialog when statusMini is false, and OnDisable
 * unregisters the handler.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Sfs2X.Requests;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using System;

public class MiniBaCayManager : MonoBehaviour {


	private Sfs2X.SmartFox sfs;
	/// <summary>
	/// Bet sent with every request; nothing here changes it, so it stays 200.
	/// </summary>
	private double mucCuoc = 200;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void FixedUpdate() {
		if (sfs != null) {
			sfs.ProcessEvents();
		}
	}

	// Closed or destroyed: the panel stops listening, so other games' replies are not shown here.
	void OnDisable() {
		if (sfs != null) {
			sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(ResponseReceived));
		}
	}

	void ResponseReceived(BaseEvent evt) {
		string cmdId = (string)evt.Params["cmd"];
		ISFSObject param = (ISFSObject)evt.Params["params"];

		switch (cmdId) {
			case "MINI_POKER_GET_STATE":
				{
					LoadState(param);
				}
				break;

			case "MINI_POKER_KQ":
				{
					ShowResult(param);
				}
				break;
		}
	}

	public void ShowPopup() {
		// Without an initialized connection sfs stays null, so GetState and Quay_OnClick send
		// nothing.
		if (!Scripts.Network.ConnectionManager.IsInitialized) {
			return;
		}
		sfs = Scripts.Network.ConnectionManager.Connection;

		// listen case
		sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(ResponseReceived));
		sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, new EventListenerDelegate(ResponseReceived));

		GetState();
	}

	public void GetState() {
		if (sfs != null) {
			Debug.Log("Send request: MINI_POKER_GET_STATE");
			SFSObject req = SFSObject.NewInstance();
			req.PutDouble("mucCuoc", mucCuoc);
			req.PutUtfString("miniGame", "poker");
			req.PutUtfString("cmd", "MINI_POKER_GET_STATE");
			sfs.Send(new ExtensionRequest("MINI_POKER_GET_STATE", req));
		}
	}

	private void LoadState(ISFSObject pars) {
		string message = pars.GetUtfString("message");
		if (!pars.GetBool("statusMini")) {
			// A false statusMini ends handling after the server message is shown; the rest of the
			// reply is not read.
			TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show(message);
			return;
		}

		// The bet list and the selected bet are only logged; the dialog shows the jackpotBanker
		// amount.
		List<int> listRate = pars.GetIntArray("dsMucCuoc").ToList();
		string rateStr = string.Empty;
		for (int i = 0; i < listRate.Count; i++) {
			rateStr += listRate[i] + ",";
		}
		Debug.Log("cac muc cuoc: " + rateStr);
		Debug.Log("muc cuoc dang chon (button muc cuoc dang focus): " + pars.GetDouble("mucCuoc"));

		Double jackpot = pars.GetDouble("jackpotBanker");
		TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show("Số tiền trong hũ: " + jackpot + " SAO");
	}

	public void Quay_OnClick() {
		Debug.Log("click quay");
		if (sfs != null) {
			SFSObject req = SFSObject.NewInstance();
			req.PutDouble("mucCuoc", mucCuoc);
			req.PutUtfString("miniGame", "poker");
			req.PutUtfString("cmd", "MINI_POKER_QUAY");
			sfs.Send(new ExtensionRequest("MINI_POKER_QUAY", req));
		}
	}

	void ShowResult(ISFSObject pars) {
		string message = pars.GetUtfString("message");
		if (!pars.GetBool("statusMini")) {
			TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show(message);
			return;
		}

		var cards = pars.GetIntArray("MiniPokerCards").ToList();
		string cardStr = string.Empty;
		for (int i = 0; i < cards.Count; i++) {
			// Ids from 52 up are shifted down by 52, so 57 becomes 5.
			if (cards[i] >= 52) {
				cards[i] -= 52;
			}
			cardStr += cards[i] + ",";
		}
		int type = pars.GetInt("Mini3CayScore");
		double betVal = pars.GetDouble("mucCuoc");
		double cash = pars.GetDouble("cash");
		double userCash = pars.GetDouble("userCash");
		Debug.Log(message + "\n" + cardStr + "\nmức cược " + betVal + "\nKết quả: " + message + "\nĐược " + cash 
			+ " xu\nSố tiền hiện có " + userCash);
		TELRINIA.UI.Prefaps.ModalDialogInstance.Init().Show(message + "\n" + cardStr);
	}

	private string getCardName(int cardId) {
		// Each rank spans four ids, and the remainder picks the suit: id 0 is Át Bích, and id 5
		// gives number 1 + 5/4 = 2 with suit 5%4 = 1, "2 Chuồn"; id 51 gives "13 Rô".
		int number = 1 + cardId/4;
		int attr = cardId%4;
		string attrStr = string.Empty;
		switch (attr) {
			case 0: attrStr = "Bích";
				break;
				case 1: attrStr = "Chuồn";
				break;
				case 2: attrStr = "Cơ";
				break;
				case 3: attrStr = "Rô";
				break;
		}
		if (number == 1) {
			return string.Format("Át {0}", attrStr);
		} 
		return string.Format("{0} {1}", number, attrStr);
	}
		
}
