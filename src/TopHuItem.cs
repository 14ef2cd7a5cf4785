/*
 * Shows one jackpot row with a game name, icon and amount, and opens the matching game when its
 * button is clicked. SetItemTopHu fills the row and wires the button, while SetMoney later changes
 * only the amount; both start the counting animation from shownMoney. A click checks a stored
 * login flag, then uses indexGame to show a mini game panel or to leave the current server session
 * and load the slot lobby.
 */
using Scripts.Network;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

public class TopHuItem : MonoBehaviour
{
    public Text txtNameHu;
    public Text txtMoney;
    public Image imgGame;
    public Button btnGame;

    [HideInInspector]
    public int indexGame;

    /// <summary>
    /// Last amount passed in; it is the start value of the next CurrencyChange animation.
    /// </summary>
    private double shownMoney;

    // Use this for initialization
    void Start()
    {
    }

    //  Set Item HU
    public void SetItemTopHu(string gameName, double money, int index, Sprite gameSprite)
    {
        txtNameHu.text = gameName;
        indexGame = index;
        imgGame.sprite = gameSprite;
        btnGame.onClick.AddListener(SetOnclickButton);
        // The counting coroutine starts only when the shown text differs from the plain number
        // string; the text is then set to the friendly format at once.
        if (txtMoney.text != money.ToString())
        {
            StartCoroutine(Syrevia.Commons.CurrencyChange(txtMoney, shownMoney, money, 0.5f, true));
        }
        txtMoney.text = Syrevia.Commons.GetFriendlyNumber(money);
        shownMoney = money;
    }

    public void SetMoney(double money)
    {
        if (txtMoney.text != money.ToString())
        {
            StartCoroutine(Syrevia.Commons.CurrencyChange(txtMoney, shownMoney, money, 0.5f, true));
        }
        txtMoney.text = Syrevia.Commons.GetFriendlyNumber(money);
        shownMoney = money;
    }

    // Onclick EVENT
    public void SetOnclickButton()
    {
        // When the stored flag is true no game opens and the login prompt is shown instead.
        if (TELRINIA.Utility.UserData.GetBool("is_login_play_now", false))
        {
            Debug.Log("Cần đăng nhập để chơi game !");
            Syrevia.Commons.needLogin();
        }
        else
        {
            // Indexes 1 to 4 show an in-scene mini game panel, skipped when its HUDCanvas
            // reference is null; any index outside 1 to 7 does nothing.
            if (indexGame == 1)
            {
                if (Syrevia.HUDCanvas.Instance.objSlotMini != null)
                {
                    Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.objSlotMini);
                }
            }
            else if (indexGame == 2)
            {
                if (Syrevia.HUDCanvas.Instance.obj3CayMini != null)
                {
                    Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.obj3CayMini);
                }
            }
            else if (indexGame == 3)
            {
                if (Syrevia.HUDCanvas.Instance.objCaoThapMini != null)
                {
                    Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.objCaoThapMini);
                }
            }
            else if (indexGame == 4)
            {
                if (Syrevia.HUDCanvas.Instance.objPokerMini != null)
                {
                    Syrevia.HUDCanvas.Instance.showMiniGame(Syrevia.HUDCanvas.Instance.objPokerMini);
                }
            }
            else if (indexGame == 5 && !TELRINIA.Utility.StaticData.isSpining)
            {
                playGame("HoaQua");
            }
            else if (indexGame == 6 && !TELRINIA.Utility.StaticData.isSpining)
            {
                playGame("Diamond");
            }
            else if (indexGame == 7 && !TELRINIA.Utility.StaticData.isSpining)
            {
                playGame("AiCap");
            }
        }
    }

    private void playGame(string gameName)
    {
        TELRINIA.Utility.StaticData.nameLobby = gameName;
        Debug.Log("Play game " + gameName);
        TELRINIA.Utility.StaticData.SELECTED_GAME = "Slot";
        // The session closes in this order: logout request, listener removal, disconnect, then the
        // shared Connection is set to null.
        ConnectionManager.Connection.Send(new LogoutRequest());
        // Listeners go before Disconnect, so handlers registered on this connection are not run
        // for the disconnect it triggers.
        ConnectionManager.Connection.RemoveAllEventListeners();
        ConnectionManager.Connection.Disconnect();
        ConnectionManager.Connection = null;
        TELRINIA.Utility.StaticData.SOUND_IS_PLAYING = gameName;
        TELRINIA.Utility.AutoFade.SetLevelCurentPlay(gameName);
        // Loads SlotLobby rather than the game itself; the chosen game is carried by nameLobby and
        // SetLevelCurentPlay.
        TELRINIA.Utility.AutoFade.LoadLevel("SlotLobby");
    }
}
