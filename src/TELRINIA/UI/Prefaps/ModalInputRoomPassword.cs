/*
 * Prompts for a room password. Show slides the inner Container child down from Screen.height to
 * the local origin in 0.25 seconds. Hide shrinks it to half size and then moves it back up, before
 * passing the typed text to the chosen action and destroying the prompt.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Prime31.GoKitLite;

namespace TELRINIA.UI.Prefaps{
public class ModalInputRoomPassword : MonoBehaviour {
		
		// Use this for initialization
		void Start () {
		}
		
		// Update is called once per frame
		void Update () {
			
		}
		
		public RectTransform container;
		public Button btnCancel;
		public Button btnOK;
		public Text txtTitle;
		public Text txtContent;
		public InputField txtPassword;

		private static ModalDialog _instance;
		
		private UnityAction <string> btnOkAction;
		private UnityAction <string> btnCancelAction ;
		private UnityAction <string> chooseAction = null;
		
		void OnEnable()
		{
			transform.SetAsLastSibling();
		}
		public void Show(string content)
		{
			Show (string.Empty, content, null, null, null, null);
		}
		public void Show (string title, string content, string btnCancelText, UnityAction <string> _btnCancelAction, string btnOkText, UnityAction <string> _btnOkAction)
		{
			// Unlike the message dialog, an empty title or content leaves the prefab's text as it
			// is.
			if(!string.IsNullOrEmpty(title)){txtTitle.text=title;}
			if(!string.IsNullOrEmpty(content)){txtContent.text=content;}
			if(string.IsNullOrEmpty(btnOkText) && string.IsNullOrEmpty(btnCancelText)){
				btnOkText="OK";
			}

			if(string.IsNullOrEmpty(btnOkText)){
				btnOK.transform.parent.gameObject.SetActive(false);
			}else{
				btnOK.transform.GetChild(0).GetComponent<Text>().text=btnOkText;
			}

			if(string.IsNullOrEmpty(btnCancelText)){
			btnCancel.transform.parent.gameObject.SetActive(false);
			}else{
				btnCancel.transform.GetChild(0).GetComponent<Text>().text=btnCancelText;
			}
			btnCancelAction = _btnCancelAction;
			btnOkAction = _btnOkAction;
			
			container.gameObject.SetActive(true);
			Transform con = container.Find("Container");
			
			// Scale and position are set before the slide, so it always starts at full size from
			// the top edge.
			con.localScale = new Vector3(1, 1, 1);
			con.localPosition = new Vector3(0, Screen.height, 0);
			
			GoKitLite.instance.localPositionTo(con, 0.25f, new Vector3(0, 0, 0), false).setCompletionHandler(delegate {
			});
		}
		
		/// <summary>
		/// Set on the first Hide and never cleared, since the prompt is destroyed afterwards.
		/// </summary>
		bool hiding = false;
		public void Hide()
		{
			hiding = true;
			Transform con = container.Find("Container");
			
			GoKitLite.instance.scaleTo(con, 0.3f, new Vector3(0.5f, 0.5f, 1), false).next(GoKitLite.TweenType.Position, 0.4f, new Vector3(0, Screen.height, 0), true).setCompletionHandler(delegate {
				// The action runs only after both tweens finish, so CancelClick and OkClick may
				// assign chooseAction after calling Hide; it receives the field's current text.
				if(this.gameObject != null)
				{
					if (chooseAction != null) {
						chooseAction (txtPassword.text);
					}
					Destroy (this.gameObject);
				}
			});
		}
		
		public void CancelClick()
		{
			// Only the first click hides the prompt and chooses its action.
			if(hiding)
				return;
			Hide ();
			chooseAction = btnCancelAction;
		}
		
		public void OkClick()
		{
			if(hiding)
				return;
			Hide ();
			chooseAction = btnOkAction;
		}
	}
}
