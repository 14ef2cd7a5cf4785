/*
 * Collects the Image of each direct child into ThuocTinhBai at start, then exposes the first three
 * as HinhDaiDien, Chat and GiaTri, so it needs three children.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MiniPokerCard : MonoBehaviour {

  
    [SerializeField]
    public List<Image> ThuocTinhBai;

    public Image HinhDaiDien,Chat,GiaTri;
    void Start () {
        foreach (Transform childTransform in transform)
        {
            ThuocTinhBai.Add(childTransform.GetComponent<Image>());
        }

        HinhDaiDien = ThuocTinhBai[0];
       Chat = ThuocTinhBai[1];
       GiaTri = ThuocTinhBai[2];

    }
	
}
