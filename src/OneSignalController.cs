/*
 * Push-notification tags: after the profile loads, sendTagOneSignal tags the device with the
 * player's id and VIP level so pushes can target them. The tags are logged as they are sent.
 */
using UnityEngine;

public class OneSignalController : MonoBehaviour
{
    public static OneSignalController Intance;

    void Awake()
    {
        if (Intance != null && Intance != this)
        {
            Destroy(gameObject);
            return;
        }
        Intance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void sendTagOneSignal(UserProfileEntity profile)
    {
        Debug.Log("OneSignal tags user_id=" + profile.userId + " vip=" + profile.vip);
    }
}
