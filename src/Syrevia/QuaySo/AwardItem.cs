/*
 * Displays one award slot. SetInfo fills the title, ID and both icon sprites from textures and
 * starts in the inactive look. IsActive then switches between the highlighted and inactive looks,
 * and the second SetInfo copies title, ID and sprites from another slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Utility;
using DG.Tweening;

namespace Syrevia.QuaySo
{
    public class AwardItem : MonoBehaviour
    {
        #region Fileds

        public Image imgActive;
        public Image imgIcon;
        public Image imgIcon_InActive;
        public Text txtTitle;
        public string ID;
        private Texture2D tActive;
        private Texture2D tInactive;
        #endregion

        #region Methods

        /// <summary>
        /// Sets a value indicating whether this instance is active.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is active; otherwise, <c>false</c>.
        /// </value>
        public bool IsActive
        {
            // Setting true shows the highlight and the active icon and hides the inactive icon;
            // false does the reverse. There is no getter.
            set
            {
                imgActive.gameObject.SetActive(value);
                imgIcon.gameObject.SetActive(value);
                imgIcon_InActive.gameObject.SetActive(!value);

            }
        }

        /// <summary>
        /// Sets the information.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="active">The active.</param>
        /// <param name="inactive">The inactive.</param>
        /// <param name="id">The identifier.</param>
        public void SetInfo(string title, Texture2D active, Texture2D inactive,string id)
        {
            txtTitle.text = title;
            ID=id;
            tActive = active;
            tInactive = inactive;

            // Each sprite covers its whole texture with the pivot at the bottom-left corner (0,0);
            // a 64x32 texture gives Rect(0,0,64,32). Both textures must be non-null, because their
            // width and height are read.
            imgIcon.sprite = Sprite.Create(tActive, new Rect(0, 0, tActive.width, tActive.height), new Vector2(0, 0));
            imgIcon_InActive.sprite = Sprite.Create(tInactive, new Rect(0, 0, tInactive.width, tInactive.height), new Vector2(0, 0));
            // Starts in the inactive icon state; imgActive's visibility is left unchanged here.
            imgIcon.gameObject.SetActive(false);
            imgIcon_InActive.gameObject.SetActive(true);
        }

        /// <summary>
        /// Assigns the other slot's sprite objects instead of creating new ones. Visibility and the
        /// stored textures are left unchanged.
        /// </summary>
        public void SetInfo(AwardItem other)
        {
            ID = other.ID;
            txtTitle.text = other.txtTitle.text;
            imgIcon.sprite = other.imgIcon.sprite;
            imgIcon_InActive.sprite = other.imgIcon_InActive.sprite;

        }

        #endregion
    }
}
