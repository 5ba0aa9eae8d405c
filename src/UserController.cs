/*
 * Shows the local player's name, money and avatar in the panel under this object's first child,
 * filled once per instance from the player's SmartFox user variables.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.UI;

public class UserController : MonoBehaviour
{
    public bool isLoadedInfo;

    void Start()
    {
    }

    void Update()
    {
    }

    public void viewUserInfo(User player)
    {
        // isLoadedInfo turns later calls into no-ops, so repeated seat refreshes neither redo the
        // labels nor restart the avatar download.
        if (!this.isLoadedInfo)
        {
            string fullName = (string)player.GetVariable(ConstantData.USER_VARIABLE_FULLNAME).Value;
            double money = (double)player.GetVariable(ConstantData.USER_VARIABLE_MONEY).Value;
            string avatar = (string)player.GetVariable(ConstantData.USER_VARIABLE_AVATAR).Value;

            Text tx_user_money = transform.GetChild(0).Find("tx_user_money").GetComponent<Text>();
            Text tx_user_name = transform.GetChild(0).Find("tx_user_name").GetComponent<Text>();
            tx_user_name.text = fullName;
            tx_user_money.text = "$ " + money;

            // An empty avatar value keeps the panel's existing image.
            if (avatar != string.Empty)
            {
                StartCoroutine(loadAvatar(avatar));
            }
            this.isLoadedInfo = true;
        }
    }

    IEnumerator loadAvatar(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        Image imgUserAvatar = transform.GetChild(0).GetChild(0).Find("img_user_avatar").GetComponent<Image>();
        // The sprite spans the whole downloaded texture, with its pivot at the bottom-left corner.
        imgUserAvatar.sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
        www.Dispose();
    }
}
