using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using com.CYNORIX.GameManagerFramework.Base;

/// <summary>
/// The shared logic of the four crafting tools. Fabric and pattern objects tapped or dropped on
/// the zone change the colour and the pattern; dragging on the zone knits the next block through
/// knitController, and a tool that is itself a dragged ActionObject (the cross-stitch needle)
/// knits wherever it is while it is dragged. The fabric material recolours objectsToColorize.
/// </summary>
public class GenericKnitActionZone : ActionZone, IDragHandler, IEndDragHandler
{
	// The texture ids of a pattern's FilePathToolConfigStatic.
	public static readonly string TEXTURE_ID_PATTERN = "Pattern";

	[HideInInspector]
	public ActionObject fabricOnInit;
	[HideInInspector]
	public ActionObject patternOnInit;

	[RedNull]
	public KnitControllerBase knitController;
	// The finished garment, moved away with its MoveTo for decorating.
	[RedNull]
	public GameObject centralClothe;
	public ParticleSystem knitParticles;

	// Multiply the knit's scale when a pattern is knitted (KnitControllerBase.Initialize).
	public float knitScaleFactorX = 1f;
	public float knitScaleFactorY = 1f;

	public delegate void PatternChangedAction(ActionObject pattern);
	public event PatternChangedAction OnPatternChangedEvent;

	protected MKBScene _scene;
	protected List<GameObject> objectsToColorize = new List<GameObject>();
	protected bool enableKnit;
	protected ActionObject currentFabric;
	protected ActionObject currentPattern;
	protected Material currentFabricMaterial;
	protected bool firstKnitOfCurrentPattern;

