/*
 * Fills the detail view from StaticData.eventInfo at the given index: its title, its content and a
 * background image loaded from its URL.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Entities;
using TELRINIA.Utility;
using Syrevia;
public class EventItemDetail : MonoBehaviour
{
    public Image bgItemDetail;
    public Text txtTitelDetail;
    public Text txtContentDetail;

    public void setUpDetail(int index)
    {
        // index must lie within eventInfo, or the array indexer throws.
        EventInfo _event = StaticData.eventInfo[index];
        txtTitelDetail.text = _event.title;
        txtContentDetail.text = _event.content;
        StartCoroutine(Commons.LoadImage(bgItemDetail, _event.image));

    }
}
