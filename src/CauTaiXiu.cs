using System.Collections;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Cầu Tài Xỉu trong bảng thống kê: mỗi lần bật, vẽ lại các phiên gần nhất từ
/// StaticData.listHistoryData (mỗi phiên là danh sách xúc xắc, do MiniTaiXiuController lưu) và
/// đếm số phiên Tài (tổng từ 11) và Xỉu.
/// </summary>
public class CauTaiXiu : MonoBehaviour
{
    // Ô cầu theo thứ tự thời gian; ô cuối là phiên mới nhất.
    public Image[] listCau;
    public Sprite taiImage;
    public Sprite xiuImage;
    public Text txtSoTai;
    public Text txtSoXiu;

    void OnEnable()
    {
        IList lichSu = StaticData.listHistoryData;
        if (lichSu == null)
            return;
        int soTai = 0, soXiu = 0;
        int start = System.Math.Max(0, lichSu.Count - listCau.Length);
        for (int i = 0; i < lichSu.Count; i++)
        {
            int sum = 0;
            foreach (object diem in (IList)lichSu[i])
            {
                sum += int.Parse(diem.ToString());
            }
            bool tai = sum > 10;
            if (tai) soTai++; else soXiu++;
            if (i >= start)
            {
                listCau[i - start].sprite = tai ? taiImage : xiuImage;
                listCau[i - start].gameObject.SetActive(true);
            }
        }
        txtSoTai.text = soTai.ToString();
        txtSoXiu.text = soXiu.ToString();
    }
}
