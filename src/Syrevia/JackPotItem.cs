/*
 * Fills one history row from a server object, or blanks it as a placeholder, and loads the
 * winner's avatar from the web or from bundled sprites.
 */
using Sfs2X.Entities.Data;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Syrevia
{
    public class JackPotItem : MonoBehaviour
    {
        public Image imgAvatar;
        public Text txtDisplayName;
        public Text txtTime;
        public Text txtCash;


        public void SetInfo(ISFSObject pars)
        {
            string url = pars.GetUtfString("userAvatar");
            txtDisplayName.text = pars.GetUtfString("displayName");
            txtTime.text = pars.GetUtfString("date_time");
            double cash = pars.GetDouble("cash");
            txtCash.text = Commons.GetFriendlyNumber(cash);
            
            // The avatar loads in a coroutine, so the row's text appears before the image.
            StartCoroutine(LoadAvatar(url));
        }
        public void SetInfoEmpty()
        {
            // Hides the avatar's parent object, so placeholder rows show no avatar frame.
            imgAvatar.gameObject.transform.parent.gameObject.SetActive(false);
            txtDisplayName.text = string.Empty;
            txtTime.text = string.Empty;
            txtCash.text = string.Empty;
        }
        IEnumerator LoadAvatar(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                imgAvatar.sprite = null;
                yield break;
            }
            // A value starting with "http" in any letter case is downloaded, and the sprite uses
            // the whole texture with its pivot at the bottom-left.
            if (url.ToLower().StartsWith("http"))
            {
                WWW www = new WWW(url);
                yield return www;

                imgAvatar.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
                www.Dispose();
            }
            else
            {
                // Other values name a bundled sprite: a name that already contains "avatar" is
                // used as it is, and otherwise the prefix is added, so "3" loads
                // Sprites/Avatar/avatar3.
                if (url.ToLower().Contains("avatar"))
                    imgAvatar.sprite = Resources.Load<Sprite>("Sprites/Avatar/" + url);
                else
                    imgAvatar.sprite = Resources.Load<Sprite>("Sprites/Avatar/avatar" + url);
            }
        }
    }
}
