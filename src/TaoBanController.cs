/*
 * Handlers for a setup popup. CloseTaoBan hides whatever object it is given. SetXu and SetNguoi
 * store a chosen number under the PlayerPrefs keys SoXu and SoLuongNguoi, save at once and log the
 * stored value; the class only writes these keys and never acts on them.
 */
using UnityEngine;

public class TaoBanController : MonoBehaviour
{
    public void CloseTaoBan(GameObject go)
    {
        go.SetActive(false);
    }


    /// <summary>
    /// Only 0, 20, 50, 100 and 200 are stored; any other index falls to default and leaves SoXu
    /// unchanged. Each case writes the index itself, so SetXu(50) stores 50.
    /// </summary>
    public void SetXu(int index)
    {
        int sx = PlayerPrefs.GetInt("SoXu");
        switch (index)
        {
            case 0:
                PlayerPrefs.SetInt("SoXu", 0);
                // PlayerPrefs.Save writes to disk right away rather than waiting for a normal
                // quit.
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoXu"));
                break;           
            case 20:
                PlayerPrefs.SetInt("SoXu", 20);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoXu"));
                break;
            case 50:
                PlayerPrefs.SetInt("SoXu", 50);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoXu"));
                break;
            case 100:
                PlayerPrefs.SetInt("SoXu", 100);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoXu"));
                break;
            case 200:
                PlayerPrefs.SetInt("SoXu", 200);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoXu"));
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Accepts only 2, 3, 4, 6 and 10 as counts, storing the index as given; SetNguoi(5) leaves
    /// SoLuongNguoi as it was.
    /// </summary>
    public void SetNguoi(int index)
    {
        int sn = PlayerPrefs.GetInt("SoLuongNguoi");
        switch (index)
        {
            case 2:
                PlayerPrefs.SetInt("SoLuongNguoi", 2);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoLuongNguoi"));
                break;
            case 3:
                PlayerPrefs.SetInt("SoLuongNguoi", 3);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoLuongNguoi"));
                break;
            case 4:
                PlayerPrefs.SetInt("SoLuongNguoi", 4);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoLuongNguoi"));
                break;
            case 6:
                PlayerPrefs.SetInt("SoLuongNguoi", 6);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoLuongNguoi"));
                break;
            case 10:
                PlayerPrefs.SetInt("SoLuongNguoi", 10);
                PlayerPrefs.Save();
                Debug.Log(PlayerPrefs.GetInt("SoLuongNguoi"));
                break;
            default:
                break;
        }
    }
}
