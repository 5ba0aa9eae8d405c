/*
 * Default labels of the login buttons, used where the language pack has no text for their key, and
 * the chip shop's bonus label (old chips, bonus percent).
 */
public class TextDefined
{
    public const string TEXT_BTN_LABEL_CONTINUE = "Continue";
    public const string TEXT_BTN_LABEL_CONTINUE_FACEBOOK = "Continue with Facebook";
    public const string TEXT_BTN_LABEL_LOGIN_FACEBOOK = "Login with Facebook";
    public const string TEXT_LABEL_PROMOTE_CHIP = "{0} +{1}%";
}
