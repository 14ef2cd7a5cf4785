/*
 * Runs a draggable floating menu that opens dialogs and mini-games. One instance is shared through
 * the static Instance: a menu placed in a scene registers itself in Awake, and otherwise the first
 * access instantiates a canvas prefab from Resources and keeps it across scene loads. Static Show
 * and Hide toggle it, and Show is gated by UserData.IsGameMiniEnable. Dragging clamps the menu to
 * borders computed in Start; a flag set on drag stops the release from toggling the menu, and each
 * toggle animates MenuDetail through one tracked coroutine.
 */
using UnityEngine;
using DG.Tweening;
using TELRINIA.Utility;
using KW.Defines;
using TELRINIA.UI;
using Syrevia.ChatPopup;
using TELRINIA.Utility.Messages;
using TELRINIA.UI.Game;

namespace Syrevia
{
    public class MiniGameManager : MonoBehaviour
    {

        private static bool create;

        public GameObject PopupPanel;
        public GameObject playerInfoDialog;
        public GameObject settingDialog;
        public GameObject Avatar;
        public GameObject GiftDialog;
        public GameObject RankingDialog;
        public GameObject napTienDialog;
        public GameObject doiThuongDialog;
        public GameObject mailBox;
        public UnityEngine.UI.Image myAvatar;
        public UnityEngine.UI.Image IconAvatar;
        public GameObject SendMess;
        public GameObject friend;
        public GameObject EventDialog;
        public GameObject MenuDetail;
        public ChatPopupManager chatPopup;
        public GameObject objPokerMini;
        public GameObject objRoullete;
        public GameObject obj3CayMini;
        public GameObject TaixiuMini;

        /// <summary>
        /// Holds the running show or hide animation so the next toggle can stop it before starting
        /// its own.
        /// </summary>
        Coroutine menuAnimation;

        bool isShowMenu;
        bool isDrag;

        /// <summary>
        /// Bounds for the menu's centre, inset by half the rect's size so the whole rect stays on
        /// screen; for example, a 100-wide rect on a 1920-wide screen gives 50 and 1870.
        /// </summary>
        float leftBorder;
        float rightBorder;
        float topBorder;
        float botBorder;

