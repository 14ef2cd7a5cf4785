/*
 * Fields of the guest-login request, turned into JSON and posted when a player plays as guest.
 */
using TELRINIA.Entities;
using UnityEngine;

namespace TELRINIA.UI.Login {
	public class JsonLoginNow : MonoBehaviour {
		
		public string deviceId;
		public string displayName;
		public string phoneNumber;
		public string partnerId;
		public ClientInfo clientInfo;
		public string ski;
		public long time;

	}
}
