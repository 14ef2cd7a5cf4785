using Scripts.Network;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine;

namespace TELRINIA.VQMM
{
    /// <summary>
    /// Vòng quay may mắn, trên object "LuckyLoop". quay = được phép quay; Quay_OnClick gửi
    /// VQMM_QUAY, và khi VQMM_KQ về thì ô trúng (kqVQMM, 1-12) được ghi vào RoulleteGamecontrol và
    /// delay bật lên để RoulleteButtoncontrol chạy vòng quay.
    /// </summary>
    public class VQMMManager : MonoBehaviour
    {
        public bool quay = true;
        public bool delay;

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

        /// <summary>
        /// Máy chủ kiểm tra số lượt còn lại; hết lượt thì VQMM_KQ chỉ có "message".
        /// </summary>
        public void Quay_OnClick()
        {
            if (!ConnectionManager.IsInitialized)
                return;
            ISFSObject pars = SFSObject.NewInstance();
            pars.PutUtfString("cmd", Cmds.VQMM_QUAY);
            ConnectionManager.Connection.Send(new ExtensionRequest(Cmds.VQMM_QUAY, pars));
        }

        void OnResponse(BaseEvent evt)
        {
            if ((string)evt.Params["cmd"] != Cmds.VQMM_KQ)
                return;
            ISFSObject pars = (ISFSObject)evt.Params["params"];
            quay = true;
            if (!pars.ContainsKey(Params.KQ_VQMM))
            {
                ModalDialogInstance.Init().Show(pars.GetUtfString("message"));
                return;
            }
            HUDCanvas.Instance.notiNumberVongQuay = pars.GetInt(Params.SO_LUOT_QUAY);
            HUDCanvas.Instance.SetIconNew();
            RoulleteGamecontrol.instance.number = pars.GetInt(Params.KQ_VQMM);
            delay = true;
        }
    }
}
