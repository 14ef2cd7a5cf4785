/*
 * Shows one invite entry. Set fills the display name at once and starts a coroutine on this object
 * that loads the avatar into imgAvatar.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class InviteEntity : MonoBehaviour
    {
        public Image imgAvatar;
        public Text txtDisplayName;

        public void Set(string avatar, string displayname)
        {
            StartCoroutine(Util.LoadAvatar(imgAvatar, avatar));
            txtDisplayName.text = displayname;
        }
    }
}
