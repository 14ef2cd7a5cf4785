using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TELRINIA.UI.Prefaps
{
    /// <summary>
    /// Thông báo thả xuống (prefab Prefaps/NotificationShow, tạo bởi NotificationShowInstance). Mỗi
    /// bản chỉ hiện một lần rồi tự hủy.
    /// </summary>
    public class NotificationShow : MonoBehaviour
    {
        public Text txtTitle;
        public Text txtMessage;
        public float timeShow = 3f;

        /// <summary>
        /// Chạy như coroutine trên object gọi; tiêu đề rỗng thì ẩn dòng tiêu đề.
        /// </summary>
        public IEnumerator ShowNoti(string title, string message)
        {
            txtTitle.text = title;
            txtTitle.gameObject.SetActive(!string.IsNullOrEmpty(title));
            txtMessage.text = message;
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
            yield return new WaitForSeconds(timeShow);
            if (this != null)
            {
                Destroy(gameObject);
            }
        }
    }
}
