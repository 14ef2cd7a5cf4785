/*
 * Declares two serializable row types, TyGiaItem and SmsItem, each pairing shown values with a
 * Unity button click event so one object carries a row's data and its handler; SmsItem also holds
 * three code strings.
 */
using UnityEngine;
using UnityEngine.UI;
using Sfs2X.Entities.Data;

namespace Syrevia.Game
{
    [System.Serializable]
    public class TyGiaItem
    {
        public int index;
        public string loaiThe;
        public double menhGia;
        public string donViTien;
        public double tyGia;
        public Button.ButtonClickedEvent btnClick;
        public string itemId;
    }

    [System.Serializable]
    public class SmsItem
    {
        public int index;
        public double menhGia;
        public string donViTien;
        public double quydoi;
        public string donViGame;
        public Button.ButtonClickedEvent smsClick;
        public string codeVT;
        public string codeVI;
        public string codeMO;
    }
}
