/*
 * Runs the sewing machine tool in a knit action zone and manages two spawned objects: the machine,
 * whose hank is coloured, and a central fabric that is both coloured and handed to the linear knit
 * controller to move. Initialize and Reset build both objects afresh after clearing the lists,
 * which puts the hank first and the fabric second in objectsToColorize. A pattern change replaces
 * only the machine over several frames and writes its hank into the remembered slot. DisableKnit
 * plays the machine's exit animation, sends the fabric to its escape point and then cleans the
 * controller. The changingSewingMachine and destroyingCentralFabric flags keep colour changes and
 * drag animations off objects that are in transition.
 */
using UnityEngine;
using System.Collections;

public class SewingMachineActionZone : GenericKnitActionZone
{
    #region Constants

    /// <summary>
    /// Animator state names for the machine and the fabric, played on layer 0; the DoIn and DoOut
    /// states are waited on before the code continues.
    /// </summary>
    public static readonly string ANIMATION_SEWINGMACHINE_IDLE = "Idle"; //Animación de máquina en inactividad
    public static readonly string ANIMATION_SEWINGMACHINE_DOIN = "SewingMachine_DoIn"; //Animación de entrada máquina
    public static readonly string ANIMATION_SEWINGMACHINE_DOOUT = "SewingMachine_DoOut"; //Animación de salida máquina
    public static readonly string ANIMATION_SEWINGMACHINE_ON = "SewingMachine_On"; //Animación de máquina en uso
    public static readonly string ANIMATION_FABRIC_DOIN = "Fabric_DoIn"; //Animación de entrada tela
    public static readonly string ANIMATION_FABRIC_DOOUT = "Fabric_DoOut"; //Animación de salida tela
    
    #endregion

    /// <summary>
    /// Set by the setup from the visible tool page; a pattern change swaps the machine only when
    /// this differs from currentPrefabMachine.
    /// </summary>
    public GameObject prefabMachine;
    /// <summary>
    /// Rebuilt on each Initialize and Reset; its fabric object is registered both for colouring and
    /// with the linear knit controller.
    /// </summary>
    public GameObject prefabCentralFabric;
    
    [RedNull]
    public Transform machinePlaceholder;
    
    [RedNull]
    public Transform centralFabricPlaceholder;
    /// <summary>
    /// Target of the fabric's MoveTo for both position and scale, reached in _DestroyFabric.
    /// </summary>
    [RedNull]
    public Transform centralFabricEscapePoint;

    private VMoveLinealKnitController linealKnitController;

    /// <summary>
    /// Position of the hank in objectsToColorize, kept so a swap can replace that entry in place.
    /// </summary>
    private int hankIndexInObjectsAffected;
    private GameObject currentPrefabMachine;
    private GameObject currentMachineInstance;
    private GameObject currentCentralFabricInstance;
    /// <summary>
    /// True during a machine swap and during the reset's DoIn animation; it blocks colour changes,
    /// drag animations and further swaps.
    /// </summary>
    private bool changingSewingMachine;
    /// <summary>
    /// True while the fabric moves out, which also suppresses drag animations.
    /// </summary>
    private bool destroyingCentralFabric;
    /// <summary>
    /// Hank material made by the latest swap, destroyed on the next swap and in OnDestroy.
    /// </summary>
    private Material newHankMat;

    // Used to destroy the last material created for colorizing thread.
    private Material auxFabricMaterial;

    protected override void Start()
    {
        // Null when knitController is another kind, and Initialize, Reset, Knit and the fabric
        // code all dereference it.
        linealKnitController = knitController as VMoveLinealKnitController; 
        base.Start();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (this.newHankMat != null)
        {
            Destroy(this.newHankMat);
        }

        if (this.auxFabricMaterial != null)
        {
            Destroy(this.auxFabricMaterial);
        }
    }

    //Activa la máquina y la tela para tejer
    public override void Initialize()
    {
        // Clearing first makes CreateSewingMachine put the hank at slot 0 and CreateCentralFabric
        // put the fabric at slot 1.
        objectsToColorize.Clear();
        linealKnitController.affectedObjectToMove.Clear();
        CreateSewingMachine();
        CreateCentralFabric();
        
        base.Initialize();
    }

    //Reset para volver a tejer
    public override void Reset()
    {
        objectsToColorize.Clear();
        linealKnitController.affectedObjectToMove.Clear();
        // Both coroutines run synchronously to their first yield, so the hank and then the fabric
        // are registered before base.Reset; the machine reset also sets changingSewingMachine, so
        // colour picks during its DoIn animation are ignored.
        StartCoroutine(_ResetSewingMachine());
        StartCoroutine(_ResetFabric());
        // Clears the move flag on the clothe's MoveTo, which DisableKnit started with Play.
        MoveTo centralCloatheMover = centralClothe.GetComponent<MoveTo>();
        centralCloatheMover.move = false;
        base.Reset();
    }

