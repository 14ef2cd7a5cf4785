/*
 * Switches between three panels like tabs. Each public method activates one of the personal, rank
 * and history objects, hides the other two, and colors its matching label with
 * Config.HIGHLIGHT_COLOR while setting the other two labels white.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Utility;

public class SelectMenu : MonoBehaviour
{

    public GameObject history;
    public GameObject personal;
    public GameObject rank;
    public Text canhan;
    public Text chiencong;
    public Text lichsu;

    /// <summary>
    /// Each method sets all three panels and all three labels, so the result never depends on which
    /// tab was shown before.
    /// </summary>
    public void caNhan()
    {
        personal.SetActive(true);
        rank.SetActive(false);
        history.SetActive(false);
        canhan.color = Config.HIGHLIGHT_COLOR;
        chiencong.color = Color.white;
        lichsu.color = Color.white;

    }

    public void chienCong()
    {
        personal.SetActive(false);
        rank.SetActive(true);
        history.SetActive(false);

        canhan.color = Color.white;
        chiencong.color = Config.HIGHLIGHT_COLOR;
        lichsu.color = Color.white;


    }

    public void lichSu()
    {

        personal.SetActive(false);
        rank.SetActive(false);
        history.SetActive(true);

        canhan.color = Color.white;
        chiencong.color = Color.white;
        lichsu.color = Config.HIGHLIGHT_COLOR;

    }


}
