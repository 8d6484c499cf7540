/*
 * Holds a fabric object that GetFabricToMove hands to the sewing zone.
 */
using UnityEngine;

public class CentralFabricFacade : MonoBehaviour
{
    public GameObject fabricToMove;
    
    public GameObject GetFabricToMove()
    {
        return fabricToMove;
    }
}
