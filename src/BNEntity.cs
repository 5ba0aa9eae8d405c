/*
 * Holds one banner's display settings and derives where its image is cached on disk and how much
 * to scale it to fit the screen; w and h default to a 1280 by 720 image.
 */
using System;
using System.IO;
using UnityEngine;

[Serializable]
public class BNEntity
{
    public int isShow;
    public string action = string.Empty;
    public string imgUrl = string.Empty;
    public string nameLocal = "1.png";
    public float w = 1280f;
    public float h = 720f;
    public string uLink = string.Empty;

    public string PathLocal()
    {
        string folder = "BN";
        if (!Directory.Exists(Application.persistentDataPath + "/" + folder))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + folder);
        }
        // Path.GetFileName drops any directory part of nameLocal, so the file always lands
        // directly in the BN folder, which is created on first call.
        string path = Application.persistentDataPath + "/" + folder + "/" + Path.GetFileName(this.nameLocal);
        return path;
    }

    public float GetImgScale()
    {
        float scale = 1f;
        float paddingSize = 0f;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        float availWidth = screenWidth - paddingSize;
        float availHeight = screenHeight - paddingSize;
        float imgRatio = w / h;
        float screenRatio = availWidth / availHeight;

        // Fits the side that runs out first: a 1280x720 image on a 1024x768 screen has ratio 1.78
        // > 1.33, so scale = 1024/1280 = 0.8, then 0.72 after the 0.9 margin.
        if (imgRatio > screenRatio)
        {
            scale = availWidth / w;
        }
        else
        {
            scale = availHeight / h;
        }

        return scale * 0.9f;
    }
}
