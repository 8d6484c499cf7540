/*
 * Logs the start-up time around base Start plus one unconditional Colorize pass.
 */
using com.RALVETO.Debug;
using UnityEngine;

public class ColorizeTextureOnRun : ColorizeTexture {
	
	protected override void Start(){
		TimeElapsedLog.Start("ColorizeTextureOnRun");
		base.Start ();

		this.Colorize();
		TimeElapsedLog.End("ColorizeTextureOnRun");
	}
}
