/*
 * A product tile whose SetInfo is an iterator method. Nothing is stored or shown until the caller
 * runs it, for example through StartCoroutine. Once run, it sets the name and cash texts and then
 * waits for loadAvatar to finish. loadAvatar downloads the image from the stored URL and builds a
 * sprite from the texture.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class ProductEntity : MonoBehaviour
    {
        public Text txtName;
        public Image imgAvatar;
        public Text txtCash;

        string _name;
        string _avatarUrl;
        double _cash;

        public string CommodityCode;

        public IEnumerator SetInfo(string pName, double cash, string pAvatarUrl, string commodityCode)
        {
            _name = pName;
            _cash = cash;
            _avatarUrl = pAvatarUrl;
			CommodityCode = commodityCode;
			
            txtName.text = _name;
            txtCash.text = Commons.GetFriendlyNumber(cash);
            yield return StartCoroutine(loadAvatar());
        }
		
		
        IEnumerator loadAvatar()
        {
            // A null or empty URL keeps whatever sprite imgAvatar already has.
            if (string.IsNullOrEmpty(_avatarUrl))
            {
                yield break;
            }

            using WWW www = new WWW(_avatarUrl);
            yield return www;
            // On a failed download the existing sprite stays. The using declaration disposes the
            // WWW object when the iterator ends.
            if (www.error != null)
            {
                yield break;
            }
            // A pivot of (0,0) puts the sprite's origin at its bottom-left corner.
            imgAvatar.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        }
    }
}
