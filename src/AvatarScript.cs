/*
 * Shows a player's avatar image. An avatar type that indexes CommonData's avatar sprites picks
 * that sprite; otherwise the avatar URL (if any) is downloaded and shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AvatarScript : MonoBehaviour
{
    public Image imageAvatar;

    public void LoadAvatar(string avatarUrl, int avatarType)
    {
        if (CommonData.Instance != null && CommonData.Instance.avatarSprites != null
            && avatarType >= 0 && avatarType < CommonData.Instance.avatarSprites.Count)
        {
            SetAvatarBySprite(CommonData.Instance.avatarSprites[avatarType]);
        }
        else if (!string.IsNullOrEmpty(avatarUrl))
        {
            StartCoroutine(DownloadAvatar(avatarUrl));
        }
    }

    public void SetAvatarBySprite(Sprite sprite)
    {
        imageAvatar.sprite = sprite;
    }

    IEnumerator DownloadAvatar(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            Texture2D texture = www.texture;
            SetAvatarBySprite(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f)));
        }
    }
}
