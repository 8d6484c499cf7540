/*
 * Switches a TouchGestures component on and off and shares a camera with its receivers. SetCamera
 * stores the camera, then broadcasts SetCamera to each receiver's GameObject and children,
 * skipping objects without such a method.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class TouchGesturesButtons : ScenePlug
{
    public TouchGestures touchGestures;
    public Camera raycastCamera;

    protected override void OnSceneInit(BaseScene scene)
    {
        base.OnSceneInit(scene);
    }

    public void Activate()
    {
        touchGestures.enabled = true;
    }

    public void Deactivate()
    {
        touchGestures.enabled = false;
    }

    public void SetCamera(Camera cam)
    {
        raycastCamera = cam;

        foreach (MonoBehaviour mb in touchGestures.receivers)
        {
            mb.gameObject.BroadcastMessage("SetCamera", raycastCamera, SendMessageOptions.DontRequireReceiver);
        }
    }
}
