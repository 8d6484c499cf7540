/*
 * Locator that shows a captured texture through a child TextureSetter, raises OnPushed when
 * clicked, stopping its own Animator first, and hands out its content object either directly or as
 * a new clone.
 */
using UnityEngine;

public class ScreenShotLocatorManager : MonoBehaviour {

    public delegate void OnPushedDelegate();
    public event OnPushedDelegate OnPushed;

    public GameObject content;

    TextureSetter screenShotSetter;

    GameObject clonedContent;

    void Start() {
        screenShotSetter = GetComponentInChildren<TextureSetter>();
        if (content == null) {
            // Defaults to the TextureSetter's parent; Start therefore needs a child TextureSetter
            // whenever content is unset.
            content = screenShotSetter.transform.parent.gameObject;
        }
    }

    void OnDestroy() {
        if (clonedContent != null) {
            Destroy(clonedContent);
        }
    }

    //PUBLIC
    void OnMouseDown() {
        // Unity only calls OnMouseDown on objects with a collider.
        var animator = GetComponent<Animator>();
        if (animator != null) {
            animator.enabled = false;
        }
        if (OnPushed != null) {
            OnPushed();
        }
    }

    public void SetScreenShot(Texture2D texture) {
        if (screenShotSetter == null) {
            return;
        }
        screenShotSetter.ChangeTexture(texture);
    }

    public GameObject GetContent(bool clone = false) {
        if (content == null) {
            return null;
        }
        // Any earlier clone is destroyed on every call, including calls with clone false.
        if (clonedContent != null) {
            Destroy(clonedContent);
        }
        if (clone) {
            clonedContent = Instantiate(content);
            return clonedContent;
        }
        return content;
    }
    //PUBLIC
}
