// Stand-in for the UnityEngine.Purchasing namespace (Unity IAP): OptionsBehaviour names it in a using line and uses none of its types;
// the app store itself is the NorvitiaIapSystem stand-in in stubs/Game.
namespace UnityEngine.Purchasing
{
	internal static class NamespaceMarker { }
}
