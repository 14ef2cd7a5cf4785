/*
 * Holds three text references for one row.
 */
using UnityEngine;
using UnityEngine.UI;

public class TyGiaEntity : MonoBehaviour
{
    public Text txtLoaiThe;
    public Text txtMenhGiaThe;
    public Text txtTyGiaQuyDoi;
}
