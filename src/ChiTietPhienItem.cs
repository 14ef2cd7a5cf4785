/*
 * Fills one row with a timestamp shown as local HH:mm:ss, a name, and two amounts formatted by
 * Commons.GetFriendlyNumber.
 */
using Syrevia;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChiTietPhienItem : MonoBehaviour
{
    [SerializeField]
    public Text txtThoiGian;

    [SerializeField]
    public Text txtName;

    [SerializeField]
    public Text txtHoan;

    [SerializeField]
    public Text txtDat;

    public void SetData(double time, string name, double hoan, double dat)
    {
        txtThoiGian.text = ConvertToDateTime(time);
        txtName.text = name;
        txtHoan.text = Commons.GetFriendlyNumber(hoan);
        txtDat.text =  Commons.GetFriendlyNumber(dat);
    }

    /// <summary>
    /// Reads ts as Unix-epoch milliseconds in UTC and shows it in the device's local zone; for
    /// example, 3600000 is 01:00:00 on a UTC device.
    /// </summary>
    private String ConvertToDateTime(double ts)
    {
        DateTime startTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        DateTime time = startTime.AddMilliseconds(ts).ToLocalTime();
        return time.ToString("HH:mm:ss");
    }
}
