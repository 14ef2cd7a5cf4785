/*
 * Lazily creates the shared notification view from a Resources prefab. It parents the view beside
 * the HUD canvas when that canvas's parent is active, or under the object named DialogCanvas
 * otherwise.
 */
using UnityEngine;
using TELRINIA.Utility;

namespace TELRINIA.UI.Prefaps{
public class NotificationShowInstance : MonoBehaviour {
		
    private static NotificationShow _instance;
			
	/// Instance manager
	public static NotificationShow Instance
    {
        get
        {
            // A destroyed view compares equal to null, so the next access creates a fresh one.
            if (_instance == null)
            {
                return Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Init instance of NotificationShow
    /// </summary>
    /// <returns>NotificationShow Instance</returns>
    public static NotificationShow Init ()
    {
        if (Syrevia.HUDCanvas.Instance.gameObject.transform.parent.gameObject.activeInHierarchy == true) {
            GameObject go = Instantiate (Resources.Load<GameObject> ("Prefaps/NotificationShow"));
            // Passing false keeps the prefab's local layout instead of its world position.
            go.transform.SetParent (Syrevia.HUDCanvas.Instance.transform.parent, false);
            _instance = go.GetComponent<NotificationShow> ();
        } else {
            GameObject go = Instantiate (Resources.Load<GameObject> ("Prefaps/NotificationShow"));
            go.transform.SetParent (GameObject.Find ("DialogCanvas").transform, false);
            _instance = go.GetComponent<NotificationShow> ();
        }
        return _instance;
    }
}
 


}
