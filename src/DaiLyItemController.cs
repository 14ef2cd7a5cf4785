/*
 * Opens a tel: link built from one label's text, or opens the other label's text as a URL.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities;

public class DaiLyItemController : MonoBehaviour {

    public Text txt_phone;
    public Text txt_fbLink; 


    public void call_phone()
    {
        Application.OpenURL("tel://" + txt_phone.text.ToString());
    }

    public void open_fbLink()
    {
        Application.OpenURL((txt_fbLink.text).ToString());
    }
}
