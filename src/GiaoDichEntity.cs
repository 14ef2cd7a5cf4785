/*
 * Holds references for one list row: four texts, an underline image and a button.
 */
using Syrevia.UI;
using UnityEngine;
using UnityEngine.UI;

public class GiaoDichEntity : MonoBehaviour
{
    public Text txtNo;
    public Text txtAmt;
    public Text txtReason;
    public Text txtDate;
    public Image imgUnderLine;
    public Button button;
}
