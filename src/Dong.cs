using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Một nút dòng cược trong bảng chọn dòng (ChonDongManager). Bấm thì đổi chọn/bỏ chọn; dòng được
/// chọn sáng hẳn, dòng bỏ chọn mờ đi.
/// </summary>
public class Dong : MonoBehaviour
{
    public int index;
    public bool isClick;

    public void Dong_Click()
    {
        isClick = !isClick;
        GetComponent<Image>().color = isClick ? Color.white : new Color(1, 1, 1, 0.5f);
    }
}
