/*
 * Each frame this watches for a focused InputField, saves this object's position and starts a
 * coroutine that reads the Android keyboard height and moves the object up when the field's bottom
 * lies below the keyboard. p_currentInput is the shared state: while it is non-null no new field
 * is picked up, and once that field loses focus Update restores the saved position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TELRINIA.UI.Prefaps
{
	public class InputFieldOnScreen : MonoBehaviour
	{
		InputField p_currentInput;
		Vector3 p_originalPosition;

		void Start()
		{
			p_currentInput = null;
		}

		void Update ()
		{
			if (p_currentInput != null) {
				if (!p_currentInput.isFocused) {
					transform.position = p_originalPosition;
					p_currentInput = null;
				}
			} else {
				GameObject currentObj = EventSystem.current.currentSelectedGameObject;

				if (currentObj != null) {
					InputField currentInput = currentObj.GetComponent<InputField> ();

					if (currentInput != null && currentInput.isFocused) {
						p_originalPosition = transform.position;
						p_currentInput = currentInput;

						//Find the world y position of the bottom of rect
						var currentRect = currentInput.transform as RectTransform;
						// The rect's min corner is its bottom-left, so this is the field's lowest
						// world y.
						var posy = currentRect.TransformPoint (currentRect.rect.min).y;
						StartCoroutine (MoveTheViewUp (currentInput, posy));
					}
				}
			}
		}

		IEnumerator MoveTheViewUp(InputField input, float posY)
		{
			//Get the keyboard height
			int keyboardHeight = 0;
			float waitTime = 0.0f;
			// Polls every 0.1 s for roughly half a second; if the height stays 0, the screen
			// bottom is used as the keyboard top.
			while (keyboardHeight == 0 && waitTime < 0.5f) {
				yield return new WaitForSeconds (0.1f);
				waitTime += 0.1f;

				//Bound to keyboard and wait to get height
				using (AndroidJavaClass UnityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
					AndroidJavaObject View = UnityPlayer.GetStatic<AndroidJavaObject> ("currentActivity").Get<AndroidJavaObject> ("mUnityPlayer").Call<AndroidJavaObject> ("getView");

					using (AndroidJavaObject Rct = new AndroidJavaObject ("android.graphics.Rect")) {
						View.Call ("getWindowVisibleDisplayFrame", Rct);

						// Whatever the visible frame lacks is the keyboard, e.g. 1920 − 1200 = 720
						// pixels.
						keyboardHeight = Screen.height - Rct.Call<int> ("height");
					}
				}
			}

			//Find the world y position of the top of keyboard
			var topKeyBoardY = Camera.main.ScreenToWorldPoint(new Vector3(0, keyboardHeight)).y;

			//Find delta y
			//Seems like the unclearly view afterwards is to get delta a little bit lowerer than keyboard
			//Somehow 1.4f is the magical number works
			var delta = 1.4f + topKeyBoardY - posY;

			//Move the current position up
			if (delta > 0) {
				// Moves in local space; the position saved in Update undoes this.
				transform.Translate (0, delta, 0);
			}
		}
	}
}
