using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Các thẻ chọn cách nạp trong hộp thoại nạp tiền (HUDCanvas.napTienDialog): thẻ cào, SMS (Visa)
/// và IAP. GamesController.CheckEnable ẩn những cách bị tắt; khi mở, thẻ đầu tiên còn hiện được
/// chọn.
/// </summary>
public class SelectType : MonoBehaviour
{
    public Text Card, Visa, IAP;
    public GameObject napthePanel, SMSSendMess, panelIAP;

    void OnEnable()
    {
        if (Card.gameObject.activeSelf)
            napthe();
        else if (Visa.gameObject.activeSelf)
            visa();
        else if (IAP.gameObject.activeSelf)
            iap();
    }

    public void napthe()
    {
        Chon(Card, napthePanel);
    }

    public void visa()
    {
        Chon(Visa, SMSSendMess);
    }

    public void iap()
    {
        Chon(IAP, panelIAP);
    }

    void Chon(Text tab, GameObject panel)
    {
        napthePanel.SetActive(panel == napthePanel);
        SMSSendMess.SetActive(panel == SMSSendMess);
        panelIAP.SetActive(panel == panelIAP);
        Card.color = Visa.color = IAP.color = Color.black;
        tab.color = Color.white;
    }
}
