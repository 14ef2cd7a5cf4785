/*
 * Holds inspector references for one email row: four texts, avatar and status images, a
 * description string, and the btnDel and main buttons.
 */
using Syrevia.UI;
using Syrevia.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class EmailEntity : MonoBehaviour
{
    public Text txtTitle;
    public Text txtNoiDung;
    public Text txtNguoiGui;
    public Text txtNgayGui;
    public Image imgAvatar;
    public Image imgStatus;
    public string description;
    public Button btnDel;
    public Button button;
}
