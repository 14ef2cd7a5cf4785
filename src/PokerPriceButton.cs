/*
 * Holds the bet level chosen for the mini poker panel and exposes itself through the static
 * Instance. Picking a level maps a button label back to an amount, asks MiniPokerCardManager for
 * fresh state, highlights the chosen level and retags the jackpot text. The panel can also be
 * dragged by the pointer.
 */
using System.Collections.Generic;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using Scripts.UI.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PokerPriceButton : MonoBehaviour
{
    public double MucDatCuoc = 100;
    public bool checkBtnDatCuoc = false;
    public List<Text> ListButton;
    public List<GameObject> ListPrice;
    public static PokerPriceButton Instance;
    private MiniPokerCardManager poker;
    public bool checkIsSpining = false;
    private float grabOffsetX;
    private float grabOffsetY;
    private bool isPointerDown = false;
    // Start is called before the first frame update
    void Start()
    {
        // The last instance to start takes over Instance, which the card manager reads for the bet
        // level.
        Instance = this;
        MucDatCuoc = 100;
        SetColor();
        poker = FindObjectOfType<MiniPokerCardManager>();
        poker.ShowPopup();
        // Unity throws when a tag is assigned that is not defined in the project's tag list, so
        // each bet level needs its own tag.
        poker.HuTxt.tag = $"txtHuMiniPoker_100";
    }
    public void BtnMucTien(int index)
    {
        // Levels cannot change during a spin, so the reply always matches the bet it was sent
        // with.
        if (poker.DangQuay)
        {
            return;
        }
        MucDatCuoc = setMucCuoc(ListButton[index].text);
        // Requests state again, so the jackpot shown follows the new level.
        poker.ShowPopup();
        checkBtnDatCuoc = false;
        SetColor();
        poker.HuTxt.tag = $"txtHuMiniPoker_{MucDatCuoc}";
    }

    public void SetColor()
    {
        // Only 100, 1000 and 10000 switch the highlight; any other amount leaves it unchanged.
        switch ((int)MucDatCuoc)
        {
            case 100:
                ListPrice[0].SetActive(true);
                ListPrice[1].SetActive(false);
                ListPrice[2].SetActive(false);
                break;
            case 1000:
                ListPrice[0].SetActive(false);
                ListPrice[1].SetActive(true);
                ListPrice[2].SetActive(false);
                break;
            case 10000:
                ListPrice[0].SetActive(false);
                ListPrice[1].SetActive(false);
                ListPrice[2].SetActive(true);
                break;
        }
    }
    public void OnPointerDown()
    {
        isPointerDown = true;
        float mouse_x = Input.mousePosition.x;
        float mouse_y = Input.mousePosition.y;

        // Stores the offset between the panel and the pointer, so dragging keeps the grabbed point
        // under the cursor.
        grabOffsetX = this.transform.position.x - mouse_x;
        grabOffsetY = this.transform.position.y - mouse_y;
    }

    public void Panel_OnDrag()
    {
        if (isPointerDown)
        {
            float mouse_x = Input.mousePosition.x;
            float mouse_y = Input.mousePosition.y;
            this.transform.position = new Vector2(mouse_x + grabOffsetX, mouse_y + grabOffsetY);
        }
    }

    public void Panel_OnEndDrag()
    {
        isPointerDown = false;
    }
    private double setMucCuoc(string _muccuoc)
    {
        // Labels other than "100", "1K" and "10K" fall back to 100.
        double muc = 100;
        if (_muccuoc == "100")
        {
            muc = 100;
        }
        else if (_muccuoc == "1K")
        {
            muc = 1000;
        }
        else if (_muccuoc == "10K")
        {
            muc = 10000;
        }

        return muc;
    }
}
