/*
 * Drag source for a wardrobe item. The first drag after a press starts an async load of its five
 * part textures, and OnFinishLoad stores them by slot name for a WardrobeActionZone to pick up.
 * Releasing while no zone is waiting cancels a running load and drops any loaded textures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class WardrobeActionObject : ActionObjectDrag {
	public string leftFileName;
	public string rightFileName;
	public string chestFileName;
	public string bellyFileName;
	public string legsFileName;
	
	public TextureAsyncLoader textureLoader;
	public bool waitingForActionZone = false;

	private bool loadTexture = false;

	public Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	public override void OnMouseDownHandler(PointerEventData eventData)
	{
		base.OnMouseDownHandler (eventData);
		loadTexture = true;
	}

	public override void OnMouseDragHandler(PointerEventData eventData)
	{
		base.OnMouseDragHandler(eventData);
		// loadTexture is set on press and cleared here, so the load starts once per press, on the
		// first drag event.
		if(loadTexture){
			this.InitLoadTextures();
			loadTexture = false;
		}
	}

	public override void OnMouseUpHandler(PointerEventData eventData)
	{
		base.OnMouseUpHandler (eventData);
		loadTexture = false;
		if(!waitingForActionZone){
			if(textureLoader.state == TextureAsyncLoader.LoaderState.RUNNING){
				textureLoader.OnFinish -= OnFinishLoad;
				textureLoader.Reset();
			}

			if(textures.Count > 0){
				textures.Clear();
			}
		}
	}

	private void InitLoadTextures(){
		textures.Clear();
		
		List<string> texturePackage = new List<string>();
		texturePackage.Add(leftFileName);
		texturePackage.Add(rightFileName);
		texturePackage.Add(chestFileName);
		texturePackage.Add(bellyFileName);
		texturePackage.Add(legsFileName);
		
		textureLoader.LoadTexturePackage(texturePackage);
		
		textureLoader.OnFinish += this.OnFinishLoad;
	}

	public void OnFinishLoad(TextureAsyncLoader loader, List<Texture2D> textureList){
		// List order matches texturePackage. Dictionary.Add throws on an existing key, so the
		// dictionary must be empty, which InitLoadTextures ensures.
		textures.Add("LEFT",textureList[0]);
		textures.Add("RIGHT",textureList[1]);
		textures.Add("CHEST",textureList[2]);
		textures.Add("BELLY",textureList[3]);
		textures.Add("LEGS",textureList[4]);

		textureLoader.OnFinish -= this.OnFinishLoad;
		textureLoader.Reset();
	}
}