        static MiniGameManager m_Instance;
        private static MiniGameManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    Canvas canvas = Instantiate(Resources.Load<Canvas>("Prefaps/MiniGame/GameMiniCanvas"));
                    canvas.name = "GameMiniCanvas";
                    // The prefab must carry MiniGameManager on the canvas's first child.
                    m_Instance = canvas.transform.GetChild(0).GetComponent<MiniGameManager>();
                    m_Instance.isShowMenu = false;
                    m_Instance.isDrag = false;
                    // Applied to the canvas parent, so the whole canvas survives scene loads, not
                    // just the menu.
                    DontDestroyOnLoad(m_Instance.transform.parent);
                }
                return m_Instance;
            }
        }

        private void Awake()
        {
            // A menu placed in a scene is the one the static members and handlers use.
            if (m_Instance == null)
            {
                m_Instance = this;
            }
        }

        private void Start()
        {
            // Instance may be this object or the prefab copy, and the borders below are still
            // computed when the menu is hidden.
            if (!UserData.IsGameMiniEnable())
            {
                Instance.gameObject.SetActive(false);
            }

            RectTransform rect = (RectTransform)transform;
            leftBorder = rect.rect.width / 2;
            rightBorder = Screen.width - rect.rect.width / 2;
            topBorder = Screen.height - rect.rect.height / 2;
            botBorder = rect.rect.height / 2;

            Debug.Log(leftBorder);
            Debug.Log(rightBorder);
            Debug.Log(topBorder);
            Debug.Log(botBorder);
        }



        public static void Show()
        {
            if (UserData.IsGameMiniEnable())
            {
                Instance.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Unlike Show, this hides regardless of the enable setting, closing the chat popup first.
        /// </summary>
        public static void Hide()
        {
            Instance.chatPopup.Hide();
            Instance.gameObject.SetActive(false);
        }

        /// <summary>
        /// Reads and writes Instance's flags rather than this object's, so a release that ends a
        /// drag is swallowed once and clears the flag.
        /// </summary>
        public void Menu_OnClick()
        {
            if (Instance.isDrag)
            {
                Instance.isDrag = false;
                return;
            }

            if (Instance.isShowMenu)
            {
                Instance._hideMenu();
            }
            else
                Instance._showMenu();
            
        }

        public void Menu_OnBeginDrag()
        {
            Instance.isDrag = true;
        }

        public void Menu_OnDrag()
        {
            // Example: a mouse x of 10 with leftBorder 50 places the menu at x 50.
            float x = Input.mousePosition.x;
            if (x < leftBorder)
                x = leftBorder;
            if (x > rightBorder)
                x = rightBorder;

            float y = Input.mousePosition.y;
            if (y < botBorder)
            y = botBorder;
            if (y > topBorder)
            y = topBorder;


            gameObject.transform.position =new Vector2(x,y);
        }


        public void TaiXiu_OnClick()
        {
        }

        public void TheCao_OnClick()
        {
            // Activated before the lookup because FindObjectOfType skips inactive objects; the
            // same order holds in the other mini-game handlers.
            obj3CayMini.SetActive(true);
            Mini3CayCardManager card = FindObjectOfType<Mini3CayCardManager>();
            card.ShowPopup();
            _hideMenu();
        }



        public void Chat_OnClick()
        {
            objPokerMini.SetActive(true);
            MiniPokerCardManager card = FindObjectOfType<MiniPokerCardManager>();
            card.ShowPopup();
            _hideMenu();
        }

        void _showMenu()
        {
            if (this.menuAnimation != null)
            {
                StopCoroutine(this.menuAnimation);
            }
            isShowMenu = true;
            // Starting from the current local position lets an interrupted hide continue smoothly
            // into the show.
            this.menuAnimation = StartCoroutine(Commons.MoveObjectToLocalPos(MenuDetail.gameObject, MenuDetail.gameObject.transform.localPosition, Vector3.zero, Vector3.one, 0.3f, true, false, 0));
        }

        void _hideMenu()
        {
            if (this.menuAnimation != null)
            {
                StopCoroutine(this.menuAnimation);
            }

            isShowMenu = false;

            // Moves toward Vector3.forward * 320, that is (0, 0, 320), with Vector3.zero in place
            // of the Vector3.one used by _showMenu.
            this.menuAnimation = StartCoroutine(Commons.MoveObjectToLocalPos(MenuDetail.gameObject, MenuDetail.gameObject.transform.localPosition, Vector3.forward * 320, Vector3.zero, 0.3f, true, false, 0));
        }


        public void taiXiuOnClick()
        {
            // Unlike the other mini-game handlers, this leaves the menu open.
            TaixiuMini.SetActive(true);
            MiniTaiXiuController mini = FindObjectOfType<MiniTaiXiuController>();
            mini.ShowPopup();
        }

        public void BtnDoiThuong()
        {
            doiThuongDialog.SetActive(true);
        }

        public void profile_Click()
        {
            playerInfoDialog.SetActive(true);
            // Copies the sprite of the avatar icon onto the profile dialog's image.
            myAvatar.sprite = IconAvatar.sprite;
        }

        public void ranking_Click()
        {
            RankingDialog.SetActive(true);
        }

        public void setting_Click()
        {
            // FindGameObjectWithTag returns null when nothing carries the tag, so this throws
            // unless a SettingControl object is active.
            SettingDialog dialog = GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>();
            dialog.Show();
            GameObject panel = dialog.transform.GetChild(0).gameObject;
            panel.SetActive(true);
        }

        public void NapTien_Click()
        {
            napTienDialog.SetActive(true);
        }

        public void btnGiftClick()
        {
            GiftDialog.SetActive(true);
        }

        public void btnMailBox()
        {
            mailBox.SetActive(true);
            // The SmartFox mailbox reports read and deleted mail to the HUD's marker, and opens on
            // the inbox while the marker is lit.
            Game.King7HopThu hopThu = mailBox.GetComponent<Game.King7HopThu>();
            hopThu.updateEmailCount = HUDCanvas.Instance.loadMailState;
            hopThu.Show(HUDCanvas.Instance.red_icon_mail.activeSelf ? 1 : 0);
        }

        public void btnCSKH()
        {
            SendMess.SetActive(true);
        }

        public void fanpageOnClick()
        {
            Application.OpenURL("https://www.facebook.com/");
        }

        public void btnEventOnClick()
        {
            EventDialog.SetActive(true);
            // The coroutine runs on this manager, so it stops if the menu is deactivated through
            // Hide.
            StartCoroutine(EventDialog.GetComponent<EventDilog>().addEvents());
        }

        public void LoadEventDetail(string Id)
        {
            Debug.Log("Id");
            EventDialog.SetActive(true);
            EventDialog.GetComponent<EventDilog>().LoadEventById(Id);

        }

        public void LogoutClick()
        {
            GamesController gamesController = FindObjectOfType<GamesController>();
            // SlotLobby goes to Games, Games hands logout to GamesController, and any other scene
            // returns to SlotLobby; gamesController is only used in the Games case.
            switch (AutoFade.GetLevelName())
            {
                case "SlotLobby":
                    AutoFade.LoadLevel("Games");
                    break;
                case "Games":
                    gamesController.LogoutClick();
                    break;
                default:
                    AutoFade.LoadLevel("SlotLobby");
                    break;
            }
        }
    }
}
