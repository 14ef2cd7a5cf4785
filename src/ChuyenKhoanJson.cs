using UnityEngine;

/// <summary>
/// Body of a transfer from userId to toUserId for amt.
/// </summary>
[SerializeField]
public class ChuyenKhoanJson {
    public string userId;
    public string toUserId;
    public double amt;
}
