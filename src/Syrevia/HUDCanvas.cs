/*
 * Drives the floating in-game HUD: a menu button the player can drag, which expands into a menu of
 * panels, mini-game launchers, gift-code redemption, the mail badge, sound setup and logout. Awake
 * fixes the drag limits and Start publishes the static Instance, which the static Show/Hide and
 * the menu handlers depend on. Each mini-game is loaded once from an asset bundle, cached in its
 * own field, and shown through showMiniGame. isDownloading and isDisplayMiniGame are shared by all
 * launchers. While a mini-game is displayed, the HUD is hidden by scaling it to zero.
 * hideMinigameObject and BackToLogin undo that state, and BackToLogin also drops the shared
 * network connection.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Facebook.Unity;
using DG.Tweening;
using UnityEngine.Events;
using Sfs2X;
using TELRINIA;
using TELRINIA.Utility;
using TELRINIA.UI.Game;
using TELRINIA.UI.Prefaps;
using Scripts.Network;

namespace Syrevia {
    public class HUDCanvas : MonoBehaviour {
        public GameObject btnThoat;
        public GameObject ObjectHideOnPlayNow;
        public GameObject objBeforeLogin;
        public GameObject btnDaiLy;
        public GameObject btnNapSMS;
        public GameObject NapSMSPanel;
        public GameObject LogIn;
        public GameObject btnDoiThuong;
        public GameObject btnHotline;
        public GameObject AvartarBG;
        public GameObject PanelReadNews;
        public RectTransform PanelNewsList;
        public GameObject LogoMini;
        public GameObject btnDangXuat;
        public int[,] huGame = new int[3, 3];
        /// <summary>
        /// Holds the shared connection only while BackToLogin tears it down.
        /// </summary>
        SmartFox sfs;
        public GameObject panelNapDoiChuyen;
        public GameObject TopHuLight;

        private static bool create = false;

        /// <summary>
        /// Records which entry panel was opened last: true after load_scene_dangky, false after
        /// load_scene_login.
        /// </summary>
        public bool showRegister;

        public GameObject panelButtonIngame, PopupPanel, PayTablePopup, playerInfoDialog,
        settingDialog, Avatar, GiftDialog, napTienDialog, doiThuongDialog, vongQuayDialog, mailBox, red_icon_mail, jackpostIcon;
        public Image myAvatar, IconAvatar;
        public GameObject imgXu, SendMess, BroadCast;
        public Text HuText, Hotline;
        public GameObject btnChitietvip, logoVip, btnNapTien, imgNap, panelLogin, panelDangKy, panelTopHu;
        public Transform MiniGameContainer;
        public GameObject MenuDetail;
        public ChatPopup.ChatPopupManager chatPopup;
        public GameObject MenuLight;
        public GameObject objPokerMini, obj3CayMini, objTaixiuMini, objCaoThapMini, objSlotMini, topUserPopup, btnChangerPass, GioVangPopup, GiftCodePanel,RelidPanel;
        public Text txtGifCode;

        public AudioSource[] list_audio;
        public AudioSource SoundBackGround, TayDuSoundBg, MyNhanSoundBg;
        /// <summary>
        /// Clamp limits, in screen pixels, for the menu's transform position, computed once in
        /// Awake. Insetting by half the rect's size keeps the centre at least half a width or
        /// height from each edge.
        /// </summary>
        private float leftBorder;

        private float rightBorder;

        private float topBorder;

        private float botBorder;

        Coroutine menuAnimation;
        /// <summary>
        /// True while MenuDetail is expanded; _showMenu sets it and _hideMenu clears it.
        /// </summary>
        bool isShowMenu;
        /// <summary>
        /// Pointer-to-menu offset captured on press, so dragging moves the menu with the pointer
        /// instead of snapping its position under it.
        /// </summary>
        private float grabOffsetX, grabOffsetY;
        /// <summary>
        /// Set by every drag event and consumed by the next Menu_OnClick, so releasing a drag is
        /// not also treated as a tap.
        /// </summary>
        bool isDrag;
        /// <summary>
        /// Shared by all five mini-game launchers, so only one bundle load can be in progress at a
        /// time.
        /// </summary>
        bool isDownloading;
        /// <summary>
        /// True while a mini-game is shown. While it is set, showMiniGame ignores further requests
        /// and _hideMenu shrinks the HUD to zero scale.
        /// </summary>
        public bool isDisplayMiniGame;
        public GameObject PanelHeaderGame, avataGame;
        public Text viberGame;
        public GameObject LeftPanel;
        public GameObject BtnAds;
        public Transform ListAds;
        public float posAdsX;
        public GameObject notiIconVongQuay;
        /// <summary>
        /// notiNumberVongQuay is the count that SetIconNew writes onto the badge.
        /// </summary>
        public int notiNumberVongQuay, notiNumberNew;
        public GameObject dot;
        public Transform scrollDot;
        public Sprite dot1;
        public Sprite dot2;
        public GameObject EventContenPanal;
        public GameObject ScrollEvent, ItemGioVang;
        public GameObject SlotHistory, JackpotHistory;
        public Text txtGiftCapcha;
        public Text txtInputGiftCapcha;

        /// <summary>
        /// Assigned in Start, not Awake, so the static Show/Hide calls made before this object's
        /// Start would find it null.
        /// </summary>
        public static HUDCanvas Instance;

        public static bool applicationIsQuitting = false;

        // Use this for initialization
        void Start() {
            // Publish the singleton before anything else in Start uses Instance.
            Instance = this;

            // Only a stored "1" turns effects on; any other stored value, or none at all, mutes
            // them.
            if (PlayerPrefs.GetString("sound_fx").Equals("1")) {
                if (StaticData.IN_GAME_PLAY) {
                    // Only during gameplay is every AudioSource found in the scene changed;
                    // outside gameplay only the flag is updated.
                    this.list_audio = GameObject.FindObjectsOfType<AudioSource>();
                    foreach (AudioSource audioSource in this.list_audio) {
                        audioSource.volume = 1;
                    }
                }
                StaticData.SOUND_EFFECT_ON = true;
            }
            else {
                if (StaticData.IN_GAME_PLAY) {
                    this.list_audio = GameObject.FindObjectsOfType<AudioSource>();
                    foreach (AudioSource audioSource in this.list_audio) {
                        audioSource.volume = 0;
                    }
                }
                StaticData.SOUND_EFFECT_ON = false;
            }
            // Chooses which of the three background tracks is audible from SOUND_IS_PLAYING.
            // "Games" and "Diamond" share the main track, and any other value leaves all volumes
            // as they were while still turning the flag on.
            if (PlayerPrefs.GetString("sound_bg").Equals("1")) {
                if (StaticData.SOUND_IS_PLAYING == "Games" || StaticData.SOUND_IS_PLAYING == "Diamond") {
                    setVolume(1, 0, 0);
                } else if (StaticData.SOUND_IS_PLAYING == "HoaQua") {
                    setVolume(0, 1, 0);
                } else if (StaticData.SOUND_IS_PLAYING == "AiCap") {
                    setVolume(0, 0, 1);
                }
                
                StaticData.SOUND_BACKGROUND_ON = true;
                
            }
            else {
                // Only the main track is muted here; the other two background sources keep their
                // current volume.
                this.SoundBackGround.volume = 0;
                StaticData.SOUND_BACKGROUND_ON = false;
                
            }
            panelButtonIngame.SetActive(false);
            Hotline.text = Config.KW_CONTACT_PHONE;
            // A PlayNow value of 1 hides the reward button and avatar and shows the mini logo. In
            // the other branch, btnDoiThuong and LogoMini keep whatever state the scene gave them.
            if (PlayerPrefs.GetInt("PlayNow") == 1) {
                btnDoiThuong.SetActive(false);
                AvartarBG.SetActive(false);
                Avatar.SetActive(false);
                LogoMini.SetActive(true);
            } else {
                AvartarBG.SetActive(true);
                Avatar.SetActive(true);
            }
            // Runs for as long as this object stays active, rotating both light images.
            StartCoroutine(LightAnim());
        }

        /// <summary>
        /// Sets all three background sources in one call; Start always passes exactly one 1, so a
        /// single track is heard.
        /// </summary>
        public void setVolume(float mainVolume, float tayDuVolume, float myNhanVolume) {
            this.SoundBackGround.volume = mainVolume;
            this.TayDuSoundBg.volume = tayDuVolume;
            this.MyNhanSoundBg.volume = myNhanVolume;
        }

        /// <summary>
        /// With mini-games disabled, the HUD is hidden by zero scale rather than deactivated, so
        /// its scripts and coroutines keep running.
        /// </summary>
        private void Awake() {
            if (!UserData.IsGameMiniEnable()) {
                gameObject.transform.localScale = new Vector3(0, 0, 0);
            }
            RectTransform rect = (RectTransform)transform;
            // Example: a 200×200 rect on a 1920×1080 screen allows x from 100 to 1820 and y from
            // 100 to 980. The limits are not recomputed if the screen size changes later.
            leftBorder = rect.rect.width / 2f;
            rightBorder = Screen.width - rect.rect.width / 2f;
            topBorder = Screen.height - rect.rect.height / 2f;
            botBorder = rect.rect.height / 2f;
            // The light is shown while the menu is collapsed and hidden while it is expanded; see
            // Menu_OnClick.
            MenuLight.SetActive(true);
        }

        /// <summary>
        /// Runs whenever this HUD is destroyed, not only on quit, and nothing here clears the flag
        /// again.
        /// </summary>
        public void OnDestroy() {
            applicationIsQuitting = true;
        }

        public void open_jackpot_history() {
            StaticData.isLoadJackpotHistory = true;
            JackpotHistory.SetActive(true);
        }

        public void open_slot_history() {
            SlotHistory.SetActive(true);
        }

        public void close_panel_readnews() {
            PanelReadNews.SetActive(false);
        }

        public void relidPanel_CloseClick() {
            RelidPanel.SetActive(false);
        }

        /// <summary>
        /// Does the same swap as reLid_Onclick, but also raises isRelid and closes RelidPanel
        /// first.
        /// </summary>
        public void open_ReLid() {
            StaticData.isRelid = true;
            RelidPanel.SetActive(false);
            doiThuongDialog.SetActive(false);
            napTienDialog.SetActive(true);
        }

        public void napVaoDienThoai() {
            // Builds a tel: URL from a fixed prefix, the card code and a trailing "#", leaving the
            // OS to handle dialing.
            Application.OpenURL("tel://*100*" + StaticData.CARD_CODE + "#");
        }

        public void btn_GioVangOnclick() {
            GioVangPopup.SetActive(true);
        }

        public void btn_CloseGioVangOnclick() {
            GioVangPopup.SetActive(false);
        }

        /// <summary>
        /// Fetches the current user's inbox. The red icon is shown when any entry has state "0" and
        /// hidden when the list is null or empty. On a network error a modal is shown and the icon
        /// is left unchanged.
        /// </summary>
        public void loadMailState() {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("userId", StaticData.user.userId);

            StartCoroutine(Commons.GetDataAPI(Commons.URLEndpoint.Blaze, "user/get-mail-inbox", data, (UnityWebRequest www) => {
                if (www.error == null) {
                    IDictionary result = (IDictionary)Facebook.MiniJSON.Json.Deserialize(www.downloadHandler.text);
                    IList listdata = (IList)result["data"];

                    if (listdata != null &&listdata.Count > 0) {
                        bool statusMailUnOpen = false;
                        for (int i = 0; i < listdata.Count; i++) {
                            IDictionary item = (IDictionary)listdata[i];
                            // The state is compared as text, and the loop stops at the first
                            // unopened mail.
                            if (item["state"].ToString().Equals("0")) {
                                statusMailUnOpen = true;
                                break;
                            }
                        }
                        
                        red_icon_mail.SetActive(statusMailUnOpen);
                        
                    }
                    else
                    {
                        red_icon_mail.SetActive(false);
                    }
                    
                } else {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                }
                   
            }));
        }

        public void GenerateCapcha() {
            // Shows a fresh 4-character code from Util.GetUniqueKey, which the player must retype.
            this.txtGiftCapcha.text = Util.GetUniqueKey(4);
        }

        public void btnGift_OK_Onclick() {
            // Checks run in order: an empty gift code first, then the retyped code. Every
            // rejection regenerates the displayed code.
            if (this.txtGifCode.text == string.Empty) {
                ModalDialogInstance.Init().Show(null, "Vui lòng nhập mã Gift Code");
                this.GenerateCapcha();
            } else if (!this.txtInputGiftCapcha.text.ToUpper().Equals(this.txtGiftCapcha.text)) {
                ModalDialogInstance.Init().Show(null, "Mã xác nhận không chính xác, vui lòng thử lại!");
                this.GenerateCapcha(); 
            } else {
                GiftCodeJson giftJson = new GiftCodeJson() {
                    userId = StaticData.user.userId,
                    giftCode = this.txtGifCode.text
                };

                // Posts the code with the user's access token. A statusCode of "Ok" reports the
                // formatted data.amt value; any other status shows the first server message.
                StartCoroutine(Commons.PostDataBlaze("/user/do-use-giftcode", JsonUtility.ToJson(giftJson), StaticData.user.accessToken, (UnityWebRequest www) => {
                    if (www.error == null) {
                        Debug.Log(www.downloadHandler.text);
                        IDictionary result = (IDictionary)Facebook.MiniJSON.Json.Deserialize(www.downloadHandler.text);
                        string statusCode = result["statusCode"].ToString();
                        IList messages = (IList)result["messages"];
                        string message = messages[0].ToString();
                        if (statusCode == "Ok") {
                            IDictionary data = (IDictionary)result["data"];
                            string jCoin = Commons.GetFriendlyNumber(System.Convert.ToDouble(data["amt"]));
                            ModalDialogInstance.Init().Show("THÔNG BÁO", "Chúc mừng bạn đã nhận được " + jCoin + " từ GiftCode!!!");
                            // The gift-code field is cleared only after a successful redemption.
                            this.txtGifCode.text = string.Empty;

                        } else {
                            ModalDialogInstance.Init().Show("THÔNG BÁO", message);
                        }
                        
                    } else {
                        ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    }
                }));
                // Runs as soon as the request starts, not when it returns, so the displayed code
                // is already new while the reply is pending.
                this.GenerateCapcha();
            }


        }

        public void SetIconNew() {
            // The badge is visible only for a positive count, and its child Text shows that count.
            if (notiNumberVongQuay > 0) {
                notiIconVongQuay.SetActive(true);
                notiIconVongQuay.GetComponentInChildren<Text>().text = notiNumberVongQuay.ToString();
            } else {
                notiIconVongQuay.SetActive(false);
            }

        }

        public void btnGiftCode() {
            // Play-now sessions are sent to login instead; otherwise the panel opens with an empty
            // field and a new code.
            if (UserData.GetBool("is_login_play_now", false)) {
                Commons.needLogin();
            } else {
                this.GiftCodePanel.SetActive(true);
                this.txtGifCode.text = string.Empty;
                this.GenerateCapcha();
            }
        }

        public void load_scene_login() {
            this.panelLogin.SetActive(true);
            showRegister = false;
        }

        public void load_scene_dangky() {
            this.panelDangKy.SetActive(true);
            showRegister = true;
        }

        public void reLid_Onclick() {
            doiThuongDialog.SetActive(false);
            napTienDialog.SetActive(true);
            
        }

        public void close_GiftCode() {
            this.GiftCodePanel.SetActive(false);
        }

        /// <summary>
        /// Both Show and Hide toggle the parent object, so this object's own active flag is never
        /// changed. Show is also skipped when mini-games are disabled.
        /// </summary>
        public static void Show() {
            if(UserData.IsGameMiniEnable()) {
                Instance.transform.parent.gameObject.SetActive(true);
            }
        }

        public static void Hide() {
            Instance.transform.parent.gameObject.SetActive(false);
        }

        public void Menu_OnClick() {
            Debug.Log("Menu_OnClick");
            // A drag just ended, so this click is swallowed and the flag is reset for the next
            // real tap.
            if (Instance.isDrag) {
                Instance.isDrag = false;
                return;
            }
            // Collapsing shows the light again and expanding hides it, mirroring Awake's initial
            // state.
            if (Instance.isShowMenu) {
                StartCoroutine(_hideMenu());
                MenuLight.SetActive(true);
            }

            else {
                Instance._showMenu();
                MenuLight.SetActive(false);
            }
        }

        /// <summary>
        /// Example: menu at (500,300) and press at (520,310) give an offset of (-20,-10). Dragging
        /// the pointer to (620,410) then places the menu at (600,400).
        /// </summary>
        public void OnPointerDown() {
            float x, y;
            x = Input.mousePosition.x;
            y = Input.mousePosition.y;
            
            grabOffsetX = transform.position.x - x;
            grabOffsetY = transform.position.y - y;
        }

        /// <summary>
        /// Each axis is clamped on its own to the borders from Awake, so the menu slides along an
        /// edge instead of stopping.
        /// </summary>
        public void Menu_OnDrag() {
            Instance.isDrag = true;
            float x, y;
            x = Input.mousePosition.x + grabOffsetX;
            if (x < leftBorder) {
                x = leftBorder;
            }
            if (x > rightBorder) {
                x = rightBorder;
            }
            
            y = Input.mousePosition.y + grabOffsetY;
            
            if (y < botBorder) {
                y = botBorder;
            }
            if (y > topBorder) {
                y = topBorder;
            }
            transform.position = new Vector2(x, y);
        }

        /// <summary>
        /// Same flow as the other launchers: reuse the cached instance if there is one. Otherwise
        /// load the item's bundle, instantiate its first GameObject asset under MiniGameContainer,
        /// mark the item Ready, hide its status and progress images, then show the game.
        /// </summary>
        public void btnBaCayOnClick(MiniGameItem item) {
            if (isDownloading) return;
            if (obj3CayMini != null) {
                showMiniGame(obj3CayMini);
            } else if (item != null && item.bundleName != string.Empty) {
                isDownloading = true;
                StartCoroutine(GameResourcesManager.instance.loadBundle(item.bundleName, item.imgProgress, (AssetBundle bundle) => {
                    obj3CayMini = Instantiate((GameObject)bundle.LoadAllAssets(typeof(GameObject))[0]);
                    // Passing false keeps the prefab's local values instead of preserving its
                    // world position; showMiniGame then recentres it.
                    obj3CayMini.transform.SetParent(MiniGameContainer, false);
                    item.gameStatus = MiniGameStatus.Ready;
                    item.imgStatus.gameObject.SetActive(false);
                    showMiniGame(obj3CayMini);
                    // Cleared only inside the load callback, so every launcher stays blocked until
                    // this bundle has finished.
                    isDownloading = false;
                    item.imgProgress.gameObject.SetActive(false);
                }));
            }
        }

        public void btnPokerOnClick(MiniGameItem item) {
            if (isDownloading) return;
            if (objPokerMini != null) {
                showMiniGame(objPokerMini);
            } else if (item != null && item.bundleName != string.Empty) {
                isDownloading = true;
                StartCoroutine(GameResourcesManager.instance.loadBundle(item.bundleName, item.imgProgress, (AssetBundle bundle) => {
                    objPokerMini = Instantiate((GameObject)bundle.LoadAllAssets(typeof(GameObject))[0]);
                    objPokerMini.transform.SetParent(MiniGameContainer, false);
                    item.gameStatus = MiniGameStatus.Ready;
                    item.imgStatus.gameObject.SetActive(false);
                    showMiniGame(objPokerMini);
                    isDownloading = false;
                    item.imgProgress.gameObject.SetActive(false);
                }));
            }
        }

        public void btnTaiXiuOnClick(MiniGameItem item) {
            // Unlike the other launchers, this one also refuses while any mini-game is displayed.
            if (isDownloading || isDisplayMiniGame) return;
            if (objTaixiuMini != null) {
                showMiniGame(objTaixiuMini);
            } else if (item != null && item.bundleName != string.Empty) {
                isDownloading = true;
                StartCoroutine(GameResourcesManager.instance.loadBundle(item.bundleName, item.imgProgress, (AssetBundle bundle) => {
                    objTaixiuMini = Instantiate((GameObject)bundle.LoadAllAssets(typeof(GameObject))[0]);
                    objTaixiuMini.transform.SetParent(MiniGameContainer, false);
                    showMiniGame(objTaixiuMini);
                    isDownloading = false;
                    // The item's status images are touched only when it has a progress image.
                    if (item.imgProgress != null) {
                        item.gameStatus = MiniGameStatus.Ready;
                        item.imgStatus.gameObject.SetActive(false);
                        item.imgProgress.gameObject.SetActive(false);
                    }

                }));
            }
        }

        public void btnCaoThapOnclick(MiniGameItem item) {
            if (isDownloading) return;
            if (objCaoThapMini != null) {
                showMiniGame(objCaoThapMini);
            } else if ( item != null && item.bundleName != string.Empty) {
                isDownloading = true;
                StartCoroutine(GameResourcesManager.instance.loadBundle(item.bundleName, item.imgProgress, (AssetBundle bundle) => {
                    objCaoThapMini = Instantiate((GameObject)bundle.LoadAllAssets(typeof(GameObject))[0]);
                    objCaoThapMini.transform.SetParent(MiniGameContainer, false);
                    item.gameStatus = MiniGameStatus.Ready;
                    item.imgStatus.gameObject.SetActive(false);
                    showMiniGame(objCaoThapMini);
                    isDownloading = false;
                    item.imgProgress.gameObject.SetActive(false);
                }));
            }
        }

        public void btnMiniSlotOnclick(MiniGameItem item) {
            if (isDownloading) return;
            if (objSlotMini != null) {
                showMiniGame(objSlotMini);
            } else if (item != null && item.bundleName != string.Empty) {
                isDownloading = true;
                StartCoroutine(GameResourcesManager.instance.loadBundle(item.bundleName, item.imgProgress, (AssetBundle bundle) => {
                    objSlotMini = Instantiate((GameObject)bundle.LoadAllAssets(typeof(GameObject))[0]);
                    objSlotMini.transform.SetParent(MiniGameContainer, false);
                    item.gameStatus = MiniGameStatus.Ready;
                    item.imgStatus.gameObject.SetActive(false);
                    showMiniGame(objSlotMini);
                    isDownloading = false;
                    item.imgProgress.gameObject.SetActive(false);
                }));
            }
        }

        /// <summary>
        /// Only one mini-game can be displayed; while the flag is set, the call is ignored, even
        /// for a cached game. The game is recentred and moved last among its siblings so it draws
        /// on top.
        /// </summary>
        public void showMiniGame(GameObject miniGame) {
            if (!isDisplayMiniGame) {
                isDisplayMiniGame = true;
                miniGame.SetActive(true);
                miniGame.transform.localPosition = Vector3.zero;
                miniGame.transform.SetAsLastSibling();
                MenuLight.SetActive(true);
                // Collapsing the menu with the flag already set makes _hideMenu shrink the HUD
                // once the animation ends.
                StartCoroutine(_hideMenu());
            }
        }

        /// <summary>
        /// Expands MenuDetail by starting Commons.MoveObjectToLocalPos from its current local
        /// position toward the origin, with a vector of ones and 0.3 as the remaining arguments.
        /// The call is not awaited.
        /// </summary>
        void _showMenu() {
            if (menuAnimation != null) {
                StopCoroutine(menuAnimation);
            }
            isShowMenu = true;
            StartCoroutine(Commons.MoveObjectToLocalPos(MenuDetail.gameObject, MenuDetail.gameObject.transform.localPosition, new Vector3(0, 0, 0), new Vector3(1f, 1f, 1f), 0.3f));
        }

        /// <summary>
        /// Waits for the collapse move toward (0,0,320) with a zero vector to finish, so the HUD
        /// shrinks only after the menu has closed.
        /// </summary>
        IEnumerator _hideMenu() {
            if (menuAnimation != null) {
                StopCoroutine(menuAnimation);
            }
            isShowMenu = false;
            yield return StartCoroutine(Commons.MoveObjectToLocalPos(MenuDetail.gameObject, MenuDetail.gameObject.transform.localPosition, new Vector3(0, 0, 320), new Vector3(0, 0, 0), 0.3f));
            if (this.isDisplayMiniGame) {
                this.gameObject.transform.localScale = new Vector3(0, 0, 0);
            }
        }
        public void BtnDoiThuong() {
            LoadDoiThuongDialog();
        }

        public void profile_Click() {
            this.playerInfoDialog.SetActive(true);
            // The profile dialog's avatar sprite is copied from the icon each time the dialog
            // opens.
            this.myAvatar.sprite = this.IconAvatar.sprite;
        }

        public void setting_Click() {
            // An object tagged SettingControl with a SettingDialog component must exist in the
            // scene when this is clicked.
            GameObject.FindGameObjectWithTag("SettingControl").GetComponent<SettingDialog>().Show();
        }

        public void NapTien_Click() {
            // NapTien_Click and LoadDoiThuongDialog open the same panel and differ only in which
            // StaticData flag they raise first.
            StaticData.isClickNapSao = true;
            this.panelNapDoiChuyen.SetActive(true);
        }

        public void btn_PayTable() {
            PayTablePopup.SetActive(true);
        }

        public void btnHotLine_Onclick() {
            Commons.OpenCall();
        }

        public void btnGiftClick() {
            this.GiftDialog.SetActive(true);
            this.GenerateCapcha();
        }

        public void btnCSKH() {
            SendMess.SetActive(true);
        }

        public void fanpageOnClick() {
            Application.OpenURL(Config.KW_FANPAGE);
        }

        public void btnMailBox_Onclick() {
            // Play-now sessions are sent to login; otherwise the mail box opens and the unread
            // badge is refreshed.
            if (UserData.GetBool("is_login_play_now", false)) {
                Commons.needLogin();
            } else {
                mailBox.SetActive(true);
                loadMailState();
            }

        }

        public void DangXuat() {
            // Acts only in the confirm callback. Setting PlayNow to 1 makes the next Start treat
            // the session as play-now, so the avatar and reward button stay hidden.
            TELRINIA.UI.Prefaps.ModalDialogInstance.Instance.Show("THÔNG BÁO", "Bạn muốn đăng xuất tài khoản?", "HỦY BỎ", null, "ĐỒNG Ý", () => {
                StaticData.user.accessToken = string.Empty;
                StaticData.LAST_SCENE = "Games";
                UserData.SetString("auto_login", "0");
                PlayerPrefs.SetInt("PlayNow", 1);
                btnDoiThuong.SetActive(false);
                AvartarBG.SetActive(false);
                Avatar.SetActive(false);
                settingDialog.SetActive(false);
                BackToLogin();

            });
        }

        /// <summary>
        /// Deactivates every loaded mini-game while keeping it cached for reuse, and restores the
        /// HUD to full scale so the menu button reappears.
        /// </summary>
        void hideMinigameObject() {
            if (obj3CayMini != null) {
                obj3CayMini.SetActive(false);
            }
            if (objCaoThapMini != null) {
                objCaoThapMini.SetActive(false);
            }
            if (objTaixiuMini != null) {
                objTaixiuMini.SetActive(false);
            }
            if (objPokerMini != null) {
                objPokerMini.SetActive(false);
            }
            if (objSlotMini != null) {
                objSlotMini.SetActive(false);
            }
            Instance.gameObject.transform.localScale = new Vector3(1, 1, 1);
            this.isDisplayMiniGame = false;
        }

        public void BackToLogin() {
            StaticData.isNewLogin = false;
            FB.LogOut();
            // hideMinigameObject restores the scale to 1, and the following line zeroes it again,
            // so the HUD ends up hidden.
            Instance.isDisplayMiniGame = false;
            hideMinigameObject();
            Instance.gameObject.transform.localScale = new Vector3(0, 0, 0);
            sfs = ConnectionManager.Connection;
            if (sfs != null) {
                // Listeners are removed before disconnecting, so no handler runs for this
                // disconnect. The shared connection is then cleared so later code sees none.
                sfs.RemoveAllEventListeners();
                if (sfs.IsConnected) {
                    sfs.Disconnect();
                }
                sfs = null;
                ConnectionManager.Connection = sfs;
            }
            // Play-now login starts again only while the HUD is active in the hierarchy and auto
            // login is off.
            if (Instance.gameObject.activeInHierarchy && !TELRINIA.Utility.UserData.GetBool("auto_login", false)) {
                Instance.LogIn.GetComponent<login>().PlayNow_Onclick();
            }
        }

        public void LogoutClick() {
            GamesController gameController = FindObjectOfType<GamesController>();
            // Dispatches on the current scene name; the GamesController found above is used only
            // for the "Games" case.
            switch (AutoFade.GetLevelName()) {
                case "SlotLobby":
                    SlotLobby.instance.backToMain();
                    break;
                case "Games":
                    gameController.LogoutClick();
                    break;
                default:
                    // Leaving a slot scene is blocked while a spin is running or while
                    // checkDaoVang is set; a scene without a slot table is never blocked by it.
                    CowBoyController cowBoy = FindObjectOfType<CowBoyController>();
                    if (StaticData.isSpining || (cowBoy != null && cowBoy.checkDaoVang)) {
                    } else {
                        AutoFade.LoadLevel("SlotLobby");
                        // Returning to the lobby restores the coin icon and hides the jackpot
                        // icon, the reverse of LoadJackPostIcon.
                        imgXu.SetActive(true);
                        jackpostIcon.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of LoadAvataIcon: the avatar and coin icon are swapped out for the jackpot icon.
        /// </summary>
        public void LoadJackPostIcon() {
            Avatar.SetActive(false);
            imgXu.SetActive(false);
            jackpostIcon.SetActive(true);
        }

        public void LoadAvataIcon() {
            Avatar.SetActive(true);
            imgXu.SetActive(true);
            jackpostIcon.SetActive(false);
        }

        public void LoadDoiThuongDialog() {
            StaticData.isClickDoiThuong = true;
            this.panelNapDoiChuyen.SetActive(true);
        }

        public void LoadVongQuayDialog() {
            vongQuayDialog.SetActive(true);
        }

        public IEnumerator LightAnim() {
            while (true) {
                // Turns both lights by -3 degrees every frame, so their speed follows the frame
                // rate: 180 degrees per second at 60 fps.
                TopHuLight.transform.Rotate(0, 0, -3);
                MenuLight.transform.Rotate(new Vector3(0, 0, -3));
                yield return null;
            }
        }
        /// <summary>
        /// The last value passed to SetTextHu, and the start of the next count animation. It begins
        /// at 0, so the first update counts up from zero.
        /// </summary>
        double jar = 0;

        /// <summary>
        /// Example: with jar at 1,000 and cash of 1,500, the text animates from 1,000 to 1,500 and
        /// jar becomes 1,500. jar updates immediately, so a second call starts from the new target
        /// while the first animation still runs.
        /// </summary>
        public void SetTextHu(double cash) {
            StartCoroutine(Commons.CurrencyChange(HuText, jar, cash, 0.5f, true));

            jar = cash;
        }

        public void ShowPlayerCash() {
            // Passing true includes inactive children. In play-now mode nothing changes; otherwise
            // the cash text is shown and set from the RUB balance.
            BasePlayer player = this.Avatar.GetComponentInChildren<BasePlayer>(true);
            if (PlayerPrefs.GetInt("PlayNow") != 1) {
                player.txtCash.gameObject.SetActive(true);
                player.UserCash = StaticData.baseUser.balances.RUB;
            }
            
        }

        public void btnTopUser_Onclick() {
            this.topUserPopup.SetActive(true);
        }
    }
}
