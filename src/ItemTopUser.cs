/*
 * Fills one row of a leaderboard or history list by writing the passed values into the assigned
 * Text fields, running amount strings through double.Parse and Commons.GetFriendlyNumber. The
 * setters differ only in which fields they fill. SetTopUser and SetUpHistorySlot also fill
 * txtBanChoi, and the latter first maps a game code to a display label.
 */
using Syrevia;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
public class ItemTopUser : MonoBehaviour
{
    public Text txtTime, txtUser, txtDat, txtThang, txtBanChoi;
    /// <summary>
    /// Only this setter sets the font size: 45 when the jackpot suffix adds a second line, 50
    /// otherwise. The other setters keep whatever size the Text already has.
    /// </summary>
    public void SetItemTopUser(string time, string user, string dat, string thang, bool jackpot)
    {
        // double.Parse throws on an empty or non-numeric string and reads the current culture's
        // number format, so thang and dat must be plain numbers.
        if (jackpot)
        {
            txtThang.fontSize = 45;
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.fontSize = 50;
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));
        }
        txtTime.text = time;
        txtUser.text = user;
        txtDat.text = Commons.GetFriendlyNumber(double.Parse(dat));
    }
    public void SetTopUser(string time, string user, string dat, string thang, bool jackpot, string name)
    {
        if (jackpot)
        {


            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));


        }
        txtTime.text = time;
        txtUser.text = user;
        txtDat.text = Commons.GetFriendlyNumber(double.Parse(dat));
        txtBanChoi.text = name;
    }

    public void SetUpHistorySlot(string time, string user, string dat, string thang, bool jackpot, string name)
    {
        if (jackpot)
        {


            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang)) + "\n Nổ Hũ";
        }
        else
        {
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));
            txtThang.text = Commons.GetFriendlyNumber(double.Parse(thang));


        }
        txtTime.text = time;
        txtUser.text = user;
        txtDat.text = Commons.GetFriendlyNumber(double.Parse(dat));
        txtBanChoi.text = nameGameSlotHist(name);
    }
    /// <summary>
    /// The amount arrives as a double, so nothing is parsed. txtTime shows the rank string here,
    /// and txtDat and txtBanChoi keep their previous text.
    /// </summary>
    public void setTXTopUser(string hang, string name, double tienthang)
    {
        txtTime.text = hang;
        txtUser.text = name;
        txtThang.text = Commons.GetFriendlyNumber(tienthang) + " SAO";
    }
    private string nameGame(string name)
    {
        switch (name)
        {
            case "SLOT_DIAMOND":
                return "TAM QUỐC";
            case "SLOT_FRUIT":
                return "TÂY DU";
            case "SLOT_EGYPT":
                return "KIM CƯƠNG";
            default:
                return "SLOT";
        }
    }
    /// <summary>
    /// Unlisted codes, including null, fall to the default label SLOT. For example, MPS_SLOT_FRUIT
    /// maps to TÂY DU.
    /// </summary>
    private string nameGameSlotHist(string name)
    {
        switch (name)
        {
            case "MPS_SLOT_DIAMOND":
                return "TAM QUỐC";
            case "MPS_SLOT_FRUIT":
                return "TÂY DU";
            case "MPS_SLOT_EGYPT":
                return "KIM CƯƠNG";
            default:
                return "SLOT";
        }
    }
}
