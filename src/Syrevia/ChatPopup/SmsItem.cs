using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.ChatPopup
{
    /// <summary>
    /// Một dòng chat (prefab Prefaps/Slot/chat_own_item) do ChatPopupManager điền: tên người gửi,
    /// nội dung và giờ gửi. Khác với Syrevia.Game.SmsItem là gói nạp SMS.
    /// </summary>
    public class SmsItem : MonoBehaviour
    {
        public Text displayName;
        public Text message;
        public Text datetime;
    }
}
