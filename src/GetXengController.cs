/*
 * Button handlers that show a passed object, open a configured web page, or hide this panel.
 */
using UnityEngine;

public class GetXengController : MonoBehaviour
{
    #region Button

    public void XengFreeOnClick(GameObject GO)
    {
        GO.SetActive(true);
    }

    public void OpenFanpage()
    {
        Application.OpenURL(TELRINIA.Utility.Config.KW_FANPAGE);
    }

    public void Close()
    {
        // Deactivates the object this component is attached to.
        gameObject.SetActive(false);
    }

    #endregion Button
}
