/*
 * Holds references for one friend row: a name text, an id string, an avatar image and two buttons.
 */
using Facebook.Unity;
using Syrevia.UI;
using UnityEngine;
using UnityEngine.UI;

public class FBFriendEntity : MonoBehaviour
{
    public Button button;
    public Text frname;
    public string id;
    public Image avatar;
    public Button check;
}
