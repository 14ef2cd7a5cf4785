/*
 * One row of a history list; clicking it hands the row's serial and code to a shared panel when
 * its status text matches.
 */
using UnityEngine.Networking;
using UnityEngine;
using Syrevia;
using TELRINIA.Utility;
using TELRINIA.UI.Prefaps;
using Facebook.MiniJSON;
using System;
using UnityEngine.UI;


[System.Serializable]
public class LichSuDoiThuongIte : MonoBehaviour
{
    	
    
  public int index;
  public double timeBuy;
  public Text time, seri, pass, itemType, status,price,discribe;
  public GameObject UndoCard;
  public string _transId;
  void Start()
  {

  }
    
  public void SetButtonByStatus(string status)
    {
    
    }
    
    public void item_Onclick()
    {
  
     // Any status text other than exactly "Duyệt" makes the click do nothing.
     if(status.text !="Duyệt" )
      {
        return;
      }

      HUDCanvas.Instance.RelidPanel.SetActive(true);
    
      StaticData.CARD_SERI = seri.text;
      StaticData.CARD_CODE = pass.text;
    

            
    }
    


}
