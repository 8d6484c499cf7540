/*
 * Drives a lock overlay's Animator: locking snaps to the locked pose, while unlocking plays the
 * unlock animation with optional sound and particles and then hides the object. Forced unlock
 * snaps to the unlocked pose and hides the object at once.
 */
using UnityEngine;

public class LockAnimation : LockUIButton
{
	private const string ANIM_LOCK_STATE = "Lock";
	private const string ANIM_LOCKED_STATE = "Locked";
	private const string ANIM_UNLOCK_STATE = "Unlock";
	private const string ANIM_UNLOCKED_STATE = "Unlocked";
	
	public Animator lockAnimator;
	public PlayAudioId playAudio;
	public ParticleSystem particleSystem;
	
	protected override void Start()
	{
		base.Start();
	}
	
	public override void Lock ()
	{
		if(lockAnimator != null)
		{
			// Stops any running unlock coroutine, so its HandleUnlockAnim step cannot hide an
			// overlay that has just been locked again.
			this.StopAllCoroutines();
			lockAnimator.Play(ANIM_LOCKED_STATE, 0);
		}
	}

	public override void ForceLock ()
	{
		this.Lock();
	}

	public override void Unlock ()
	{
		if(lockAnimator != null)
		{
			this.StopAllCoroutines();
			StartCoroutine(lockAnimator.Play(ANIM_UNLOCK_STATE, HandleUnlockAnim));
			
			if(playAudio != null)
					playAudio.PlayAudio();
					
			if(particleSystem != null)
					particleSystem.Play();				
		}
		else
		{
			// With no animator there is nothing to play, so the overlay is hidden right away.
			HandleUnlockAnim();
		}
	}

	public override void ForceUnlock ()
	{
		if(lockAnimator != null)
		{
			lockAnimator.Play(ANIM_UNLOCKED_STATE, 0);
		}
		this.gameObject.SetActive(false);
	}
	
	private void HandleUnlockAnim()
	{
		this.gameObject.SetActive(false);
	}
}
