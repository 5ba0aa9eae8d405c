/*
 * The player's profile as the game server sends it; money is a double, as the chip bar reads it.
 */
public class UserProfileEntity
{
    public int userId;
    public string userName;
    public string fullName;
    public string avatar;
    public int avatarType;
    public double money;
    public int vip;
    public long vipPoint;
    public long nextPoint;
    public int rewardsNumber;
    public int inboxNumber;
    public bool isFreeUpdateName;
    public string lastLoginDay;
    public string lastPayDay;
    public long amountPay;
    public string countryCode;
    public int vAP;
    public bool isMau;
}
