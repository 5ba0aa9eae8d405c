/*
 * The daily gift panel. The daily-login info reply shows today's gift (data.money) and whether
 * it can still be taken (data.received); the receive button asks for it, and the reply shows the
 * chips received or the server's error text.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

public class DailyLoginMain : MonoBehaviour
{
    public Text textMessage;
    public Button buttonReceive;

    public void onExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        ISFSObject dataObject = (SFSObject)evt.Params["params"];
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        ISFSObject data = dataObject.GetSFSObject("data");

        if (cmd.Equals(ConstantData.CMD_DAILY_LOGIN_INFO))
        {
            if (errorCode == 0 && data != null)
            {
                textMessage.text = TextUtils.FormatMoney(data.GetLong("money"));
                buttonReceive.interactable = !data.GetBool("received");
            }
        }
        else if (cmd.Equals(ConstantData.CMD_RECEIVE_DAILY_GIFT))
        {
            if (errorCode == 0 && data != null)
            {
                textMessage.text = string.Format(LanguageHelper.GetText(LanguageHelper.DAILY_LOGIN_RECEIVE_SUCCESS, "You have received {0} chips"), TextUtils.FormatMoney(data.GetLong("money")));
                buttonReceive.interactable = false;
            }
            else
            {
                textMessage.text = LanguageHelper.GetErrText(errorCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG));
            }
        }
    }

    public void OnReceiveClicked()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.Send(new ExtensionRequest(ConstantData.CMD_RECEIVE_DAILY_GIFT, CommonUtils.SFSDataParam()));
        }
    }
}
