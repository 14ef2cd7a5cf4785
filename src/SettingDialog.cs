using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hộp thoại cài đặt trên object có tag "SettingControl"; con đầu tiên là bảng cài đặt. Bật/tắt
/// âm thanh được lưu vào PlayerPrefs "sound_fx"/"sound_bg" ("1" là bật), là các khóa HUDCanvas
/// đọc khi khởi động.
/// </summary>
public class SettingDialog : MonoBehaviour
{
    public Toggle toggleSoundFx;
    public Toggle toggleSoundBg;

    public void Show()
    {
        toggleSoundFx.isOn = StaticData.SOUND_EFFECT_ON;
        toggleSoundBg.isOn = StaticData.SOUND_BACKGROUND_ON;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void Close()
    {
        transform.GetChild(0).gameObject.SetActive(false);
    }

    // Toggle.onValueChanged
    public void SoundFx_Changed(bool on)
    {
        StaticData.SOUND_EFFECT_ON = on;
        UserData.SetString("sound_fx", on ? "1" : "0");
        if (StaticData.IN_GAME_PLAY)
        {
            foreach (AudioSource audioSource in FindObjectsOfType<AudioSource>())
                audioSource.volume = on ? 1 : 0;
        }
    }

    public void SoundBg_Changed(bool on)
    {
        StaticData.SOUND_BACKGROUND_ON = on;
        UserData.SetString("sound_bg", on ? "1" : "0");
        // Nhạc nền theo game đang chơi, như HUDCanvas.Start.
        string game = StaticData.SOUND_IS_PLAYING;
        Syrevia.HUDCanvas.Instance.setVolume(on && (game == "Games" || game == "Diamond") ? 1 : 0, on && game == "HoaQua" ? 1 : 0, on && game == "AiCap" ? 1 : 0);
    }
}
