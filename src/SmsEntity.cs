/*
 * Holds one row's two texts and its button.
 */
using Syrevia.UI;
using UnityEngine;
using UnityEngine.UI;

public class SmsEntity : MonoBehaviour
{
    public Text txtMenhGia;
    public Text txtQuyDoi;
    public Button button;
}
