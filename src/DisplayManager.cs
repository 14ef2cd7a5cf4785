using UnityEngine;

/// <summary>
/// Quản lý hiển thị dùng chung của một cảnh. Instance() lấy bản có trong cảnh, chưa có thì tạo
/// một object "DisplayManager" mới.
/// </summary>
public class DisplayManager : MonoBehaviour
{
    private static DisplayManager displayManager;

    public static DisplayManager Instance()
    {
        if (!displayManager)
        {
            displayManager = FindObjectOfType<DisplayManager>();
            if (!displayManager)
            {
                displayManager = new GameObject("DisplayManager").AddComponent<DisplayManager>();
            }
        }
        return displayManager;
    }
}
