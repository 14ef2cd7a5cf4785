/*
 * When it starts, creates five copies of eventItem under content. It resets each copy's scale to 1
 * and its z to 0, since SetParent keeps the world transform by default.
 */
using UnityEngine;

public class EventController : MonoBehaviour
{
    public RectTransform content;
    public GameObject eventItem;

	void Start ()
    {
	    for(int i = 0; i < 5; i++)
        {
            GameObject go = Instantiate(eventItem);
            go.transform.SetParent(content.transform);
            go.transform.localScale = new Vector3(1, 1, 1);
            Vector3 v = go.transform.localPosition;
            v.z = 0;
            go.transform.localPosition = v;
        }
	}
}
