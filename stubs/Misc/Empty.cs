/*
 * Stand-ins for namespaces that the game only imports: tweening, Firebase instance id, in-app purchasing.
 */
namespace DG.Tweening { }
namespace Firebase.InstanceId { }
namespace UnityEngine.Purchasing { }
