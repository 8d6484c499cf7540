using UnityEngine;

namespace CYNORIX.Miscellaneous
{
	/// <summary>
	/// The action a gate pop-up runs once the grown-up has passed it, set before the pop-up opens.
	/// </summary>
	public static class PopUpIntermediateFunctions
	{
		public enum functionName
		{
			NONE,
			PRIVACY
		}

		public static functionName function = functionName.NONE;

		/// <summary>
		/// Runs the pending action once; it is cleared first, so a second pass runs nothing.
		/// </summary>
		public static void Run()
		{
			functionName pending = function;
			function = functionName.NONE;
			switch (pending)
			{
				case functionName.PRIVACY:
					Application.OpenURL(AppDefinitions.PRIVACY_URL);
					break;
			}
		}
	}
}
