/*
 * Scales the world once on Awake and, because of ExecuteInEditMode, also in edit mode. In the
 * editor it rescales whenever the screen size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(WorldScaler))]
public class AutomaticWorldScaler : MonoBehaviour
{
	public WorldScaler worldScaler;

	private Vector2 currentResolution;

	void Awake()
	{
		if(worldScaler == null) worldScaler = GetComponent<WorldScaler>();
		
		if(worldScaler != null) worldScaler.ScaleWorld();
		
		currentResolution = new Vector2(Screen.width, Screen.height);
	}
	
	void Update()
	{
		// Outside the editor, size changes after Awake are not followed.
		if(Application.isEditor){
			if(currentResolution.x != Screen.width || currentResolution.y != Screen.height)
			{
				worldScaler.ScaleWorld();
				currentResolution = new Vector2(Screen.width, Screen.height);
			}
		}
	}
}
