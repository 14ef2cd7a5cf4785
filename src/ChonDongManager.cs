/*
 * Tracks which lines are chosen for CowBoyController. Start takes each Dong under List_Dong,
 * numbers them from 1 and starts with all of them in list_dong_chon. The Btn_ handlers reset the
 * isClick flags and call Dong_Click on the lines to keep. Btn_Thoat turns the flags into
 * list_dong_chon, sends it through setDongChon to the controller that Awake found, and hides the
 * panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChonDongManager : MonoBehaviour
{
    public static ChonDongManager Instance;
    public GameObject List_Dong;
    public bool checkChonDong;

    public Text DongFree;
    public int SoDongFree;

    public List<int> list_dong_chon;

    public Dong[] list_30_dong;
    public Sprite[] ListSpriteDong;
    public bool IsFree;

    CowBoyController slotController;
    void Awake()
    {
        Instance = this;
        slotController = FindObjectOfType<CowBoyController>();
    }
    void Start()
    {
        list_30_dong = List_Dong.GetComponentsInChildren<Dong>();
        list_dong_chon = new List<int>();
        for (var i = 0; i < list_30_dong.Length; i++)
        {
            list_30_dong[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            list_30_dong[i].GetComponentInChildren<Text>().text = (i + 1).ToString();
            list_30_dong[i].index = i;
            list_30_dong[i].Dong_Click();
            list_dong_chon.Add(i);
        }

    }
    void OnEnable()
    {
    }
    /// <summary>
    /// True only when more than one line has isClick set; one line or none gives false. The result
    /// is also kept in checkChonDong.
    /// </summary>
    public bool CheckDonChonEmpty()
    {
        var count = 0;
        for (var i = 0; i < list_30_dong.Length; i++)
        {
            if (list_30_dong[i].isClick)
            {
                count++;
            }
        }
        if (count > 1)
        {
            checkChonDong = true;
        }
        else
        {
            checkChonDong = false;
        }
        return checkChonDong;
    }

    //Chọn tất cả
    public void Btn_TatCa()
    {
        for (var i = 0; i < list_30_dong.Length; i++)
        {
            list_30_dong[i].isClick = false;
            list_30_dong[i].Dong_Click();
        }

    }

    //Chọn đường chẵn
    public void Btn_DongChan()
    {
        // Odd indices are kept, and they carry the even numbers shown, e.g. index 1 is line "2";
        // the rest are cleared and dimmed to half alpha.
        for (var i = list_30_dong.Length - 1; i >= 0; i--)
        {
            if (i % 2 == 1)
            {
                list_30_dong[i].isClick = false;
                list_30_dong[i].Dong_Click();
            }
            else
            {
                list_30_dong[i].isClick = false;
                list_30_dong[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }

        }

    }

    // Chọn đường lẻ
    public void Btn_DongLe()
    {
        // Even indices are kept, carrying the odd numbers 1, 3, 5 and so on.
        for (var i = 0; i < list_30_dong.Length; i++)
        {
            if (i % 2 == 0)
            {
                list_30_dong[i].isClick = false;
                list_30_dong[i].Dong_Click();
            }
            else
            {
                list_30_dong[i].isClick = false;
                list_30_dong[i].GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }
        }

    }

    //Bỏ tất cả đã chọn.
    public void Btn_BoChon()
    {
        // Only the first line goes through Dong_Click; all others are cleared and dimmed.
        foreach (var dong in list_30_dong)
        {
            if (dong == list_30_dong[0])
            {
                dong.isClick = false;
                dong.Dong_Click();
            }
            else
            {
                dong.isClick = false;
                dong.GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
            }

        }

    }

    //Thoát ra ngoài ngoài.
    public void Btn_Thoat()
    {
        list_dong_chon.Clear();
        for (var i = 0; i < list_30_dong.Length; i++)
        {
            if (list_30_dong[i].isClick)
            {
                list_dong_chon.Add(list_30_dong[i].index);
            }
        }
        if(list_dong_chon.Count == 0)
        {
            list_30_dong[0].Dong_Click();
            list_dong_chon.Add(0);
        }
        Debug.Log ("-----------------" + list_dong_chon.Count);
        slotController.setDongChon (list_dong_chon.ToArray ());
        gameObject.SetActive(false);
    }
}
