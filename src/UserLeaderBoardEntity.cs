/*
 * A leaderboard row that logs its UserItemIndex in Start. Rows with an even index set their own
 * Image to white at 25% opacity; odd rows keep the prefab color.
 */
using Syrevia;
using Syrevia.UI;
using Syrevia.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class UserLeaderBoardEntity : MonoBehaviour
{
    public int UserItemIndex;
    public Button button;
    public Image imgHuyChuong;
    public Text txtUserName;
    public Text txtVipName;
    public Text txtAmt_K, txtAmt_S;
    public GameObject cashHolder;
    public GameObject cashHolder_K;
    public GameObject cashHolder_S;
    public GameObject starHolder;
    public Image imgStarChange;
    public Image avatar;

    private void Start()
    {
        Debug.Log(UserItemIndex);
        // Indices 0, 2 and 4 are tinted, giving alternating stripes. UserItemIndex must be set
        // before Start, and the object needs an Image component.
        if (UserItemIndex % 2 == 0)
        {
            GetComponent<Image>().color = new Color(1, 1, 1, 0.25f);
        }
    }
}
