/*
 * A stain that fades a little each time a cleaning tool is applied to it. Every drop lowers the
 * image alpha by alphaFactor and plays a sound that depends on the tool type. It spawns particles
 * while the stain is still visible. At zero alpha it reports its parent transform to the scene as
 * done and marks itself complete. Once every stain in its shared sameTypeZones list is complete,
 * it hides and resets the tool.
 */
using UnityEngine;
using System.Collections.Generic;

using com.CYNORIX.GameManagerFramework.Base;

public class CleanActionZone : ActionZone {
    /// <summary>
    /// CoverSetup assigns one shared list to all stains of a group, and that list includes the
    /// stain itself.
    /// </summary>
    public List<CleanActionZone> sameTypeZones = new List<CleanActionZone>();
    protected EscaparateScene _scene;
    Color color;

    /// <summary>
    /// Sets the number of drops needed. With alpha 1 and alphaFactor 0.25, the alpha goes 0.75,
    /// 0.5, 0.25 and then 0, so the fourth drop completes the stain.
    /// </summary>
    public float alphaFactor;
    public InstantiatePrefab scriptParticulas;

    public bool complete;

    public void Start()
    {
        if (_scene == null)
        {
            // The scene is cached on Start; DoAction relies on this being set.
            _scene = (EscaparateScene)SingletonGameObject<GameManager>.Instance.currentScene;
        }
    }

    protected override void DoAction(ActionObject actionObject)
    {
        base.DoAction(actionObject);

        // Sound
        if (GetComponent<UnityEngine.UI.Image>().color.a >= 0)
        {
            if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.CLEANER1)
            {
                _scene.PlayAudio("Display_Spray");
            }
            else if (actionObject.actionObjectType == ActionObjectDefinitions.ActionObjectType.CLEANER3)
            {
                _scene.PlayAudio("Display_Wipe");
            }
        }

        color = GetComponent<UnityEngine.UI.Image>().color;

        GetComponent<UnityEngine.UI.Image>().color = new Color(color.r, color.g, color.b, color.a - alphaFactor);

        if (GetComponent<UnityEngine.UI.Image>().color.a <= 0)
        {
            // Notify action done!
            _scene.OnActionZoneDoAction(transform.parent);
            DeactivateHelp();
            complete = true;

            // Checked only when this stain completes, so the tool is hidden by the drop that
            // clears the last stain in the group.
            if (checkSameTypeZones())
            {
                actionObject.gameObject.SetActive(false);
                actionObject.ResetActionObject();
            }
        }
        else
        {
            scriptParticulas.DoInstantiate();
        }
        
    }

    /// <summary>
    /// Returns true when every zone in the shared list is complete, which also holds for an empty
    /// list.
    /// </summary>
    private bool checkSameTypeZones()
    {
        for (int i= 0; i< sameTypeZones.Count; i++)
        {
            if (!sameTypeZones[i].complete)
            {
                return false;
            }
        }

        return true;
    }

    private void OnDestroy()
    {
        _scene = null;
    }
}
