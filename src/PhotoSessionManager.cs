/*
 * Runs a photo session as two coroutines started together: _Flash shows the flash, and _TakePhoto
 * captures mainObject, puts that picture on the locator, and then captures the locator for the
 * gallery. They coordinate through two shared flags: _Flash keeps the flash up for at least
 * flashMinTime and until the locator is ready, and _TakePhoto waits for the flash to finish before
 * animating the locator in and saving. The session ends when the locator is clicked, which
 * restores its position and raises OnPhotoSessionFinished. A gallery failure is forwarded without
 * its reason.
 */
using UnityEngine;
using System.Collections;

public class PhotoSessionManager : MonoBehaviour {

    [RedNull]
    public CustomScreenShotManager mainScreenShot;

    [RedNull]
    public ScreenShotLocatorManager screenShotLocator;

    [RedNull]
    public CustomScreenShotManager deviceScreenShot;

    [RedNull]
    public GameObject mainObject;
    /// <summary>
    /// True puts an instantiated copy into the main layer; false moves mainObject itself there and
    /// moves it back after the capture.
    /// </summary>
    public bool cloneMainObject;

    public Animator locatorAnimator;
    public string locatorAnimationDoInName;
    public Transform locatorPlaceholder;
    public string locatorMovementAudioId;

    public Animator flashAnimator;
    public string flashAnimtationDoOutName;
    public string flashAudioId;
    public GameObject flashGameObject;
    public Transform flashPlaceholder;
    /// <summary>
    /// Seconds the flash stays up before it may fade, even if the photo is ready sooner.
    /// </summary>
    public float flashMinTime;

    public string galleryScreenShotName;

    Vector3 initFlashPosition;
    /// <summary>
    /// Set by _TakePhoto once both captures are done and read by _Flash; flashing is set and
    /// cleared by _Flash and read by _TakePhoto.
    /// </summary>
    bool screenShotLocatorReady;
    bool flashing;

    Vector3 initLocatorPosition;

    public delegate void OnPhotoSessionStartedDelegate ();
    public event OnPhotoSessionStartedDelegate OnPhotoSessionStarted;

    public delegate void OnPhotoSessionFinishedDelegate ();
    public event OnPhotoSessionFinishedDelegate OnPhotoSessionFinished;

    public delegate void OnSavingInGalleryFailDelegate ();
    public event OnSavingInGalleryFailDelegate OnSavingInGalleryFail;	

    void Start() {
        if (screenShotLocator != null) {
            screenShotLocator.OnPushed += PhotoSessionFinished;
        }
        if (deviceScreenShot != null) {
            deviceScreenShot.OnSavingInGalleryFail += SavingInGalleryFail;
        }
    }

    void OnDestroy() {
        if (screenShotLocator != null) {
            screenShotLocator.OnPushed -= PhotoSessionFinished;
        }
        if (deviceScreenShot != null) {
            deviceScreenShot.OnSavingInGalleryFail -= SavingInGalleryFail;
        }
    }

    //PUBLIC
    public void StartPhotoSession() {
        // Reset so that flag values from an earlier session do not let either coroutine skip its
        // wait.
        screenShotLocatorReady = false;
        flashing = false;
        if (OnPhotoSessionStarted != null) {
            OnPhotoSessionStarted();
        }
        // _Flash starts first and sets flashing before its first yield, so the flag is already
        // true when _TakePhoto begins.
        StartCoroutine(_Flash());
        StartCoroutine(_TakePhoto());
    }

    public void StartPhotoSession(float delayTime){
        StartCoroutine(_StartPhotoSessionDelay(delayTime));
    }
    //PUBLIC

    void PhotoSessionFinished() {
        // initLocatorPosition is only stored when a placeholder exists, so the same check guards
        // the restore.
        if (locatorPlaceholder != null) {
            screenShotLocator.transform.position = initLocatorPosition;
        }
        if (OnPhotoSessionFinished != null) {
            OnPhotoSessionFinished();
        }
    }

    void SavingInGalleryFail(string reason) {
        if (OnSavingInGalleryFail != null) {
            OnSavingInGalleryFail();
        }
    }

    void PlayAudio(string audioId) {
        var scene = GetScene();
        if (scene == null || string.IsNullOrEmpty(audioId)) {
            return;
        }
        scene.PlayAudio(audioId);
    }

