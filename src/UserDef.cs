/*
 * Names of the player's own user variables and profile fields as the game server sends them.
 */
public class UserDef
{
    /// <summary>
    /// Each value equals the name of a UserProfileEntity field (userId, fullName, avatar, money and
    /// the rest). The one exception is "vap", whose field is spelled vAP.
    /// </summary>
    public const string USER_ID_VARIABLE = "userId";
    public const string USER_FULL_NAME_VARIABLE = "fullName";
    public const string USER_AVATAR_VARIABLE = "avatar";
    public const string USER_AVATAR_TYPE_VARIABLE = "avatarType";
    public const string USER_MONEY_VARIABLE = "money";
    public const string USER_VIP_VARIABLE = "vip";
    public const string USER_VIP_POINT_VARIABLE = "vipPoint";
    public const string USER_NEXT_POINT_VARIABLE = "nextPoint";
    public const string USER_REWARDS_NUMBER_VARIABLE = "rewardsNumber";
    public const string USER_INBOX_NUMBER_VARIABLE = "inboxNumber";
    public const string USER_IS_FREE_UPDATE_NAME_VARIABLE = "isFreeUpdateName";
    /// <summary>
    /// Despite INBOX in their names, these four keys match the profile fields lastLoginDay,
    /// lastPayDay, userName and amountPay of UserProfileEntity rather than inbox data.
    /// </summary>
    public const string USER_INBOX_LAST_LOGIN_DAY = "lastLoginDay";
    public const string USER_INBOX_LAST_PAY_DAY = "lastPayDay";
    public const string USER_INBOX_USERNAME = "userName";
    public const string USER_INBOX_AMOUNT_PAY = "amountPay";
    public const string USER_COUNTRY_CODE = "countryCode";
    /// <summary>
    /// The key is all lowercase "vap", while the matching UserProfileEntity field is vAP, so the
    /// two agree only when case is ignored.
    /// </summary>
    public const string USER_VAP = "vap";
    public const string USER_IS_MAU = "isMau";
}
