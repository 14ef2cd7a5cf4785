/*
 * Starts push notifications once when the scene starts and shows notifications even while the app
 * is focused. As subscription changes arrive, it keeps the latest push user id in UserData.
 */
using UnityEngine;
using TELRINIA.Utility;

public class OneSignalPlugin : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Initialised with the configured app id and no handler for opened notifications.
		OneSignal.StartInit (Config.ONE_SIGNAL_ID, null).EndInit ();
		OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
		OneSignal.permissionObserver += OneSignal_permissionObserver;
		OneSignal.subscriptionObserver += OneSignal_subscriptionObserver;
		OSPermissionSubscriptionState pushState = OneSignal.GetPermissionSubscriptionState();
		Debug.Log("pushState.subscriptionStatus.subscribed : " + pushState.subscriptionStatus.subscribed);
		Debug.Log("pushState.subscriptionStatus.userId : " + pushState.subscriptionStatus.userId);
	}

	void OneSignal_subscriptionObserver (OSSubscriptionStateChanges stateChanges)
	{
		// An empty or missing id is ignored, so a previously stored id is not overwritten.
		if (!string.IsNullOrEmpty (stateChanges.to.userId)) {
			UserData.SetString (UserData.ONE_SIGNAL_UID, stateChanges.to.userId);
		}
		Debug.Log ("stateChanges: " + stateChanges);
		Debug.Log ("stateChanges.to.userId: " + stateChanges.to.userId);
		Debug.Log ("stateChanges.to.subscribed: " + stateChanges.to.subscribed);
	}

	void OneSignal_permissionObserver (OSPermissionStateChanges stateChanges)
	{
		Debug.Log ("stateChanges.to.status: " + stateChanges.to.status);
	}
	// Update is called once per frame
	void Update ()
	{
	
	}
}
