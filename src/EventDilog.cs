/*
 * Builds one list entry per item of StaticData.eventInfo and switches to a detail view when an
 * entry is picked or an id is requested. addEvents must be started as a coroutine. It creates
 * entries one at a time with short waits, and each entry's button carries its own index. Each
 * detail view is a fresh instance under ListItemDetail, tracked in ItemDetail. backOnClick
 * destroys that one instance, while CLoseOnClick destroys every child of both lists and hides the
 * dialog.
 */
using System.Collections;
using System.Collections.Generic;
using TELRINIA.Entities;
using TELRINIA.Utility;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Object = System.Object;

public class EventDilog : MonoBehaviour
{
    public Transform ListItem;
    public GameObject EventItem;
    public Transform ListItemDetail;
    public GameObject EventItemDetail;
	public GameObject goEventItem, goEventItemDetail, back;
    private GameObject ItemDetail;
    IList listData;
	int _indexDetail;
	string _EventId = string.Empty;
	
	public void LoadEventById(string EventId)
	{
		_EventId = EventId;
		// A linear search by id: only the first match opens. If no id matches, nothing changes
		// except _EventId, which keeps the requested id.
		for(int i = 0;i<StaticData.eventInfo.Length;i++)
		{
			string eventid = StaticData.eventInfo[i].id;
			if(eventid == EventId)
			{
					_indexDetail = i;
					UnityEngine.Debug.Log(_indexDetail);
					goEventItem.SetActive(false);
					goEventItemDetail.SetActive(true);
					ItemDetail = Instantiate(EventItemDetail, transform, false);
					ItemDetail.transform.SetParent(ListItemDetail, false);
					ItemDetail.GetComponent<EventItemDetail>().setUpDetail(_indexDetail);
					_EventId = string.Empty;
				    break;
			}
		}
	}

	public void CLoseOnClick()
	{
		foreach(Transform child in ListItemDetail)
		{
			Destroy(child.gameObject);
		}
		foreach(Transform child in ListItem)
		{
			Destroy(child.gameObject);
		}
		goEventItemDetail.SetActive(false);
		goEventItem.SetActive(true);
		gameObject.SetActive(false);
		back.SetActive(false);
	}
	
	public IEnumerator addEvents()
	{
		for(int i = 0;i<StaticData.eventInfo.Length;i++)
		{
			EventInfo _event = StaticData.eventInfo[i];
			GameObject Item = Instantiate(EventItem, transform, false);
			Item.transform.SetParent(ListItem, false);
			Button btn = Item.AddComponent<Button>();
			// Copies i into a per-iteration local, because a lambda that captured the loop
			// variable would see its final value in every listener.
			int _index = i;
			btn.onClick.AddListener(()=>ItemOnClick(_index));
			// Entries appear staggered, with 0.05 s before filling and 0.1 s after. Ten events
			// therefore take about 1.5 s to appear.
			yield return new WaitForSeconds(0.05f);
			Item.GetComponent<EventItem>().setUp(_event.image, _event.title, _event.content);
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void ItemOnClick(int index)
	{
		goEventItem.SetActive(false);
		goEventItemDetail.SetActive(true);
		back.SetActive(true);
		ItemDetail = Instantiate(EventItemDetail, transform, false);
		ItemDetail.transform.SetParent(ListItemDetail, false);
		
		UnityEngine.Debug.Log(index);
		ItemDetail.GetComponent<EventItemDetail>().setUpDetail(index);

	}

	public void backOnClick()
	{
		Destroy(ItemDetail.gameObject);
		back.SetActive(false);
		goEventItem.SetActive(true);
		goEventItemDetail.SetActive(false);
	}
}
