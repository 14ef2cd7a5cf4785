/*
 * Pops a dialog in and out and opens its sub-panels on button clicks. Enabling the component
 * replays the opening through Show, and Hide ends by deactivating this object, so each reopen
 * starts from a fresh animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GifDialog : MonoBehaviour
{
    public GameObject DialogObject;
    public GameObject LuckyDraw;
    public GameObject GiftCodePanel;
    public GameObject dailyQuestion;
    void OnEnable()
    {
        Show();
    }

    public void Show()
    {
        DialogObject.SetActive(true);
        // Resetting child 0 to zero scale gives the animation a fixed starting size, whatever
        // state an earlier close left it in.
        DialogObject.transform.GetChild(0).localScale = Vector3.zero;
        StartCoroutine(Syrevia.Commons.MoveObjectToPos(DialogObject.transform.GetChild(0).gameObject, DialogObject.transform.GetChild(0).position, Vector3.one, 0.3f, true, false, 0f));
    }

    public IEnumerator Hide()
    {
        DialogObject.transform.GetChild(0).localScale = Vector3.one;
        StartCoroutine(Syrevia.Commons.MoveObjectToPos(DialogObject.transform.GetChild(0).gameObject, DialogObject.transform.GetChild(0).position, Vector3.zero, 0.3f, true, false, 0f));
        // The 0.4 wait outlasts the 0.3 passed to the animation; deactivating this object sooner
        // would stop that coroutine, since it was started on this component.
        yield return new WaitForSeconds(0.4f);
        DialogObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void CloseOnClick()
    {
        StartCoroutine(Hide());
    }
	public void BackOnClick(){
	}
	public	void LuckyDrawOnClick(){
		LuckyDraw.SetActive(true);
	}
	public	void GiftCodeOnClick(){
		GiftCodePanel.SetActive(true);
	}
	public void IntiveFbOnClick(){}
	public	void DailyQuestOnClick(){
		dailyQuestion.SetActive(true);
	}
	public void ClosePanel(GameObject thisPanel){
			thisPanel.SetActive(false);
	}
}
