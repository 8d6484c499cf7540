using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// A ScenePlug that is also the game's one instance of T.
	/// </summary>
	public abstract class ScenePlugSingleton<T> : ScenePlug where T : MonoBehaviour
	{
		public static T Instance
		{
			get { return SingletonGameObject<T>.Instance; }
		}

		public static T instance
		{
			get { return SingletonGameObject<T>.Instance; }
		}
	}
}
