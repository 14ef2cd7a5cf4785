/*
 * Drives one game tile in the lobby. The Config setter stores the game's settings, switches
 * between the jackpot texts and the time/Tai/Xiu display, and loads the icon from a URL or from a
 * sprite path. setTextHu animates the three jackpot amounts from the values it stored on its
 * previous call. Click checks a login flag and the config message, then playGame either opens
 * TaiXiu over the current scene or tears down the connection and loads SlotLobby. downloadScene
 * loads a bundle from url, and onFinish then makes the tile clickable.
 */
using UnityEngine;
using TELRINIA.Entities;
using System;
using TELRINIA.Utility;
using Scripts.Network;
using Sfs2X.Requests;
using Syrevia;
using UnityEngine.UI;

namespace TELRINIA.UI.Prefaps
{
    public class GameIcon : MonoBehaviour
    {
        public Image Icon;
        public Text txtJackpotCash;
        public Text txtHuNho;
        public Text txtHuVua;
        public Text txtHuLon;
        public Text txtTime;
        public Text txtTai;
        public Text txtXiu;
        public Image TimeDownImg;
        public Image TaiXiuImgShow;
        public GameObject btnDownload;
        public Image[] imgJackPot;
        public string url;
        /// <summary>
        /// Only the Config setter assigns this field, and Click reads it, so Config must be set
        /// before the tile is clicked.
        /// </summary>
        GameConfig config;
        /// <summary>
        /// These hold the amounts from the last setTextHu call and are the start values of the next
        /// animation. They begin at 0, so the first update counts up from zero.
        /// </summary>
        double huNhoTemp;
        double huVuaTemp;
        double huLonTemp;
        public GameConfig Config
        {
            set
            {
                config = value;
                // When isActiveHu is true, nothing is toggled here, and the objects keep the state
                // they had in the prefab.
                if (!config.isActiveHu)
                {
                    txtHuNho.gameObject.SetActive(false);
                    txtHuVua.gameObject.SetActive(false);
                    txtHuLon.gameObject.SetActive(false);
                    txtTime.gameObject.SetActive(true);
                    txtTai.gameObject.SetActive(true);
                    txtXiu.gameObject.SetActive(true);
                    TimeDownImg.gameObject.SetActive(true);
                }
                if (config.enableJackpot)
                {                    
                    txtJackpotCash.text = Commons.GetFriendlyNumber(config.jackpotCash);
                }
                // set Icon
                string _icon = config.icon;
                // A null or empty icon skips ToLower and takes the fallback below.
                if(string.IsNullOrEmpty(_icon) || !_icon.ToLower().StartsWith("http"))
                {
                    // For example, an empty icon with the name "TaiXiu" gives
                    // "Sprites/GameIcon/icon_TaiXiu", and the icon "slot1" gives
                    // "Sprites/GameIcon/slot1".
                    if (string.IsNullOrEmpty(_icon))
                    {
                        _icon = "icon_" + config.name;
                        Debug.Log("Sprites/GameIcon/" + _icon);
                    }
                    StartCoroutine(Commons.LoadImage(Icon, "Sprites/GameIcon/" + _icon));
                }
                else
                {
                    StartCoroutine(Commons.LoadImage(Icon, _icon));
                }
            }
        }

        

        /// <summary>
        /// Click make me play this game
        /// </summary>
        public void Click()
        {
            // While the stored flag is true, the player is sent to Commons.needLogin instead of
            // into the game.
            if(UserData.GetBool("is_login_play_now", false))
            {                
                Commons.needLogin();
                return;
            }
            // A game whose config carries a non-empty message does not start when clicked.
            if (string.IsNullOrEmpty(config.message))
                playGame(config.name);
        }

        public void setTextHu(double _nho, double _vua, double _lon)
        {
            // Each changed amount starts a 0.5 second CurrencyChange from the stored previous
            // value.
            if(txtHuNho.text != _nho.ToString())
                StartCoroutine(Commons.CurrencyChange(txtHuNho, huNhoTemp, _nho, 0.5f, true));
            if (txtHuVua.text != _vua.ToString())
                StartCoroutine(Commons.CurrencyChange(txtHuVua, huVuaTemp, _vua, 0.5f, true));
            if (txtHuLon.text != _lon.ToString())
                StartCoroutine(Commons.CurrencyChange(txtHuLon, huLonTemp, _lon, 0.5f, true));

            txtHuNho.text = Commons.GetFriendlyNumber(_nho);
            txtHuVua.text = Commons.GetFriendlyNumber(_vua);
            txtHuLon.text = Commons.GetFriendlyNumber(_lon);
            huNhoTemp = _nho;
            huVuaTemp = _vua;
            huLonTemp = _lon;
        }

        private void playGame(string gameName)
        {
            // nameLobby is set before the branch, so both the TaiXiu path and the slot path see
            // it.
            StaticData.nameLobby = gameName;
            Debug.Log("Play game " + gameName);
            if (gameName == "TaiXiu")
            {
                // A disabled item on its own object: a MiniGameItem made with new is null to Unity.
                MiniGameItem item = new GameObject("TaiXiuItem").AddComponent<MiniGameItem>();
                item.enabled = false;
                item.bundleName = "minitaixiu-active";
                HUDCanvas.Instance.btnTaiXiuOnClick(item);
                return;
            }
            StaticData.SELECTED_GAME = "Slot";
            // The order is: log out, remove every listener so no handler reacts to the disconnect,
            // disconnect, then clear the shared connection before the scene changes.
            ConnectionManager.Connection.Send(new LogoutRequest());
            ConnectionManager.Connection.RemoveAllEventListeners();
            ConnectionManager.Connection.Disconnect();
            ConnectionManager.Connection = null;
            StaticData.SOUND_IS_PLAYING = gameName;
            AutoFade.SetLevelCurentPlay(gameName);
            AutoFade.LoadLevel("SlotLobby");
        }

        public void downloadScene()
        {
            // Only an empty url skips the download. A null url does not equal string.Empty, so it
            // still goes to loadBundle.
            if(url != string.Empty)
            {
                StartCoroutine(GameResourcesManager.instance.loadBundle(url, onFinish));
            }
        }

        /// <summary>
        /// onFinish ignores the bundle. It needs a Button on the same object, which it makes
        /// interactable, and it hides the download button.
        /// </summary>
        void onFinish(AssetBundle bundle)
        {
            gameObject.GetComponent<Button>().interactable = true;
            btnDownload.SetActive(false);
        }
    }
}
