// Stand-in of the Rewired input plugin: the game only imports its namespaces Rewired and
// Rewired.Integration.UnityUI (input goes through UnityEngine.Input), so one empty type in the inner one makes
// both exist.
namespace Rewired.Integration.UnityUI
{
	/// <summary>Makes the namespaces Rewired and Rewired.Integration.UnityUI exist.</summary>
	internal static class RewiredStandIn { }
}
