/*
 * Shows one slot: SetItem writes a value string into a Text and a sprite into an Image.
 */
using DG.Tweening;
using TELRINIA.PopupSystem;
using UnityEngine;
using UnityEngine.UI;

public class ItemCaoThap : MonoBehaviour
{
	public Text giaTri;
	public Image chat;
	void Start()
	{
	}
	public void SetItem(string _giaTri,Sprite _chat)
    {
		giaTri.text = _giaTri;
		chat.sprite = _chat;
	}
}
