/*
 * One tab button. The Selected property shows or hides IconSelected and recolors TabName. OnSelect
 * runs SelectAction and then marks this item as selected.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TabItem : MonoBehaviour
{
    public Button Button;
    public Text TabName;
    public Image IconSelected;
    public string TabID;
    private bool _selected;
    public UnityAction SelectAction;

    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            // Unity's == treats a destroyed object as null. After destruction the flag still
            // updates but no UI is touched.
            if (this == null)
            {
                return;
            }
            // Only r, g and b change, so the label keeps its alpha.
            Color color = TabName.color;
            if (_selected)
            {
                IconSelected.gameObject.SetActive(true);
                color.r = 149f / 255f;
                color.g = 250f / 255f;
                color.b = 4f / 255f;
            }
            else
            {
                IconSelected.gameObject.SetActive(false);
                color.r = 255f / 255f;
                color.g = 255f / 255f;
                color.b = 255f / 255f;
            }
            TabName.color = color;
        }
    }

    public void OnSelect()
    {
        // With no SelectAction the click does nothing, not even the local highlight.
        if (SelectAction != null)
        {
            SelectAction.Invoke();
            Selected = true;
        }
    }
}
