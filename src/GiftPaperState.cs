/*
 * Gives the gift paper step its tools, visuals and audio. On init it rebuilds the tool scroll with
 * its out and in animation, plays the box cover entry and then hides the tissue paper and box
 * images. UpdateState marks the state finished once no targets remain for stateId in the scene's
 * progress lists.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// Gift paper step: the box cover plays its entry, then the tissue paper and box images are hidden.
/// </summary>
public class GiftPaperState : CustomersBaseState
{
    private CustomersScene _sceneRef;
    private AudioManagerPerScene audioLayer;

    public GameObject box;
    public GameObject boxcover;
    public GameObject tissuePaperOpen;
    public GameObject tissuePaperClose;

    public override void InitState()
    {
        base.InitState();
        _sceneRef = (CustomersScene)gameData;
        // stateId is also the tool group id; if a scroll change is already running, this rebuild
        // is dropped.
        _sceneRef.dynamicSetup.ReBuildScrollFromToolGroupAnim(stateId);
        StartCoroutine("EntryBoxCover");

        audioLayer = _sceneRef.GetAudioManagerPerScene();
        audioLayer.AddAudioLayer();
    }

    public override void UpdateState()
    {
        if (_sceneRef == null)
        {
            Debug.LogWarning("[TissuePaperStateState] _sceneRef == NULL");
            return;
        }
        // GetProgressCount throws if no list was registered for stateId.
        if (_sceneRef.GetProgressCount(stateId) == 0)
        {
            stateFinished = true;
        }

    }

    public override void FinishState()
    {
        base.FinishState();
        Canvas.ForceUpdateCanvases();
        // After this, UpdateState only logs a warning and returns.
        _sceneRef = null;
    }

    public IEnumerator EntryBoxCover()
    {
        Animator BoxAnimator = null;
        BoxAnimator = boxcover.GetComponent<Animator>();
        BoxAnimator.Play("entry", 0);

        yield return this.StartCoroutine(AnimatorExtensions.WhilePlaying(BoxAnimator, "entry", 0));
        
        // Only the Image components are turned off, so the objects and their scripts stay active.
        DeactivateImages(tissuePaperOpen);
        DeactivateImages(tissuePaperClose);
        DeactivateImages(box);
    }

    /// <summary>
    /// GetComponentsInChildren includes root itself but skips inactive children by default, so
    /// their images stay on.
    /// </summary>
    public void DeactivateImages(GameObject root)
    {
        Image[] img = root.GetComponentsInChildren<Image>();
        for (int i = 0; i < img.Length; i++)
        {
            img[i].enabled = false;
        }
    }
}
