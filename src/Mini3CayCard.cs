/*
 * Fills ThuocTinhBai with the Image of each direct child at start and binds its first three
 * entries to HinhDaiDien, Chat and GiaTri; entries already serialized in the list come first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Mini3CayCard : MonoBehaviour
{
    [SerializeField]
    public List<Image> ThuocTinhBai;

    public Image HinhDaiDien;

    public Image Chat;

    public Image GiaTri;

    void Start()
    {
        foreach (Transform item in this.transform)
        {
                ThuocTinhBai.Add(item.GetComponent<Image>());
        }
        HinhDaiDien = ThuocTinhBai[0];
        Chat = ThuocTinhBai[1];
        GiaTri = ThuocTinhBai[2];
    }
        
}
