/// <summary>
/// Static holder for the ClientConfig the loading scene publishes; IsInitialized reports whether
/// one is set.
/// </summary>
public class ConfigClientManager
{
    private static ClientConfig clientConfig;

    public static ClientConfig ClientConfig
    {
        get { return clientConfig; }
        set { clientConfig = value; }
    }

    public static bool IsInitialized
    {
        get { return clientConfig != null; }
    }
}
