using Scripts.Network;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mini game "Trứng Phát Lộc" (slot mini). Quay gửi MINI_SLOT_QUAY; khi MINI_SLOT_KQ về thì các
/// cột (ItemTrungPhatLocAnim) quay, gọi setResult để đặt ký hiệu của máy chủ vào các ô hiện, rồi
/// StartAnimFinish khi dừng. Cột cuối dừng thì hiện tiền thắng và cho quay tiếp.
/// </summary>
public class TrungPhatLoc : MonoBehaviour
{
    public Sprite[] SpriteItem;
    public ItemTrungPhatLocAnim[] arrSlot;
    // Ô hiện kết quả, theo thứ tự mảng "Result" của máy chủ.
    public ItemCell[] arrItem;
    public Text txtThang;
    public Button btnQuay;
    public double mucCuoc = 100;

    int[] arresult;
    double winCash;
    int soCotDung;

    void OnEnable()
    {
        if (ConnectionManager.IsInitialized)
        {
            ConnectionManager.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
            ConnectionManager.Connection.AddEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
        }
    }

    void OnDisable()
    {
        if (ConnectionManager.IsInitialized)
            ConnectionManager.Connection.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, OnResponse);
    }

    public void Quay_OnClick()
    {
        if (!ConnectionManager.IsInitialized || !btnQuay.interactable)
            return;
        btnQuay.interactable = false;
        ISFSObject pars = SFSObject.NewInstance();
        pars.PutDouble("mucCuoc", mucCuoc);
        pars.PutUtfString("miniGame", "slot");
        pars.PutUtfString("cmd", Cmds.MINI_SLOT_QUAY);
        ConnectionManager.Connection.Send(new ExtensionRequest(Cmds.MINI_SLOT_QUAY, pars));
    }

    void OnResponse(BaseEvent evt)
    {
        if ((string)evt.Params["cmd"] != Cmds.MINI_SLOT_KQ)
            return;
        ISFSObject pars = (ISFSObject)evt.Params["params"];
        if (!pars.GetBool("statusMini"))
        {
            btnQuay.interactable = true;
            ModalDialogInstance.Init().Show(pars.GetUtfString("message"));
            return;
        }
        arresult = pars.GetIntArray(Cmds.RESULT);
        winCash = pars.GetDouble("cash");
        soCotDung = 0;
        txtThang.text = "0";
        foreach (ItemTrungPhatLocAnim cot in arrSlot)
            cot.spin = true;
    }

    public void setResult()
    {
        for (int i = 0; i < arrItem.Length; i++)
        {
            arrItem[i].ID_obj = arresult[i];
            arrItem[i].imgIcon.sprite = SpriteItem[arresult[i]];
        }
    }

    public void StartAnimFinish()
    {
        soCotDung++;
        if (soCotDung == arrSlot.Length)
        {
            txtThang.text = Commons.GetFriendlyNumber(winCash);
            btnQuay.interactable = true;
        }
    }

    public void Close_OnClick()
    {
        // Đang quay thì không đóng, để kết quả không rơi vào bảng đã ẩn.
        if (!btnQuay.interactable)
            return;
        HUDCanvas.Instance.isDisplayMiniGame = false;
        HUDCanvas.Instance.transform.localScale = Vector3.one;
        gameObject.SetActive(false);
    }
}
