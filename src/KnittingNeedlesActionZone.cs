/*
 * Runs the knitting needles tool in a knit action zone. It spawns the needle prefab under a
 * placeholder, registers the needle's thread objects for colouring, and plays Animator states as
 * the player drags, taps or finishes. Initialize and Reset clear the colour and move lists before
 * building a needle, so the thread entries in objectsToColorize start at slot 0. A pattern change
 * swaps the needle in a coroutine that recolours the new threads into those same slots.
 * DisableKnit sends the clothe mask away, plays the needle's exit animation and starts the central
 * clothe moving, while the changing and destroying flags keep colour and drag handling off a
 * needle that is being replaced or removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controla las animaciones para los knittingNeedles a usar
/// </summary>
public class KnittingNeedlesActionZone : GenericKnitActionZone
{

    #region Constants
    
    /// <summary>
    /// Animator state names, played on layer 0; DoIn and DoOut are also waited on before the code
    /// continues.
    /// </summary>
    public static readonly string ANIMATION_KN_IDLE = "Idle"; //Animación de aguja en inactividad
    public static readonly string ANIMATION_KN_DOIN = "KnittingNeedle_DoIn"; //Animación de entrada aguja
    public static readonly string ANIMATION_KN_DOOUT = "KnittingNeedle_DoOut";  //Animación de salida aguja
    public static readonly string ANIMATION_KN_ACTION = "KnittingNeedle_Action"; //Animación de agujas en uso
    #endregion

    /// <summary>
    /// Set by the setup from the visible tool page; a pattern change swaps to it only when it
    /// differs from currentPrefabKnittingNeedle.
    /// </summary>
    public GameObject prefabKnittingNeedle;

    [RedNull]
    public Transform knittingNeedlePlaceholder;

    /// <summary>
    /// DisableKnit moves it to clotheMaskEscapePoint and DisableDecoration moves it back to the
    /// position recorded in Initialize.
    /// </summary>
    [RedNull]
    public RectTransform clotheMask;
    [RedNull]
    public Transform clotheMaskEscapePoint;

    /// <summary>
    /// Slot in objectsToColorize for each needle thread, in thread order; CreateKnittingNeedle
    /// fills it with 0..n-1 because the list was just cleared, and the swap coroutine writes new
    /// threads into these slots.
    /// </summary>
    private readonly List<int> threadsIndexInObjectsAffected = new List<int>();
    /// <summary>
    /// Materials made when recolouring swapped threads, destroyed on the next swap and in
    /// OnDestroy.
    /// </summary>
    private readonly List<Material> newThreadsMatList = new List<Material>();

    /// <summary>
    /// Null when knitController is another kind, and Initialize, Reset and Knit all dereference it.
    /// </summary>
    private VMoveLinealKnitController linealKnitController;
    /// <summary>
    /// Prefab the live needle was made from, compared with prefabKnittingNeedle to decide whether a
    /// pattern change needs a swap.
    /// </summary>
    private GameObject currentPrefabKnittingNeedle;
    private GameObject currentKnittingNeedleInstance;
    /// <summary>
    /// True while _ChangeKnittingNeedle runs; it blocks colour changes, drag animations and a
    /// second swap.
    /// </summary>
    private bool changingKnittingNeedle;
    /// <summary>
    /// True during the exit animation, so a drag start or stop does not replace DoOut with Action
    /// or Idle.
    /// </summary>
    private bool destroyingKnittingNeedle;
    private Vector3 clotheMaskInitPos;

    // Used to destroy the last material created for colorizing thread.
    private Material auxFabricMaterial;

    protected override void Start()
    {
        linealKnitController = knitController as VMoveLinealKnitController;
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        if (this.newThreadsMatList != null && this.newThreadsMatList.Count > 0)
        {
            for (int i = 0; i < this.newThreadsMatList.Count; i++)
            {
                Destroy(this.newThreadsMatList[i]);
            }

            this.newThreadsMatList.Clear();
        }

        if (this.auxFabricMaterial != null)
        {
            Destroy(this.auxFabricMaterial);
        }
    }

    //Activación para tejer.
    public override void Initialize()
    {   
        // Cleared first so the new needle's threads land at slots 0..n-1, matching
        // threadsIndexInObjectsAffected.
        objectsToColorize.Clear();        
        linealKnitController.affectedObjectToMove.Clear();
        CreateKnittingNeedle();
        clotheMaskInitPos = clotheMask.position;
        base.Initialize();
    }

    //Reset para volver a tejer
    public override void Reset()
    {
        objectsToColorize.Clear();
        linealKnitController.affectedObjectToMove.Clear();
        // StartCoroutine runs the reset up to its first yield at once, so the new needle and its
        // threads are registered before base.Reset.
        StartCoroutine(_ResetKnittingNeedle());
        MoveTo centralCloatheMover = centralClothe.GetComponent<MoveTo>();
        // Clears the move flag on the clothe's MoveTo, which DisableKnit started with Play.
        centralCloatheMover.move = false;
        base.Reset();
    }

    protected override void DoTapAction(ActionObject tapObject)
    {
        // After the base handles the tap, the scene updates its state and switches to the next one
        // if the state reports finished.
        base.DoTapAction(tapObject);
        (this._scene as KnittingNeedlesScene).OnActionZoneDoAction();
    }

    protected override void ChangeColor(ActionObject fabricObject)
    {
        // Colour picks are dropped mid-swap, while objectsToColorize may still hold the destroyed
        // needle's threads; the swap coroutine colours the new threads from currentFabric instead.
        if (!changingKnittingNeedle)
            base.ChangeColor(fabricObject);
    }

    protected override void ChangePattern(ActionObject patternObject)
    {
        // Runs before base.ChangePattern; because the coroutine runs synchronously to its first
        // yield, the zone is already deactivated and the new needle instantiated when the base
        // handles the pattern.
        ChangeKnittingNeedle();
        base.ChangePattern(patternObject);
    }

    protected override void Knit()
    {
        base.Knit();
        // Advances the linear knit controller one step after the base knit.
        linealKnitController.KnitNext();

        // Inform that the player is interactuating with the zone.
        (this._scene as KnittingNeedlesScene).OnActionZoneDoAction();
    }

    //Crear las agujas
    private void CreateKnittingNeedle()
    {
        // The old needle is destroyed so only one stays under the placeholder.
        if (currentKnittingNeedleInstance != null)
            Destroy(currentKnittingNeedleInstance);

        currentKnittingNeedleInstance = InstantiateGameObject(prefabKnittingNeedle, knittingNeedlePlaceholder);

        GameObject[] knittingNeedleThreads = currentKnittingNeedleInstance.GetComponent<ToolsFacade>().GetObjectsToColorize();
        // The index list is rebuilt for each needle; with two threads it holds [0, 1] and
        // objectsToColorize receives [thread0, thread1].
        this.threadsIndexInObjectsAffected.Clear();
        for (int i = 0; i < knittingNeedleThreads.Length; i++)
        {
            this.objectsToColorize.Add(knittingNeedleThreads[i]);
            this.threadsIndexInObjectsAffected.Add(i);
        }

        currentPrefabKnittingNeedle = prefabKnittingNeedle;
    }

    //Change pattern
    private void ChangeKnittingNeedle()
    {
        // Swaps only while knitting is enabled, the wanted prefab differs from the live one and no
        // swap is running; after the tool page changes from A to B, the first pattern pick swaps
        // to B and later picks do nothing.
        if (enableKnit && prefabKnittingNeedle != currentPrefabKnittingNeedle && !changingKnittingNeedle)
            StartCoroutine(_ChangeKnittingNeedle());
    }

    private IEnumerator _ChangeKnittingNeedle()
    {
        // Set first, so colour changes, drags and repeat swaps are ignored until the end of the
        // coroutine.
        changingKnittingNeedle = true;
        Deactivate();
        Destroy(currentKnittingNeedleInstance);
        currentKnittingNeedleInstance = InstantiateGameObject(prefabKnittingNeedle, knittingNeedlePlaceholder); //Create new placeholder
        // Waits a frame; Unity completes Destroy at the end of the frame, so the old needle is
        // gone before recolouring.
        yield return null;

        // Materials from the previous swap are released before new ones are made.
        if (this.newThreadsMatList != null && this.newThreadsMatList.Count > 0)
        {
            for (int i = 0; i < this.newThreadsMatList.Count; i++)
            {
                Destroy(this.newThreadsMatList[i]);
            }
            this.newThreadsMatList.Clear();
        }

        if (this.auxFabricMaterial != null)
        {
            Destroy(this.auxFabricMaterial);
        }

        GameObject[] threads = currentKnittingNeedleInstance.GetComponent<ToolsFacade>().GetObjectsToColorize();      
        // A single fabric material built from the current fabric is shared by all the new threads
        // and kept so it can be destroyed later.
        this.auxFabricMaterial = ColorizeUtils.GetMaterialFromActionObject(this.currentFabric);
        for (int i = 0; i < threads.Length; i++)
        {
            Material newMat = ColorizeUtils.ColorizeGameObject(threads[i], this.auxFabricMaterial);
            // Thread i goes into the slot recorded for the old needle's thread i, leaving the
            // other entries in place.
            objectsToColorize[this.threadsIndexInObjectsAffected[i]] = threads[i];
            this.newThreadsMatList.Add(newMat);
        }

        // After another frame, the new prefab is recorded and the zone is reactivated before the
        // flag clears.
        yield return null;
        currentPrefabKnittingNeedle = prefabKnittingNeedle;
        Activate();
        changingKnittingNeedle = false;
    }


    public override void DisableKnit()
    {
        base.DisableKnit();
        // The mask goes to its escape point while the needle plays its exit animation and the
        // clothe starts moving.
        this.clotheMask.position = clotheMaskEscapePoint.position;
        StartCoroutine(_DestroyKnittingNeedle());
        MoveClothe();
    }

    //Inactivar tejedor, con animación de retirar de funcionamiento
    private IEnumerator _DestroyKnittingNeedle()
    {
        destroyingKnittingNeedle = true;
        // The leaving instance is kept, so a needle made by a Reset during the exit animation stays.
        GameObject knittingNeedleInstance = currentKnittingNeedleInstance;
        Animator knittingNeedleAnim = knittingNeedleInstance.GetComponent<Animator>();
        // Plays DoOut on layer 0 and waits on WhilePlaying before the instance is destroyed.
        knittingNeedleAnim.Play(ANIMATION_KN_DOOUT, 0);
        yield return StartCoroutine(knittingNeedleAnim.WhilePlaying(ANIMATION_KN_DOOUT));
        Destroy(knittingNeedleInstance);
        destroyingKnittingNeedle = false;
    }

    //Resetear tejedor con animación de colocar en funcionamiento
    private IEnumerator _ResetKnittingNeedle()
    {
        // The buttons stay off while the new needle plays its DoIn animation and come back
        // afterwards.
        _scene.DeactivateButtons();
        // Rebuilds the needle and its thread slots in the freshly cleared list.
        CreateKnittingNeedle();
        Animator knittingNeedleAnim = currentKnittingNeedleInstance.GetComponent<Animator>();
        knittingNeedleAnim.Play(ANIMATION_KN_DOIN, 0);
        yield return StartCoroutine(knittingNeedleAnim.WhilePlaying(ANIMATION_KN_DOIN));
        _scene.ActivateButtons();
    }
        
    private void MoveClothe()
    {
        MoveTo centralCloatheMover = centralClothe.GetComponent<MoveTo>();
        centralCloatheMover.Play();    
    }

    public override void DisableDecoration()
    {
        base.DisableDecoration();
        // Returns the mask to where Initialize found it.
        this.clotheMask.position = clotheMaskInitPos;
    }

    //Lanzar animación para cuando se tira del tejedor
    protected override void DoDragActions()
    {
        base.DoDragActions();

        // Action plays only on a needle that is present and is not being swapped or removed.
        if (currentKnittingNeedleInstance != null &&
            !changingKnittingNeedle && !destroyingKnittingNeedle)
        {
            Animator knittingNeedleAnim = currentKnittingNeedleInstance.GetComponent<Animator>();
            knittingNeedleAnim.Play(ANIMATION_KN_ACTION, 0);
        }
    }

    //Volver al estado inicial tras dejar de usar el tejedor.
    protected override void DoStopDragActions()
    {
        base.DoStopDragActions();

        // Idle uses the same guard as the drag start.
        if (currentKnittingNeedleInstance != null &&
            !changingKnittingNeedle && !destroyingKnittingNeedle)
        {
            Animator knittingNeedleAnim = currentKnittingNeedleInstance.GetComponent<Animator>();
            knittingNeedleAnim.Play(ANIMATION_KN_IDLE, 0);
        }
    }

}