    MKBScene GetScene() {
        return com.CYNORIX.GameManagerFramework.Base.SingletonGameObject<com.CYNORIX.GameManagerFramework.Base.GameManager>.Instance.currentScene as MKBScene;
    }

    //COROUTINES
    IEnumerator _TakePhoto() {
        // Stored because moving the object into the layer changes its position.
        Vector3 previousPosition = mainObject.transform.position;
        if (!cloneMainObject) {
            mainScreenShot.ChangeMainZone(mainObject, true);
        } else {
            mainScreenShot.ChangeMainZone(mainObject);
        }
        // Unity defers Destroy to the end of the frame, so waiting one frame lets replaced layer
        // content disappear before it is rendered.
        yield return null;
        Texture2D mainScreenShotTexture = mainScreenShot.TakeAndGetScreenShot();
        if (!cloneMainObject) {
            mainObject.transform.position = previousPosition;
        }
        yield return null;
        screenShotLocator.SetScreenShot(mainScreenShotTexture);
        yield return null;
        GameObject screenShotLocatorContent = screenShotLocator.GetContent();
        Vector3 locatorContentPosition = screenShotLocatorContent.transform.position;
        // The locator content is moved into the device layer for the second capture, and it is put
        // back at 600.
        deviceScreenShot.ChangeMainZone(screenShotLocatorContent, true);
        yield return null;
        deviceScreenShot.TakeScreenShot();
        screenShotLocatorContent.transform.position = locatorContentPosition;
        yield return null;
        // Lets _Flash start its fade-out.
        screenShotLocatorReady = true;
        // Holds the locator until the flash has fully faded.
        while(flashing) {
            yield return null;
        }
        if (locatorPlaceholder != null) {
            initLocatorPosition = screenShotLocator.transform.position;
            screenShotLocator.transform.position = locatorPlaceholder.position;
        }
        if (locatorAnimator != null && !string.IsNullOrEmpty(locatorAnimationDoInName)) {
            // Without a collider OnMouseDown cannot fire, so the locator cannot be pushed, and the
            // session cannot finish, while it is still animating in.
            var collider = screenShotLocator.GetComponent<BoxCollider2D>();
            if (collider != null) {
                collider.enabled = false;
            }
            if (!string.IsNullOrEmpty(locatorMovementAudioId)) {
                PlayAudio(locatorMovementAudioId);
            }
            locatorAnimator.enabled = true;
            locatorAnimator.Rebind();
            locatorAnimator.Play(locatorAnimationDoInName);
            yield return StartCoroutine(locatorAnimator.WhilePlaying(locatorAnimationDoInName));
            if (collider != null) {
                collider.enabled = true;
            }
        }
        yield return null;
        // An empty galleryScreenShotName falls back to the default name in
        // CustomScreenShotManager.
        deviceScreenShot.SaveLastScreenShot(galleryScreenShotName);
        yield return null;
    }

    IEnumerator _Flash() {
        flashing = true;
        if (!string.IsNullOrEmpty(flashAudioId)) {
            PlayAudio(flashAudioId);
        }
        if (flashGameObject != null && flashPlaceholder != null) {
            initFlashPosition = flashGameObject.transform.position;
            flashGameObject.transform.position = flashPlaceholder.position;
        }
        // The minimum flash time runs first; waiting for readiness comes after, so the total time
        // is whichever of the two is longer.
        yield return new WaitForSeconds(flashMinTime);
        
        while (!screenShotLocatorReady) {
            yield return null;
        }
        if (flashAnimator != null && !string.IsNullOrEmpty(flashAnimtationDoOutName)) {
            flashAnimator.enabled = true;
            flashAnimator.Rebind();
            flashAnimator.Play(flashAnimtationDoOutName);
            yield return StartCoroutine(flashAnimator.WhilePlaying(flashAnimtationDoOutName));
        }
        if (flashGameObject != null && flashPlaceholder != null) {
            flashGameObject.transform.position = initFlashPosition;
        }
        flashing = false;
        yield return null;
    }

    IEnumerator _StartPhotoSessionDelay(float delay) {
        yield return new WaitForSeconds(delay);
        StartPhotoSession();
    }
    //COROUTINES

}
