/*
 * Fills the session-detail popup from a history entry that already holds the dice and both bet
 * lists. Show activates the popup, clears old rows only when it was already open, then sets the
 * session id, time, dice sprites and point total, and ThemDong builds one row per bet and sums
 * each side's bet and refund totals.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TaiXiuMini
{
    /// <summary>
    /// Popup chi tiết phiên (ChiTietPhienTXController) điền từ một mục lịch sử SmartFox
    /// (TaiXiuMiniHistory) đã có sẵn xúc xắc và danh sách cược, thay vì tải qua REST.
    /// </summary>
    public class HistoryDetailManager : ChiTietPhienTXController
    {
        public void Show(TaiXiuMiniHistory entry)
        {
            Waiting.Stop();
            // Lúc mới bật, OnEnable của lớp cha đã xóa các dòng cũ.
            bool dangMo = gameObject.activeSelf;
            gameObject.SetActive(true);
            if (dangMo)
            {
                XoaDong(XiuTransform);
                XoaDong(TaiTransform);
            }
            txtSessionID.text = entry.phienID.ToString();
            txtTime.text = entry.thoiGian;
            Image[] dices = Dices.GetComponentsInChildren<Image>();
            for (int i = 0; i < 3; i++)
            {
                // Dice faces run 1 to 6 and the sprite list is zero-based, so face 4 uses
                // list_value_dices[3].
                dices[i].sprite = list_value_dices[entry.ketQua[i] - 1];
            }
            // For dice 2, 5 and 6 this shows "13".
            txtResultPoint.text = (entry.ketQua[0] + entry.ketQua[1] + entry.ketQua[2]).ToString();
            ThemDong(entry.xiuCuocList, PrefabItem_Xiu, XiuTransform, txtTongDatXiu, txtTongHoanXiu);
            ThemDong(entry.taiCuocList, PrefabItem_Tai, TaiTransform, txtTongDatTai, txtTongHoanTai);
        }

        void XoaDong(Transform list)
        {
            foreach (Transform tr in list)
            {
                // Destroy takes effect at the end of the frame, so the loop still sees every
                // child.
                Destroy(tr.gameObject);
            }
        }

        void ThemDong(List<DatCuoc> cuoc, GameObject prefab, Transform list, Text txtTongDat, Text txtTongHoan)
        {
            double tongDat = 0, tongHoan = 0;
            // An empty list adds no rows and leaves both totals at "0".
            foreach (DatCuoc dc in cuoc)
            {
                ChiTietPhienItem item = Instantiate(prefab).GetComponent<ChiTietPhienItem>();
                item.txtThoiGian.text = dc.thoiGian;
                item.txtName.text = dc.displayName;
                item.txtDat.text = Commons.GetFriendlyNumber(dc.betCash);
                item.txtHoan.text = Commons.GetFriendlyNumber(dc.refunCash);
                // Passing false keeps the prefab's local layout instead of its world position.
                item.transform.SetParent(list, false);
                tongDat += dc.betCash;
                tongHoan += dc.refunCash;
            }
            txtTongDat.text = Commons.GetFriendlyNumber(tongDat);
            txtTongHoan.text = Commons.GetFriendlyNumber(tongHoan);
        }
    }
}
