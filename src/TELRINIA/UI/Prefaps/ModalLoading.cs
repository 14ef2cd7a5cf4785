/*
 * Keeps one lazily created loading spinner for the whole app. Show activates it and turns its
 * image by -3.6 degrees about z each frame, 100 frames per full turn. Hide stops the spin and
 * deactivates it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace TELRINIA.UI.Prefaps
{
	public class ModalLoading : MonoBehaviour
	{
		#region Variable

		private static ModalLoading m_Instance;

		private static UnityEngine.UI.Image sprite;

		private static Coroutine cWaiting;

		#endregion

		#region Main Flow

		void OnEnable()
		{
			transform.SetAsLastSibling();
		}

		#endregion

		#region Static Function

		static ModalLoading Instance
		{
			get 
			{
				if(m_Instance == null)
				{
					Canvas canvas = Instantiate(Resources.Load<Canvas>("Prefaps/ModalLoading"));
					canvas.name = "Loading";
					// The component sits two levels below the canvas root, and its parent is the
					// object that is shown and hidden.
					m_Instance = canvas.transform.GetChild (0).GetChild (0).GetComponent<ModalLoading> ();
					sprite = m_Instance.gameObject.GetComponent<UnityEngine.UI.Image>();
				}
				return m_Instance;
			}
		}

		public static void Show()
		{
			Instance.startLoading ();
		}

		public static void Hide()
		{
			Instance.stopLoading ();
		}

		#endregion

		#region Private Function

		void stopLoading()
		{
			if(cWaiting != null){
				StopCoroutine(cWaiting);
			}
			transform.parent.gameObject.SetActive (false);
		}

		void startLoading()
		{
			gameObject.transform.parent.parent.SetAsLastSibling ();
			// Stopping the old coroutine first keeps repeated Show calls from stacking rotation
			// speed.
			if(cWaiting != null){
				StopCoroutine(cWaiting);
			}
			transform.parent.gameObject.SetActive (true);
			cWaiting = StartCoroutine (loading ());
		}
		
		IEnumerator loading()
		{
			while(true)
			{
				sprite.GetComponent<Transform>().Rotate(new Vector3(0,0,-3.6f));
				yield return null;
			}
		}
		#endregion
	}
}
