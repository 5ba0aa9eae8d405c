// Stand-in for the SmartFox client library: connection settings, disconnection reasons and the
// logging namespace that the game only imports.
namespace Sfs2X.Util
{
    public class ConfigData
    {
        public string Host;
        public int Port;
        public string Zone;
    }

    public static class ClientDisconnectionReason
    {
        public const string MANUAL = "manual";
    }
}

// A namespace with no type is not seen by other assemblies, so it holds one (unused) type.
namespace Sfs2X.Logging
{
    enum LogLevel { }
}
