/*
 * Visual interaction mode, where TAP is zero and HOLD is one.
 */
namespace com.CYNORIX.GameManagerFramework.Full
{	
	public enum VisualMode {

		TAP,

		HOLD
	}
}
