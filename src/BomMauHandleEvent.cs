/*
 * Ties the channel scene to the SmartFox server. On Start it takes the shared connection, or loads
 * AwakeScene and stops if none is initialized. It then registers a single extension-response
 * listener, fills the scene from cached channel data and loads the user's avatar. Incoming
 * extension responses are dispatched by their cmd string; only money-update and in-game
 * notification commands are routed, and notification text is shown through BomMauSceneScript. The
 * channel and item list parsers write into LobbyManager and raise completion flags once a reply
 * has been processed. The component needs a BomMauSceneScript on the same GameObject.
 */
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using System.Collections.Generic;
using UnityEngine;


public class BomMauHandleEvent : MonoBehaviour
{
    private SmartFox sfs;
    private BomMauSceneScript bommauSceneScript;

    private bool isFinishGetChanel = false;
    private bool isFinishGetBomMau = false;
    private List<int> chanels = new List<int>();

    void Start()
    {
        if (SmartFoxConnection.IsInitialized)
        {
            sfs = SmartFoxConnection.Connection;
        }
        else
        {
            // The early return happens before sfs or bommauSceneScript are set, so no listener is
            // registered for this scene.
            UnityEngine.SceneManagement.SceneManager.LoadScene("AwakeScene");
            return;
        }
        bommauSceneScript = this.GetComponent<BomMauSceneScript>();

        RegisterSFSEvent();

        InitBomMau();

        // update avatar
        string avatarUrl = sfs.MySelf.GetVariable(UserDef.USER_AVATAR_VARIABLE).GetStringValue();
        int avatarType = sfs.MySelf.GetVariable(UserDef.USER_AVATAR_TYPE_VARIABLE).GetIntValue();
        bommauSceneScript.panelAvatar.GetComponent<AvatarScript>().LoadAvatar(avatarUrl, avatarType);
    }

    private void RegisterSFSEvent()
    {
        // Removes every listener on the shared connection, including any added by other
        // components, before this handler is attached. The ServerConnection call follows, so
        // whatever it registers is not cleared.
        sfs.RemoveAllEventListeners();
        sfs.AddEventListener(SFSEvent.EXTENSION_RESPONSE, HandleResponseEvent);
        ServerConnection.Instance.AddConnectionListener();
    }

    private void HandleResponseEvent(BaseEvent evt)
    {
        string evtType = evt.Type;
        // Events without a type are dropped before any comparison.
        if (string.IsNullOrEmpty(evtType))
        {
            return;
        }

        if (evtType.Equals(SFSEvent.EXTENSION_RESPONSE))
        {
            OnExtensionResponse(evt);
        }
    }

    private void OnExtensionResponse(BaseEvent evt)
    {
        // Each response carries a cmd name and an SFSObject payload under params; commands not
        // matched below are ignored.
        string cmd = (string)evt.Params["cmd"];
        ISFSObject dataObject = (SFSObject)evt.Params["params"];

        if (cmd.Equals(ConstantData.EXT_AUTO_UPDATE_MONEY))
        {
            OnExtAutoUpdateMoney(dataObject);
        }
        else if (cmd.Equals(ConstantData.EXT_AUTO_NOTIFY_INGAME))
        {
            OnExtAutoNotifyIngame(dataObject);
        }
    }

    private void OnExtAutoNotifyIngame(ISFSObject dataObject)
    {
        // Only error code 0 leads to a notification; its text comes from data.content, and a
        // missing data object or key is skipped silently.
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            ISFSObject content = dataObject.GetSFSObject("data");
            if (content != null && content.ContainsKey("content"))
            {
                string contentMessage = content.GetUtfString("content");
                bommauSceneScript.ShowNotify(contentMessage);
            }
        }
    }

    private void OnExtAutoUpdateMoney(ISFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            ISFSObject content = dataObject.GetSFSObject("data");
            if (content != null && content.ContainsKey(UserDef.USER_MONEY_VARIABLE))
            {
            }
        }
    }

    /// <summary>
    /// Parses one channel's items. data.cateId names the channel, and each data.pm entry becomes an
    /// item added to LobbyManager under that id. For example, cateId 3 with two pm entries adds two
    /// items to channel 3.
    /// </summary>
    private void OnExtGetBomMauList(ISFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            ISFSObject dataContent = dataObject.GetSFSObject("data");
            int cateId = -1;
            if (dataContent != null && dataContent.ContainsKey("pm") && dataContent.ContainsKey("cateId"))
            {
                ISFSArray pmArray = dataContent.GetSFSArray("pm");
                cateId = dataContent.GetInt("cateId");

                for (int i = 0; i < pmArray.Size(); i++)
                {
                    var pmItem = pmArray.GetSFSObject(i);
                    LobbyManager.Instance.AddBomMauChanelInfoData(
                        cateId,
                        BomMauItemEntity.Create(pmItem));
                }
            }
        }

        // Raised even on a non-zero error code or missing keys, so it marks that a reply arrived,
        // not that data loaded.
        isFinishGetBomMau = true;
    }

    /// <summary>
    /// Each paymentCateArr entry supplies id, name and displayName, which are registered with
    /// LobbyManager. Its id is appended to chanels, so a repeated reply appends the ids again.
    /// </summary>
    private void OnExtGetEnableChanel(ISFSObject dataObject)
    {
        int errCode = dataObject.GetInt(ConstantData.EXT_ERROR_CODE);
        if (errCode == 0)
        {
            ISFSObject dataContent = dataObject.GetSFSObject("data");
            if (dataContent != null && dataContent.ContainsKey("ret") && dataContent.ContainsKey("paymentCateArr"))
            {
                ISFSArray paymentCateArr = dataContent.GetSFSArray("paymentCateArr");
                if (paymentCateArr != null)
                {
                    for (int i = 0; i < paymentCateArr.Size(); i++)
                    {
                        ISFSObject payCate = paymentCateArr.GetSFSObject(i);
                        string cateName = payCate.GetUtfString("name");
                        string cateDisplayName = payCate.GetUtfString("displayName");
                        int cateId = payCate.GetInt("id");

                        LobbyManager.Instance.SetBomMauChanelInfo(cateId, cateName, cateDisplayName);

                        chanels.Add(cateId);
                    }
                }
            }
        }

        isFinishGetChanel = true;
    }

    private void InitBomMau()
    {
        var bomMauChanels = LobbyManager.Instance.BomMauChanelInfos;
        // Only a non-empty LobbyManager cache makes the scene activate a channel; an empty one
        // leaves the scene unchanged.
        if (bomMauChanels.Count == 0)
        {
        }
        else
        {
            bommauSceneScript.SetActiveChanel();
        }
    }
}
