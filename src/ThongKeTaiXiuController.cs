/*
 * Switches a popup between objThongKe and objChart. Each button disables itself and enables the
 * other, so only the way back can be clicked, and the close handler hides the whole object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ThongKeTaiXiuController : MonoBehaviour
{
    public GameObject objChart;
    public GameObject objThongKe;
    public Button btnNext;
    public Button btnBack;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void btnNextClick()
    {
        btnNext.interactable = false;
        btnBack.interactable = true;
        objThongKe.SetActive(false);
        objChart.SetActive(true);
    }

    public void btnBackClick()
    {
        btnBack.interactable = false;
        btnNext.interactable = true;
        objChart.SetActive(false);
        objThongKe.SetActive(true);
    }

    public void btnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
