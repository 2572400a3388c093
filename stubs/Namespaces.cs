// Stand-in for the namespace UnityEngine.Rendering, which SettingSun.cs imports without using any of
// its members: a namespace exists for `using` only when it holds a type, so it holds one.
namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
