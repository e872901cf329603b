// Stands in for Unity namespaces the scripts only import (UnityEngine.EventSystems, UnityEngine.Video, UnityEngine.Events).
namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }
namespace UnityEngine.Video { internal static class NamespaceMarker { } }
namespace UnityEngine.Events { internal static class NamespaceMarker { } }
