// Stand-in for outside namespaces the game imports but uses nothing from; a namespace crosses an assembly only with a type in it.
namespace UnityEngine.Audio { internal static class NamespaceMarker { } }
namespace UnityEngine.Rendering { internal static class NamespaceMarker { } }
namespace UnityEditor { internal static class NamespaceMarker { } }
namespace SimpleJSON { internal static class NamespaceMarker { } }
namespace DG.Tweening.Core { internal static class NamespaceMarker { } }
namespace DG.Tweening.Plugins.Options { internal static class NamespaceMarker { } }
