/*
 * Small helpers shared by the scenes: a new request payload, the current Unix time, the first login
 * time (kept in PlayerPrefs "TVP.Timestamp"), the app's data folder, and the largest chip value that
 * fits into an amount.
 */
using System;
using Sfs2X.Entities.Data;
using UnityEngine;

public class CommonUtils
{
    public static SFSObject SFSDataParam()
    {
        return new SFSObject();
    }

    public static long getCurrentTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }

    public static string GetFirstTimeStamp()
    {
        string timestamp = PlayerPrefs.GetString("TVP.Timestamp", string.Empty);
        if (string.IsNullOrEmpty(timestamp))
        {
            timestamp = getCurrentTimestamp().ToString();
            PlayerPrefs.SetString("TVP.Timestamp", timestamp);
        }
        return timestamp;
    }

    public static string getAndroidInternalFilesDir()
    {
        return Application.persistentDataPath;
    }

    // Index of the largest chip value in HiloUtils.listMoneyMusty that is not above money (0 when none is).
    public static int getIndexMustyMax(long money)
    {
        int result = 0;
        for (int i = 0; i < HiloUtils.listMoneyMusty.Count; i++)
        {
            if (HiloUtils.listMoneyMusty[i] <= money)
            {
                result = i;
            }
        }
        return result;
    }
}
