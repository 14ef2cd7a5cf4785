/*
 * Plain data holder, not a MonoBehaviour, for a user's ids, profile, vip, contact, experience,
 * state, two balances and type fields.
 */
using SimpleJSON;

public class UserEntity
{
    public string userId;
    public string username;
    public string displayName;
    public string avatar;
    public float star;
    public int level;
    public int sex;
    public string vipName;
    public int vipId;
    public string avatarType;
    public string tel;
    public double exp;
    public string email;
    public int state;
    public double balanceKMK;
    public double balanceKMS;
    public int type;

}
