/*
 * Holds one round of a history list. Init stores phienID, thoiGian and three result digits, and
 * picks a sprite from their sum. The first click on the entry sends TAIXIU_HISTORY_DETAIL for its
 * phienID. The reply, matched by phienID in ResponseReceived, fills xiuCuocList and taiCuocList
 * and sets isLoaded, and later clicks go straight to historyDetail.Show. Init must run before a
 * click, since it creates the lists the reply appends to.
 */
using Syrevia.TaiXiuMini;
using Scripts.Network;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia.TaiXiuMini
{
    public class TaiXiuMiniHistory : MonoBehaviour
    {
        SmartFox sfs;
        /// <summary>
        /// Given in Init; every path that shows details ends in its Show call with this entry.
        /// </summary>
        HistoryDetailManager historyDetail;
        public int phienID;
        public string thoiGian;
        public List<int> ketQua;
        public List<DatCuoc> xiuCuocList;
        public List<DatCuoc> taiCuocList;
        /// <summary>
        /// False after Init, and true only once a detail reply has been parsed; from then on clicks
        /// reuse the stored lists instead of asking the server again.
        /// </summary>
        bool isLoaded;

        void Awake()
        {
            // Without an initialized connection no listener is added and sfs stays null, so this
            // entry never receives detail replies.
            if (ConnectionManager.IsInitialized)
                sfs = ConnectionManager.Connection;
            else
                return;
            sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }

        // A destroyed entry leaves the shared connection.
        void OnDestroy()
        {
            if (sfs != null)
                sfs.RemoveEventListener(SFSEvent.EXTENSION_RESPONSE, ResponseReceived);
        }

        private void ResponseReceived(BaseEvent evt)
        {
            string cmd = (string)evt.Params["cmd"];

            SFSObject pars = (SFSObject)evt.Params["params"];
            // Every entry listens on the same connection, so each one filters by command, status
            // and its own phienID; only the matching entry parses the reply.
            if (cmd == "TAIXIU_HISTORY_DETAIL")
            {
                bool success = pars.GetBool("status");
                if (success)
                {
                    int id = pars.GetInt("phienID");
                    if (phienID == id)
                    {
                        ShowResult(pars);
                    }
                }
            }
        }
        public void Init(int _phienID, string _thoiGian, string _ketQua, HistoryDetailManager hdm)
        {
            phienID = _phienID;
            thoiGian = _thoiGian;
            historyDetail = hdm;


            // Reads the first three characters of _ketQua as digits, so the string needs at least
            // three; char.GetNumericValue gives -1 for a non-digit. For example "345" gives [3, 4,
            // 5].
            ketQua = new List<int>() { (int)char.GetNumericValue(_ketQua[0]), (int)char.GetNumericValue(_ketQua[1]), (int)char.GetNumericValue(_ketQua[2]) };
            int sum = ketQua[0] + ketQua[1] + ketQua[2];
            // A sum of 10 or less picks the first sprite and anything above 10 the second: "345"
            // sums to 12 and takes DongXuSap.
            if (sum <= 10)
            {
                GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/XocDia/DongXuNgua");
            }
            else
            {
                GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprites/XocDia/DongXuSap");
            }
            // These fresh lists are the only reset; ShowResult(ISFSObject) only appends to them.
            xiuCuocList = new List<DatCuoc>();
            taiCuocList = new List<DatCuoc>();
            isLoaded = false;
        }

        public void ViewDetail_OnClick()
        {
            if (!isLoaded)
            {
                ISFSObject param = new SFSObject();
                param.PutInt("phienID", phienID);
                // The request goes out on ConnectionManager.Connection directly rather than the
                // field, and the answer arrives later through ResponseReceived.
                SmartFox sfs = ConnectionManager.Connection;
                sfs.Send(new ExtensionRequest("TAIXIU_HISTORY_DETAIL", param));
                Waiting.Start();
            }
            else
            {
                ShowResult();
            }
        }

        /// <summary>
        /// Copies both server bet arrays into DatCuoc objects with the same five fields; the server
        /// key refundCash is stored in the field refunCash.
        /// </summary>
        public void ShowResult(ISFSObject pars)
        {
            ISFSArray xiuBetList = pars.GetSFSArray("xiuBetList");

            for (int i = 0; i < xiuBetList.Count; i++)
            {
                ISFSObject o = xiuBetList.GetSFSObject(i);
                DatCuoc dc = new DatCuoc();
                dc.kieuCuoc = (CuocType)o.GetInt("kieuCuoc");
                dc.thoiGian = o.GetUtfString("thoiGian");
                dc.displayName = o.GetUtfString("displayName");
                dc.betCash = o.GetDouble("betCash");
                dc.refunCash = o.GetDouble("refundCash");
                xiuCuocList.Add(dc);
            }

            ISFSArray taiBetList = pars.GetSFSArray("taiBetList");

            for (int i = 0; i < taiBetList.Count; i++)
            {
                ISFSObject o = taiBetList.GetSFSObject(i);
                DatCuoc dc = new DatCuoc();
                dc.kieuCuoc = (CuocType)o.GetInt("kieuCuoc");
                dc.thoiGian = o.GetUtfString("thoiGian");
                dc.displayName = o.GetUtfString("displayName");
                dc.betCash = o.GetDouble("betCash");
                dc.refunCash = o.GetDouble("refundCash");
                taiCuocList.Add(dc);
            }



            // Marked loaded before showing, so the next click skips the request.
            isLoaded = true;
            ShowResult();
        }

        public void ShowResult()
        {
            historyDetail.Show(this);
        }
    }
}
