// Stand-in for Unity's Java bridge: answers as an Android device with no other app installed.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		// Calls return default (null, false, 0), except the steps that lead to the package manager,
		// which return an object so the call chain goes on; no package has a launch intent.
		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (typeof(ReturnType) == typeof(AndroidJavaObject) && methodName == "getPackageManager")
				return (ReturnType)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			return default(ReturnType);
		}

		// Like Java, a null argument (e.g. startActivity with no intent) throws.
		public void Call(string methodName, params object[] args)
		{
			if (args != null)
				foreach (object arg in args)
					if (arg == null)
						throw new Exception(string.Format("java.lang.NullPointerException: {0}.{1} called with null", className, methodName));
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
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
