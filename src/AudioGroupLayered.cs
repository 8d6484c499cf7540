using UnityEngine;

/// <summary>
/// A scene audio group of stacked music layers: every layer loops in step from the start, silent,
/// and each AddLayer fades the next one in (RemoveLayer fades the top one out). It registers as a
/// private group of the AudioManager, so group volume, mute, pause and stop reach every layer.
/// </summary>
public class AudioGroupLayered : AudioGroup
{
	public AudioClip[] layers;
	public float layerFadeTime = 1f;

	protected AudioSource[] layerSources;
	protected float[] layerVolumes;
	protected int layerCount;
	protected AudioManager manager;

	protected override void Initialize()
	{
		// AudioGroup calls Initialize on Start and on every PlaySound; only the first call builds.
		if (layerSources != null || config == null)
		{
			return;
		}
		manager = AudioManager.Instance;
		if (manager == null)
		{
			return;
		}

		if (pool == null)
		{
			pool = new AudioSourcePool(config.poolSize, gameObject, true, null);
		}

		int n = layers != null ? layers.Length : 0;
		layerSources = new AudioSource[n];
		layerVolumes = new float[n];
		for (int i = 0; i < n; i++)
		{
			GameObject go = new GameObject("Layer_" + i);
			go.transform.SetParent(transform);
			AudioSource source = go.AddComponent<AudioSource>();
			source.playOnAwake = false;
			layerSources[i] = PlayCustomSound(layers[i], 1f, 1f, true, source);
		}

		manager.RegisterPrivateAudioGroup(this);
		UpdateVolume();
		_ready = true;
	}

	public void AddLayer()
	{
		if (layerSources != null && layerCount < layerSources.Length)
		{
			layerCount++;
		}
	}

	public void RemoveLayer()
	{
		if (layerCount > 0)
		{
			layerCount--;
		}
	}

	/// <summary>
	/// Layers below layerCount move toward full volume and the others toward silence, each by
	/// deltaTime / layerFadeTime a frame (unscaled, as the group fades).
	/// </summary>
	protected virtual void Update()
	{
		if (layerSources == null)
		{
			return;
		}

		float step = layerFadeTime > 0 ? Time.unscaledDeltaTime / layerFadeTime : 1f;
		bool changed = false;
		for (int i = 0; i < layerVolumes.Length; i++)
		{
			float target = i < layerCount ? 1f : 0f;
			if (layerVolumes[i] != target)
			{
				layerVolumes[i] = Mathf.MoveTowards(layerVolumes[i], target, step);
				changed = true;
			}
		}

		if (changed)
		{
			UpdateVolume();
		}
	}

	/// <summary>
	/// Pooled sources get master times group, as in AudioGroup; each layer that times its own
	/// layer volume.
	/// </summary>
	public override void UpdateVolume()
	{
		base.UpdateVolume();

		if (layerSources == null)
		{
			return;
		}

		float v = manager.masterVolume * config.volume;
		for (int i = 0; i < layerSources.Length; i++)
		{
			if (layerSources[i] != null)
			{
				layerSources[i].volume = v * layerVolumes[i];
			}
		}
	}

	protected override void OnDestroy()
	{
		// The manager kept from Initialize: asking AudioManager.Instance while the game tears down
		// could build a new one.
		if (manager != null)
		{
			manager.UnRegisterPrivateAudioGroup(this);
		}
		base.OnDestroy();
	}
}
