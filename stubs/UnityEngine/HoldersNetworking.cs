// Stand-in for Unity's UnityEngine.Networking namespace (no engine here): the game only imports it.
namespace UnityEngine.Networking;

// DeveloperPanelHandler has `using UnityEngine.Networking;` but calls nothing from it (it uses
// UnityEngine.WWW); this type only makes the namespace exist.
internal static class NetworkingNamespace
{
}
