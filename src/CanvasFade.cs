using UnityEngine;
using System.Collections;

public class CanvasFade : MonoBehaviour
{
	#region Properties
    [RedNull]
	public CanvasGroup canvasGroup;
	
	public bool fading = false;
	
    public float fadeInTime = 2f;       // How long this effect will last once activated (seconds)
    public float fadeOutTime = 2f;      // How long this effect will last once activated (seconds)
	#endregion

    #region Events and Delegates
    public delegate void OnFadeFinishedDelegate();
    public event OnFadeFinishedDelegate OnFadeFinished;
    #endregion

	#region Methods
    /// <summary>
    /// Call the Fade In animation.
    /// </summary>
    public void FadeIn()
    {
        // Stopping any running fade first keeps a fade in and a fade out from writing alpha on the
        // same frame.
        StopAllCoroutines();
        StartCoroutine(DoFadeIn ());
    }

    /// <summary>
    /// Call the Fade Out animation.
    /// </summary>
    public void FadeOut()
    {
        StopAllCoroutines();
        StartCoroutine(DoFadeOut ());
    }

    /// <summary>
    /// Do the Fade In Animation
    /// </summary>
	protected IEnumerator DoFadeIn()
    {
        // Time.unscaledDeltaTime drives the loop, so the fade still runs while Time.timeScale is
        // 0.
        fading = true;

		canvasGroup.gameObject.SetActive (true);

        float _t = 0.0f;

        while (_t <= fadeInTime)
        {
            canvasGroup.alpha = _t/fadeInTime;

            _t += Time.unscaledDeltaTime;

            yield return new WaitForEndOfFrame();
        }

        // The last loop step can stop just short of the end, so alpha is pinned to fully opaque
        // here.
        canvasGroup.alpha = 1;

        fading = false;

        if(OnFadeFinished != null)
            OnFadeFinished();

		yield return null;
    }

    /// <summary>
    /// Do the Fade Out Animation
    /// </summary>
    protected IEnumerator DoFadeOut()
    {
        fading = true;

		canvasGroup.gameObject.SetActive (true);

        float _t = 0.0f;

        while (_t < fadeOutTime)
        {
            canvasGroup.alpha = 1- (_t / fadeOutTime);            

            _t += Time.unscaledDeltaTime;
            yield return new WaitForEndOfFrame();
        }

        canvasGroup.alpha = 0;

		// Only a fade out deactivates the group; a fade in always reactivates it first.
		canvasGroup.gameObject.SetActive (false);

        fading = false;

        if (OnFadeFinished != null)
            OnFadeFinished();

		yield return null;
    }
    #endregion
}
