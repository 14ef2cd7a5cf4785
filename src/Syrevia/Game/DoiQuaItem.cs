/*
 * A purchasable item row. SetImgByUrl starts a coroutine on this object to load the item picture.
 * ButtonClick opens a confirmation dialog, and only its OK action asks the scene's
 * DoiThuongController to post this item's commodityCode and paidCCY. Start finds the controller
 * once, so a click before Start would have no controller to call.
 */
using UnityEngine;
using Syrevia.UI;
using Syrevia.UI.Prefaps;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine.UI;

namespace Syrevia.Game
{
    public class DoiQuaItem : MonoBehaviour
    {

        public string commodityCode;
        public string paidCCY;

        public Text LoaiQuaTxt;
        public Text itemValueTxt;
        public Text itemPriceTxt;
        public Image loaiQuaIma;

        DoiThuongController doiThuong;

        private void Start()
        {
            doiThuong = FindObjectOfType<DoiThuongController>();
        }

        public void SetImgByUrl(string url)
        {
            StartCoroutine(Commons.LoadImage(loaiQuaIma, url));
        }

        public void ButtonClick()
        {
            Debug.Log("CLick");
            // The prompt is built from the current price, type and value label texts, so those
            // labels must be filled before the row is clicked.
            string _mess = "Bạn có muốn đổi " + itemPriceTxt.text + " lấy vật phẩm " + LoaiQuaTxt.text + " " + itemValueTxt.text + "?";
            ModalDialogInstance.Init().Show(message: _mess,
            buttonCancelLabel: "HỦY BỎ",
            buttonOkLabel: "ĐỒNG Ý",
            onButtonOk: () =>
            {
                doiThuong.PostCardData(2, commodityCode, paidCCY);
            });
        }
		
    }
}
