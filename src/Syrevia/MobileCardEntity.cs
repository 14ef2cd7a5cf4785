/*
 * A card option tile. SetInfo stores a provider code, two cash amounts and a commodity code. It
 * writes the amounts with VND and KRAO suffixes and loads a provider-specific sprite from
 * Resources. SetActive then shows the tile only when its stored provider equals the one passed in,
 * so a set of tiles can be filtered by provider.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class MobileCardEntity : MonoBehaviour
    {
        public Image imgCard;
        public Text txtVND;
        public Text txtKrao;

        string _provider = null;
        double _vndCash = 0;
        double _kraoCash = 0;
        string _commodityCode = string.Empty;

        public void SetInfo(string provider, double vndCash, double kraoCash, string commodityCode)
        {
            _provider = provider;
            _vndCash = vndCash;
            _kraoCash = kraoCash;
            _commodityCode = commodityCode;
            txtVND.text = Commons.GetFriendlyNumber(_vndCash) + " VND";
            txtKrao.text = Commons.GetFriendlyNumber(_kraoCash) + " KRAO";

            // Calling Equals on the literal keeps the comparison working when provider is null. A
            // code outside the four handled ones leaves the current sprite unchanged.
            if ("VT".Equals(_provider))
            {
                imgCard.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-viettel");
            }
            else if ("VN".Equals(_provider))
            {
                imgCard.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-vina");
            }
            else if ("MB".Equals(_provider))
            {
                imgCard.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-mobi");
            }
            else if("BIT".Equals(_provider))
            {
                imgCard.sprite = Resources.Load<Sprite>("Sprites/NapTien/ppup-napkrao-bit");
            }

        }
        
        public void SetActive(string provider)
        {
            // The match is exact and case-sensitive. _provider stays null until SetInfo runs, so
            // SetInfo has to come first.
            if (_provider.Equals(provider))
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
