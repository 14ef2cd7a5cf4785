/*
 * Holds one event banner's image and text, and opens the shared event popup from it. SetEvent
 * stores the fields and opens the popup at once for a priority-2 event, but only right after login
 * and while a GameController object exists. It then clears LOGIN_TO_GAME, so only the first such
 * banner opens by itself. ButtonEvent_Onclick opens the same popup with the stored fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadImgEvent : MonoBehaviour
{
    public Image ImgAds;
    public string txtTitle;
    public string txtContent;
    public string txtEventType;
    public string txtUrlEvent;


    public void SetImgAdsByUrl(string url)
    {
        // The image loads asynchronously in a coroutine, so ImgAds keeps its old sprite until the
        // download finishes.
        StartCoroutine(Syrevia.Commons.LoadImage(ImgAds, url));
    }

    public void SetEvent(string _txtTitle, string _txtContent, string _eventType, string _eventUrl, int _eventPriority)
    {
        this.txtTitle = _txtTitle;
        this.txtContent = _txtContent;
        this.txtEventType = _eventType;
        this.txtUrlEvent = _eventUrl;
        Debug.Log("txtTitle" + txtTitle);
        if (_eventPriority == 2 && TELRINIA.Utility.StaticData.LOGIN_TO_GAME == true && GameObject.Find("GameController") != null)
        {
            Syrevia.HUDCanvas.Instance.EventContenPanal.SetActive(true);
            LoadEventContent _EventContent = Syrevia.HUDCanvas.Instance.EventContenPanal.gameObject.GetComponent<LoadEventContent>();
            _EventContent.setTextEvent(txtTitle, txtContent, txtEventType, txtUrlEvent);
            TELRINIA.Utility.StaticData.LOGIN_TO_GAME = false;
        }

    }


    public void ButtonEvent_Onclick()
    {
        Debug.Log("On_click__________________________________________");
        // Clicks do nothing while the HUD canvas's parent is inactive in the hierarchy.
        if (Syrevia.HUDCanvas.Instance.transform.parent.gameObject.activeInHierarchy)
        {
            Syrevia.HUDCanvas.Instance.EventContenPanal.SetActive(true);
            LoadEventContent _EventContent = Syrevia.HUDCanvas.Instance.EventContenPanal.gameObject.GetComponent<LoadEventContent>();
            _EventContent.setTextEvent(txtTitle, txtContent, txtEventType, txtUrlEvent);

        }




    }

}
