/*
 * Holds references for one per-game leaderboard row: a float BtnIndex, a button, four texts and an
 * avatar.
 */
using Syrevia;
using Syrevia.UI;
using Syrevia.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class UserLeaderBoardGameEntity : MonoBehaviour
{
    public float BtnIndex;
    public Button button;
    public Text txtSTT;
    public Text txtUserName;
    public Text txtTotalGame;
    public Text txtWinGame;
    public Image avatar;
}
