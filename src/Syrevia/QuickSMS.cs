/*
 * Exposes a static number and content pair and static Show and Send entry points, so callers need
 * no instance; Show() forwards to Show(true).
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Entities.Data;
using Syrevia;
using TELRINIA.UI.Prefaps;

namespace Syrevia
{
    public class QuickSMS : MonoBehaviour
    {
        /// <summary>
        /// Static, so one value is shared across all instances and scenes for the life of the
        /// process.
        /// </summary>
        public static string number;
        public static string content;
        static SmartFox sfs;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public static void Show()
        {
            Show(true);
        }

        /// <summary>
        /// Sends the number/content top-up text; with isCheckSmsActive only while SMS top-up is on
        /// (StaticData.SMS_ENABLE).
        /// </summary>
        public static void Show(bool isCheckSmsActive)
        {
            if (isCheckSmsActive && TELRINIA.Utility.StaticData.SMS_ENABLE != 1)
            {
                ModalDialogInstance.Init().Show("THÔNG BÁO", "Chức năng nạp SMS đang tạm khóa!");
                return;
            }
            Send();
        }

        /// <summary>
        /// Opens the phone's messaging with the number and the text filled in.
        /// </summary>
        public static void Send()
        {
            if (string.IsNullOrEmpty(number) || string.IsNullOrEmpty(content))
                return;
            Application.OpenURL("sms:" + number + "?body=" + System.Uri.EscapeDataString(content));
        }
    }
}
