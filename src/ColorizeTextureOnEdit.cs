/*
 * Editor-runnable variant whose Update re-colorizes every frame, ignoring colorizeOnUpdate and
 * applyOnEditMode.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ColorizeTextureOnEdit : ColorizeTexture {
	protected override void Start()
	{
		base.Start ();
	}

	void Update(){
		ObtainSourceTexture();
		Colorize();
	}
}
