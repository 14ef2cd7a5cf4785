/*
 * Holds the chosen bet level for the three-card panel and exposes itself as Instance, set on each
 * enable, so Mini3CayCardManager can read MucDatCuoc. Choosing a level is refused mid-spin.
 * Otherwise it parses the button label, asks the manager for fresh state and moves the highlight.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Mini3CayPriceButton : MonoBehaviour
{
    public bool checkBtnDatCuoc;
    public Sprite ColorTrue, ColorFalse;
    public double MucDatCuoc;
    public List<GameObject> ListPrice;
    public List<Text> ListButton;
    public static Mini3CayPriceButton Instance;
    Mini3CayCardManager bacay;
    void OnEnable()
    {
        Instance = this;
    }
    void Start()
    {
        MucDatCuoc = 100;
        SetColor();
        bacay = FindObjectOfType<Mini3CayCardManager>();
        // The tag includes the level, so 1000 gives "txtHuMini3Cay_1000". Unity raises an error if
        // that tag is not defined in the project.
        bacay.HuTxt.tag = string.Format("txtHuMini3Cay_{0}", MucDatCuoc);
    }
    
    public void BtnMucTien(int index)
    {
        if (bacay.DangQuay)
        {
            return;
        }

        MucDatCuoc = setMucCuoc(ListButton[index].text);
        bacay.ShowPopup();
        checkBtnDatCuoc = false;
        SetColor();
        bacay.HuTxt.tag = string.Format("txtHuMini3Cay_{0}", MucDatCuoc);
    }
    /// <summary>
    /// ListPrice needs three entries; any other level leaves the highlights as they were.
    /// </summary>
    public void SetColor()
    {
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
    /// <summary>
    /// Reverses the labels that LoadState writes; any unknown text falls back to 100.
    /// </summary>
    private double setMucCuoc(string _muccuoc)
    {
        double money = 100;
        if (_muccuoc == "100")
            money = 100;
        else if (_muccuoc == "1K")
            money = 1000;
        else if (_muccuoc == "10K")
            money = 10000;
        return money;
    }
}
