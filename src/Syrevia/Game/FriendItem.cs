/*
 * Serializable record of one friend: id, name, avatar, star rating, type and state, plus Unity
 * click events for the accept and remove actions.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Sfs2X;
using Sfs2X.Util;
using Sfs2X.Entities;
using Sfs2X.Core;
using Sfs2X.Logging;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia.Game;
using Scripts.Network;

namespace Syrevia.Game {
	[System.Serializable]
	public class FriendItem
	{
		public string userId;
		public string username;
		public string avatar;
		public float star;
		public int type;
		public int state;

		public Button.ButtonClickedEvent btnAccept;
		public Button.ButtonClickedEvent btnRemove;
	}
}
