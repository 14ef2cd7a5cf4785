/*
 * Shows a one- or two-button message dialog whose container Image fades in with a GoKitLite tween.
 * Hide fades it out and, when that tween completes, runs the clicked button's action and destroys
 * the dialog object. A static flag in StaticData is true while a dialog is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Prime31.GoKitLite;

namespace TELRINIA.UI.Prefaps
{
	public class ModalDialog : MonoBehaviour {

		public RectTransform container;
		public Button btnCancel;
		public Button btnOK;
		public Text txtTitle;
		public Text txtContent;

		private static ModalDialog _instance;

		private UnityAction btnOkAction = null;
		private UnityAction btnCancelAction = null;
		private UnityAction chooseAction = null;

		private bool showing;

		void OnEnable()
		{
			Utility.StaticData.CheckModalDialog = true;
			transform.SetAsLastSibling();
		}
		void OnDisable()
		{
			Utility.StaticData.CheckModalDialog = false;
		}

		public void Show(string content)
		{
			Show (string.Empty, content, null, null, null, null);
		}
		public void Show(string title, string content)
		{
			Show (title, content, null, null, null, null);
		}
		public void Show(string message, string buttonCancelLabel, string buttonOkLabel, UnityAction onButtonOk)
		{
			Show (string.Empty, message, buttonCancelLabel, null, buttonOkLabel, onButtonOk);
		}
		public void Show (string title, string content, string btnCancelText, UnityAction _btnCancelAction, string btnOkText, UnityAction _btnOkAction)
		{
			// Showing a dialog also hides the loading spinner, and it creates that spinner first
			// if it was never shown.
			if(string.IsNullOrEmpty(title)){ title = "THÔNG BÁO";}
            ModalLoading.Hide ();
			txtTitle.text = title;
			displayed = true;
			txtContent.text = content;

			// With both labels empty only an OK button remains. A button with an empty label is
			// hidden by deactivating its parent, and its text lives in its first child.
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

			System.Action<Transform, float> action = (trans, dt) =>
			{
				Image img = trans.GetComponent<Image>();
				Color cl = img.color;
				
				// The show tween reads displayed on every step, so a Hide during the fade-in
				// zeroes alpha instead of raising it. Otherwise alpha grows by the step value up
				// to 0.8.
				if(!displayed)
				{
					cl.a = 0;
					img.color = cl;
				}else{
					float alpha = cl.a;
					alpha += dt;
					if(alpha > 0.8f)
						alpha = 0.8f;
					cl.a = alpha;
					img.color = cl;
				}
			};
			GoKitLite.instance.customAction(container, 0.3f, action).setEaseType(EaseType.Linear).setCompletionHandler(delegate {
			});
		}
		bool displayed = false;
		public void Hide()
		{
			displayed = false;
			System.Action<Transform, float> action = (trans, dt) =>
			{
				Image img = trans.GetComponent<Image>();
				Color cl = img.color;
				float alpha = cl.a;
				alpha -= dt;
				if(alpha < 0)
					alpha = 0;
				cl.a = alpha;
				img.color = cl;
			};
			GoKitLite.instance.customAction(container, 0.3f, action).setEaseType(EaseType.Linear).setCompletionHandler(delegate {
				// chooseAction is read here, after the fade, which is why the click handlers can
				// set it after calling Hide.
				if(this.gameObject != null)
				{
					if (chooseAction != null) {
						chooseAction ();
					}
					Destroy (this.gameObject);
				}
			});
		}
		
		public void CancelClick()
		{
			// Only the first click of a shown dialog hides it and chooses its action.
			if(!displayed)
				return;
			Hide ();
			chooseAction = btnCancelAction;
		}
		
		public void OkClick()
		{
			if(!displayed)
				return;
			Hide ();
			chooseAction = btnOkAction;
		}
	}
}
