/*
 * Serializable body with user id, card type, serial and code, whose field names become the JSON
 * keys when serialized.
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


[Serializable]
public class LidJsonBody{
		public	string userId;
		public	string cardType;
		public	string serial;
		public	string code;
    
    }
