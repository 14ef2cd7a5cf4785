/*
 * Makes a floating icon draggable within the screen, and toggles HUDCanvas.Instance.panelTopHu
 * when it is clicked without a drag. The pointer handlers take the dragged object as a parameter.
 * OnPointerDown records the grab offset, Panel_OnDrag moves the object with the pointer, clamped
 * to bounds set in Start, and Panel_OnEndDrag ends the drag.
 */
using Syrevia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class iconTopHu : MonoBehaviour
{
    private float leftBorder;
    private float rightBorder;
    private float topBorder;
    private float botBorder;

    private bool isDrag;
    private bool isPointerDown;

    /// <summary>
    /// TopHuController reads indexes 0 to 5 from this array, so it needs at least six sprites.
    /// </summary>
    public Sprite[] spriteItemTopHu;

    void Start()
    {
        RectTransform rt_Panel = (RectTransform)transform;
        // The bounds keep the object's centre at least half its width or height from each screen
        // edge; they are computed once, so a later screen size change is not reflected.
        leftBorder = rt_Panel.rect.width / 2;
        rightBorder = Screen.width - rt_Panel.rect.width / 2;

        topBorder = Screen.height - rt_Panel.rect.height / 2;
        botBorder = rt_Panel.rect.height / 2;
    }

    public void Btn_Close_XepHang(GameObject go)
    {
        go.SetActive(false);
    }

    public void OnPointerDown(GameObject go)
    {
        isPointerDown = true;
        // Keeping the offset holds the object where it was grabbed, so its centre does not jump to
        // the pointer.
        grabOffsetX = go.transform.position.x - Input.mousePosition.x;
        grabOffsetY = go.transform.position.y - Input.mousePosition.y;
    }
    float grabOffsetX;
    float grabOffsetY;
    public void Panel_OnDrag(GameObject go)
    {
        if (!isPointerDown)
        {
            return;
        }
        isDrag = true;
        float posX = Input.mousePosition.x + grabOffsetX;
        if (posX < leftBorder)
        {
            posX = leftBorder;
        }
        if (posX > rightBorder)
        {
            posX = rightBorder;
        }


        float posY = Input.mousePosition.y + grabOffsetY;
        if (posY < botBorder)
        {
            posY = botBorder;
        }
        if (posY > topBorder)
        {
            posY = topBorder;
        }

        go.transform.position = new Vector2(posX, posY);
    }

    public void Panel_OnEndDrag(GameObject go)
    {
        isPointerDown = false;
    }

    /// <summary>
    /// A click that ends a drag only clears isDrag, so dropping the icon does not toggle the panel.
    /// </summary>
    public void IconTopHu_Onclick()
    {
        if (isDrag)
        {
            isDrag = false;
            return;
        }
        if (HUDCanvas.Instance.panelTopHu.activeInHierarchy)
        {
            HUDCanvas.Instance.panelTopHu.SetActive(false);
        }
        else
        {
            HUDCanvas.Instance.panelTopHu.SetActive(true);
        }
    }
}
