// Stand-in for Unity's smaller namespaces (UnityEngine is not here): the files import them; what they use lives here.
namespace UnityEngine.AI { internal static class NamespaceMarker { } }
namespace UnityEngine.Assertions { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
