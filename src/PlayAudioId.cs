using UnityEngine;

/// <summary>
/// Plays its clip through the AudioManager: in the group named groupId, or as a voice or as the
/// background music when groupId names those channels. With autoStart it plays on Start.
/// </summary>
public class PlayAudioId : PlayAudioBase
{
	public AudioClip audioClip;
	public string groupId = AudioGroupDefs.SFX.ToString();

	protected AudioSource audioSource;

	protected virtual void Start()
	{
		if (autoStart)
		{
			PlayAudio();
		}
	}

	public override void PlayAudio()
	{
		AudioManager manager = AudioManager.Instance;
		if (manager == null || audioClip == null)
		{
			return;
		}

		if (groupId == AudioGroupConst.AUDIOGROUP_VOICES)
		{
			manager.PlayVoices(audioClip, volume, pitch);
		}
		else if (groupId == AudioGroupConst.AUDIOGROUP_BACKGROUND)
		{
			manager.PlayBackgroundMusic(audioClip);
		}
		else
		{
			audioSource = manager.PlaySound(audioClip, groupId, volume, pitch, loop);
		}
	}

	/// <summary>
	/// Stops only this component's own sound: a pooled source already reused for another clip is
	/// left playing.
	/// </summary>
	public override void StopAudio()
	{
		AudioManager manager = AudioManager.Instance;
		if (manager == null)
		{
			return;
		}

		if (groupId == AudioGroupConst.AUDIOGROUP_VOICES)
		{
			if (manager.voicesAudioSource != null && manager.voicesAudioSource.clip == audioClip)
			{
				manager.StopVoices();
			}
		}
		else if (groupId == AudioGroupConst.AUDIOGROUP_BACKGROUND)
		{
			manager.StopBackgroundMusic();
		}
		else if (audioSource != null && audioSource.clip == audioClip)
		{
			audioSource.Stop();
			audioSource = null;
		}
	}
}
