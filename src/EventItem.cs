/*
 * Fills one event list entry with its content text and starts loading its background image from a
 * URL, then animates the entry into place.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Entities;
using Syrevia;
using DG.Tweening;

public class EventItem : MonoBehaviour
{
	public Text txtContentEvent;
    public Image Bg;

	public void setUp(string imgUrl, string txtEvents, string txtContent)
    {
		
		txtContentEvent.text = txtContent;
        StartCoroutine(Commons.LoadImage(Bg, imgUrl));
		Bg.gameObject.SetActive(true);
		txtContentEvent.gameObject.SetActive(true);
		// Sets the starting state (text at height 98, entry at scale 1.2) before both are handed
		// to Commons.MoveObjectToLocalPos with a 0.3 duration.
		txtContentEvent.transform.localPosition = new Vector3(0,98,0);
		gameObject.transform.localScale = new Vector3(1.2f,1.2f,0);
		StartCoroutine(Commons.MoveObjectToLocalPos(gameObject,transform.localPosition, new Vector3(1 ,1,0),0.3f,true,false,0)); 
		StartCoroutine(Commons.MoveObjectToLocalPos(txtContentEvent.gameObject,new Vector3(0,-95,0), new Vector3(1 ,1,0),0.3f,true,false,0)); 



	}
}
