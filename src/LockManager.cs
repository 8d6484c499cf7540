/*
 * Base registry of LockControllers, which subclasses extend through the empty InitLock and
 * UpdateLock hooks. Registration runs both hooks on the new lock at once, and UpdateAllLocks runs
 * UpdateLock again for every lock that is registered.
 */
using UnityEngine;
using System.Collections.Generic;

public class LockManager : CustomMono 
{
    
	public bool autoStart;
   
	protected bool _initialized;
	public bool Initialized { get { return this._initialized; } }

	[Debug] public List<LockController> lockList = new List<LockController>();
    /// <summary>
    /// Keyed by controller so duplicate registrations are rejected; the value is the controller's
    /// uniqueId at the time it registers.
    /// </summary>
    protected Dictionary<LockController, string> _lockDict = new Dictionary<LockController, string>();

    protected override void Awake()
    {
		base.Awake();
        // Recreating the collections clears any entries serialized into lockList.
        this.lockList = new List<LockController>();
        this._lockDict = new Dictionary<LockController, string>();
    }

	protected virtual void Start()
	{
		if(this.autoStart)
			Initialize();
	}
	
	protected virtual void OnDestroy()
	{
	}

	public virtual void Initialize()
	{
		this._initialized = true;
	}
	
	public virtual void RegisterLock(LockController _lock)
	{
		if(!this._lockDict.ContainsKey(_lock)) 
		{
			this.lockList.Add(_lock);
			this._lockDict.Add(_lock, _lock.uniqueId);
			_lock.lockManager = this;

			InitLock(_lock);
			UpdateLock(_lock);
		}
	}

	public virtual void UnRegisterLock(LockController _lock)
	{
		this.lockList.Remove(_lock);
		this._lockDict.Remove(_lock);
	}
	
	protected virtual void InitLock(LockController _lock)
	{
		
	}

	protected virtual void InitAllLocks()
	{
		foreach(KeyValuePair<LockController, string> pair in this._lockDict)
		{
			InitLock(pair.Key);
		}
	}

	public virtual void UpdateAllLocks()
	{
		// Loops over _lockDict, so an UpdateLock override that registers or unregisters a lock
		// during the loop makes the enumerator throw.
		foreach(KeyValuePair<LockController, string> pair in this._lockDict)
		{
			UpdateLock(pair.Key);
		}
	}

	public virtual void UpdateLock(LockController _lock)
	{
		
	}

	public virtual void DoAction (LockController _lock)
	{
        UnityEngine.Debug.Log(string.Format("[LockManager] DoAction with {0}", _lock.name));
	}
}
