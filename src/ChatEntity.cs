/*
 * Holds inspector-assigned references for one chat row: a button, message and player-name texts,
 * and the avata image.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ChatEntity : MonoBehaviour
{
    public Button button;
    public Text chatText;
    public Text playerName;
    public Image avata;
}
