/*
 * Holds the fixed Vietnamese dialog titles, button labels and message texts, as compile-time
 * constants with no state.
 */
namespace TELRINIA.Utility
{
    public class MSG
    {
        public const string TITLE_DIALOG_DEFAULT = "THÔNG BÁO";
        public const string TITLE_DIALOG_CONNECTION_ERROR = "LỖI KẾT NỐI";
        public const string TITLE_DIALOG_REGIST_ERROR = "LỖI ĐĂNG KÝ";
        public const string TITLE_DIALOG_LOGIN_ERROR = "LỖI ĐĂNG NHẬP";
        public const string BUTTON_DIALOG_OK = "OK";
        public const string BUTTON_DIALOG_YES = "ĐÚNG VẬY";
        public const string BUTTON_DIALOG_AGREE = "ĐỒNG Ý";
        public const string BUTTON_DIALOG_CANCEL = "HỦY BỎ";
        public const string BUTTON_DIALOG_CLOSE = "ĐÓNG";
        public const string MSG_SERVER_ERR_RETRY = "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!";
        public const string MSG_WELCOME_MESSAGE = "Chào mừng Bạn đến với Phát Phát Lộc.";
        /// <summary>
        /// This is a composite format string with three placeholders. string.Format must be given
        /// at least three arguments, or it throws FormatException.
        /// </summary>
        public const string MSG_BROADCAST_WIN = "Người chơi {0} thắng {1} tại game {2}";
    }
}
