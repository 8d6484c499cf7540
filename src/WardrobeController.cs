using UnityEngine;

public class WardrobeController : MonoBehaviour {
	public RectTransform placeHolder;
	public GameObject garmets1;
	public GameObject garmets2;
	public GameObject garmets3;
	public GameObject garmets4;
	public GameObject garmets5;
	
	private GameObject currentItem;
	// Use this for initialization
	void Start () {
		this.ShowGarments1();
	}
	
	public void ShowGarments1(){
		this.CreateInPlaceholder(this.garmets1);
	}
	public void ShowGarments2(){
		this.CreateInPlaceholder(this.garmets2);
	}
	public void ShowGarments3(){
		this.CreateInPlaceholder(this.garmets3);
	}
	public void ShowGarments4(){
		this.CreateInPlaceholder(this.garmets4);
	}
	public void ShowGarments5(){
		this.CreateInPlaceholder(this.garmets5);
	}
	
	/// <summary>
	/// Only one garment set exists at a time; the previous one is removed at once so no frame shows
	/// both.
	/// </summary>
	private void CreateInPlaceholder(GameObject prefab){
		if(currentItem != null){
			DestroyImmediate(this.currentItem);
		}
		currentItem = GameObject.Instantiate(prefab);
		
		RectTransform transform = this.currentItem.transform as RectTransform;
		// Parented without keeping its world position and scale, so the item sits in placeHolder
		// as laid out in its prefab.
		transform.SetParent(this.placeHolder, false);
	}
}
