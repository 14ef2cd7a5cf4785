/*
 * Serializable payload carrying a userId, a toUserId and a double amt.
 */
using UnityEngine;

[System.Serializable]
public class ChuyenKhoanJson {
    public string userId;
    public string toUserId;
    public double amt;
}
