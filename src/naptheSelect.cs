/*
 * Toggles two payment tabs: the card tab shows the type and serial fields and swaps the Visa and
 * Card label colours, and the other tab hides both fields and swaps the colours back.
 */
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

public class naptheSelect : MonoBehaviour {
    public GameObject selectTypeC, seriPass;
	public Text Visa, Card;

	public void napthe(){
		selectTypeC.SetActive (true);
		seriPass.SetActive (true);
		Visa.color = Color.black;
		Card.color = Color.white;
	}

	public void visa(){
		seriPass.SetActive (false);
		selectTypeC.SetActive (false);
		Visa.color = Color.white;
		Card.color = Color.black;
	}
}
