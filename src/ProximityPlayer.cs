using UnityEngine;

public partial class Proximity
{
	/// <summary>
	/// The object whose position the shared material follows.
	/// </summary>
	public Transform player;
}
