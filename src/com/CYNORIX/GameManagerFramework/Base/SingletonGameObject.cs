using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// The one instance of T in the game: found in the loaded objects or created on first use, kept
	/// across level loads. Initialize runs once, when the instance is first handed out.
	/// </summary>
	public class SingletonGameObject<T> : CustomBase where T : MonoBehaviour
	{
		private static T _instance;
		private bool _singletonInitialized;

		public static bool exists
		{
			get { return _instance != null; }
		}

		public static T Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = FindObjectOfType<T>();
					if (_instance == null)
					{
						_instance = new GameObject(typeof(T).Name).AddComponent<T>();
					}
					DontDestroyOnLoad(_instance.gameObject);
				}
				SingletonGameObject<T> singleton = _instance as SingletonGameObject<T>;
				if (singleton != null && !singleton._singletonInitialized)
				{
					singleton._singletonInitialized = true;
					singleton.Initialize();
				}
				return _instance;
			}
		}

		protected override void Awake()
		{
			base.Awake();
			Place(this as T);
		}

		/// <summary>
		/// An instance placed in a level is the one instance from the moment it wakes.
		/// </summary>
		internal static void Place(T placed)
		{
			if (_instance == null)
			{
				_instance = placed;
				DontDestroyOnLoad(placed.gameObject);
			}
		}

		public virtual void Initialize() {}
	}
}
