/*
 * Cross-stitch version of the knit action zone. It owns a needle instance whose thread object is
 * kept in objectsToColorize, so fabric colour changes also tint the thread. When a pattern change
 * arrives while a different needle prefab is selected, it swaps the needle. Drag positions are
 * mapped to 0–1 coordinates over the knit controller's sprite and passed to a BlockKnitController
 * to place stitches. Loaded pattern textures set up the block grid and a guide sprite. Needle
 * swaps, resets and the exit animation run as coroutines that switch the zone and scene buttons
 * off around the change.
 */
#region Usings

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using com.CYNORIX.GameManagerFramework.Base;

#endregion

public class CrossStitchActionZone : GenericKnitActionZone {

	#region Fields

	// Prefab the needle
	public GameObject prefabNeedle;

	[RedNull]
	public Transform needlePlaceholder;

	public RectTransform needleParentWhenScrolling;

	private BlockKnitController blockKnitController = null;
	
	public static readonly string ANIMATION_NEEDLE_DOIN = "Needle_DoIn";
	public static readonly string ANIMATION_NEEDLE_DOOUT = "Needle_DoOut";

	int threadIndexInObjectsAffected;

	GameObject currentPrefabNeedle = null;
	GameObject currentNeedleInstance = null;
	

	bool changingNeedle = false;

	public static readonly string TEXTURE_ID_GUIDE = "Guide";
	public SpriteRenderer guide;

	private Sprite newGuideSprite = null;

	private Material newNeedleMat;
	private Material auxFabricMaterial;
	#endregion

	#region Properties

	#endregion

	#region Unity Methods

	protected override void Start() {
		
		// Expects knitController to be a BlockKnitController; Knit and TexturesFromPatternLoaded
		// use this cast reference.
		blockKnitController = this.knitController as BlockKnitController;

		base.Start();
	}

	protected override void OnDestroy() {

		base.OnDestroy();

		// Materials
		if (newNeedleMat != null)
			Destroy(newNeedleMat);
		if (auxFabricMaterial != null)
			Destroy(auxFabricMaterial);
	}

	#endregion

	#region Public Methods

		public override void Initialize() {
			
			// Clearing first makes CreateNeedle record the thread at index 0 before
			// base.Initialize runs.
			objectsToColorize.Clear();
			CreateNeedle();

			base.Initialize();		
		}

		public override void Reset() {

			// StartCoroutine runs _ResetNeedle at once up to its first yield, so the new needle
			// exists and its DoIn animation has started before base.Reset runs.
			objectsToColorize.Clear();

			// reset needle
			StartCoroutine(_ResetNeedle());

			base.Reset();
		}
	#endregion

	#region Private and Protected Methods

		protected override void DoTapAction(ActionObject tapObject) {
			
			base.DoTapAction(tapObject);

			(this._scene as CrossStitchScene).OnActionZoneDoAction();
		}

		protected override void ChangeColor(ActionObject fabricObject) {

			// Colour changes are ignored during a needle swap while the thread slot in
			// objectsToColorize is being replaced.
			if (changingNeedle == false)
				base.ChangeColor(fabricObject);
		}

		protected override void ChangePattern(ActionObject patternObject) {
			
			//change pattern
			ChangeNeedle();
			
			// The needle swap is started before the base pattern change; prefabNeedle has already
			// been set from the visible scroll page.
			base.ChangePattern(patternObject);
		}

		protected override void TexturesFromPatternLoaded(Dictionary<string, Texture2D> textureDictionary) {
			
			CrossStitchPatternToolConfig config = currentPattern.data as CrossStitchPatternToolConfig;
			
			Texture2D textureAux = null;
			// The pattern texture sets up the block grid with the current fabric material, and the
			// guide texture becomes the guide sprite; a missing key skips its step.
			if (textureDictionary.TryGetValue(GenericKnitActionZone.TEXTURE_ID_PATTERN, out textureAux)) {
				
				blockKnitController.Initialize(textureAux, currentFabricMaterial);
			}

			Texture2D textureAux2 = null;
			if (textureDictionary.TryGetValue (TEXTURE_ID_GUIDE, out textureAux2)) {
			
				GenerateSpriteGuide(textureAux2);
			}
		}

		protected override void Knit(ActionObject actionObject) {
			
			if (!enableKnit)
				return;
			
			Vector2 relativePos = GetCurrentActionObjectRelativePosition(actionObject);
			
			// Only a drag that KnitBlockRatio accepts counts as a stitch, adds task progress,
			// plays sound and lets the scene update its state.
			if(blockKnitController.KnitBlockRatio(relativePos.x, relativePos.y)) {
				
				if(!firstKnitOfCurrentPattern) {
					
					// Analytics for pattern start are sent on the first accepted stitch only.
					firstKnitOfCurrentPattern = true;
					AnalyticsManager.GetInstance().TrackStartPattern(GetId(currentPattern));
				}
				
				AddCurrentKnitIdsToTasks();
				PlaySoundKnitSound();
				
				(this._scene as CrossStitchScene).OnActionZoneDoAction();
			}
		}

		private void CreateNeedle() {

			if(currentNeedleInstance !=  null)
				Destroy(currentNeedleInstance);
			
			currentNeedleInstance = InstantiateGameObject(this.prefabNeedle, this.needlePlaceholder);
			
			//colorize thread	
			GameObject currentThreadToColorize = currentNeedleInstance.GetComponent<NeedleFacade>().GetThread();
			
			// The slot index is kept so a later swap overwrites this entry instead of appending a
			// second thread.
			threadIndexInObjectsAffected = objectsToColorize.Count;
			objectsToColorize.Add(currentThreadToColorize);
			
			ActionObject needleActionObject = currentNeedleInstance.GetComponent<ActionObject>();
			
			needleActionObject.parent = this.needlePlaceholder;
			needleActionObject.parentWhenScrolling = this.needleParentWhenScrolling;

			this.currentPrefabNeedle = this.prefabNeedle;
		}
		
