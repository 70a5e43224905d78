// Stands in for the Unity engine: the namespaces UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems,
// which files of the game name in a `using` while they take no type from them. Each holds one inner mark so that
// the namespace exists.
namespace UnityEngine.UI
{
	internal static class NamespaceMark { }
}

namespace UnityEngine.Events
{
	internal static class NamespaceMark { }
}

namespace UnityEngine.EventSystems
{
	internal static class NamespaceMark { }
}
