/*
 * GAPlatform keeps 0 for None, while GAPlatformSignUp numbers iOS from 0.
 */
namespace GameAnalyticsSDK
{
	public enum GAPlatform
	{
		None = 0,
		iOS = 1,
		Android = 2
	}
	public enum GAPlatformSignUp
	{
		iOS = 0,
		Android = 1
	}
}
