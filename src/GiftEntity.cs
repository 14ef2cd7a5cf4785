/*
 * Holds a gift row's title, expiry-date and cash texts and its coin image.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftEntity : MonoBehaviour
{
    public Text txtTitle;
    public Text txtExpiredDate;
    public Image imgCoin;
    public Text txtCash;
}
