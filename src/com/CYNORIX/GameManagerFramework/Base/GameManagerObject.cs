using UnityEngine;

namespace com.CYNORIX.GameManagerFramework.Base
{
	/// <summary>
	/// Base of the game-wide configuration objects that scenes reference.
	/// </summary>
	public class GameManagerObject : MonoBehaviour
	{
	}
}
