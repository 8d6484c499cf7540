/*
 * Gives behaviours a base class whose Unity message methods are empty virtuals, and reflection
 * helpers that list methods on a behaviour's class chain. The helpers begin at the runtime type
 * and scan each base type in turn. They stop once they have scanned the type that derives directly
 * from MonoBehaviour, so members declared on MonoBehaviour and its bases are reached only through
 * the binding flags.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

namespace com.CYNORIX.GameManagerFramework.Base {
	
	/// <summary>
	/// Subclasses override these methods and call base, as BaseScene does in OnEnable.
	/// </summary>
	public class CustomBase : MonoBehaviour {

		protected virtual void Awake() {}
		
		protected virtual void Start() {}
		
		protected virtual void Update() {}
	
		protected virtual void LateUpdate() {}
		
		protected virtual void FixedUpdate() {}
	
		protected virtual void OnDisable() {}
		
		protected virtual void OnEnable() {}
	
		protected virtual void OnDestroy() {}
	}
	
	public static class ExtensionMethods
	{
		
		public static List<MethodInfo> GetMethods(this MonoBehaviour m, BindingFlags bindingFlags)
		{
			// A parameterCount of -1 turns off the parameter filter.
			return GetMethods(m, bindingFlags,-1);
		}
		
		public static List<MethodInfo> GetMethods(this MonoBehaviour m, BindingFlags bindingFlags, int parameterCount)
		{
			List<MethodInfo> methodInfosList = new List<MethodInfo>();
			string classTypeCurrent = string.Empty;
			string classTypeEnd = string.Empty;
			System.Type classType = m.GetType();
			// For a subclass of BaseScene, the loop scans the subclass, then BaseScene, then
			// CustomBase, whose base is MonoBehaviour, so it scans three levels. Unless the flags
			// include DeclaredOnly, an inherited method is found again at each level, so the list
			// can hold duplicates.
			do
			{
				MethodInfo[] infos = classType.GetMethods(bindingFlags);
				foreach (MethodInfo info in infos)
				{
					if (parameterCount != -1)
					{
						ParameterInfo[] parametersInfo = info.GetParameters();
						if (parametersInfo.Length == parameterCount)
						{
							methodInfosList.Add(info);	
						}	
					}
					else
					{
						methodInfosList.Add(info);	
					}	
				}
				// Types are compared by their full-name strings.
				classTypeCurrent = classType.BaseType.ToString();
				classTypeEnd = typeof(MonoBehaviour).ToString();
				classType = classType.BaseType;
			} while (classTypeCurrent != classTypeEnd); 
			return methodInfosList;
		}	
		
		public static List<string> GetMethodNames(this MonoBehaviour m, BindingFlags bindingFlags)
		{
			return GetMethodNames(m, bindingFlags,-1);
		}
		
		/// <summary>
		/// Uses the same walk and filter as GetMethods but collects names, so overloads produce
		/// repeated names.
		/// </summary>
		public static List<string> GetMethodNames(this MonoBehaviour m, BindingFlags bindingFlags, int parameterCount)
		{
			List<string> methodNames = new List<string>();
			string classTypeCurrent = string.Empty;
			string classTypeEnd = string.Empty;
			System.Type classType = m.GetType();
			do
			{
				MethodInfo[] infos = classType.GetMethods(bindingFlags);
				foreach (MethodInfo info in infos)
				{
					if (parameterCount != -1)
					{
						ParameterInfo[] parametersInfo = info.GetParameters();
						if (parametersInfo.Length == parameterCount)
						{
							methodNames.Add(info.Name);	
						}	
					}
					else
					{
						methodNames.Add(info.Name);	
					}	
				}
				classTypeCurrent = classType.BaseType.ToString();
				classTypeEnd = typeof(MonoBehaviour).ToString();
				classType = classType.BaseType;
			} while (classTypeCurrent != classTypeEnd); 
			return methodNames;
		}
	}
}
