using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Bảng "Nạp / Đổi / Chuyển" sao (HUDCanvas.panelNapDoiChuyen): Panels[0] nạp, [1] đổi thưởng,
/// [2] chuyển khoản; imgsActive[i] là dấu chọn trên nút thẻ i. Mở từ nút Đổi thưởng
/// (StaticData.isClickDoiThuong) thì vào thẻ 1, còn lại vào thẻ 0. Thẻ có nút bị
/// GamesController.CheckEnable ẩn thì không mở được, thay bằng thẻ 0.
/// </summary>
public class SaoManager : MonoBehaviour
{
    public GameObject[] Panels;
    public Image[] imgsActive;

    void OnEnable()
    {
        SelectTab(StaticData.isClickDoiThuong ? 1 : 0);
        StaticData.isClickDoiThuong = false;
        StaticData.isClickNapSao = false;
    }

    public void SelectTab(int index)
    {
        if (!imgsActive[index].transform.parent.gameObject.activeSelf)
            index = 0;
        for (int i = 0; i < Panels.Length; i++)
        {
            Panels[i].SetActive(i == index);
            imgsActive[i].enabled = i == index;
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
