/*
 * Declares a two-value quality choice, Mobile or Standard, within the AmplifyColor namespace.
 */
namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}
}
