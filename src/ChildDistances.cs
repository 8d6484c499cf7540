/*
 * Holds a child Transform together with a positive and a negative distance that callers fill in
 * after construction.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildDistances
{
    public Transform childTransform;
    public float positiveDist;
    public float negativeDist;
    public ChildDistances( Transform paramTransform )
    {
        childTransform = paramTransform;
    }
}
