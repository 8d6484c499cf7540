using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows one random sprite from purchaseItems; an empty list throws.
/// </summary>
public class SetRandomPurchaseItem : MonoBehaviour
{
    public List<Sprite> purchaseItems = new List<Sprite>();
    // Start is called before the first frame update
    void Start()
    {
        this.GetComponent<Image>().sprite = purchaseItems[Random.Range(0, purchaseItems.Count)];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
