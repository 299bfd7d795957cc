// Stand-in for the Unity engine: the assertions namespace, which one script imports without
// calling into it.
namespace UnityEngine.Assertions
{
	public static class Assert
	{
	}
}
