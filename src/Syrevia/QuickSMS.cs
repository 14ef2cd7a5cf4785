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

        public static void Show(bool isCheckSmsActive)
        {
        }

        public static void Send()
        {

        }
    }
}
