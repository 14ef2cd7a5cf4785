/*
 * Shows one avatar choice: SetUp puts the given sprite into ImaAvatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class AvatarItem : MonoBehaviour
{
    public Image ImaAvatar;
    public void SetUp(Sprite Avatar)
    {
        ImaAvatar.sprite = Avatar;
    }
}
