/*
 * Shows a friends panel with three tabs, each listing the entries of UserFriends.USER_FRIENDS
 * whose type equals the tab index. Show animates the panel in and picks the starting tab.
 * BtnTab_OnClick swaps the tab sprites and calls BindFriends, which clears the scroll content and
 * builds one row per matching friend through AddBtnFriendToList. Each row's accept and remove
 * buttons call UserFriends.FriendsAction, and a successful result re-binds the same tab. The panel
 * subscribes to the connection's extension responses in Awake and unsubscribes in OnDestroy, and
 * Close_OnClick hides it only for clicks outside the content box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Syrevia.Game
{
    public class King7Friends : MonoBehaviour
    {
        public GameObject PanelHolder;
        public GameObject PanelContentHolder;
        public Button btnTabFriends;
        public Button btnTabAwait1;
        public Button btnTabAwait2;
        public GameObject PanelFriendsHolder;
        public GameObject PanelNoItem;
        public Text txtMessNoItem;
        public RectTransform RecFriendsContent;

        Sfs2X.SmartFox sfs;
        public List<FriendItem> lstFriends;
        public GameObject btnFriendEntity;
        public int seletedTabIndex = 1;

        private ModalPanel modalPanel;
        public bool isCanvasOverlay = false;

        // Use this for initialization
        void Awake()
        {
            // Without an initialized connection no listener is added and sfs stays null, so server
            // replies never reach this panel and OnDestroy has nothing to remove.
            if (Scripts.Network.ConnectionManager.IsInitialized == false)
            {
                return;
            }
            sfs = Scripts.Network.ConnectionManager.Connection;

            sfs.AddEventListener(Sfs2X.Core.SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }

        void OnDestroy()
        {
            if (sfs != null)
            {
                sfs.RemoveEventListener(Sfs2X.Core.SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
            }
        }

        void ResponseReceived(Sfs2X.Core.BaseEvent evt)
        {
            // Any extension response on the connection stops the Waiting indicator, whatever its
            // command; a false status returns at once and nothing else is read.
            Waiting.Stop();
            var pms = (Sfs2X.Entities.Data.SFSObject)evt.Params["params"];

            if (pms.GetBool("status") == false)
            {
                return;
            }
        }

        public void BtnTab_OnClick(int index)
        {
            // Tab index 0, 1 and 2 maps to the left, centre and right sprite, and only the
            // selected one gets the -active suffix; for index 2 the loads are ppu-tab3-L,
            // ppu-tab3-C and ppu-tab3-R-active.
            btnTabFriends.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppu-tab3-L" + (index == 0 ? "-active" : ""));
            btnTabAwait1.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppu-tab3-C" + (index == 1 ? "-active" : ""));
            btnTabAwait2.GetComponentInChildren<Image>().sprite = Resources.Load<Sprite>("Sprites/Game/ppu-tab3-R" + (index == 2 ? "-active" : ""));

            BindFriends(index);
        }

        /*Fill Data To Object Friends*/
        public void BindFriends(int type)
        {
            //Destroy All Children
            foreach (Transform nChild in RecFriendsContent.transform)
            {
                // Destroy takes effect at the end of the frame, so the old rows disappear before
                // the next render even though new rows are added in this same call.
                Destroy(nChild.gameObject);
            }

            // Stays true when no friend matches the tab, which shows PanelNoItem instead of the
            // list.
            bool hide = true;
            var friends = UserFriends.USER_FRIENDS;
            foreach (var pair in friends)
            {
                if (pair.Value.type == type)
                {
                    var item = pair.Value;

                    // A new FriendItem per match keeps each lambda below bound to its own userId
                    // and type, not to the last friend of the loop.
                    var itemObj = new FriendItem();
                    itemObj.userId = item.userId;
                    // An empty or null displayName falls back to username.
                    itemObj.username = string.IsNullOrEmpty(item.displayName) ? item.username : item.displayName;
                    itemObj.avatar = item.avatar;
                    itemObj.star = item.star;
                    itemObj.type = item.type;
                    itemObj.state = item.state;

                    itemObj.btnAccept = new UnityEngine.UI.Button.ButtonClickedEvent();
                    itemObj.btnAccept.AddListener(() => btnAccept_Click(itemObj.type, itemObj.userId));
                    itemObj.btnRemove = new UnityEngine.UI.Button.ButtonClickedEvent();
                    itemObj.btnRemove.AddListener(() => btnRemove_Click(itemObj.type, itemObj.userId));

                    AddBtnFriendToList(itemObj, type);
                    hide = false;
                }
            }
            PanelNoItem.SetActive(hide);
            PanelFriendsHolder.SetActive(!hide);
        }

        private void AddBtnFriendToList(FriendItem item, int type)
        {
            var btnFriendItem = Instantiate(btnFriendEntity);
            var fEntity = btnFriendItem.GetComponent<FriendEntity>();

            fEntity.username.text = item.username;
            fEntity.imgState.sprite = item.state == UserFriends.USER_STATE_OFFLINE ? Resources.Load<Sprite>("Sprites/Lobby/banchoi-full") : Resources.Load<Sprite>("Sprites/Lobby/banchoi-avlable");
            StartCoroutine(TELRINIA.Utility.Util.LoadAvatar(fEntity.imgAvatar, item.avatar));
            // Five star images each get a fill from the rating. For star 3.5, slots 0 to 2 are
            // full since i+1 <= 3.5, slot 3 matches floor 3 and ceiling 4 and gets 0.5, and slot 4
            // gets 0. For a whole number such as 3, slot 3 fails the ceiling test and stays empty.
            for (var i = 0; i < 5; i++)
            {
                if (i + 1 <= item.star)
                {
                    fEntity.StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 1;
                }
                else if (i == Math.Floor(item.star) && (i + 1) == Math.Ceiling(item.star))
                {
                    fEntity.StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = (float)(item.star - Math.Floor(item.star));
                }
                else
                {
                    fEntity.StarHolder.transform.GetChild(i).GetChild(0).GetComponent<Image>().fillAmount = 0;
                }
            }

            // Replacing onClick with the item's event drops any listener the prefab had and wires
            // the row to btnAccept_Click and btnRemove_Click.
            fEntity.btnAccept.onClick = item.btnAccept;
            fEntity.btnRemove.onClick = item.btnRemove;

            // Accept is visible only on tab 2; on tabs 0 and 1 the remove button's label text is
            // replaced.
            fEntity.btnAccept.gameObject.SetActive(type == 2);
            if (type == 0 || type == 1)
            {
                fEntity.btnRemove.transform.GetComponentInChildren<Text>().text = "Bỏ kết bạn";
            }

            btnFriendItem.transform.SetParent(RecFriendsContent);
            // SetParent keeps the world transform by default, so the local scale is reset to 1 on
            // x and y after reparenting.
            btnFriendItem.transform.localScale = new Vector3(1, 1, 0);
        }

        public void btnAccept_Click(int type, string userId)
        {
            // Only type 2 rows can be accepted; other types do nothing. On success
            // BtnTab_OnClick(type) re-binds the same tab.
            if (type == 2)
            {
                StartCoroutine(UserFriends.FriendsAction(TELRINIA.Utility.StaticData.user.userId, userId, UserFriends.USERFRIEND_ACTION_ACCEPT, (bool callBack) =>
                {
                    if (callBack)
                    {
                        BtnTab_OnClick(type);
                    }
                }));
            }
        }

        public void btnRemove_Click(int type, string userId)
        {
            // Type 0 sends a delete and types 1 and 2 send a reject; a failed action leaves the
            // list as it is.
            var action = type == 0 ? UserFriends.USERFRIEND_ACTION_DELETE : UserFriends.USERFRIEND_ACTION_REJECT;
            StartCoroutine(UserFriends.FriendsAction(TELRINIA.Utility.StaticData.user.userId, userId, action, (bool callBack) =>
            {
                if (callBack)
                {
                    BtnTab_OnClick(type);
                }
            }));
        }

        public void Close_OnClick()
        {
            // The content box sits three levels under PanelHolder; the click is compared with its
            // world corners, where v[0] is bottom-left and v[2] is top-right.
            RectTransform contentRT = PanelHolder.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<RectTransform>();

            // On an overlay canvas the rects are in screen space, so the raw pointer is used;
            // otherwise it is converted through Camera.main.
            Vector2 mousePos = isCanvasOverlay ? Input.mousePosition : Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector3[] v = new Vector3[4];
            contentRT.GetWorldCorners(v);
            if ((mousePos.x < v[0].x || mousePos.x > v[2].x || mousePos.y < v[0].y || mousePos.y > v[2].y))
            {
                StartCoroutine(Hide());
            }
        }

        public void Show()
        {
            modalPanel = ModalPanel.Instance();
            PanelHolder.SetActive(true);

            lstFriends.Clear();

            var panelContent = PanelHolder.transform.GetChild(0).gameObject;
            // Starts at zero scale and grows to one over 0.3 seconds; SetAsLastSibling draws the
            // panel above its siblings.
            panelContent.transform.localScale = Vector3.zero;
            transform.SetAsLastSibling();
            StartCoroutine(Commons.MoveObjectToPos(panelContent, panelContent.transform.position, Vector3.one, 0.3f));

            // Opens tab 2 when any friend has the RELATION_TYPE_ACCEPT_AWAIT relation, otherwise
            // tab 0.
            if (UserFriends.GetFriendsByRelationType(UserFriends.RELATION_TYPE_ACCEPT_AWAIT).Count > 0)
            {
                BtnTab_OnClick(2);
            }
            else
            {
                BtnTab_OnClick(0);
            }
        }

        public IEnumerator Hide()
        {
            GameObject _panelContent = PanelHolder.transform.GetChild(0).gameObject;
            _panelContent.transform.localScale = Vector3.one;
            StartCoroutine(Commons.MoveObjectToPos(_panelContent.gameObject, _panelContent.transform.position, Vector3.zero, 0.3f));
            // Waits 0.4 seconds, longer than the 0.3 second shrink, so the panel is deactivated
            // only after it has shrunk.
            yield return new WaitForSeconds(0.4f);
            PanelHolder.SetActive(false);
        }

        private void GetInfo()
        {
            Waiting.Start();
        }
    }
}
