/*
 * Thẻ người chơi trên HUD (dưới HUDCanvas.Avatar): tên, avatar và số dư. Gán UserCash là cập nhật
 * luôn txtCash.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class BasePlayer : MonoBehaviour
    {
        public Text txtDisplayName;
        public Image imgAvatar;
        public Text txtCash;

        private double userCash;
        private string userAvatar;

        public string DisplayName
        {
            set { txtDisplayName.text = value; }
        }

        /// <summary>
        /// Link http hoặc "res://n". Avatar chỉ tải được khi object đang bật, nên khi đang ẩn thì
        /// OnEnable tải sau.
        /// </summary>
        public string UserAvatar
        {
            set
            {
                userAvatar = value;
                if (gameObject.activeInHierarchy)
                    StartCoroutine(Util.LoadAvatar(imgAvatar, userAvatar));
            }
        }

        public double UserCash
        {
            get { return userCash; }
            set
            {
                userCash = value;
                txtCash.text = Commons.GetFriendlyNumber(value);
            }
        }

        void OnEnable()
        {
            if (userAvatar != null)
                StartCoroutine(Util.LoadAvatar(imgAvatar, userAvatar));
        }
    }
}
