// Stand-in of the Rewired input plugin: the game only imports its namespaces (input goes through
// UnityEngine.Input), so one empty type in each makes them exist.
namespace Rewired
{
	/// <summary>Makes the namespace Rewired exist.</summary>
	internal static class RewiredStandIn { }
}

namespace Rewired.Integration.UnityUI
{
	/// <summary>Makes the namespace Rewired.Integration.UnityUI exist.</summary>
	internal static class RewiredUnityUIStandIn { }
}
