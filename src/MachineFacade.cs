/*
 * Holds the hank object that the sewing zone recolours on each machine.
 */
using UnityEngine;

public class MachineFacade : MonoBehaviour
{
    public GameObject hank;

    public GameObject GetHank()
    {
        return hank;
    }

}
