// Stand-in for the OneSignal push SDK (2.x API shape): no push service; after EndInit it reports a local
// user id (one GUID per process) as subscribed, raises the observers once per EndInit on the next frame,
// and delivers no notifications.
using System;
using UnityEngine;

public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public class OSPermissionState
{
    public bool hasPrompted;
    public OSNotificationPermission status;
}

public class OSSubscriptionState
{
    public bool userSubscriptionSetting;
    public string userId;
    public string pushToken;
    public bool subscribed;
}

public class OSPermissionStateChanges
{
    public OSPermissionState to, from;
}

public class OSSubscriptionStateChanges
{
    public OSSubscriptionState to, from;
}

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}

public class OneSignal
{
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void PermissionObservable(OSPermissionStateChanges stateChanges);
    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    public class UnityBuilder
    {
        internal string appId;

        public void EndInit()
        {
            Init(appId);
        }
    }

    private static readonly string localUserId = Guid.NewGuid().ToString();
    private static bool initialized;

    public static OSInFocusDisplayOption inFocusDisplayType { get; set; } = OSInFocusDisplayOption.InAppAlert;
    public static event PermissionObservable permissionObserver;
    public static event SubscriptionObservable subscriptionObserver;

    public static UnityBuilder StartInit(string appID, string googleProjectNumber = null)
    {
        return new UnityBuilder { appId = appID };
    }

    private static void Init(string appId)
    {
        initialized = true;
        Debug.Log("OneSignal (local stand-in): initialised for app " + appId + ", user id " + localUserId);
        var go = new GameObject("[OneSignal]") { hideFlags = HideFlags.HideAndDontSave };
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<Notifier>();
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState { permissionStatus = Permission(initialized), subscriptionStatus = Subscription(initialized) };
    }

    private static OSPermissionState Permission(bool granted) =>
        new OSPermissionState { hasPrompted = granted, status = granted ? OSNotificationPermission.Authorized : OSNotificationPermission.NotDetermined };

    private static OSSubscriptionState Subscription(bool subscribed) =>
        new OSSubscriptionState { subscribed = subscribed, userSubscriptionSetting = true, userId = subscribed ? localUserId : null };

    // Raises the state changes of the (local) registration one frame after EndInit, so that observers
    // added right after EndInit hear them, then goes away.
    private class Notifier : MonoBehaviour
    {
        private void Update()
        {
            permissionObserver?.Invoke(new OSPermissionStateChanges { from = Permission(false), to = Permission(true) });
            subscriptionObserver?.Invoke(new OSSubscriptionStateChanges { from = Subscription(false), to = Subscription(true) });
            Destroy(gameObject);
        }
    }
}
