/*
 * Holds a numeric id assigned through SetUpID, plus border and icon images.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemCell : MonoBehaviour {
    public int ID_obj;
    public Image imgBoder;

    public Image imgIcon;

    public void SetUpID(int id) {
        ID_obj = id;
    }
}
