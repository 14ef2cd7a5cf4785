/*
 * Biểu tượng sự kiện "Giờ vàng" trên HUD (HUDCanvas.ItemGioVang). Ngoài khung giờ nó hiện tên và
 * ngày sự kiện; trong khung giờ nó đếm ngược tới lúc hết khung rồi tự ẩn. Bấm vào thì mở bảng nội
 * dung sự kiện (LoadEventContent), nơi có nút nhận sao.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EvenIconGioVang : MonoBehaviour
{
    public Text txtTitle;
    public Text txtTime;

    string title, content, eventType;
    // Mỗi lần hiện mới làm lượt đếm ngược cũ dừng lại.
    int lanHien;

    public void ShowIconEventBefore(string _title, string _content, DateTime ngay, string eventId, string _eventType)
    {
        lanHien++;
        title = _title;
        content = _content;
        eventType = _eventType;
        txtTitle.text = _title;
        txtTime.text = ngay.ToString("dd/MM/yyyy");
    }

    public IEnumerator ShowIconEven(string _title, TimeSpan conLai, string eventId)
    {
        int lan = ++lanHien;
        txtTitle.text = _title;
        double giay = Math.Floor(conLai.TotalSeconds);
        while (lan == lanHien && giay > 0)
        {
            txtTime.text = TimeSpan.FromSeconds(giay).ToString(@"hh\:mm\:ss");
            yield return new WaitForSeconds(1f);
            giay--;
        }
        if (lan == lanHien)
        {
            gameObject.SetActive(false);
        }
    }

    public void Icon_OnClick()
    {
        Syrevia.HUDCanvas.Instance.EventContenPanal.SetActive(true);
        Syrevia.HUDCanvas.Instance.EventContenPanal.GetComponent<LoadEventContent>().setTextEvent(title, content, eventType, string.Empty);
    }
}
