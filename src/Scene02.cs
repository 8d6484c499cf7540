/*
 * On Init, sets the SFX group to full volume. When the configured key is pressed, it fades SFX and
 * its layered group to silence, then after one second stops and frees SFX and loads the next
 * scene.
 */
using UnityEngine;
using com.CYNORIX.GameManagerFramework.Base;

public class Scene02 : Scene
{
    public KeyCode key;

    public string scene;

    public override void Init()
    {
        base.Init();

        AudioManager.Instance.SetGroupVolume (AudioGroupDefs.SFX.ToString (), 1f);
    }

    void Update()
    {
        if (Input.GetKeyDown(key))
        {
            AudioManager.Instance.SetGroupVolume (AudioGroupDefs.SFX.ToString (), 0f);
            // SetGroupVolume ignores an unknown group id, so this line does nothing if no such
            // group exists.
            AudioManager.Instance.SetGroupVolume("LayeredAudio02",0);
            // Waits one second, against two in Scene01, before stopping SFX and loading; each key
            // press schedules another load.
            Invoke("LoadNextScene", 1);
        }
    }

    public void LoadNextScene()
    {
		AudioManager.Instance.Stop (AudioGroupDefs.SFX.ToString ());
		AudioManager.Instance.FreeGroupResources (AudioGroupDefs.SFX.ToString ());

        SingletonGameObject<GameManager>.Instance.LoadLevel(scene);

    }
}
