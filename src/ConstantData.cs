/*
 * Names shared with the game server and the saved settings: extension commands, parameter and
 * variable names, PlayerPrefs keys, and the signing keys (LoginConfig's placeholders).
 */
public class ConstantData
{
    // Saved settings (the logout in ServerConnection and ResourceManager use the same literals).
    public const string PREF_ACCESS_TOKEN = "TVP.LoginSession";
    public const string PREF_USER_NAMAE = "TVP.LoginName";
    public const string PREF_GENERATED_ID = "SELRILIA.GENERATEDID";
    public const string PREF_USERS_IP = "TVP.UserIP";
    public const string PREF_DEVICE_ID = "TVP.DeviceId";
    public const string PREF_USER_ID = "TVP.UserId";

    // Signing keys: the placeholders that LoginConfig holds.
    public const string KEY_ENCODE = LoginConfig.PRIVATE_KEY_PLAYNOW;
    /// <summary>
    /// These are C# constants copied from LoginConfig at compile time, so code compiled against an
    /// older LoginConfig keeps the older values until it is rebuilt.
    /// </summary>
    public const string KEY_ENCODE_LOGIN = LoginConfig.PRIVATE_KEY_SIG;

    public const string ZONE_ID = LoginConfig.ZONE;
    public const int TIMEOUT = 60;
    /// <summary>
    /// AudioAllManager stores this for on and 0 for off, and uses it as the default when reading,
    /// so a setting that was never saved counts as on.
    /// </summary>
    public const int SWITCH_ON = 1;

    // Login request and reply.
    public const string LOGIN_SESSION = "session";
    /// <summary>
    /// Parameter names of the login request and reply; they must match the server's spelling
    /// exactly.
    /// </summary>
    public const string PARAM_CLIENT_IP = "ClientIP";
    public const string ROLE_USER_ID = "roleId";
    public const string ERROR_MESSAGE = "errorMessage";

    // Extension replies.
    public const string EXT_ERROR_CODE = "err_code";
    public const string EXT_ERROR_MSG = "err_msg";

    // Extension commands.
    public const string GET_PROFILE_CMD = "getProfile";
    public const string GET_LISTGAME = "getListGame";
    public const string EXT_TOP_VIP = "getTopVip";
    public const string EXT_CHANGE_AVATAR = "changeAvatar";
    public const string EXT_CHANGE_NAME = "changeName";
    public const string EXT_ROOM_GROUP_SUBSCRIBE = "subscribeGroup";
    public const string EXT_ROOM_GROUP_UNSUBSCRIBE = "unsubscribeGroup";
    public const string EXT_ROOM_AUTO_JOIN = "autoJoin";
    public const string EXT_ROOM_AUTO_JOIN_LAST_ROOM = "autoJoinLastRoom";
    public const string EXT_SAFE_GET_FROM_FRIEND = "getSafeFromFriend";
    public const string EXT_SAFE_RECEIVE = "receiveSafe";
    public const string EXT_AUTO_UPDATE_MONEY = "autoUpdateMoney";
    public const string EXT_AUTO_NOTIFY_INGAME = "autoNotifyInGame";
    public const string EXT_AUTO_BONUS_NEW_ACC = "autoBonusNewAccount";
    public const string EXT_LIFE_TIME_FREE_CHIP = "lifeTimeFreeChip";
    public const string EXT_REWARD_VIDEO_ADS_REMAINING = "rewardVideoAdsRemaining";
    public const string EXT_REWARD_VIDEO_ADS_FINISHED = "rewardVideoAdsFinished";
    public const string EXT_BOMMAU_GET_ENABLE_CHANEL = "getEnableChanel";
    /// <summary>
    /// DailyLoginMain and FreeChipMain handle these replies; FreeChipMain shows the gift-code reply
    /// exactly as it shows the free-chip one.
    /// </summary>
    public const string CMD_DAILY_LOGIN_INFO = "dailyLoginInfo";
    public const string CMD_RECEIVE_DAILY_GIFT = "receiveDailyGift";
    public const string CMD_FREE_CHIP_INFO = "freeChipInfo";
    public const string CMD_RECEIVE_FREE_CHIP = "receiveFreeChip";
    public const string CMD_RECEIVE_GIFT_CODE = "receiveGiftCode";

    // User and room variables.
    public const string USER_VARIABLE_FULLNAME = "fullName";
    /// <summary>
    /// The user and room money variables share the string "money" but stay separate constants,
    /// since user variables and room variables are kept apart.
    /// </summary>
    public const string USER_VARIABLE_MONEY = "money";
    public const string USER_VARIABLE_VIP = "vip";
    public const string USER_VARIABLE_AVATAR = "avatar";
    public const string ROOM_VARIABLE_MONEY = "money";
    public const string ROOM_VARIABLE_GAMESTATE = "gameState";
    public const string GAMESTATE_WAIT_USER = "waitUser";
}
