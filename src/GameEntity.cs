/*
 * Holds a game row's button, its gamezone string and three icon images.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEntity : MonoBehaviour
{
    public Button button;
    public string gamezone;
    public Image imgIcon;
    public Image imgIconActive;
    public Image imgMaskIcon;
}
