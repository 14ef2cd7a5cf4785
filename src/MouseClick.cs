/*
 * Routes left-button input to 2D sprites: on the press frame it picks the frontmost collider under
 * the pointer and sends it MouseDown, then MouseDrag on held frames and MouseUp on release. The
 * pick is only refreshed on a press, so drag and release reach the pressed object even after the
 * pointer leaves it. Each message carries the pick result.
 */
using UnityEngine;

public class MouseClick : MonoBehaviour {

	GameObject leftClickedObject;
	GameObject heldObject;
	
	GetFrontmostRaycastHitResult frontmostRaycastHit;

	bool showDebug = false;

	SpriteRenderer spriteRenderer;
	
	void Update() 
	{
		// The branches exclude each other within a frame, so a press frame sends only MouseDown
		// and never MouseDrag as well.
		if (Input.GetMouseButtonDown(0)) 
		{
			frontmostRaycastHit = GetFrontmostRaycastHit();			
			
			if (!frontmostRaycastHit.nothingClicked) 
			{
				leftClickedObject = frontmostRaycastHit.rayCastHit2D.collider.gameObject;
				
				leftClickedObject.SendMessage("MouseDown", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (Input.GetMouseButton(0)) 
		{
			if (!frontmostRaycastHit.nothingClicked) 
			{
				heldObject = frontmostRaycastHit.rayCastHit2D.collider.gameObject;
				
				heldObject.SendMessage("MouseDrag", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
			}
		}
		else if (Input.GetMouseButtonUp(0)) 
		{
			if (!frontmostRaycastHit.nothingClicked) 
			{
				heldObject = frontmostRaycastHit.rayCastHit2D.collider.gameObject;
				
				heldObject.SendMessage("MouseUp", frontmostRaycastHit, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public struct GetFrontmostRaycastHitResult 
	{
		public RaycastHit2D rayCastHit2D;
		public bool nothingClicked;
	}
	
	private GetFrontmostRaycastHitResult GetFrontmostRaycastHit() 
	{
		GetFrontmostRaycastHitResult result = new GetFrontmostRaycastHitResult();
		
		if (showDebug) 
		{ 
			Debug.Log("GetFrontmostRaycastHit"); 
		}
		
		// The screen position is converted through the main camera, and the z coordinate is
		// dropped when it is assigned to a Vector2.
		Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		// A linecast whose start equals its end returns every collider overlapping that single
		// world point, so stacked sprites all appear and must be ordered by their renderers below.
		RaycastHit2D[] rayCastHit2DArray = Physics2D.LinecastAll(mouseWorldPos, mouseWorldPos);
		
		if (rayCastHit2DArray.Length != 0) 
		{
			int maxSortingLayerId = -1;
			
			int[] sortingLayerArray = new int[rayCastHit2DArray.Length];
			int[] orderInLayerArray = new int[rayCastHit2DArray.Length];
			
			int maxOrderInLayer = int.MinValue;
			int maxOrderInLayerArrayIndex = 0;
			
			for (int i = 0; i < rayCastHit2DArray.Length; i++) 
			{
				// Each hit object's SpriteRenderer is read, and the layer and order arrays stay
				// index-aligned with the hit array.
				spriteRenderer = rayCastHit2DArray[i].collider.gameObject.GetComponent<SpriteRenderer>();
				
				sortingLayerArray[i] = spriteRenderer.sortingLayerID;
				
				if (showDebug)
				{ 
					Debug.Log("spriteRenderer.sortingLayerName=" + spriteRenderer.sortingLayerName); 
				}
				
				orderInLayerArray[i] = spriteRenderer.sortingOrder;
				
				if (showDebug) 
				{ 
					Debug.Log("spriteRenderer.sortingOrder=" + spriteRenderer.sortingOrder); 
				}
			}
			
			for (int i = 0; i < sortingLayerArray.Length; i++) 
			{
				// Finds the frontmost sorting layer among the hits, by the layers' draw order
				// rather than their raw IDs.
				if ((SortingLayer.GetLayerValueFromID(sortingLayerArray[i]) >= SortingLayer.GetLayerValueFromID(maxSortingLayerId)) || (maxSortingLayerId == -1)) 
				{
					maxSortingLayerId = sortingLayerArray[i];
				}
			}
			
			// Example: hits with layer values 0, 1, 1 and orders 5, 2, 3 pick the third hit; the
			// first is skipped despite its order of 5 because its layer is behind.
			for (int i = 0; i < orderInLayerArray.Length; i++) 
			{
				// Within that layer, the highest order wins, and on ties the later hit wins.
				if ((orderInLayerArray[i] >= maxOrderInLayer) && (sortingLayerArray[i] == maxSortingLayerId)) 
				{
					maxOrderInLayer = orderInLayerArray[i];
					maxOrderInLayerArrayIndex = i;
				}
			}
			
			if (showDebug) 
			{ 
				Debug.Log("How many sprites have been clicked on: " + rayCastHit2DArray.Length); 
			}
			
			if (showDebug) 
			{ 
				Debug.Log("Frontmost sorting layer ID: " + maxSortingLayerId); 
			}
			
			if (showDebug) 
			{ 
				Debug.Log("Frontmost order in layer: " + maxOrderInLayer); 
			}
			
			result.rayCastHit2D = rayCastHit2DArray[maxOrderInLayerArrayIndex];
			result.nothingClicked = false;
			
			return result;
		}
		else 
		{
			if (showDebug) 
			{ 
				Debug.Log("Nothing clicked."); 
			}
			
			// Only the flag is set and rayCastHit2D stays default, so callers check nothingClicked
			// before touching the collider.
			result.nothingClicked = true;
			
			return result;
		}
	}
}
