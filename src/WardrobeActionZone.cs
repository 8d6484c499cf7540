/*
 * Drop zone that dresses five Image slots with the textures of a dropped WardrobeActionObject.
 * DoAction remembers the dropped object and the colour configuration of its Colorize component,
 * and marks the object as waiting. Update then polls until the object's textures dictionary is
 * filled, builds sprites for the slots and applies the colour configuration to each slot's
 * material. It then clears the object's textures and waiting flag. The zone also has its own
 * loader path, InitLoadTextures with OnFinishLoad, which loads by file name and destroys the old
 * slot sprites first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WardrobeActionZone : ActionZone {
	[RedNull] public Image left;
	[RedNull] public Image right;
	[RedNull] public Image chest;
	[RedNull] public Image belly;
	[RedNull] public Image legs;

	private ColorConfiguration colorConfiguration;

	private TextureAsyncLoader textureLoader;

	private WardrobeActionObject currentActionObject;

	protected override void Start () {
		textureLoader = this.GetComponent<TextureAsyncLoader>();
	}

	protected override void Update () {
		// Polled every frame because the textures arrive asynchronously on the object. Clearing
		// them and waitingForActionZone lets the object's mouse-up logic run normally next time.
		if(currentActionObject != null && currentActionObject.textures.Count > 0){
			this.ChangeTextures(currentActionObject.textures);
			currentActionObject.textures.Clear();
			currentActionObject.waitingForActionZone = false;
			currentActionObject = null;
		}
	}

	protected override void DoAction(ActionObject actionObject){
		base.DoAction(actionObject);
		Colorize colorize = actionObject.GetComponent<Colorize>();
		colorConfiguration = colorize.colorConfiguration;
		currentActionObject = actionObject as WardrobeActionObject;
		currentActionObject.waitingForActionZone = true;
	}

	private void InitLoadTextures(WardrobeActionObject actionObject){
		List<string> texturePackage = new List<string>();
		texturePackage.Add(actionObject.leftFileName);
		texturePackage.Add(actionObject.rightFileName);
		texturePackage.Add(actionObject.chestFileName);
		texturePackage.Add(actionObject.bellyFileName);
		texturePackage.Add(actionObject.legsFileName);

		textureLoader.LoadTexturePackage(texturePackage);

		textureLoader.OnFinish += this.OnFinishLoad;
	}

	/// <summary>
	/// Indices 0 to 4 follow the order in InitLoadTextures: left, right, chest, belly, legs.
	/// </summary>
	public void OnFinishLoad(TextureAsyncLoader loader, List<Texture2D> textureList){
		this.Reset();
		this.ChangeTexture(textureList[0],left);
		this.ChangeTexture(textureList[1],right);
		this.ChangeTexture(textureList[2],chest);
		this.ChangeTexture(textureList[3],belly);
		this.ChangeTexture(textureList[4],legs);

		this.SetMaterial(colorConfiguration,left);
		this.SetMaterial(colorConfiguration,right);
		this.SetMaterial(colorConfiguration,chest);
		this.SetMaterial(colorConfiguration,belly);
		this.SetMaterial(colorConfiguration,legs);

		textureLoader.OnFinish -= this.OnFinishLoad;
		textureLoader.Reset();
	}

	private void ChangeTextures(Dictionary<string, Texture2D> texturesToChange){
		Texture2D textureTemp;
		// A missing key leaves that slot unchanged, but all five materials are recoloured
		// afterwards.
		if(texturesToChange.TryGetValue("LEFT",out textureTemp)){
			this.ChangeTexture(textureTemp,left);
		}
		if(texturesToChange.TryGetValue("RIGHT",out textureTemp)){
			this.ChangeTexture(textureTemp,right);
		}
		if(texturesToChange.TryGetValue("CHEST",out textureTemp)){
			this.ChangeTexture(textureTemp,chest);
		}
		if(texturesToChange.TryGetValue("BELLY",out textureTemp)){
			this.ChangeTexture(textureTemp,belly);
		}
		if(texturesToChange.TryGetValue("LEGS",out textureTemp)){
			this.ChangeTexture(textureTemp,legs);
		}

		this.SetMaterial(colorConfiguration,left);
		this.SetMaterial(colorConfiguration,right);
		this.SetMaterial(colorConfiguration,chest);
		this.SetMaterial(colorConfiguration,belly);
		this.SetMaterial(colorConfiguration,legs);
	}

	private void ChangeTexture(Texture2D texture,Image destination){
		if(texture != null){
			// Uses the full texture rect with a centred pivot; a null texture leaves the image and
			// its enabled state untouched.
			destination.sprite = Sprite.Create(texture,new Rect(0,0,texture.width,texture.height),new Vector2(0.5f,0.5f));
			destination.enabled = true;
		}
	}

	private void SetMaterials(WardrobeActionObject actionObject){
		Colorize colorize = actionObject.GetComponent<Colorize>();
		if(colorize != null){
			ColorConfiguration colorConfiguration = colorize.colorConfiguration;
			this.SetMaterial(colorConfiguration, left);
			this.SetMaterial(colorConfiguration, right);
			this.SetMaterial(colorConfiguration, chest);
			this.SetMaterial(colorConfiguration, belly);
			this.SetMaterial(colorConfiguration, legs);
		}
	}

	private void SetMaterial(ColorConfiguration colorConf, Image image){
		// Uses the overload that does not set mainTexture.
		colorConf.SetIntoMaterial(image.material);
	}

	private void Reset(){
		// Only the Sprite objects are destroyed; their textures are left alive.
		GameObject.Destroy(left.sprite);
		GameObject.Destroy(right.sprite);
		GameObject.Destroy(chest.sprite);
		GameObject.Destroy(belly.sprite);
		GameObject.Destroy(legs.sprite);
	}
}
