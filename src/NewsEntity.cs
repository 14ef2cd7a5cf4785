/*
 * Holds a news row's title, description and time texts, an underline image, a description string
 * and a button.
 */
using Syrevia.UI;
using UnityEngine;
using UnityEngine.UI;

public class NewsEntity : MonoBehaviour
{
    public Text txtTitle;
    public Text txtDes;
    public Text txtCreatedTime;
    public Image imgUnderLine;
    public string description;
    public Button button;
}
