// Stand-in for the GooglePlayBilling namespace of the billing plug-in: SmartIAPAgentAndroidFixer.cs imports
// it but uses none of its types, so it only has to exist.
namespace GooglePlayBilling
{
	internal static class NamespaceMarker
	{
	}
}
