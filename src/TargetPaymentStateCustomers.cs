using System.Collections.Generic;
using UnityEngine;

public class TargetPaymentStateCustomers : MonoBehaviour
{
    public CustomersBaseState RibbonState;

    public List<CustomersBaseState> Estados = new List<CustomersBaseState>();

    // Start is called before the first frame update
    void Awake()
    {
        // Runs in Awake, so the next state is picked before any state starts; an empty Estados
        // list throws.
        GetComponent<RibbonState>().nextStateCustomers = Estados[Random.Range(0, Estados.Count)];
    }

    // Update is called once per frame
    void Update()
    {

    }
}
