/*
 * Plays a named Animator state when the trigger chosen in the inspector fires: component start,
 * becoming visible to a camera, or a pointer click. Each Unity callback checks that trigger and
 * then calls DoPlayAnimation, which needs an animator and a non-empty state name.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayAnim : MonoBehaviour, IPointerClickHandler
{
    public enum AnimRaiseType
    {
        ON_START,
        ON_POINTER_CLICK,
        ON_BECAME_VISIBLE,        
    }

    /// <summary>
    /// USER_DEFINED is the only selection mode, and playback always uses animationName.
    /// </summary>
    public enum AnimSelectionType
    {
        USER_DEFINED,
    }

    [RedNull]
    public Animator animator;

    public AnimRaiseType animRaiseType;

    public AnimSelectionType animSelectionType;

    [HideInInspector]
    public int _animationCount;
    [HideInInspector]
    public string animationName = string.Empty;

    protected void DoPlayAnimation()
    {
        // A missing animator logs a warning and disables this component; an empty name plays
        // nothing.
        if (animator == null)
        {
            Debug.LogWarning(string.Format("PlayAnim.Start Animator == null in GameObject: {0}", gameObject.name));
            enabled = false;
            return;
        }

        if (!string.IsNullOrEmpty(animationName))
        {
            animator.Play(animationName);
        }
    }

    #region EVENTS
    void Start()
    {
        if (animRaiseType == AnimRaiseType.ON_START)
        {
            Debug.Log(string.Format("PlayAnim.OnBecameVisible GameObject: {0}", this.gameObject.name));
            DoPlayAnimation();
        }
    }

    void OnBecameVisible()
    {
        if (animRaiseType == AnimRaiseType.ON_BECAME_VISIBLE)
        {
            Debug.Log(string.Format("PlayAnim.OnBecameVisible GameObject: {0}", this.gameObject.name));
            DoPlayAnimation();
        }
    }

    /// <summary>
    /// Clicks only arrive when an EventSystem and a matching raycaster can hit this object.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (animRaiseType == AnimRaiseType.ON_POINTER_CLICK)
        {
            Debug.Log(string.Format("PlayAnim.OnPointerClick GameObject: {0}", this.gameObject.name));
            DoPlayAnimation();
        }
    }
    #endregion
}
