/*
 * Registers three lists of slot transforms as scene progress under the ids "camisetas", "gorros"
 * and "toys". These ids must differ from the ones CoverSetup adds, because AddProgressState
 * rejects a duplicate key.
 */
using UnityEngine;
using System.Collections.Generic;

using com.CYNORIX.GameManagerFramework.Base;

public class RoomSetup : ScenePlug {
    protected EscaparateScene _scene;

    public List<Transform> Scroll1 = new List<Transform>();
    public List<Transform> Scroll2 = new List<Transform>();
    public List<Transform> Scroll3 = new List<Transform>();

    #region MonoBehaviourFunctions
    protected override void OnSceneInit(BaseScene scene)
    {
        base.OnSceneInit(scene);
        // Cast with as, so a scene of another type leaves _scene null and the next call throws.
        _scene = scene as EscaparateScene;

        // Establecemos la información inicial del progreso
        _scene.AddProgressState("camisetas", Scroll1);
        _scene.AddProgressState("gorros", Scroll2);
        _scene.AddProgressState("toys", Scroll3);
    }

    #endregion

    #region MonoBehaviour
    protected override void OnDestroy()
    {
        base.OnDestroy();
        _scene = null;
    }
    #endregion
}
