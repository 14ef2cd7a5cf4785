/*
 * Holds references for one friend row: avatar and state images, a username text, a star holder
 * object, and accept and remove buttons.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class FriendEntity : MonoBehaviour
{
    public Image imgAvatar;
    public Image imgState;
    public Text username;
    public GameObject StarHolder;
    public Button btnAccept;
    public Button btnRemove;
}