		private void ChangeNeedle() {
			
			// A swap starts only while knitting is enabled and the prefab differs; a request that
			// comes during a swap is dropped.
			if(this.enableKnit && this.prefabNeedle != this.currentPrefabNeedle) {
				
				if (!changingNeedle) {
					StartCoroutine(_ChangeNeedle());
				}
			}
		}

		/// <summary>
		/// Destroy takes effect at the end of the frame, so the yields let the old needle go before
		/// the new one is set up, spreading the work over several frames.
		/// </summary>
		private IEnumerator _ChangeNeedle() {

			this.changingNeedle = true;
			this._scene.DeactivateButtons();
			Deactivate();

			if (currentNeedleInstance != null)
				Destroy(currentNeedleInstance);
			
			yield return null;
			
			currentNeedleInstance = InstantiateGameObject(this.prefabNeedle, this.needlePlaceholder);
			
			yield return null;						
			
			//Destroy material
			if (newNeedleMat != null)
				Destroy(newNeedleMat);
			
			if (auxFabricMaterial != null)
				Destroy (auxFabricMaterial);

			// The new thread is tinted from the current fabric's material; both materials are kept
			// so the next swap or OnDestroy can destroy them.
			auxFabricMaterial = ColorizeUtils.GetMaterialFromActionObject(currentFabric);

			//colorize thread		
			GameObject needleSP = currentNeedleInstance.GetComponent<NeedleFacade>().GetThread();

			newNeedleMat = ColorizeUtils.ColorizeGameObject(needleSP, auxFabricMaterial);

			yield return null;
			
			// Putting the new thread in the saved slot lets later ChangeColor calls tint it.
			objectsToColorize [threadIndexInObjectsAffected] = needleSP;

			yield return null;

			ActionObject actionObjectNeedle = currentNeedleInstance.GetComponent<ActionObject>();			
			actionObjectNeedle.parent = this.needlePlaceholder;
			actionObjectNeedle.parentWhenScrolling = this.needleParentWhenScrolling;

			// Recording the prefab stops ChangeNeedle from swapping again to the same needle.
			this.currentPrefabNeedle = this.prefabNeedle;
			
			Activate();		
			_scene.ActivateButtons();
			this.changingNeedle = false;

			yield return null;
		}
		
		public override void DisableKnit() {
		
			base.DisableKnit();
			StartCoroutine (_DestroyNeedle ());
		}
		
		private IEnumerator _DestroyNeedle() {
		
			// Assumes a needle exists; currentNeedleInstance is null after this runs, unless a Reset
			// made a new needle during the exit animation.
			GameObject needleInstance = this.currentNeedleInstance;
			Animator anim = needleInstance.GetComponent<Animator>();
			
			anim.Play(CrossStitchActionZone.ANIMATION_NEEDLE_DOOUT, 0);
			
			yield return StartCoroutine(anim.WhilePlaying(CrossStitchActionZone.ANIMATION_NEEDLE_DOOUT,0));
		
			GameObject.Destroy(needleInstance);
			if (this.currentNeedleInstance == needleInstance) {
				this.currentNeedleInstance = null;
			}
		}
		
		private IEnumerator _ResetNeedle() {
		
			// Buttons and the zone stay off while the new needle plays its DoIn animation.
			this._scene.DeactivateButtons();
			Deactivate();
		
			CreateNeedle();
			
			Animator anim = this.currentNeedleInstance.GetComponent<Animator>();
			
			anim.Play(CrossStitchActionZone.ANIMATION_NEEDLE_DOIN, 0);
			
			yield return StartCoroutine(anim.WhilePlaying(CrossStitchActionZone.ANIMATION_NEEDLE_DOIN,0));
			
			Activate();
			this._scene.ActivateButtons();
		}
		
		public override void DisableDecoration() {
		
			base.DisableDecoration ();
		}

		Vector2 GetCurrentActionObjectRelativePosition(ActionObject actionObject) {

		// Maps the world position of the object in the action object's data to the sprite bounds,
		// e.g. bounds x from -2 to 2 and object x 1 gives (1+2)/4 = 0.75; positions outside the
		// bounds give values below 0 or above 1.
		SpriteRenderer knitCtrlRenderer = knitController.GetComponent<SpriteRenderer>();
			GameObject objectAux = actionObject.data as GameObject;
			
			Vector3 posObject = objectAux.transform.position;

			Vector3 maxKnit = knitCtrlRenderer.bounds.max;
			Vector3 minKnit = knitCtrlRenderer.bounds.min;
			
			float relativePosX = (posObject.x - minKnit.x) / ((maxKnit.x - minKnit.x));
			float relativePosY = (posObject.y - minKnit.y) / ((maxKnit.y - minKnit.y));

			return new Vector2(relativePosX, relativePosY);
		}

		private void GenerateSpriteGuide(Texture2D guideTexture) {

			// The earlier guide sprite is destroyed so each load keeps only one; the new one uses
			// the whole texture with a centred pivot.
			if (newGuideSprite != null) {
				Destroy (newGuideSprite);
			}

			Rect rect = new Rect (0f, 0f, guideTexture.width, guideTexture.height);
			newGuideSprite = Sprite.Create (guideTexture, rect, new Vector2 (.5f, .5f));
			guide.sprite = newGuideSprite;
		}

		protected override void DoDragActions() {
            
            // Dragging here only plays the knit particles when they are set.
            if (this.knitParticles != null)
                this.knitParticles.Play();
        }

	#endregion
}
