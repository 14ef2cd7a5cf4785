/*
 * A friend list entry whose Setup writes the given name and money strings into their labels.
 */
using UnityEngine;
using UnityEngine.UI;
using TELRINIA.Entities;
using Syrevia; 

public class Firend : MonoBehaviour
{
    public Text txtName;
    public Text txtMoney;
    public Image Coin;
    public Image Avatar;
    public Image Status;
    public Image Vip;

    public void Setup(string Name, string Money, string coin, string status, string vip, string avatar)
    {
        txtName.text = Name;
        txtMoney.text = Money;

    }
}