    protected override void DoTapAction(ActionObject tapObject)
    {
        // After the base handles the tap, the scene updates its current state and changes to the
        // next one if the state reports finished.
        base.DoTapAction(tapObject);
        (this._scene as SewingMachineScene).OnActionZoneDoAction();
    }

    protected override void ChangeColor(ActionObject fabricObject)
    {
        // Colour picks are dropped while the machine is being swapped or reset; a swap colours the
        // new hank from currentFabric itself.
        if (!changingSewingMachine)
            base.ChangeColor(fabricObject);
    }

    protected override void ChangePattern(ActionObject patternObject)
    {
        // Called before base.ChangePattern; the swap coroutine starts on this call and finishes
        // over the following frames.
        ChangeSewingMachine();
        base.ChangePattern(patternObject);
    }

    protected override void Knit()
    {
        base.Knit();
        // Advances the linear knit controller one step after the base knit.
        linealKnitController.KnitNext();

        // Inform that the player is interactuating with the zone.
        (this._scene as SewingMachineScene).OnActionZoneDoAction();
    }

        


    //Crear y colocar la máquina
    private void CreateSewingMachine()
    {
        // Keeps a single machine under the placeholder.
        if (currentMachineInstance != null)
            Destroy(currentMachineInstance);

        currentMachineInstance = InstantiateGameObject(prefabMachine, machinePlaceholder);

        GameObject hankSP = currentMachineInstance.GetComponent<MachineFacade>().GetHank();
        // After the Clear in Initialize the count is 0, so the hank takes slot 0 and the fabric
        // added next lands at 1.
        this.hankIndexInObjectsAffected = objectsToColorize.Count;
        objectsToColorize.Add(hankSP);
        
        // Recorded so a later pattern change can tell whether the wanted prefab differs.
        currentPrefabMachine = prefabMachine;
    }

    //Crear y colocar la tela
    private void CreateCentralFabric()
    {
        if (currentCentralFabricInstance != null)
            Destroy(currentCentralFabricInstance);

        currentCentralFabricInstance = InstantiateGameObject(prefabCentralFabric, centralFabricPlaceholder);

        GameObject fabricObject = currentCentralFabricInstance.GetComponent<CentralFabricFacade>().GetFabricToMove();
        objectsToColorize.Add(fabricObject);
        // The same object is coloured and moved, so both lists are refilled here after their
        // Clear.
        linealKnitController.affectedObjectToMove.Add(fabricObject);

        var fabricMovementComponent = fabricObject.GetComponent<MoveTo>();
        // Position and scale both aim at the escape transform used when the fabric leaves.
        fabricMovementComponent.destinationPosition = centralFabricEscapePoint;
        fabricMovementComponent.destinationScale = centralFabricEscapePoint;
    }


    //Change pattern
    private void ChangeSewingMachine()
    {
        // Swaps only while knitting is enabled, the prefab differs and no swap or reset is
        // running; the coroutine is started by its name.
        if (enableKnit && prefabMachine != currentPrefabMachine && !changingSewingMachine)
            StartCoroutine("_ChangeSewingMachine");
    }

    private IEnumerator _ChangeSewingMachine()
    {
        // Set before the old machine is destroyed, so drags and colour picks skip it from here on.
        changingSewingMachine = true;

        Destroy(currentMachineInstance);
        // Waits a frame, since Unity completes Destroy at the end of the frame, before the
        // replacement is instantiated.
        yield return null;

        currentMachineInstance = InstantiateGameObject(prefabMachine, machinePlaceholder);
        yield return null;


        // The previous swap's materials are released before new ones are made.
        if (this.newHankMat != null)
        {
            Destroy(this.newHankMat);
        }
        if (this.auxFabricMaterial != null)
        {
            Destroy(this.auxFabricMaterial);
        }
        GameObject hankSP = currentMachineInstance.GetComponent<MachineFacade>().GetHank();
        // A material built from the current fabric colours the new hank, and both materials are
        // kept for later destruction.
        auxFabricMaterial = ColorizeUtils.GetMaterialFromActionObject(this.currentFabric);
        newHankMat = ColorizeUtils.ColorizeGameObject(hankSP, auxFabricMaterial);
        yield return null;

        // The new hank replaces the old entry in its recorded slot, leaving the fabric entry
        // untouched.
        objectsToColorize[hankIndexInObjectsAffected] = hankSP;
        currentPrefabMachine = prefabMachine;
        // Reactivates the zone and the scene buttons before the flag clears.
        Activate();
        _scene.ActivateButtons();
        changingSewingMachine = false;
    }

