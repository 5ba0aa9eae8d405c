/*
 * Stand-ins for namespaces that the game only imports: tweening, Firebase instance id, in-app purchasing.
 * Each holds one internal marker type, since a namespace without types does not reach other assemblies.
 */
namespace DG.Tweening { internal static class Marker { } }
namespace Firebase.InstanceId { internal static class Marker { } }
namespace UnityEngine.Purchasing { internal static class Marker { } }
