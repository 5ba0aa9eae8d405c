/*
 * A lazily created singleton that survives scene loads and holds a profile for other code. The
 * getter builds a GameObject whose Awake registers the instance before the getter returns it.
 */
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class SDKManager : MonoBehaviour
{
    public static SDKManager Instance
    {
        get
        {
            if (m_sInstance == null)
            {
                GameObject obj = new GameObject("SDKMgr");
                obj.AddComponent<SDKManager>();
            }
            return m_sInstance;
        }
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        m_sInstance = this;
    }

    private static SDKManager m_sInstance;

    public LoginProfileEntity ProfileSDK { get; set; }

}
