using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gives every hand one shared, randomly picked material.
/// </summary>
public class RandomHandsMaterial : MonoBehaviour
{
    public List<GameObject> hands = new List<GameObject>();

    public List<Material> materials = new List<Material>();

    // Start is called before the first frame update
    void Start()
    {
        // Throws if materials is empty.
        Material tMaterial = materials[Random.Range(0, materials.Count)];
        foreach (GameObject hand in hands)
        {
            hand.GetComponent<Image>().material = tMaterial;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