	// The materials put on objectsToColorize, destroyed when replaced.
	private readonly List<Material> colorizedMaterials = new List<Material>();
	// The last tool made by InstantiateGameObject that is a draggable ActionObject.
	private ActionObjectDrag toolActionObject;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		DestroyColorizedMaterials();
		if (currentFabricMaterial != null)
		{
			Destroy(currentFabricMaterial);
		}
	}

	/// <summary>
	/// Called once by the scene's setup, with fabricOnInit and patternOnInit set and the tool built:
	/// colours the tool and starts knitting the first pattern.
	/// </summary>
	public virtual void Initialize()
	{
		_scene = SingletonGameObject<GameManager>.Instance.currentScene as MKBScene;
		enableKnit = true;
		SetFabric(fabricOnInit);
		SetPattern(patternOnInit);
	}

	/// <summary>
	/// Back to knitting after decorating: the decoration is undone and the current pattern is
	/// knitted again from the start with the fabric chosen before (its scroll slot may hold a
	/// decoration by now), on the tool the subclass rebuilt.
	/// </summary>
	public virtual void Reset()
	{
		enableKnit = true;
		DisableDecoration();
		if (currentFabric != null)
		{
			ApplyFabricMaterial();
		}
		SetPattern(currentPattern);
	}

	/// <summary>
	/// Ends knitting; the subclasses take the tool away and move the garment.
	/// </summary>
	public virtual void DisableKnit()
	{
		enableKnit = false;
	}

	public virtual void DisableDecoration()
	{
	}

	// A deactivated zone takes no taps, drops or drags.
	public void Activate()
	{
		enabled = true;
	}

	public void Deactivate()
	{
		enabled = false;
	}

	public bool IsKnitFinished()
	{
		return knitController.IsKnitFinished();
	}

	protected override void Update()
	{
		base.Update();
		if (enableKnit && toolActionObject != null && toolActionObject.dragging)
		{
			Knit(toolActionObject);
		}
	}

	protected override void DoAction(ActionObject actionObject)
	{
		base.DoAction(actionObject);
		UseActionObject(actionObject);
	}

	protected override void DoTapAction(ActionObject tapObject)
	{
		base.DoTapAction(tapObject);
		UseActionObject(tapObject);
	}

	private void UseActionObject(ActionObject actionObject)
	{
		if (actionObject == null)
		{
			return;
		}
		if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.FABRIC)
		{
			ChangeColor(actionObject);
		}
		else if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.PATTERN)
		{
			ChangePattern(actionObject);
		}
	}

	protected virtual void ChangeColor(ActionObject fabricObject)
	{
		SetFabric(fabricObject);
	}

	/// <summary>
	/// Knitting starts again on the new pattern; listeners hear of the choice.
	/// </summary>
	protected virtual void ChangePattern(ActionObject patternObject)
	{
		SetPattern(patternObject);
		if (OnPatternChangedEvent != null)
		{
			OnPatternChangedEvent(patternObject);
		}
	}

	// The dragging finger knits one block per move.
	public void OnDrag(PointerEventData eventData)
	{
		DoDragActions();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		DoStopDragActions();
	}

	protected virtual void DoDragActions()
	{
		if (enableKnit)
		{
			Knit();
		}
	}

	protected virtual void DoStopDragActions()
	{
	}

	/// <summary>
	/// One knit step of the lineal tools; the subclass then knits the next block. The first step
	/// of a pattern is reported, and every step feeds the task list.
	/// </summary>
	protected virtual void Knit()
	{
		TrackFirstKnit();
		AddCurrentKnitIdsToTasks();
		PlaySoundKnitSound();
	}

	// A step made by a dragged tool (the cross-stitch needle); the lineal tools do not use it.
	protected virtual void Knit(ActionObject actionObject)
	{
	}

	/// <summary>
	/// The textures of the pattern by id; the base knits the one with TEXTURE_ID_PATTERN.
	/// </summary>
	protected virtual void TexturesFromPatternLoaded(Dictionary<string, Texture2D> textureDictionary)
	{
		Texture2D pattern;
		if (textureDictionary.TryGetValue(TEXTURE_ID_PATTERN, out pattern))
		{
			knitController.Initialize(pattern, currentFabricMaterial, knitScaleFactorX, knitScaleFactorY);
		}
	}

	/// <summary>
	/// Builds prefab under parent, keeping its local layout. A draggable tool becomes the one that
	/// knits while dragged.
	/// </summary>
	protected GameObject InstantiateGameObject(GameObject prefab, Transform parent)
	{
		if (prefab == null)
		{
			return null;
		}
		GameObject instance = Instantiate(prefab);
		instance.transform.SetParent(parent, false);
		ActionObjectDrag dragTool = instance.GetComponent<ActionObjectDrag>();
		if (dragTool != null)
		{
			toolActionObject = dragTool;
		}
		return instance;
	}

	// The tool config id of a fabric or pattern object; null without one.
	protected string GetId(ActionObject actionObject)
	{
		ToolConfigStatic config = actionObject != null ? actionObject.data as ToolConfigStatic : null;
		return config != null ? config.id : null;
	}

	/// <summary>
	/// Tells the scene's TaskManager, if any, that the current fabric and pattern were used.
	/// </summary>
	protected void AddCurrentKnitIdsToTasks()
	{
		TaskManager taskManager = _scene != null ? _scene.GetComponent<TaskManager>() : null;
		if (taskManager == null)
		{
			return;
		}
		TaskProgress progress = new TaskProgress();
		string fabricId = GetId(currentFabric);
		string patternId = GetId(currentPattern);
		if (fabricId != null)
		{
			progress.AddProgress(fabricId);
		}
		if (patternId != null)
		{
			progress.AddProgress(patternId);
		}
		taskManager.UpdateCurrentTask(progress);
	}

	protected void PlaySoundKnitSound()
	{
		if (_scene != null)
		{
			_scene.PlayAudio(AudioIdsConst.ON_SFX_KNIT_KNIT_ACTION);
		}
	}

	private void TrackFirstKnit()
	{
		if (!firstKnitOfCurrentPattern)
		{
			firstKnitOfCurrentPattern = true;
			AnalyticsManager.GetInstance().TrackStartPattern(GetId(currentPattern));
		}
	}

	// The fabric's material colours the tool and the blocks knitted from now on.
	private void SetFabric(ActionObject fabricObject)
	{
		if (fabricObject == null)
		{
			return;
		}
		currentFabric = fabricObject;
		if (currentFabricMaterial != null)
		{
			Destroy(currentFabricMaterial);
		}
		currentFabricMaterial = ColorizeUtils.GetMaterialFromActionObject(fabricObject);
		ApplyFabricMaterial();
	}

	private void ApplyFabricMaterial()
	{
		DestroyColorizedMaterials();
		for (int i = 0; i < objectsToColorize.Count; i++)
		{
			Material material = ColorizeUtils.ColorizeGameObject(objectsToColorize[i], currentFabricMaterial);
			if (material != null)
			{
				colorizedMaterials.Add(material);
			}
		}
		knitController.SetFabricMaterial(currentFabricMaterial);
	}

	/// <summary>
	/// Loads the pattern's textures: the Resources paths of a FilePathToolConfigStatic, else its
	/// sprite's texture as the pattern.
	/// </summary>
	private void SetPattern(ActionObject patternObject)
	{
		if (patternObject == null)
		{
			return;
		}
		currentPattern = patternObject;
		firstKnitOfCurrentPattern = false;
		Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
		FilePathToolConfigStatic files = patternObject.data as FilePathToolConfigStatic;
		ToolConfigStatic config = patternObject.data as ToolConfigStatic;
		if (files != null)
		{
			List<string> ids = files.GetIds();
			for (int i = 0; ids != null && i < ids.Count; i++)
			{
				Texture2D texture = Resources.Load(files.GetPath(ids[i])) as Texture2D;
				if (texture != null)
				{
					textures[ids[i]] = texture;
				}
				else
				{
					Debug.LogWarning("[GenericKnitActionZone] no texture at " + files.GetPath(ids[i]));
				}
			}
		}
		else if (config != null && config.sprite != null)
		{
			textures[TEXTURE_ID_PATTERN] = config.sprite.texture;
		}
		TexturesFromPatternLoaded(textures);
	}

	private void DestroyColorizedMaterials()
	{
		for (int i = 0; i < colorizedMaterials.Count; i++)
		{
			Destroy(colorizedMaterials[i]);
		}
		colorizedMaterials.Clear();
	}
}
