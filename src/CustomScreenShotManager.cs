/*
 * Builds a picture from three stacked layers (background, main, front) and captures it through a
 * ScreenShotCameraController, then passes the texture to ScreenshotManager to store in the device
 * gallery. Awake finds the camera controller and fills the layers from the init objects; callers
 * can swap layer contents at any time. TakeScreenShot must run before SaveLastScreenShot, which
 * reads lastScreenShot. A save subscribes to ScreenshotManager.OnImageSaved, and
 * SaveInGalleryFinished turns the reported path into a success or fail event, then clears the
 * shared flags and unsubscribes.
 */
using UnityEngine;
using System;

public class CustomScreenShotManager : MonoBehaviour {
    
    [RedNull]
    public ScreenShotLayer backgroundLayer;

    [RedNull]
    public ScreenShotLayer mainLayer;

    [RedNull]
    public ScreenShotLayer frontLayer;

    public ScreenShotCameraController cameraController;

    public GameObject backgroundContentOnInit;
    public GameObject mainContentOnInit;
    public GameObject frontContentOnInit;

    /// <summary>
    /// Same texture object the camera controller keeps as its own last capture; the controller
    /// destroys it on its next capture, and this component destroys it in OnDestroy.
    /// </summary>
    [Debug]
    public Texture2D lastScreenShot;

    /// <summary>
    /// Static, so only one save can run at a time across all instances; it is cleared on early
    /// exits, when the gallery reports back, or when the saving instance is destroyed first.
    /// </summary>
    private static bool savingImage = false;

    // True while this instance's save waits for the gallery.
    bool waitingForGallery;

    public delegate void OnSavingInGallerySuccessDelegate();
    public event OnSavingInGallerySuccessDelegate OnSavingInGallerySuccess;

    public delegate void OnSavingInGalleryFailDelegate(string reason);
    public event OnSavingInGalleryFailDelegate OnSavingInGalleryFail;

    string temporalDirectory;

    string temporalScreenshotFilePath;

    void Awake() {
        if (cameraController == null) {
            cameraController = GetComponentInChildren<ScreenShotCameraController>();
        }
        ConfigureInitialZones();
    }

    void OnDestroy() {
        if (lastScreenShot != null) {
            Destroy(lastScreenShot);
        }
        // Unsubscribes in case the object is destroyed while a save is still waiting, and lets
        // later saves run.
        if (waitingForGallery) {
            savingImage = false;
        }
        ScreenshotManager.OnImageSaved -= SaveInGalleryFinished;
    }
    //PUBLIC
    public void ConfigureZones(GameObject backgroundPrefab, GameObject mainZonePrefab, GameObject frontPrefab) {
        // Each layer is changed on its own, so a null prefab only leaves that one layer as it was.
        ChangeBackground(backgroundPrefab);
        ChangeMainZone(mainZonePrefab);
        ChangeFront(frontPrefab);
    }

    public void ChangeBackground(GameObject prefab) {
        if (backgroundLayer == null || prefab == null) {
            return;
        }
        backgroundLayer.ChangeContent(prefab);
    }

    /// <summary>
    /// With moveObject false the layer destroys its current content and parents a new instance;
    /// with true the given object is only repositioned onto the layer, not copied or reparented.
    /// </summary>
    public void ChangeMainZone(GameObject gameObject, bool moveObject = false) {
        if (mainLayer == null || gameObject == null) {
            return;
        }
        if (!moveObject) {
            mainLayer.ChangeContent(gameObject);
        } else {
            mainLayer.MoveToContent(gameObject);
        }
    }

    public void ChangeFront(GameObject prefab) {
        if (frontLayer == null || prefab == null) {
            return;
        }
        frontLayer.ChangeContent(prefab);
    }

    public void TakeScreenShot() {
        if (cameraController == null) {
            Debug.LogWarning("Wrong camera configuration. Screenshot will not be made.");
            return;
        }
        // IsEmpty counts child transforms of the layer, so an object placed with MoveToContent,
        // which is not reparented, does not count as content. mainLayer itself is not null-checked
        // here.
        if (mainLayer.IsEmpty()) {
          Debug.LogWarning("Main zone is empty for screen shot. Screenshot will not be made.");
          // Cleared so a later SaveLastScreenShot finds nothing to save instead of an older
          // capture.
          lastScreenShot = null;
          return;
        }
        lastScreenShot = cameraController.TakeScreenShot();
    }

    public Texture2D TakeAndGetScreenShot() {
      TakeScreenShot();
      return lastScreenShot;
    }

    public void SaveLastScreenShot(string baseFileName) {
        if (savingImage) {
            Debug.LogWarning("There is other process doing screenshot.");
            return;
        }
        // The flag is raised before the checks, so each early return below must lower it again or
        // no later save could start.
        savingImage = true;
        if (lastScreenShot == null) {
            Debug.LogWarning("There isn't screenshot to save.");
            savingImage = false;
            return;
        }
        string fileName = GenerateFileName(baseFileName);
        if (string.IsNullOrEmpty(fileName)) {
            Debug.LogWarning("Wrong file name.");
            savingImage = false;
            return;
        }
		// Subscribing before SaveImage means a result reported during the call is not missed; the
		// handler removes itself when it runs.
		ScreenshotManager.OnImageSaved += SaveInGalleryFinished;
		waitingForGallery = true;
		// The name carries no extension; the format is passed separately.
		ScreenshotManager.SaveImage(lastScreenShot, fileName, "png");
    }
    ///PUBLIC

    void ConfigureInitialZones() {
      if (backgroundContentOnInit != null) {
            ChangeBackground(backgroundContentOnInit);
        }
        if (mainContentOnInit != null) {
            ChangeMainZone(mainContentOnInit);
        }
        if (frontContentOnInit != null) {
            ChangeFront(frontContentOnInit);
        }
    }

    string GenerateFileName(string baseFileName) {
        string fileName = baseFileName;
        if (string.IsNullOrEmpty(baseFileName)) {
            fileName = "ScreenShot";
        }
		// hh is the 12-hour clock, so a capture at 15:05:09 is named with 03-05-09, and morning
		// and afternoon times share the same form.
		string dateString = DateTime.Now.ToString("hh-mm-ss_dd-MM-yy");
		fileName = fileName + "_" + dateString;
        return fileName;
    }

    void SaveInGalleryFinished(string path)
	{
		// Only these two strings count as failure; any other value is treated as the saved path.
		if (path == "DENIED" || path == "TIMEOUT") {
			Debug.LogWarning ("Screenshot could not be saved.");
			if (OnSavingInGalleryFail != null) {
                OnSavingInGalleryFail(path);
            }
		}
		else
		{
			Debug.Log ("Succefully screenshot saved in gallery. Path: " + path);
            if (OnSavingInGallerySuccess != null) {
                OnSavingInGallerySuccess();
            }
		}
        // Reset on both outcomes so the next save can start.
        savingImage = false;
		waitingForGallery = false;
		ScreenshotManager.OnImageSaved -= SaveInGalleryFinished;
	}
}
