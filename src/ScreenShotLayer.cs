/*
 * Manages one layer of the screenshot scene. ChangeContent replaces the layer's single child with
 * a fresh instance at local origin, MoveToContent only repositions an existing object onto the
 * layer, and IsEmpty counts the layer's children.
 */
using UnityEngine;

public class ScreenShotLayer : MonoBehaviour {

    [RedNull]
    public GameObject content;

    GameObject contentInstance;

    void OnDestroy() {
        if (contentInstance != null) {
            Destroy(contentInstance);
        }
    }
    //PUBLIC
    public void ChangeContent(GameObject gameObject) {
        if (gameObject == null) {
            return;
        }
        if (contentInstance != null) {
            Destroy(contentInstance);
        }
        // The previous content is destroyed as well, including an object assigned in the inspector
        // on the first change.
        if (content != null) {
            Destroy(content);
        }
        contentInstance = Instantiate(gameObject);
        // Setting world zero and then parenting with worldPositionStays false leaves the instance
        // at the layer's local origin.
        contentInstance.transform.position = Vector3.zero;
        contentInstance.transform.SetParent(transform, false);
        content = contentInstance;
    }

    public void MoveToContent(GameObject gameObject) {
        if (gameObject == null) {
            return;
        }
        gameObject.transform.position = transform.position;
    }

    public bool IsEmpty() {
        return transform.childCount == 0;
    }
    //PUBLIC
}
