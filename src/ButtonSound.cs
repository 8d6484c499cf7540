/*
 * A Button that plays audio through a PlayAudioFromAnim on each click before the base click logic,
 * and finds that component on the same object in Start when the field is empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent( typeof(PlayAudioFromAnim))]
public class ButtonSound : UnityEngine.UI.Button 
{
	[RedNull]
	public PlayAudioFromAnim playAudioFromAnim;
	
	protected override void Start () 
	{
		base.Start();
		if( playAudioFromAnim == null )
		{
			playAudioFromAnim = GetComponent<PlayAudioFromAnim>();
		}
	}
	
	public override void OnPointerClick (PointerEventData eventData)
	{
		if( playAudioFromAnim != null )
		{
			playAudioFromAnim.PlayAudio();
		}
		
		base.OnPointerClick (eventData);
	}
	
}
