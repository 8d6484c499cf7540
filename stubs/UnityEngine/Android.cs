// Stand-in for Unity's Java bridge: answers as an Android device with no other app installed (unless a test installs one).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// TEST-ONLY: packages that count as installed (they have a launch intent); none unless a test adds one.
		public static readonly System.Collections.Generic.HashSet<string> TestInstalledPackages = new System.Collections.Generic.HashSet<string>();

		private readonly string className;
		private readonly object[] args;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			this.args = args;
		}

		// Calls return default (null, false, 0), except the steps that lead to the package manager,
		// which return an object so the call chain goes on; only an installed package has a launch intent.
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (typeof(ReturnType) == typeof(AndroidJavaObject) && methodName == "getPackageManager")
				return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			if (typeof(ReturnType) == typeof(AndroidJavaObject) && methodName == "getLaunchIntentForPackage" && args.Length == 1 && args[0] is string package && TestInstalledPackages.Contains(package))
				return (ReturnType)(object)new AndroidJavaObject("android.content.Intent", package);
			return default(ReturnType);
		}

		// Like Java, a null argument (e.g. startActivity with no intent) throws; a launch is logged.
		public void Call(string methodName, params object[] args)
		{
			if (args != null)
				foreach (object arg in args)
					if (arg == null)
						throw new Exception(string.Format("java.lang.NullPointerException: {0}.{1} called with null", className, methodName));
			if (methodName == "startActivity" && args.Length == 1 && args[0] is AndroidJavaObject intent && intent.args.Length == 1)
				Debug.Log("[Android stand-in] startActivity " + intent.args[0]);
		}

		// The device time-zone plug-in answers this machine's time-zone id.
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			if (typeof(ReturnType) == typeof(string) && methodName == "getDeviceTimeZone")
				return (ReturnType)(object)TimeZoneInfo.Local.Id;
			return default(ReturnType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (typeof(FieldType) == typeof(AndroidJavaObject) && fieldName == "currentActivity")
				return (FieldType)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
			return default(FieldType);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
