/*
 * Game manager object that carries the narration and music volume settings, both starting at 1.
 */
using com.CYNORIX.GameManagerFramework.Base;

public class KnitBoutiqueConfig : GameManagerObject {

	public VolumeControl volumeData = new VolumeControl();

}
