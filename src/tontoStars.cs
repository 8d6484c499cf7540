/*
 * Gathers this object's child objects at start. Every frame, it flips each child's Image alpha
 * between 0 and a non-zero value, so the stars blink.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class tontoStars : MonoBehaviour {

    public List<GameObject> stars = new List<GameObject>();
    

    // Use this for initialization
	void Start () {
        // Only direct children are added. They are appended after any entries already set in the
        // list, and every entry needs an Image component.
        foreach (Transform child in transform)
        {
            stars.Add(child.gameObject);
        }
	
	}
	
	// Update is called once per frame
	void Update () {
        foreach (GameObject star in stars)
        {
            // Any alpha other than exactly 0 takes the else branch, so the two states alternate on
            // every frame.
            if(star.GetComponent<Image>().color.a == 0)
            {
                star.GetComponent<Image>().color = new Color(star.GetComponent<Image>().color.r, star.GetComponent<Image>().color.g, star.GetComponent<Image>().color.b, 100);

            }
            else
            {
                star.GetComponent<Image>().color = new Color(star.GetComponent<Image>().color.r, star.GetComponent<Image>().color.g, star.GetComponent<Image>().color.b, 0);
            }
        }
	
	}
}
