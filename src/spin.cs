using UnityEngine;

/// <summary>
/// Starts its Animator when the object starts; Update does nothing.
/// </summary>
public class spin : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        GetComponent<Animator>().Play(string.Empty);
    }

    // Update is called once per frame
    void Update()
    {
    }
}
