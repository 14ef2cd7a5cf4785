/*
 * A feedback dialog with a single cached instance. Show brings it to the front and grows the panel
 * from zero scale. BtnSendClick rejects empty text, sends the text to the server as a "GUI_GOP_Y"
 * request, clears the field, hides the dialog and shows a modal message. ClosePanel hides the
 * dialog only when the pointer is outside the panel's rectangle. Hide shrinks the panel and
 * deactivates the object afterwards.
 */
using UnityEngine;
using System.Collections;
using Syrevia;
using Sfs2X;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using TELRINIA.UI.Prefaps;

public class GopYDialog : MonoBehaviour
{

    private SmartFox sfs;
    public Button btnSend;
    public InputField txtNoiDung;
    public GameObject gopYDialogObject;
    public bool isCanvasOverlay;

    /// <summary>
    /// Filled on first use by Instance and reused after that.
    /// </summary>
    static GopYDialog dialog;

    public static GopYDialog Instance()
    {
        // Unity's bool test treats a destroyed object as null, so a destroyed cached dialog is
        // looked up again; FindObjectOfType only finds active objects, so this returns null while
        // the dialog is inactive and not cached.
        if (!dialog)
        {
            dialog = (GopYDialog)FindObjectOfType(typeof(GopYDialog));
        }

        return dialog;
    }

    public void Show()
    {
        // Moving to the last sibling makes the dialog draw above its siblings in the same parent.
        transform.SetAsLastSibling();
        this.gameObject.SetActive(true);
        gopYDialogObject.transform.localScale = Vector3.zero;
        StartCoroutine(Commons.MoveObjectToPos(gopYDialogObject, gopYDialogObject.transform.position, Vector3.one, 0.3f, true));
    }

    public void BtnSendClick()
    {
        if (string.IsNullOrEmpty(txtNoiDung.text))
        {
            ModalDialogInstance.Instance.Show("Bạn chưa nhập nội dung góp ý");
            return;
        }


        ISFSObject sfsObject = SFSObject.NewInstance();
        sfsObject.PutUtfString("noiDungGopY", txtNoiDung.text);

        Scripts.Network.ConnectionManager.SendRequest("GUI_GOP_Y", sfsObject);

        txtNoiDung.text = string.Empty;


        // Hide is started as a coroutine and does not block, so the modal message below shows
        // while the panel shrinks.
        StartCoroutine(Hide());


        ModalDialogInstance.Instance.Show("Cám ơn bạn đã đóng góp ý kiến");
    }

    public void ClosePanel()
    {
        RectTransform rect;
        rect = gopYDialogObject.transform.GetComponent<RectTransform>();
        Vector2 touchPosition;
        if (isCanvasOverlay)
        {
            touchPosition = Input.mousePosition;
        }
        else
        {
            // For a non-overlay canvas the corners are world positions, so the screen position is
            // converted through Camera.main before comparing.
            touchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        }

        Vector3[] worldCorners = new Vector3[4];
        rect.GetWorldCorners(worldCorners);
        // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that order,
        // so indexes 0 and 2 give the minimum and maximum corners.
        Vector2 min = worldCorners[0];
        Vector2 max = worldCorners[2];

        if ((touchPosition.x < min.x || touchPosition.x > max.x) || (touchPosition.y < min.y || touchPosition.y > max.y))
            StartCoroutine(Hide());
    }

    public IEnumerator Hide()
    {
        StartCoroutine(Commons.MoveObjectToPos(gopYDialogObject, gopYDialogObject.transform.position, Vector3.zero, 0.3f, true));
        // Waits 0.4 s, longer than the 0.3 given to the scale call, before deactivating the
        // object.
        yield return new WaitForSeconds(0.4f);
        this.gameObject.SetActive(false);
    }
}
