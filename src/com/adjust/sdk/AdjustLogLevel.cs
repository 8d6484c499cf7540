/*
 * Levels start with Verbose at 1, so the default value 0 matches no named member.
 */
namespace com.adjust.sdk {
	public enum AdjustLogLevel {
		Verbose = 1,
		Debug = 2,
		Info = 3,
		Warn = 4,
		Error = 5,
		Assert = 6
	}
}
