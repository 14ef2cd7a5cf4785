/*
 * Creates a new password prompt from a Resources prefab on every call, without keeping a shared
 * instance, and returns its component.
 */
using UnityEngine;

namespace TELRINIA.UI.Prefaps
{
public class ModalInputRoomPasswordInstance {
	
    /// <summary>
    /// Init instance of ModalInputRoomPassword
    /// </summary>
    /// <returns>ModalInputRoomPassword Instance</returns>
    public static ModalInputRoomPassword Init ()
    {
		Canvas canvas = MonoBehaviour.Instantiate(Resources.Load<Canvas>("Prefaps/ModalInputPassword"));
        ModalInputRoomPassword _instancePass = canvas.transform.GetComponent<ModalInputRoomPassword>();
        canvas.gameObject.SetActive(true);
        return _instancePass;
    }
}
 


}
