/*
 * Fills a VIP row's three text lines and level number. Level 1 hides the arrow, and no other level
 * shows it again.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemVip : MonoBehaviour
{
    public Text txtLine1, txtLine2, txtLine3, txtVip;
    public GameObject arrow;

    public void SetVip(string line1, string line2,string line3,int levelVip)
    { txtLine1.text = line1;
        txtLine2.text = line2;
        txtLine3.text = line3;
        txtVip.text = levelVip.ToString();
        if (levelVip == 1)
        {
            arrow.SetActive(false);
        }
    }
}
