/*
 * Registers the stain and bulb slot transforms as scene progress and places an object under each
 * slot. Manchas1–3 are all collected under the single "cleaner" id, and Bombillas under
 * "bombillas". Each stain slot gets a clone of its group's CleanActionZone, and each bulb slot
 * gets a clone of Bombilla. Each stain group's clones then receive one shared sameTypeZones list,
 * so a group counts as done only when all of its stains are clean.
 */
using UnityEngine;
using System.Collections.Generic;

using com.CYNORIX.GameManagerFramework.Base;

public class CoverSetup : ScenePlug {
    protected EscaparateScene _scene;
    public CleanActionZone Mancha1;
    public CleanActionZone Mancha2;
    public CleanActionZone Mancha3;
    public GameObject Bombilla;
    public List<Transform> Manchas1 = new List<Transform>();
    public List<Transform> Manchas2 = new List<Transform>();
    public List<Transform> Manchas3 = new List<Transform>();

    List<CleanActionZone> _Manchas1 = new List<CleanActionZone>();
    List<CleanActionZone> _Manchas2 = new List<CleanActionZone>();
    List<CleanActionZone> _Manchas3 = new List<CleanActionZone>();

    public List<Transform> Bombillas = new List<Transform>();

    protected override void OnSceneInit(BaseScene scene)
    {
        base.OnSceneInit(scene);
        _scene = scene as EscaparateScene;

        // Establecemos la información inicial del progreso
        _scene.AddProgressState("cleaner", Manchas1);
        _scene.AppendProgressState("cleaner", Manchas2);
        _scene.AppendProgressState("cleaner", Manchas3);
        _scene.AddProgressState("bombillas", Bombillas);

        setPlaces(Manchas1, Mancha1, _Manchas1);
        setPlaces(Manchas2, Mancha2, _Manchas2);
        setPlaces(Manchas3, Mancha3, _Manchas3);
        setPlaces(Bombillas, Bombilla);

        setSameTypeZones(_Manchas1);
        setSameTypeZones(_Manchas2);
        setSameTypeZones(_Manchas3);
    }

    protected override void Start()
    {
        base.Start();
    }

    private void setPlaces(List<Transform> tList, CleanActionZone ob, List<CleanActionZone> _tList)
    {
        CleanActionZone newStain;
        for (int i = 0; i < tList.Count; i++)
        {
            // Spawned at the slot's world position and then reparented. Rotation and local scale
            // are reset afterwards, so the clone matches the slot's frame whatever the parent's
            // scale is.
            newStain = Instantiate(ob, new Vector3(tList[i].position.x, tList[i].position.y, tList[i].position.z), Quaternion.identity);
            newStain.transform.SetParent(tList[i]);
            newStain.transform.rotation = Quaternion.identity;
            newStain.transform.localScale = new Vector3(1, 1, 1);
            // Collects the clones, which setSameTypeZones links together afterwards.
            _tList.Add(newStain);
        }
    }

    private void setPlaces(List<Transform> tList, GameObject ob)
    {
        GameObject newObject;
        for (int i = 0; i < tList.Count; i++)
        {
            newObject = Instantiate(ob, new Vector3(tList[i].position.x, tList[i].position.y, tList[i].position.z), Quaternion.identity);
            newObject.transform.SetParent(tList[i]);
            newObject.transform.rotation = Quaternion.identity;
            newObject.transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void setSameTypeZones(List<CleanActionZone> _l)
    {
        for (int i= 0; i< _l.Count; i++)
        {
            // Assigns the list object itself, not a copy, so all zones in the group see the same
            // completion states.
            _l[i].GetComponent<CleanActionZone>().sameTypeZones = _l;
        }
    }
}
