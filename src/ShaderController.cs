/*
 * Binds a Slider to a single float parameter of a material every frame. The slider starts at the
 * material's value, and that value is restored on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShaderController : MonoBehaviour
{
	public Material material;
	public string parameter;

	private Slider slider;
	private float valueOnInit;

	void Start ()
	{
		slider = GetComponent<Slider>();
		valueOnInit = material.GetFloat(parameter);
		slider.value = valueOnInit;
	}

	void Update ()
	{
		material.SetFloat(parameter, slider.value);
	}

	void OnDestroy()
	{
		material.SetFloat(parameter, valueOnInit);
	}
}
