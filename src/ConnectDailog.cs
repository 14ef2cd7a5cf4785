/*
 * A dialog whose only action with an effect, NoneOnClick, deactivates the dialog's own object.
 */
using UnityEngine;
using UnityEngine.UI;
public class ConnectDailog : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public  void FbOnClick()
	{
		
	}

	public void NoneOnClick()
	{
		gameObject.SetActive (false);
	}
	



}
