using Syrevia.Game;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Các thẻ chọn cách nạp trong hộp thoại nạp tiền (HUDCanvas.napTienDialog): thẻ cào, SMS (Visa)
/// và IAP. GamesController.CheckEnable ẩn những cách bị tắt; khi mở, thẻ đầu tiên còn hiện được
/// chọn. Mỗi thẻ cho King7NapTien cùng object tải bảng giá của cách nạp đó.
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
        // Mở từ thẻ vừa đổi được (HUDCanvas.open_ReLid): nạp luôn thẻ đó, serial và mã điền sẵn.
        if (StaticData.isRelid && Card.gameObject.activeSelf && TryGetComponent(out King7NapTien nap))
        {
            StaticData.isRelid = false;
            nap.txtSerial.text = StaticData.CARD_SERI;
            nap.txtCode.text = StaticData.CARD_CODE;
            nap.ShowNapTheHolder();
        }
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
        if (TryGetComponent(out King7NapTien nap))
            nap.BtnTab_OnClick(tab == Visa ? 1 : tab == Card ? 2 : 3);
    }
}
