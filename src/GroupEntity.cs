/*
 * Holds a group row's button, its groupID string and its name text.
 */
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

public class GroupEntity : MonoBehaviour
{
    public Button button;
    public string groupID;
    public Text groupName;
}
