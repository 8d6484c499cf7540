/*
 * Fills the placeholder slots with random cash prefabs when the object starts. It works from the
 * last slot down to slot 0, so each slot can look at the one after it. After a slot gets its
 * instance, its entry in placeHolders is overwritten with the prefab used, and the slot before
 * compares against that. Slots 2 and 3 take a bill if the next slot got a bill, and any cash type
 * otherwise. Only slots 0 to 6 are handled.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomCash : MonoBehaviour
{

    GameObject cashCopy;

    public List<GameObject> CashTypes = new List<GameObject>();
    public List<GameObject> Coins = new List<GameObject>();
    public List<GameObject> Bills = new List<GameObject>();

    public List<GameObject> placeHolders = new List<GameObject>();

    // Start is called before the first frame update
    void Start()
    {
        for (int i =placeHolders.Count-1;i>-1;i--)
        {
            RandomPlaces(i);
        }        
    }

    void Update()
    {
        
    }

    public void RandomPlaces(int index)
    {
        switch (index)
        {
            case 0:
                // Case 0 compares against slot 1, which case 1 has filled already.
                SetObjectCheckingPrevious(placeHolders[0], Bills, 0);
                break;
            case 1:
                // Integer Random.Range excludes the upper bound, so this picks Bills[0] or
                // Bills[1]; the CashTypes picks use indexes 0 to 3.
                SetObject(Bills[Random.Range(0, 2)], placeHolders[1], 1);
                break;
            case 2:
                if (lastIsBill(placeHolders[3]))
                {
                    SetObject(Bills[Random.Range(0, 2)], placeHolders[2], 2);
                }
                else
                {
                    SetObject(CashTypes[Random.Range(0, 4)], placeHolders[2], 2);
                }
                break;
            case 3:
                if (lastIsBill(placeHolders[4]))
                {
                    SetObject(Bills[Random.Range(0, 2)], placeHolders[3], 3);
                }
                else
                {
                    SetObject(CashTypes[Random.Range(0, 4)], placeHolders[3], 3);
                }
                break;
            case 4:
                SetObject(CashTypes[Random.Range(0, 4)], placeHolders[4], 4);
                break;

            case 5:
                SetObjectCheckingPrevious(placeHolders[5], Coins, 5);
                break;
            case 6:
                SetObject(Coins[Random.Range(0, 2)], placeHolders[6], 6);
                break;
        }
    }

    public void SetObject(GameObject cashprefab,GameObject placeholder, int index)
    {
        cashCopy = Instantiate(cashprefab);
        cashCopy.transform.SetParent(placeholder.transform);
        cashCopy.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        // Storing the prefab, not the copy, is what lets lastIsBill and SetObjectCheckingPrevious
        // match the slot against list entries.
        placeHolders[index] = cashprefab;
        // The copy returns to, and is dragged under, the placeholder it was put under.
        cashCopy.GetComponent<ActionObject>().parent = placeholder.transform;
        cashCopy.GetComponent<ActionObject>().parentWhenScrolling = placeholder.transform;

    }
    public void SetObjectCheckingPrevious(GameObject placeHold,List<GameObject> previousItemList,int index)
    {
        // For example, if slot 1 got Bills[0], slot 0 gets Bills[1], and otherwise Bills[0], so
        // neighbouring slots get different entries.
        if(placeHolders[index + 1] == previousItemList[0])
        {
            SetObject(previousItemList[1], placeHold, index);
        }else
        {
            SetObject(previousItemList[0], placeHold,index);
        }
    }
    public bool lastIsBill(GameObject previousItem)
    {
        // Matching is by reference against the stored prefab, so an entry that is still the
        // original placeholder counts as a non-bill.
        foreach (GameObject bill in Bills)
        {
            if (previousItem == bill)
            {
                return true;
            }
        }
        return false;
    }

}
