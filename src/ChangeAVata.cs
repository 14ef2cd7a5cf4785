/*
 * Lets the player pick one of a fixed set of avatar Images and save it to the server. Btn, wired
 * to each Image's button, shrinks every entry to 0.8 and sets the clicked one to full size,
 * remembering its sprite and the sprite's name. SwapOnClick sends that name to user/change-avatar
 * and, on an "Ok" reply, hides the panels and copies the sprite into myAvatar and IconAvatar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;

[Serializable]
public class AvatarJsonBody {
    public string userId;
    public string avatar;
}
public class ChangeAvata : MonoBehaviour
{
    public List<Image> Avatar;
    int SelectAvatar;
    bool chekSelectAva = false;
    string IdAva;
    public Text txtNotify;
    public Image myAvatar;
    public Image IconAvatar;
    public GameObject ListAvatar;
    public int ImgIndex;
    Sprite selected;

    /// <summary>
    /// The passed RectTransform must carry an Image, and its sprite's name becomes the avatar id
    /// sent to the server.
    /// </summary>
    public void Btn(RectTransform go)
    {

        chekSelectAva = true;
        // The reset runs first so the loop's 0.8 scale does not overwrite the clicked entry's 1.0.
        resetAvatar();
        go.localScale = new Vector2(1f, 1f);
        IdAva = go.GetComponent<Image>().sprite.name;
        selected = go.GetComponent<Image>().sprite;
    }

    void resetAvatar()
    {

        for (int i = 0; i < Avatar.Count; i++)
        {
            Avatar[i].rectTransform.localScale = new Vector3(0.8f, 0.8f, 0);
        }
    }

    public void SwapOnClick()
    {
        if (chekSelectAva)
        {
            AvatarJsonBody jsonMessage = new AvatarJsonBody
            {
                userId = StaticData.user.userId,
                avatar = IdAva,

            };
            Debug.Log(JsonUtility.ToJson(jsonMessage));
            StartCoroutine(Commons.PostData("user/change-avatar", JsonUtility.ToJson(jsonMessage), StaticData.user.accessToken, (www) =>
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);

                    string result = data["data"].ToString();
                    if (result == "Ok")
                    {
                        txtNotify.text = "Đổi avatar thành công!!!";
                        Debug.Log(IdAva);
                        gameObject.SetActive(false);
                        ListAvatar.SetActive(false);
                        // The sprite kept by Btn is applied locally, with no further request to
                        // the server.
                        myAvatar.sprite = selected;
                        IconAvatar.sprite = selected;
                        txtNotify.text = string.Empty;
                    }
                    else
                    {
                        // Any reply other than Ok keeps the panel and the selection, so the player
                        // can press the button again.
                        txtNotify.text = "Đổi avatar thất bại.Vui lòng thử lại!!!";
                    }
                }
                else
                {
                    ModalDialogInstance.Init().Show("LỖI KẾT NỐI", "Không kết nối được tới máy chủ, mời bạn thử lại sau ít phút!");
                    return;
                }
            }));
        }
        else
        {
            txtNotify.text = "Bạn chưa chọn ảnh!";
        }
    }
    public void CloseOnClick()
    {
        ListAvatar.SetActive(false);
    }
}
