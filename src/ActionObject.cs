/*
 * Base behaviour for draggable UI objects. It passes pointer down, drag and up events to
 * overridable hook methods. It can also forward matching drag events to every ancestor component
 * that implements IScrollHandler, so a parent scroll view still scrolls when the press starts on
 * this object. Start caches the transform, collects those ancestors and builds a type-to-audio-id
 * table from the inspector list. The drag and tap sound methods look up the id for this object's
 * own type and play or stop it through the current MKBScene, which is fetched lazily.
 */
using System.Collections.Generic;
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;
using System;
using System.Linq;

/// <summary>
/// One inspector entry mapping an action object type to the audio id played for it.
/// </summary>
[Serializable]
public class SoundOnDragConfiguration
{
    public ActionObjectDefinitions.ActionObjectType actionObjectType;
    public string audioId;
}

public class ActionObject : MonoBehaviour, UnityEngine.EventSystems.IDragHandler,
    UnityEngine.EventSystems.IPointerDownHandler, UnityEngine.EventSystems.IPointerUpHandler
{
    public ActionObjectDefinitions.ActionObjectType actionObjectType;
    public object data;
    public UnityEngine.Object dataObject;

    protected Transform _transform;

    [RedNull] public Transform parentWhenScrolling;
    public Transform parent;
    protected float lastPressedTime;

    protected bool isReseted;

    [HideInInspector]
    public bool selected;
    [HideInInspector]
    public Material selectedMaterial;

    public List<SoundOnDragConfiguration> soundOnDragConfiguration;
    public List<UnityEngine.EventSystems.IScrollHandler> parentIScrollHandler = new List<UnityEngine.EventSystems.IScrollHandler>();
    public bool hasToSpreadEventToScroll = true;

    /// <summary>
    /// Built once in Start from soundOnDragConfiguration and keyed by type, so each type maps to at
    /// most one id.
    /// </summary>
    Dictionary<ActionObjectDefinitions.ActionObjectType, string> soundConfigDic = new Dictionary<ActionObjectDefinitions.ActionObjectType, string>();

    /// <summary>
    /// Set by PlayDragSound and cleared by StopDragSound, so a sound plays only once during one
    /// drag.
    /// </summary>
    private bool soundPlied;
    private MKBScene scene;

    /// <summary>
    /// Seconds since lastPressedTime; for example, Time.time 12.5 with lastPressedTime 10 gives
    /// 2.5.
    /// </summary>
    protected float pressedTime
    {
        get
        {
            return Time.time - lastPressedTime;
        }
    }

    protected virtual void Start()
    {
        // Cached first because SetIScrollableParents walks up from _transform.
        _transform = transform;
        if (hasToSpreadEventToScroll)
        {
            SetIScrollableParents();
        }
        

        // A value already in data wins; dataObject is only a fallback when data is still null.
        if (data == null && dataObject != null)
        {
            data = dataObject;
        }
        ConfigureSoundsOnDrag();
    }

    private void SetIScrollableParents()
    {
        {
            // Walks from the immediate parent up to the root, so handlers are stored nearest
            // first; it runs once in Start, so later reparenting is not reflected.
            for (Transform par = _transform.parent; par != null; par = par.parent)
            {
                foreach (Component comp in par.GetComponents(typeof(Component)))
                {
                    if (comp is UnityEngine.EventSystems.IScrollHandler)
                    {
                        /* When one of our parents has a IScrollHandler it takes over the event system.
                            So we store a reference from it to spread the event */
                        parentIScrollHandler.Add((UnityEngine.EventSystems.IScrollHandler)comp);
                    }
                }
            }
        }
    }

    public virtual void OnMouseDownHandler(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    public virtual void OnMouseDragHandler(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    public virtual void OnMouseUpHandler(UnityEngine.EventSystems.PointerEventData eventData)
    {

    }

    public virtual void ResetActionObject()
    {

    }

    protected virtual void OnTap()
    {

    }

    public virtual void ActionDone()
    {

    }

    //UI EVENTS
    public virtual void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
    {
        OnMouseDragHandler(eventData);
        if (hasToSpreadEventToScroll)
        {
            // Drag updates go to the same stored scroll handlers, as IDragHandler.
            this.SendEvent<UnityEngine.EventSystems.IDragHandler>(parent => parent.OnDrag(eventData));
        }
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        OnMouseDownHandler(eventData);
        if (hasToSpreadEventToScroll)
        {
            // Sending initialize-potential-drag and then begin-drag on press lets the ancestor
            // scroll view start its own drag from this object; OnPointerUp sends the matching
            // end-drag.
            this.SendEvent<UnityEngine.EventSystems.IInitializePotentialDragHandler>(parent => parent.OnInitializePotentialDrag(eventData));
            this.SendEvent<UnityEngine.EventSystems.IBeginDragHandler>(parent => parent.OnBeginDrag(eventData));
        }
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        OnMouseUpHandler(eventData);
        if (hasToSpreadEventToScroll)
        {
            this.SendEvent<UnityEngine.EventSystems.IEndDragHandler>(parent => parent.OnEndDrag(eventData));
        }
    }

    protected void SendEvent<T>(System.Action<T> action) where T: UnityEngine.EventSystems.IEventSystemHandler
    {
        // Each stored handler is cast to T, which throws InvalidCastException for a handler that
        // does not also implement T.
        foreach (UnityEngine.EventSystems.IScrollHandler iparent in parentIScrollHandler)
        {
            action((T)iparent);
        }
    }

    public void Select()
    {
        selected = true;
    }

    public void Select(Material mat)
    {
        selected = true;
        selectedMaterial = mat;
    }

    public void Deselect()
    {
        selected = false;
        selectedMaterial = null;
    }


    private void ConfigureSoundsOnDrag()
    {
        if (soundOnDragConfiguration != null && soundOnDragConfiguration.Count > 0)
        {
            for (int i = 0; i < soundOnDragConfiguration.Count; i++)
            {
                // Dictionary.Add throws ArgumentException when two entries share an
                // actionObjectType.
                soundConfigDic.Add(soundOnDragConfiguration[i].actionObjectType, soundOnDragConfiguration[i].audioId);
            }
        }
    }

    public void PlayDragSound()
    {
        // The flag is set even when no audio id is configured, so nothing is retried until
        // StopDragSound resets it.
        if (!soundPlied)
        {
            string _id = GetAudioId(actionObjectType);
            if (_id != null)
            {
                GetScene().PlayAudio(_id);
            }
            soundPlied = true;
        }
    }

    public void PlayTapSound()
    {
        // No flag guard here, so every call plays the sound again.
        string _id = GetAudioId(actionObjectType);
        if (_id != null)
        {
            GetScene().PlayAudio(_id);
        }
    }

    public void StopDragSound()
    {
        string _id = GetAudioId(actionObjectType);
        if (_id != null)
        {
            GetScene().StopAudio(_id);
        }
        soundPlied = false;
    }

    string GetAudioId(ActionObjectDefinitions.ActionObjectType aoType)
    {
        string s = null;
        // Types with no entry give null, which callers treat as no sound.
        if (soundConfigDic.TryGetValue(aoType, out s))
        {
            return s;
        }
        else {
            return null;
        }
    }

    MKBScene GetScene() {
        // Fetched again on each call while null, including when the current scene is not an
        // MKBScene and the as-cast yields null.
        if (scene == null)
        {
            scene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
        }
        return scene;
    }

    protected virtual void OnDestroy()
    {
        scene = null;
        data = null;
    }

}
