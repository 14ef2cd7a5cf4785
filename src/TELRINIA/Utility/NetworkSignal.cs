/*
 * Watches connection quality once the connection manager is ready and a ping address is set. If
 * the device IP has changed, it disconnects and reloads the Games scene. Otherwise, every
 * timeInterval seconds it pings the address and blinks a warning image while pings fail or are
 * slow.
 */
using System;
using System.Net.NetworkInformation;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TELRINIA.Utility;
using UnityEngine.UI;

namespace TELRINIA.Utility {
public class NetworkSignal : MonoBehaviour
{
	public Image imgSignal;
	private Sfs2X.SmartFox sfs = null;

	private string ipAddr;
	void Awake() {
			imgSignal.gameObject.SetActive(false);
			// Lets the checks keep running when the app loses focus.
			Application.runInBackground = true;
	}

	void Start ()
	{
		timeInterval = 5.0f;
			StartCoroutine (PrepareCheckSignal());
	}

	IEnumerator PrepareCheckSignal(){
			while (!Scripts.Network.ConnectionManager.IsInitialized || string.IsNullOrEmpty (Utility.StaticData.IP_PING)) {
				yield return null;
			}
			sfs = Scripts.Network.ConnectionManager.Connection;
			ipAddr = Network.player.ipAddress;
			if (cNetwork != null) {
				StopCoroutine (cNetwork);
			}
			cNetwork = StartCoroutine (CheckNetworkChange ());
	}

	Coroutine cNetwork, cWarning;
	IEnumerator CheckNetworkChange(){
		while (true) {
			string ip = Network.player.ipAddress;
				// The IP comparison runs before each wait, so the first check happens right away.
				if (string.IsNullOrEmpty (ipAddr)) {
					ipAddr = ip;
				} else if(!ipAddr.Equals (ip)) {
					if (sfs != null) {
						sfs.Disconnect();
						sfs = null;
					}
					Debug.Log ("Network changed!");
					AutoFade.LoadLevel("Games");
					break;
				}
				yield return new WaitForSeconds(timeInterval);
			UnityEngine.Ping ping = new UnityEngine.Ping (Utility.StaticData.IP_PING);
				while (!ping.isDone)
					yield return null;
			if (ping.time == -1 || ping.time > 750) {
					Debug.Log ("ping time: " + ping.time);
					imgSignal.gameObject.SetActive (true);
					// The previous blink is stopped before a new one starts on each bad check.
					if (cWarning != null) {
						StopCoroutine (cWarning);
					}
					cWarning = StartCoroutine (ShowWarning());
				} else if (cWarning != null) {
					imgSignal.gameObject.SetActive (false);
					StopCoroutine (cWarning);
				}
		}
	}

	float timeInterval;

		IEnumerator ShowWarning(){
			while (true) {
				var color = imgSignal.color;
				// Alpha follows |sin(4t)| sampled every 0.2 s; at Time.time 0.4 it is about 1.0,
				// and it returns to 0 every 0.785 s.
				imgSignal.color = new Color (color.r, color.g, color.b, Mathf.Abs (Mathf.Sin (Time.time * 4)));
				yield return new WaitForSeconds(0.2f);
			}
		}

}
}
