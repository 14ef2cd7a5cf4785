/*
 * Builds a grid of avatar buttons from the sprites under Resources/Sprites/avatar and lets the
 * player pick one and submit it. Start loads the sprites, then InstantiateAvatar makes one
 * AvatarItem per eligible sprite, and each item's button calls SelectAvatar with that sprite's
 * index. SelectAvatar keeps the choice in _index and chekSelectAva and enlarges the chosen item.
 * SwapOnClick posts the choice to user/change-avatar and, on an "Ok" reply, closes the panels and
 * shows the chosen sprite in IconAvatar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.MiniJSON;
using Syrevia;
using TELRINIA.UI.Prefaps;
using TELRINIA.Utility;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
/// <summary>
/// Request body for user/change-avatar; JsonUtility writes its two public fields as the JSON keys
/// userId and avatar.
/// </summary>
[Serializable]
public class avatarJsonBody
{
    public string userId;
    public string avatar;
}

public class Avatar : MonoBehaviour
{
    public Transform Content;
    public bool chekSelectAva = false;
    public GameObject AvatarItem;
    public Sprite[] ListAvatar;
    public GameObject bgImg;
    public List<GameObject> _ListAvatar;
    public Text txtNotify;
    public GameObject DsAvatar;
    public Image IconAvatar;
    /// <summary>
    /// Sprite index of the selected avatar, from 1 to 21, or 0 when nothing is selected.
    /// </summary>
    int _index;

    void Start()
    {
        ListAvatar = Resources.LoadAll<Sprite>("Sprites/avatar");
        InstantiateAvatar();
    }

    void InstantiateAvatar()
    {
        _ListAvatar = new List<GameObject>();
        for (int i = 0; i < ListAvatar.Length; i++)
        {
            // Only sprites 1 to 21 get a button, and sprite 0 and any from 22 on are skipped, so
            // _ListAvatar[k] shows sprite k+1.
            if (i > 0 && i < 22)
            {
                GameObject item = Instantiate(AvatarItem, transform.position, Quaternion.identity);
                item.GetComponent<AvatarItem>().SetUp(ListAvatar[i]);
                item.transform.SetParent(Content,false);
                Button btn = item.AddComponent<Button>();
                // A per-iteration copy, because a C# for loop shares one i across iterations, and
                // capturing i directly would give every button the loop's final value.
                int avaIndex = i;
                btn.onClick.AddListener(()=>
                {
                    SelectAvatar(avaIndex);
                });
                _ListAvatar.Add(item);
            }

        }
        Debug.Log(_ListAvatar.Count);
    }

    public void SelectAvatar(int index)
    {
        // Clicking the selected avatar again deselects it, and _index moves to 0, which no button
        // holds, so a third click selects it again.
        if (_index == index)
        {
            resetAvatar();
            chekSelectAva = false;
            _index = 0;
        }
        else
        {
            _index = index;
            resetAvatar();
            chekSelectAva = true;
            // Items are stored one slot below their sprite index, so index 5 enlarges
            // _ListAvatar[4].
            _ListAvatar[index-1].transform.localScale = new Vector2(1.2f, 1.2f);
        }
    }
    void resetAvatar()
    {

        for (int i = 0; i < _ListAvatar.Count; i++)
        {
            _ListAvatar[i].transform.localScale = new Vector2(1f, 1f);
        }
    }

    public void SwapOnClick()
    {
        if (chekSelectAva)
        {
            avatarJsonBody jsonMessage = new avatarJsonBody
            {
                userId = StaticData.user.userId,
                avatar = "res://" + (_index + 1),

            };
            Debug.Log(JsonUtility.ToJson(jsonMessage));
            StartCoroutine(Commons.PostData("user/change-avatar", JsonUtility.ToJson(jsonMessage), StaticData.user.accessToken, (www) =>
            {
                if (www.error == null)
                {
                    Debug.Log(www.downloadHandler.text);
                    IDictionary data = (IDictionary)Json.Deserialize(www.downloadHandler.text);

                    string result = data["data"].ToString();
                    // Any other value in the reply's "data" field leaves the panel open and shows
                    // no message.
                    if (result == "Ok")
                    {
                        ModalDialogInstance.Init().Show("THÔNG BÁO", "Đổi Avatar thành công !!!");
                        gameObject.SetActive(false);
                        DsAvatar.SetActive(false);
                        resetAvatar();
                        IconAvatar.sprite = ListAvatar[_index];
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
        DsAvatar.SetActive(false);
        resetAvatar();
    }
}
