using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// A ScenePlug that is also the game's one instance of T: placed in a level, it is that
	/// instance and is kept across level loads, as SingletonGameObject's is.
	/// </summary>
	public abstract class ScenePlugSingleton<T> : ScenePlug where T : MonoBehaviour
	{
		protected override void Awake()
		{
			base.Awake();
			SingletonGameObject<T>.Place(this as T);
		}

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
