/*
 * The free chip panel. open shows it and asks for the free-chip and daily-login info; the free
 * chip info reply shows the chips on offer (data.money); the free-chip and gift-code replies show
 * the chips received or the server's error text.
 */
using Sfs2X.Core;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine;
using UnityEngine.UI;

public class FreeChipMain : MonoBehaviour
{
    public Text textFreeChip;
    public Text textMessage;

    public void open()
    {
        gameObject.SetActive(true);
        SendRequest(ConstantData.CMD_FREE_CHIP_INFO, CommonUtils.SFSDataParam());
        SendRequest(ConstantData.CMD_DAILY_LOGIN_INFO, CommonUtils.SFSDataParam());
    }

    public void onExtensionResponse(BaseEvent evt)
    {
        string cmd = (string)evt.Params["cmd"];
        ISFSObject dataObject = (SFSObject)evt.Params["params"];
        int errorCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        ISFSObject data = dataObject.GetSFSObject("data");

        if (cmd.Equals(ConstantData.CMD_FREE_CHIP_INFO))
        {
            if (errorCode == 0 && data != null)
            {
                textFreeChip.text = TextUtils.FormatMoney(data.GetLong("money"));
            }
        }
        else if (cmd.Equals(ConstantData.CMD_RECEIVE_FREE_CHIP) || cmd.Equals(ConstantData.CMD_RECEIVE_GIFT_CODE))
        {
            if (errorCode == 0 && data != null)
            {
                textMessage.text = string.Format(LanguageHelper.GetText(LanguageHelper.DAILY_LOGIN_RECEIVE_SUCCESS, "You have received {0} chips"), TextUtils.FormatMoney(data.GetLong("money")));
            }
            else
            {
                textMessage.text = LanguageHelper.GetErrText(errorCode, dataObject.GetUtfString(ConstantData.EXT_ERROR_MSG));
            }
        }
    }

    private void SendRequest(string cmd, ISFSObject data)
    {
        if (SmartFoxConnection.IsInitialized)
        {
            SmartFoxConnection.Connection.Send(new ExtensionRequest(cmd, data));
        }
    }
}
