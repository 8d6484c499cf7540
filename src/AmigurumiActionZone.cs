/*
 * Drives a knitting action zone that uses a needle tool, whose thread objects are colorized along
 * with the zone's other objects. CreateAmigurumiNeedle builds the needle under the placeholder and
 * records its threads in objectsToColorize. When a pattern change brings a different prefab,
 * _ChangeAmigurumiNeedle swaps the instance and recolors the new threads in place from
 * currentFabric. DisableKnit plays the exit animation and moves the central clothe, and Reset
 * stops that move and builds a new needle with the entry animation. The changingAmigurumiNeedle
 * and destroyingAmigurumiNeedle flags keep color changes and drag animations from acting on a
 * needle that is being swapped or removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AmigurumiActionZone : GenericKnitActionZone
{
	/// <summary>
	/// Animator state names, all played on layer 0.
	/// </summary>
	public static readonly string ANIMATION_AMIGURUMI_IDLE = "Idle";
	public static readonly string ANIMATION_AMIGURUMI_DOIN = "AmigurumiNeedle_DoIn";
	public static readonly string ANIMATION_AMIGURUMI_DOOUT = "AmigurumiNeedle_DoOut";
	public static readonly string ANIMATION_AMIGURUMI_ACTION = "AmigurumiNeedle_Iddle";
	
	public GameObject prefabAmigurumiNeedle;
	
	[RedNull]
	public Transform amigurumiNeedlePlaceholder;
	
	/// <summary>
	/// Set by an `as` cast in Start, so it is null when knitController is another type; Initialize,
	/// Reset and Knit use it without a check.
	/// </summary>
	private VMoveLinealKnitController linealKnitController;
	
	private GameObject currentPrefabAmigurumiNeedle;
	
	private GameObject currentAmigurumiNeedleInstance;
	
	private bool changingAmigurumiNeedle = false;
	
	private bool destroyingAmigurumiNeedle = false;

	/// <summary>
	/// Holds the loop index i of each thread, which matches its slot in objectsToColorize only
	/// because Initialize and Reset clear that list just before CreateAmigurumiNeedle.
	/// </summary>
	List<int> threadsIndexInObjectsAffected = new List<int>();

	/// <summary>
	/// Owned by this zone: replaced on each swap and destroyed in OnDestroy.
	/// </summary>
	private Material auxFabricMaterial;

	/// <summary>
	/// Materials returned by ColorizeGameObject during a swap, destroyed before the next swap and
	/// on destroy.
	/// </summary>
	private List<Material> newThreadsMatList = new List<Material>();

	//--------------------------------------------------------Initialization

	protected override void Start()
	{
		linealKnitController = knitController as VMoveLinealKnitController;
		base.Start();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		if(newThreadsMatList != null && newThreadsMatList.Count > 0) 
		{
			for (int i = 0; i < newThreadsMatList.Count; ++i) 
			{
				Destroy(newThreadsMatList[i]);
			}
			newThreadsMatList.Clear();
		}

		if (auxFabricMaterial != null) Destroy(auxFabricMaterial);
	}


	//--------------------------------------------------------Actions

	public override void Initialize()
	{
		objectsToColorize.Clear();
		
		// Cleared before the needle is built, so thread indices start at 0 (see
		// threadsIndexInObjectsAffected).
		linealKnitController.affectedObjectToMove.Clear();
		
		CreateAmigurumiNeedle();
		
		base.Initialize();
	}
	
	public override void Reset()
	{
		objectsToColorize.Clear();
		
		linealKnitController.affectedObjectToMove.Clear();
		
		// StartCoroutine runs the body up to its first yield at once, so the new needle already
		// exists when base.Reset runs.
		StartCoroutine(_ResetAmigurumiNeedle());
		
		var moveToScript = centralClothe.GetComponent<MoveTo>();

		// Stops the clothe movement that DisableKnit started through MoveClothe.
		moveToScript.move = false;
		
		base.Reset();
	}
	
	protected override void DoTapAction(ActionObject tapObject)
	{
		base.DoTapAction(tapObject);

		(_scene as AmigurumiScene).OnActionZoneDoAction();
	}
	
	protected override void ChangeColor(ActionObject fabricObject)
	{
		// Color changes are ignored during a swap; the swap colors the new threads itself from
		// currentFabric.
		if(!changingAmigurumiNeedle)
		{
			base.ChangeColor(fabricObject);
		}
	}
	
	protected override void ChangePattern(ActionObject patternObject)
	{
		// Runs before base.ChangePattern, so the swap has already destroyed the old needle and set
		// changingAmigurumiNeedle when the base handles the pattern.
		ChangeAmigurumiNeedle();
		
		base.ChangePattern(patternObject);
	}
		
	protected override void Knit()
	{
		base.Knit();
		
		linealKnitController.KnitNext();

		(_scene as AmigurumiScene).OnActionZoneDoAction();
	}
	
	
	//--------------------------------------------------------Tools
	
	private void CreateAmigurumiNeedle()
	{
		if(currentAmigurumiNeedleInstance != null)
		{
			Destroy(currentAmigurumiNeedleInstance);
		}
		
		currentAmigurumiNeedleInstance = InstantiateGameObject(prefabAmigurumiNeedle, amigurumiNeedlePlaceholder);
		
		GameObject[] threads = currentAmigurumiNeedleInstance.GetComponent<ToolsFacade>().GetObjectsToColorize();

		threadsIndexInObjectsAffected.Clear();

		for (int i = 0; i < threads.Length; i++) 
		{
			objectsToColorize.Add( threads[i] );
			threadsIndexInObjectsAffected.Add(i);
		}

		currentPrefabAmigurumiNeedle = prefabAmigurumiNeedle;
	}
	
	private void ChangeAmigurumiNeedle()
	{
		// Swaps only while knitting is enabled, when the prefab differs from the one in use, and
		// when no swap is running.
		if(enableKnit && prefabAmigurumiNeedle != currentPrefabAmigurumiNeedle && !changingAmigurumiNeedle)
		{
			StartCoroutine(_ChangeAmigurumiNeedle());
		}
	}
	
	private IEnumerator _ChangeAmigurumiNeedle()
	{
		changingAmigurumiNeedle = true;
		
		_scene.DeactivateButtons();
		
		Deactivate();
		
		Destroy(currentAmigurumiNeedleInstance);
		
		currentAmigurumiNeedleInstance = InstantiateGameObject(prefabAmigurumiNeedle, amigurumiNeedlePlaceholder); 

		// Unity destroys objects at the end of the frame, so after this yield only the new
		// instance remains.
		yield return null;

		if (auxFabricMaterial != null) Destroy(auxFabricMaterial);

		GameObject[] threads = currentAmigurumiNeedleInstance.GetComponent<ToolsFacade>().GetObjectsToColorize();

		auxFabricMaterial = ColorizeUtils.GetMaterialFromActionObject(currentFabric);

		if(newThreadsMatList != null && newThreadsMatList.Count > 0) 
		{
			for (int i = 0; i < newThreadsMatList.Count; ++i) 
			{
				Destroy(newThreadsMatList[i]);
			}
			newThreadsMatList.Clear();
		}
		
		for (int i = 0; i < threads.Length; i++) 
		{
			Material newMat = ColorizeUtils.ColorizeGameObject(threads[i], auxFabricMaterial);

			// Writes each new thread into the slot its predecessor held. With 3 recorded indices,
			// a new needle with 4 threads would index past the list.
			objectsToColorize[ threadsIndexInObjectsAffected[i] ] = threads[i];
			
			newThreadsMatList.Add(newMat);
		}

		// Two more frames pass before input and the zone are turned back on.
		yield return null;
		yield return null;
		
		// Updated only at the end; during the swap, repeated pattern changes are blocked by the
		// flag rather than by this comparison.
		currentPrefabAmigurumiNeedle = prefabAmigurumiNeedle;
		
		Activate();
		
		_scene.ActivateButtons();
		
		changingAmigurumiNeedle = false;
	}


	
	//--------------------------------------------------------Lifecycle

	public override void DisableKnit()
	{
		base.DisableKnit();
		
		StartCoroutine(_DestroyAmigurumiNeedle());
		
		MoveClothe();
	}
	
	private IEnumerator _DestroyAmigurumiNeedle()
	{
		destroyingAmigurumiNeedle = true;
		
		// The leaving instance is kept, so a needle made by a Reset during the exit animation stays.
		GameObject amigurumiNeedleInstance = currentAmigurumiNeedleInstance;
		Animator anim = amigurumiNeedleInstance.GetComponent<Animator>();
		
		anim.Play(ANIMATION_AMIGURUMI_DOOUT,0);
		
		// The instance is destroyed only after this wait returns.
		yield return StartCoroutine(anim.WhilePlaying(ANIMATION_AMIGURUMI_DOOUT, 0, 1.0f));
		
		Destroy(amigurumiNeedleInstance);
		
		destroyingAmigurumiNeedle = false;
	}

	private IEnumerator _ResetAmigurumiNeedle()
	{
		_scene.DeactivateButtons();
		
		CreateAmigurumiNeedle();
		
		Animator anim = currentAmigurumiNeedleInstance.GetComponent<Animator>();
		
		anim.Play(ANIMATION_AMIGURUMI_DOIN, 0);
		
		yield return StartCoroutine(anim.WhilePlaying(ANIMATION_AMIGURUMI_DOIN, 0, 1.0f));

		_scene.ActivateButtons();
	}

	private void MoveClothe()
	{
		var moveToScript = centralClothe.GetComponent<MoveTo>();

		moveToScript.Play();
	}
	
	public override void DisableDecoration()
	{
		base.DisableDecoration();
	}
	
	//--------------------------------------------------------DRAG ACTIONS

	protected override void DoDragActions()
	{	
		base.DoDragActions();

		// Skipped during a swap or an exit so the drag animation does not override the swap or the
		// exit animation.
		if(currentAmigurumiNeedleInstance != null && !changingAmigurumiNeedle && !destroyingAmigurumiNeedle)
		{
			Animator anim = currentAmigurumiNeedleInstance.GetComponent<Animator>();

			anim.Play(ANIMATION_AMIGURUMI_ACTION,0);
		}
	}
	
	protected override void DoStopDragActions()
	{	
		base.DoStopDragActions();
		
		if(currentAmigurumiNeedleInstance != null && !changingAmigurumiNeedle && !destroyingAmigurumiNeedle)
		{
			Animator anim = currentAmigurumiNeedleInstance.GetComponent<Animator>();
			
			anim.Play(ANIMATION_AMIGURUMI_IDLE,0);
		}
	}
}
