/*
 * Shows one shared pop-up with a title, a message and up to three buttons, reached through a
 * cached static lookup. Every Show overload passes through to the nine-argument one. That method
 * hides buttons whose text is empty, rebinds each button so the caller's action runs before the
 * panel closes, and grows the content in from zero scale. ClosePanel runs Hide as a coroutine that
 * shrinks the content over 0.3 seconds and then deactivates the panel. The static handle lets the
 * next Show stop a pending close, so the close cannot hide the newly opened panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events; 
using UnityEngine.UI;
using Syrevia;
public class ModalPanel : MonoBehaviour {

	public Text				txtTitle;							// Title text
	public Text alertText;  										//Simple alert text
	public Button btn1;											//First button for the user to click

	public Button btn2;

	public Button btn3;


	public GameObject background;
	public GameObject bottomPanel;
	public GameObject modalPanelObject;							// Save the modal panelObject

    public float Opacity;
	public ModelStyle Style;
	public bool isCanvasOverlay;
	private static ModalPanel modalPanel;						// ModalPanel object
	private static Coroutine hideCoroutine;                      // Coroutine ModalPanel Hide
	/// <summary>
	/// Searches the scene only when the cache is empty or its object was destroyed, because Unity's
	/// bool conversion treats destroyed objects as false. Returns null when no ModalPanel exists.
	/// </summary>
	public static ModalPanel Instance()                         // Find ModalPanel for calls from other scripts
	{
		if (!modalPanel)
		{
			modalPanel = FindObjectOfType(typeof(ModalPanel)) as ModalPanel;     
		}    
		return modalPanel;
	}

    // Type 1: Only message
    public void Show(string mess)
    {
		Show (mess, string.Empty, true, string.Empty, string.Empty,string.Empty, null, null, null);
    }

    // Type 2: Message box and 1 button
    public void Show(string mess, string btnText, UnityAction btnEvent)
    {
		this.Show(mess, string.Empty, false, btnText, string.Empty, string.Empty, btnEvent, null, null);
    }

    // Type 3: Only message and title & button close
    public void Show(string mess, string title)
    {
		this.Show(mess, title, true, string.Empty, string.Empty, string.Empty, null, null, null);
    }

    // Type 4: Show message box with 1 button and title & button close
    public void Show(string mess, string title, bool isShowCloseButton, string btn1Text, UnityAction btn1Event)
    {
		this.Show(mess, title, isShowCloseButton, btn1Text, string.Empty, string.Empty, btn1Event, null, null);
    }

    // Type 5: Show message box with 2 button and title & button close
    public void Show(string mess, string title, bool isShowCloseButton, string btn1Text, string btn2Text, UnityAction btn1Event, UnityAction btn2Event)
    {
		this.Show(mess, title, isShowCloseButton, btn1Text, btn2Text, string.Empty, btn1Event, btn2Event, null);
    }

    // Type 6: Show message box with 3 button and title & button close
	public void Show(string mess, string title, bool isShowCloseButton, string btn1Text, string btn2Text, string btn3Text, UnityAction btn1Event, UnityAction btn2Event, UnityAction btn3Event)
    {
		// A null or empty message shows nothing and leaves any open panel unchanged.
		if (string.IsNullOrEmpty (mess)) {
			return;
		}

		// Stops a close begun by a button or the background, so that its delayed
		// SetActive(false) cannot hide the panel being opened now.
		if(hideCoroutine != null)
		{
			StopCoroutine(hideCoroutine);
		}
		Waiting.Stop ();
		modalPanelObject.SetActive(true);   
		// The first child holds the content. It starts at zero scale so the grow-in tween at the
		// end begins from nothing.
		modalPanelObject.transform.GetChild (0).localScale = Vector3.zero;
        bool isBtn1Show = !string.IsNullOrEmpty(btn1Text);
        bool isBtn2Show = !string.IsNullOrEmpty(btn2Text);
        bool isBtn3Show = !string.IsNullOrEmpty(btn3Text);
		// The bottom bar shows only when at least one button has text. For example, texts "OK",
		// "", "" show the bar with btn1 alone.
		bottomPanel.gameObject.SetActive (isBtn1Show || isBtn2Show || isBtn3Show);
        btn1.gameObject.SetActive(isBtn1Show);
        btn2.gameObject.SetActive(isBtn2Show);
        btn3.gameObject.SetActive(isBtn3Show);
        Color tmpBgColor = modalPanelObject.GetComponent<Image>().color;
        // Only the alpha is replaced by Opacity on each call; the Image's colour channels stay as
        // they were.
        tmpBgColor.a = Opacity;
        modalPanelObject.GetComponent<Image>().color = tmpBgColor;

		Image imgBtn1 = btn1.transform.Find ("Image").GetComponent<Image> ();
		imgBtn1.gameObject.SetActive (true);

		Image imgBtn2 = btn2.transform.Find ("Image").GetComponent<Image> ();
		imgBtn2.gameObject.SetActive (true);
		
		Image imgBtn3 = btn3.transform.Find ("Image").GetComponent<Image> ();
		imgBtn3.gameObject.SetActive (true);
        
		// Btn1
		if (isBtn1Show) {   						
            Text tmpBtnText1 = btn1.GetComponentInChildren<Text>();
            tmpBtnText1.text = btn1Text;
		}

		// Btn2
		if (isBtn2Show) {
            Text tmpBtnText2 = btn2.GetComponentInChildren<Text>();
            tmpBtnText2.text = btn2Text;
            
		}


		// Btn 3
		if (isBtn3Show) {
            Text tmpBtnText3 = btn3.GetComponentInChildren<Text>();
            tmpBtnText3.text = btn3Text;
            
		}
		// Set Event for buttons in screen
		btn1.onClick.RemoveAllListeners();
		if (btn1Event != null) {					
			btn1.onClick.AddListener(btn1Event);
		}
		btn1.onClick.AddListener(ClosePanel); // close popup

		btn2.onClick.RemoveAllListeners();
		if (btn2Event != null) {					
			btn2.onClick.AddListener(btn2Event);
		}
		btn2.onClick.AddListener(ClosePanel); // close popup

		btn3.onClick.RemoveAllListeners();
		if (btn3Event != null) {					
			btn3.onClick.AddListener(btn3Event);
		}
		btn3.onClick.AddListener(ClosePanel); // close popup
		// A missing title falls back to the default heading, and every title is upper-cased.
		if (string.IsNullOrEmpty (title)) {
			txtTitle.text = "Thông báo".ToUpper ();
		} else {
			txtTitle.text = title.ToUpper ();
		}
        
		alertText.text = mess;
		// Placing the panel last among its siblings draws it above the other UI under the same
		// parent.
		transform.SetAsLastSibling ();
		StartCoroutine(Commons.MoveObjectToPos(modalPanelObject.transform.GetChild (0).gameObject,modalPanelObject.transform.GetChild (0).position, Vector3.one,0.3f,true,false,0)); 
    }
	/// <summary>
	/// With no button shown, any trigger closes the panel. With buttons shown, it closes only when
	/// the pointer is outside the content rectangle, so taps inside the box keep it open.
	/// </summary>
	public void ClosePanelTrigger(){
		if (btn1.IsActive () || btn2.IsActive () || btn3.IsActive ()) {
		} else {
			hideCoroutine = StartCoroutine (Hide ());	
			return;
		}
		
		RectTransform tmpRect = modalPanelObject.transform.GetChild (0).GetComponent<RectTransform> ();
		// On an overlay canvas the pointer's screen pixels compare directly with the world
		// corners. Otherwise the pointer is converted through the main camera.
		Vector2 localMousePosition = isCanvasOverlay ? Input.mousePosition : Camera.main.ScreenToWorldPoint (Input.mousePosition);
		Vector3[] worldCorners = new Vector3[4];
		tmpRect.GetWorldCorners (worldCorners);
		// GetWorldCorners gives corner 0 as bottom-left and corner 2 as top-right, so these four
		// tests cover every side of the rectangle.
		if (localMousePosition.x < worldCorners [0].x||localMousePosition.x > worldCorners [2].x ||localMousePosition.y < worldCorners [0].y ||  localMousePosition.y > worldCorners [2].y) {
			hideCoroutine = StartCoroutine (Hide ());	
		}
	}
	public void ClosePanel(){
		hideCoroutine = StartCoroutine(Hide ());
	}
	// Shrinks the panel content from full size to zero, then deactivates the panel
	public IEnumerator Hide(){
		// Resets the scale to full first, so the shrink always starts from one even if the grow-in
		// had not finished.
		modalPanelObject.transform.GetChild (0).localScale = Vector3.one;
		StartCoroutine(Commons.MoveObjectToPos(modalPanelObject.transform.GetChild (0).gameObject,modalPanelObject.transform.GetChild (0).position, Vector3.zero,0.3f,true,false,0)); 
		// Waits the same 0.3 seconds as the tween before deactivating, so the shrink stays visible
		// to the end.
		yield return new WaitForSeconds(0.3f);
		modalPanelObject.SetActive(false);

	}
}
