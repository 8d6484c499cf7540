/*
 * A Button that plays a sound through a PlayAudioBase before the normal click handling, looking
 * the component up on the same object in Start when the field was left empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent( typeof(PlayAudioBase))]
public class ButtonAudioBase : Button
{

	[RedNull]
	public PlayAudioBase playAudioBase;

	protected override void Start()
	{
		base.Start ();

		if( playAudioBase == null)
		{
			playAudioBase = GetComponent<PlayAudioBase>();
		}
	}


	public override void OnPointerClick (PointerEventData eventData)
	{
		if( playAudioBase != null )
		{
			playAudioBase.PlayAudio();
		}

		base.OnPointerClick (eventData);
	}
	

	protected override void OnDestroy ()
	{
		base.OnDestroy();
		playAudioBase = null;
	}
	

}
