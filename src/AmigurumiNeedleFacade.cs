/*
 * Exposes the inspector-assigned thread GameObject through GetThread.
 */
using UnityEngine;

public class AmigurumiNeedleFacade : MonoBehaviour
{

    public GameObject thread;

    public GameObject GetThread()
    {
        return thread;
    }
}
