/*
 * Holds one room list row: numeric id, user count, bet value and table-type index next to their
 * texts, the lock image and the table-type images.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomEntity : MonoBehaviour
{
    public Button button;
    public int roomID;
    public Text roomNo;
    public int roomUserCount;
    public Text roomBetMoneyString;
    public double roomBetMoneyVal;
    public Image imgLock;
    public int idxTableType;
    public Image[] imgTableType;

}
