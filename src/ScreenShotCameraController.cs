/*
 * Camera component that renders into a render texture sized to cover the requested screenshot at
 * the main camera's aspect, then copies the centred screenShotPixelSize area into a Texture2D.
 * AdjustSize either resets the viewport to full screen or letterboxes it to the screenshot's
 * aspect, and turns the WorldScaler on or off. In the editor outside play mode, Update reapplies
 * this every frame or only when the resolution changes.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class ScreenShotCameraController : MonoBehaviour {

    /// <summary>
    /// Output width and height in pixels; fractions are truncated when cast to int.
    /// </summary>
    public Vector2 screenShotPixelSize = new Vector2(512, 512);

    public bool adjustSizeToDevice;

    public bool scaleContent;
    public WorldScaler contentWorldScale;

    public bool debug;

    /// <summary>
    /// The returned texture stays owned here and is destroyed on the next TakeScreenShot, so
    /// callers keeping an earlier capture lose it.
    /// </summary>
    Texture2D lastScreenShot;

    Camera cam;

    public bool updateOnEditMode = true;

    Vector2 currentScreenResolution;

    void Start() {
        GetCamera();
        currentScreenResolution = new Vector2(Screen.width, Screen.height);
        // A controller without a world scaler still adjusts its viewport, as AdjustSize allows.
        if (contentWorldScale != null) {
            contentWorldScale.camera = cam;
        }
        AdjustSize();
    }

    void Update() {
        if (Application.isEditor && !Application.isPlaying) {
            // With updateOnEditMode true this runs every editor frame; otherwise only after a
            // resolution change.
            if (updateOnEditMode || HasChangedScreenResolution()) {
                AdjustSize();
            }
        }
    }

    public Texture2D TakeScreenShot() {
        if (lastScreenShot != null) {
            Destroy(lastScreenShot);
        }
        GetCamera();

        int screenShotHeight = (int) screenShotPixelSize.y;
        int screenShotWidht = (int) screenShotPixelSize.x;

        lastScreenShot = new Texture2D(screenShotWidht, screenShotHeight, TextureFormat.RGB24, false);

        int renderTextureHeight = 0;
        int renderTextureWidth = 0;
        // The render texture is at least as large as the screenshot in both dimensions, so the
        // area that is read stays inside it.
        CalculateRenderTextureSize(screenShotWidht, screenShotHeight, out renderTextureWidth, out renderTextureHeight);

        RenderTexture renderTexture = null;
        // In debug mode a persistent render texture is created and the camera keeps rendering into
        // it, so the result can be inspected.
        if (debug) {
            renderTexture = new RenderTexture(renderTextureWidth, renderTextureHeight, 0, RenderTextureFormat.ARGB32);
        } else {
            renderTexture = RenderTexture.GetTemporary(renderTextureWidth, renderTextureHeight, 0, RenderTextureFormat.ARGB32);
        }
        cam.targetTexture = renderTexture;
        cam.Render();
        RenderTexture.active = cam.targetTexture;

        // For example, 512x512 at aspect 16/9 gives a 910x512 render texture, so xoffset is
        // (910-512)/2 = 199 and yoffset is 0, which crops the centre.
        int xoffset = Mathf.Abs(renderTextureWidth - screenShotWidht) / 2;
        int yoffset = Mathf.Abs(renderTextureHeight - screenShotHeight) / 2;
        lastScreenShot.ReadPixels(new Rect(xoffset, yoffset, screenShotWidht, screenShotHeight), 0, 0);
        lastScreenShot.Apply();
        RenderTexture.active = null;

        if (!debug) {
            cam.targetTexture = null;
            RenderTexture.ReleaseTemporary(renderTexture);
        }

        return lastScreenShot;
    }

    void CalculateRenderTextureSize(int screenShotWidht, int screenShotHeight, out int renderTextureWidth, out int renderTextureHeight) {
        // The aspect comes from Camera.main, not from this component's camera.
        float aspectRatio = Camera.main.aspect;

        renderTextureHeight = screenShotHeight;
        renderTextureWidth = (int)(renderTextureHeight * aspectRatio);

        // For example, at aspect 0.5 the width 256 is less than 512, so the size becomes 512x1024
        // and the crop offset moves to yoffset 256.
        if (renderTextureWidth < screenShotWidht) { //Only when render texture width is smaller than screenshot width, this two lines of code will be executed.
            renderTextureWidth = screenShotWidht;
            renderTextureHeight = (int)(renderTextureWidth / aspectRatio);
        }
    }

    void ResetSize() {
        GetCamera();
        cam.rect = new Rect(0, 0, 1, 1);
    }

    void AdjustSize() {
        GetCamera();
        if (adjustSizeToDevice) {
            ResetSize();
        } else {
            ApplyCustomAspectRatio(screenShotPixelSize.x, screenShotPixelSize.y);
        }
        if (scaleContent && contentWorldScale != null) {
            contentWorldScale.enabled = true;
            contentWorldScale.ScaleWorld();
        } else if (contentWorldScale != null) {
            contentWorldScale.enabled = false;
        }
    }

    void GetCamera() {
        if (cam == null) {
            cam = GetComponent<Camera>();
        }
    }

    /// <summary>
    /// Example: a 1920x1080 screen with a 512x512 shot gives xAspect 1.78 and yAspect 0.5625, so
    /// the viewport is 0.5625 wide at x 0.21875, which adds side bars.
    /// </summary>
    void ApplyCustomAspectRatio(float xSize, float ySize) {
        float screenShotAspect = xSize/ySize;
        float screenAspect = (float)Screen.width/(float)Screen.height;
        float xAspect = screenAspect / screenShotAspect;
        GetCamera();
        // A screen narrower than the shot keeps full width and reduces the height, centred
        // vertically.
        if (xAspect < 1) {
            Rect cameraRect = cam.rect;
            cameraRect.width = 1;
            cameraRect.height = xAspect;
            cameraRect.x = 0;
            cameraRect.y = (1 - xAspect)/2;
            cam.rect = cameraRect;
        } else {
            float yAspect = 1/xAspect;
            Rect cameraRect = cam.rect;
            cameraRect.width = yAspect;
            cameraRect.height = 1;
            cameraRect.x = (1 - yAspect)/2;
            cameraRect.y = 0;
            cam.rect = cameraRect;
        }
    }

    bool HasChangedScreenResolution() {
        // Stores the new resolution, so each change reports true only once.
        if(currentScreenResolution.x != Screen.width || currentScreenResolution.y != Screen.height) {
            currentScreenResolution = new Vector2(Screen.width, Screen.height);
            return true;
        }
        return false;
    }
}