    public override void DisableKnit()
    {
        base.DisableKnit();
        // The fabric teardown, the machine's exit animation and the clothe movement all start in
        // this frame and run independently.
        StartCoroutine(_DestroyFabric());
        StartCoroutine(_DestroySewingMachine());
        MoveClothe();
    }

    //Inactivar máquina, con animación de retirar de funcionamiento
    private IEnumerator _DestroySewingMachine()
    {
        // The leaving instance is kept, so a machine made by a Reset during the exit animation stays.
        GameObject machineInstance = currentMachineInstance;
        Animator sewingMachineAnim = machineInstance.GetComponent<Animator>();
        sewingMachineAnim.Play(ANIMATION_SEWINGMACHINE_DOOUT, 0);
        yield return StartCoroutine(sewingMachineAnim.WhilePlaying(ANIMATION_SEWINGMACHINE_DOOUT));
        Destroy(machineInstance);
        // Clears the field only if no newer machine replaced it during the exit animation, so drag
        // handling then finds no machine.
        if (currentMachineInstance == machineInstance)
        {
            currentMachineInstance = null;
        }
    }

    //Resetear máquina con animación de colocar en funcionamiento
    private IEnumerator _ResetSewingMachine()
    {
        // Held through the DoIn animation, so colour picks, swaps and drag animations wait for it
        // to finish.
        changingSewingMachine = true;
        _scene.DeactivateButtons();
        // The zone and the buttons stay off until the machine's DoIn animation ends.
        Deactivate();
        CreateSewingMachine();
        Animator sewingMachineAnim = currentMachineInstance.GetComponent<Animator>();
        sewingMachineAnim.Play(ANIMATION_SEWINGMACHINE_DOIN, 0);
        yield return StartCoroutine(sewingMachineAnim.WhilePlaying(ANIMATION_SEWINGMACHINE_DOIN));
        Activate();
        _scene.ActivateButtons();
        changingSewingMachine = false;
    }

    //Inactivar tela moviéndola fuera de la zona
    private IEnumerator _DestroyFabric()
    {
        destroyingCentralFabric = true;
        // The leaving fabric is kept locally, so a fabric made by a Reset during the move is not
        // the one destroyed.
        GameObject centralFabricInstance = currentCentralFabricInstance;
        
        var centralFabricMovement = centralFabricInstance.GetComponent<CentralFabricFacade>().GetFabricToMove().GetComponent<MoveTo>();
        centralFabricMovement.Play();
        
        // Polls the MoveTo's move flag once per end of frame until it is false.
        while (centralFabricMovement.move)
        {
            yield return new WaitForEndOfFrame();
        }
        
        // The controller is cleaned only after the fabric reaches the escape point, and before the
        // instance is destroyed.
        linealKnitController.Clean();

        Destroy(centralFabricInstance);
        destroyingCentralFabric = false;
    }

    //Resetear tela con animación de colocar en funcionamiento
    private IEnumerator _ResetFabric()
    {
        CreateCentralFabric();
        // Plays the fabric's DoIn animation; nothing follows the wait.
        Animator fabricAnim = currentCentralFabricInstance.GetComponent<Animator>();
        fabricAnim.Play(ANIMATION_FABRIC_DOIN, 0);
        yield return StartCoroutine(fabricAnim.WhilePlaying(ANIMATION_FABRIC_DOIN));
    }

    private void MoveClothe()
    {
        MoveTo centralCloatheMover = centralClothe.GetComponent<MoveTo>();
        centralCloatheMover.Play();
    }

    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public override void DisableDecoration()
    {
        base.DisableDecoration();
    }

    //Lanzar animación para cuando se tira de la máquina
    protected override void DoDragActions()
    {
        base.DoDragActions();
        // The On animation plays only on a machine that exists and is not being swapped, reset or
        // having its fabric moved out.
        if (currentMachineInstance != null && !changingSewingMachine && !destroyingCentralFabric)
        {
            Animator sewingMachineAnim = currentMachineInstance.GetComponent<Animator>();
            sewingMachineAnim.Play(ANIMATION_SEWINGMACHINE_ON, 0);
        }
    }

    //Volver al estado inicial tras dejar de usar la máquina.
    protected override void DoStopDragActions()
    {
        base.DoStopDragActions();
        // Idle uses the same guard as the drag start.
        if (currentMachineInstance != null && !changingSewingMachine && !destroyingCentralFabric)
        {
            Animator sewingMachineAnim = currentMachineInstance.GetComponent<Animator>();
            sewingMachineAnim.Play(ANIMATION_SEWINGMACHINE_IDLE, 0);
        }
    }
}
