/*
 * A clickable row that copies its commodityCode, paidCCY and displayed value texts into the
 * scene's DoiThuongController when pressed. It then marks the choice as made, hides that
 * controller's PanelMenhGia and turns its arrow. Start looks the controller up once with
 * FindObjectOfType, so ButtonClick depends on Start having run and on such a controller existing
 * in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.Game
{
    public class CardDoiThuongInfo : MonoBehaviour
    {
        public string commodityCode;
        public string paidCCY;

        public Text loaiThe;
        public Text menhGia;
        public Text giaTri;

        DoiThuongController doiThuong;
        private void Start()
        {
            doiThuong = FindObjectOfType<DoiThuongController>();
        }

        public void ButtonClick()
        {
            doiThuong.commodityCode = commodityCode;
            doiThuong.paidCCY = paidCCY;

            doiThuong.isClickChonMenhGia = true;
            doiThuong.txtMenhGia.text = menhGia.text;
            doiThuong.txtGiaBan.text = giaTri.text;
            doiThuong.PanelMenhGia.SetActive(false);
            // Turns the arrow 180 degrees about z relative to its current rotation, so successive
            // clicks flip it back and forth.
            doiThuong.ArrowChonMenhGia.gameObject.transform.Rotate(0, 0, 180);

            string _buttonTransTitle = string.Empty;
            switch (loaiThe.text)
            {
                case "VT":
                    _buttonTransTitle = "Viettel";
                    break;
                case "VN":
                    _buttonTransTitle = "Vinaphone";
                    break;
                case "MB":
                    _buttonTransTitle = "Mobiphone";
                    break;
                default:
                    break;
            }
        }
    }
}
