/*
 * Fills one history row from a JSON record. It shows the formatted time, the first card's value,
 * the paid amount with its sign flipped, a provider label, and the card code and serial.
 * SetInfoNone blanks all six texts for an empty row.
 */
using SimpleJSON;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class MobileCardListEntity : MonoBehaviour
    {
        public Text txtThoiGian;
        public Text txtVNDCash;
        public Text txtKMKCash;
        public Text txtLoaiThe;
        public Text txtMaThe;
        public Text txtSerial;

        public void SetInfo(JSONNode data)
        {
            // DateTime.Parse uses the current culture and throws on an unparsable value. The
            // result is redisplayed as day/month/year with a 24-hour time.
            DateTime _time = DateTime.Parse(data["time"].Value);
            txtThoiGian.text = _time.ToString("dd/MM/yyyy HH:mm:ss");
            // Only element 0 of cards is read, here and in the lines below.
            txtVNDCash.text = Commons.GetFriendlyNumber(data["cards"][0]["cardValue"].AsDouble) + " VND";
            // The amount is negated for display: a paidAmt of -50000 is formatted from 50000.
            txtKMKCash.text = Commons.GetFriendlyNumber(data["paidAmt"].AsDouble * (-1));

            // A provider outside these four leaves txtLoaiThe holding whatever text it had before.
            switch (data["cards"][0]["provider"].Value)
            {
                case "VT":
                    txtLoaiThe.text = "Viettel";
                    break;
                case "VN":
                    txtLoaiThe.text = "Vinaphone";
                    break;
                case "MB":
                    txtLoaiThe.text = "Mobifone";
                    break;
                case "BIT":
                    txtLoaiThe.text = "Bit";
                    break;
                default:
                    break;
            }
            txtMaThe.text = data["cards"][0]["code"].Value;
            txtSerial.text = data["cards"][0]["serial"].Value;
        }

        public void SetInfoNone()
        {
            txtThoiGian.text = string.Empty;
            txtVNDCash.text = string.Empty;
            txtKMKCash.text = string.Empty;
            txtLoaiThe.text = string.Empty;
            txtMaThe.text = string.Empty;
            txtSerial.text = string.Empty;
        }
    }
}
