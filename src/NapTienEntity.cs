/*
 * Holds references for one row: three texts, a button and an icon image.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class NapTienEntity : MonoBehaviour
{
    public Text txtTienThuc;
    public Text txtTienGame;
    public Text txtPercent;
    public Button button;
    public Image imgIcon;
}
