using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine.EventSystems;

/// <summary>
/// The game-level scene: switches the input of the scene's UI on and off, for example while a
/// pop-up is open.
/// </summary>
public class Scene : BaseScene
{
	public virtual void ActivateButtons()
	{
		SetRaycastersEnabled(true);
	}

	public virtual void DeactivateButtons()
	{
		SetRaycastersEnabled(false);
	}

	private void SetRaycastersEnabled(bool value)
	{
		foreach (BaseRaycaster raycaster in GetComponentsInChildren<BaseRaycaster>())
		{
			raycaster.enabled = value;
		}
	}
}
