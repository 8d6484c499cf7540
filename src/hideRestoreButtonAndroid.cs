using UnityEngine;
using UnityEngine.UI;

public class hideRestoreButtonAndroid : MonoBehaviour {
    /// <summary>
    /// Deactivates its own GameObject on first Start, so the button and its children stay hidden
    /// until something reactivates them.
    /// </summary>
    void Start()
    {
        gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update () {
	
	}
}
