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
		// Creates a new prompt on every call; nothing is cached.
		Canvas go = MonoBehaviour.Instantiate(Resources.Load<Canvas>("Prefaps/ModalInputPassword"));
        ModalInputRoomPassword _instancePass = go.transform.GetComponent<ModalInputRoomPassword>();
        go.gameObject.SetActive(true);
        return _instancePass;
    }
}
 


}
