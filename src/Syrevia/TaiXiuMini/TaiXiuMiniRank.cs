/*
 * Fills and animates a ranking popup. Show starts a coroutine that opens the panel, clears the old
 * rows, and builds one RankItem prefab row per server entry, padding with placeholder rows up to
 * ten. It then starts the panel's open animation and scrolls the list to the top a frame later.
 * Close_OnClick closes only for presses outside the panel's inner box, and hide runs the reverse
 * animation before deactivating the panel. Prefab rows are read by child index: 0 rank icon, 1
 * holding the avatar image, 2 name, 3 amount.
 */
using TELRINIA.Utility;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TaiXiuMini
{
    public class TaiXiuMiniRank : MonoBehaviour
    {
        public GameObject goRankPanel;
        public GameObject goRankContent;

        public void Show(ISFSArray rankArray)
        {
            StartCoroutine(show(rankArray));
        }

        IEnumerator show(ISFSArray rankArray)
        {
            goRankPanel.SetActive(true);
            // The inner box starts at zero scale; the animation call at the end of the coroutine
            // is passed Vector3.one as its target.
            goRankPanel.transform.GetChild(0).localScale = Vector3.zero;
            // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed
            // during this loop and every old row is removed.
            for (int i = 0; i < goRankContent.transform.GetChild(0).childCount; i++)
            {
                Destroy(goRankContent.transform.GetChild(0).GetChild(i).gameObject);
            }
            // An empty array skips this loop, and the padding below then produces ten placeholder
            // rows.
            for (int i = 0; i < rankArray.Size(); i++)
            {
                ISFSObject o = rankArray.GetSFSObject(i);
                GameObject go = Instantiate(Resources.Load("Prefaps/TaiXiu/RankItem")) as GameObject;
                go.transform.SetParent(goRankContent.transform.GetChild(0));
                go.transform.localScale = Vector3.one;
                // Only the first three positions get a medal sprite; every later row hides its
                // icon Image.
                if (i == 0)
                {
                    go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-1");
                }
                else if (i == 1)
                {
                    go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-2");
                }
                else if (i == 2)
                {
                    go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-3");
                }
                else
                {
                    go.transform.GetChild(0).GetComponent<Image>().enabled = false;
                }

                StartCoroutine(Util.LoadAvatar(go.transform.GetChild(1).GetChild(0).GetComponent<Image>(), o.GetUtfString("userAvatar")));
                go.transform.GetChild(2).GetComponent<Text>().text = o.GetUtfString("displayName");
                // N0 rounds to a whole number with group separators from the current culture, so
                // 1234567.8 becomes 1,234,568 in an English culture.
                go.transform.GetChild(3).GetComponent<Text>().text = o.GetDouble("userCashAffect").ToString("N0");
            }

            // Pads the list to ten rows; with ten or more entries this loop does not run.
            // Placeholders at positions 0 to 2 still get medal sprites.
            for (int i = rankArray.Size(); i < 10; i++)
            {
                GameObject go = Instantiate(Resources.Load("Prefaps/TaiXiu/RankItem")) as GameObject;
                go.transform.SetParent(goRankContent.transform.GetChild(0));
                go.transform.localScale = Vector3.one;

                if (i == 0)
                {
                    go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-1");
                }
                else if (i == 1)
                {
                    go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-2");
                }
                else if (i == 2)
                {
                    go.transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppup-xephang-3");
                }
                else
                {
                    go.transform.GetChild(0).GetComponent<Image>().enabled = false;
                }

                // Placeholders hide the avatar object and show dashes in place of a name and an
                // amount.
                go.transform.GetChild(1).GetChild(0).GetComponent<Image>().gameObject.SetActive(false);
                go.transform.GetChild(2).GetComponent<Text>().text = "------";
                go.transform.GetChild(3).GetComponent<Text>().text = "---.---";
            }

            StartCoroutine(Commons.MoveObjectToLocalPos(goRankPanel.transform.GetChild(0).gameObject,
                goRankPanel.transform.GetChild(0).localPosition,
                Vector3.one, 0.3f));

            // Waiting one frame lets the destroyed rows leave and the new rows enter the layout
            // before scrolling to the top.
            yield return null;

            ScrollRect sr = goRankContent.GetComponent<ScrollRect>();
            sr.ScrollToTop();
        }

        public void Close_OnClick()
        {
            RectTransform rt = goRankPanel.transform.GetChild(0).GetComponent<RectTransform>();
            Vector2 p = Input.mousePosition;
            Vector3[] corners = new Vector3[4];
            rt.GetWorldCorners(corners);
            // GetWorldCorners fills bottom-left, top-left, top-right and bottom-right in that
            // order, so corners[0] and corners[2] bound the box; a press inside it does nothing.
            if (p.x < corners[0].x || p.x > corners[2].x || p.y < corners[0].y || p.y > corners[2].y)
            {
                StartCoroutine(hide());
            }
        }
        IEnumerator hide()
        {
            goRankPanel.transform.GetChild(0).localScale = Vector3.one;

            StartCoroutine(Commons.MoveObjectToLocalPos(goRankPanel.transform.GetChild(0).gameObject,
                goRankPanel.transform.GetChild(0).localPosition,
                Vector3.zero, 0.3f));
            // Waits 0.4 s, just over the 0.3 s passed to the animation, before turning the panel
            // off.
            yield return new WaitForSeconds(0.4f);
            goRankPanel.SetActive(false);
        }
    }
}
