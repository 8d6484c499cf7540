/*
 * Shared MonoBehaviour base that caches its Transform in Awake and exposes read-only active and
 * ready flags, both true by default.
 */
using UnityEngine;

public class CustomMono : MonoBehaviour
{
    protected Transform _transform;

    protected bool _active = true;

    protected bool _ready = true;

    public bool IsActive { get { return _active; } }
    public bool IsReady { get { return _ready; } }

    /// <summary>
    /// Subclasses that override Awake must call base.Awake, or _transform stays null.
    /// </summary>
    protected virtual void Awake()
    {
        _transform = transform;
    }
}
