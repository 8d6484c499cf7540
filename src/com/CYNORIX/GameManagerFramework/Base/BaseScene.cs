/*
 * Base for scene behaviours. It keeps _paused in step with the GameManager singleton's OnPause
 * event and sets the initialized flag once Init runs.
 */
using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	public class BaseScene : CustomBase
	{
		
		#region variables
		//scene control
		protected bool _initialized = false;
		/// <summary>
		/// Changed only by OnPause, which runs when GameManager raises the event.
		/// </summary>
		protected bool _paused;

		// camera
		public Camera sceneCamera;
		
		//Game Manager Object
		[RedNull]
		public GameManagerObject gameManagerObject;
		#endregion
	
		#region properties
		public bool initialized
		{
			get{ return _initialized; }
		}	
		#endregion
	
		#region methods
		protected override void OnEnable()
		{
			base.OnEnable();
			// Removed first, so a re-enable keeps a single subscription, which OnDestroy removes.
			SingletonGameObject<GameManager>.Instance.OnPause -= OnPause;
			SingletonGameObject<GameManager>.Instance.OnPause += OnPause;
		}
		
		protected void OnPause(bool paused)
		{
			_paused = paused;
		}
		
		public virtual void Init()
		{
			_initialized = true;
		}
		#endregion
		
		protected virtual void OnDestroy()
		{
			// The handler is removed only while the singleton still exists.
			if (SingletonGameObject<GameManager>.exists)
			{
				SingletonGameObject<GameManager>.Instance.OnPause -= OnPause;
			}
		}
	}
}
