using TELRINIA.Utility;
using UnityEngine;

/// <summary>
/// Sảnh của game slot: GameIcon/TopHuItem đã nhớ game được chọn (AutoFade.SetLevelCurentPlay)
/// rồi mở cảnh này; nút chơi mở cảnh của game đó, còn thoát thì về sảnh chính "Games".
/// </summary>
public class SlotLobby : MonoBehaviour
{
    public static SlotLobby instance;

    void Awake()
    {
        instance = this;
    }

    public void playGame_OnClick()
    {
        AutoFade.LoadLevel(AutoFade.GetLevelCurentPlay());
    }

    public void backToMain()
    {
        AutoFade.LoadLevel("Games");
    }
}
