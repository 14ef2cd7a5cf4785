/*
 * Creates the shared message dialog from a Resources prefab on first use, and again after the
 * previous one is destroyed, since a destroyed Unity object compares equal to null.
 */
using UnityEngine;

namespace TELRINIA.UI.Prefaps
{
public class ModalDialogInstance : MonoBehaviour {
		
    private static ModalDialog _instance;
			
    /// Instance manager
    public static ModalDialog Instance
    {
        get
        {
            if (_instance == null)
            {
                return Init();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Init instance of ModalDialog
    /// </summary>
    /// <returns>ModalDialog Instance</returns>
    public static ModalDialog Init ()
    {
		// When the HUD canvas exists and its parent is active, the dialog survives scene loads and
		// draws at sorting order 4.
		if (Syrevia.HUDCanvas.Instance != null && Syrevia.HUDCanvas.Instance.gameObject.transform.parent.gameObject.activeInHierarchy == true) {
			GameObject go = Instantiate (Resources.Load<Canvas>("Prefaps/ModalDialog")).gameObject;
            DontDestroyOnLoad (go.transform);
			go.gameObject.GetComponent<Canvas> ().sortingOrder = 4;
			_instance = go.transform.GetComponent<ModalDialog> ();
			go.SetActive (true);
		} else {
			GameObject go = Instantiate (Resources.Load<Canvas> ("Prefaps/ModalDialog")).gameObject;
			_instance = go.transform.GetComponent<ModalDialog> ();
			go.SetActive (true);
		}
        return _instance;
    }
}
 


}
