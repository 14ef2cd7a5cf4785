/*
 * Fills one card row with its face value and star total formatted by Commons.GetFriendlyNumber,
 * and shows its promotion as a plain percent.
 */
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

public class CardDetailItem : MonoBehaviour
{
    public Text txtMenhGia;
    public Text txtKhuyenMai;
    public Text txtTongSao;

    public void setData(double menhgia, double khuyenmai, double tongsao)
    {
        txtMenhGia.text = Commons.GetFriendlyNumber(menhgia) + " VNĐ";
        txtKhuyenMai.text = khuyenmai.ToString() + "%";
        txtTongSao.text = Commons.GetFriendlyNumber(tongsao) + " SAO";
    }
}
