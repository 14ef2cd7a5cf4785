/*
 * Holds a user id, a zone name and a ClientInfo as public fields, with no behaviour of its own.
 */
using UnityEngine;
using TELRINIA.Entities;

namespace TELRINIA.UI.Game{
public class LoginCodeJson{

	public string userId;
	public string zoneName;
	public ClientInfo clientInfo;
}
}
