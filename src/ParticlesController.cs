/*
 * Drives a particle system through Play, Stop and Pause. Each call first reruns SetupParticles to
 * find the system: the assigned field, then one on this object, then one instantiated from
 * particlesPrefab. A call acts only when _ready is set.
 */
using UnityEngine;

public class ParticlesController : CustomMono 
{
	[RedNull]
	public ParticleSystem particles;

	[Tooltip("If particles system is not setted and no particles system in this lets instantiate a Prefab with a particle system")]
	public GameObject particlesPrefab;
	public Transform particlesPlaceholder;
	public Vector3 offset = Vector3.zero;

	[Debug(), Disable()]
	public PlayAudioId playAudioId;

	public bool playOnStart = true;
		
	void Start()
	{
		if( playOnStart )
		{
			Play();
		}else
		{
			SetupParticles();
		}
	}

	protected virtual void SetupParticles()
	{
		// _ready starts true and is cleared at the end if no route found a system.
		_ready = true;
		
		if( particles == null )
		{
			particles = GetComponent<ParticleSystem>();
		}

		// The prefab is instantiated only while no system is known, so calls after a success make
		// no extra copies.
		if( particles == null && particlesPrefab != null )
		{
			InstantiateParticlesPrefab();
		}

		if( particles == null )
		{
			this._ready = false;
		}
	}

	protected virtual void InstantiateParticlesPrefab()
	{
		GameObject temp = Instantiate( particlesPrefab, Vector3.zero, Quaternion.identity );
		if( temp != null )
		{
			particles = temp.GetComponentInChildren<ParticleSystem>();
			if( particles == null )
			{
				Debug.LogWarning( string.Format("[ParticlesController] No particles in prefab {0}", particlesPrefab.name ));
				// A prefab without a ParticleSystem is removed again and leaves particles null.
				Destroy( temp );
			}else
			{
				if( particlesPlaceholder == null )
				{
					temp.transform.SetParent( this._transform );
				}else
				{
					temp.transform.SetParent( particlesPlaceholder );
				}
				temp.transform.localPosition = offset;

				// Sound comes only from the instantiated prefab; this overwrites whatever the
				// field held.
				playAudioId = temp.GetComponentInChildren<PlayAudioId>();
				if( playAudioId == null )
				{
					Debug.LogWarning( string.Format("[ParticlesController] No PlayAudioId in prefab {0}", particlesPrefab.name ));
				}
			}
		}
	}
	
	public virtual void SetParticles( ParticleSystem p )
	{
		particles = p;
	}
	
	public virtual void Play()
	{
		SetupParticles();
		
		if( _ready )
		{
			if( !particles.isPlaying )
			{
				particles.Play();
				if( playAudioId != null )
				{
					playAudioId.PlayAudio();
				}
			}
		}
	}
	
	public virtual void Stop()
	{
		SetupParticles();
		
		if( _ready )
		{
			if( !particles.isStopped )
			{
				particles.Stop();
			}
		}
	}
	
	public virtual void Pause()
	{
		SetupParticles();
		
		if( _ready )
		{
			if( !particles.isPaused )
			{
				particles.Pause();
			}
		}
	}
}
