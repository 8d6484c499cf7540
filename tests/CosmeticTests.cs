/*
 * Covers small presentation and debug behaviours by driving touches, keys, clicks and scene loads
 * through the test host. Each test builds its objects in code and steps simulated frames. It then
 * checks the resulting transform, alpha, animator state, material value or loaded scene.
 */
using com.RALVETO.Debug;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CosmeticTests : GameTest
{
	[Fact]
	public void PupilFollowsTheTouchWithinItsRadiusAndGoesBackWithout()
	{
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		// The camera sits 10 units back on z, facing the eye at the origin.
		camera.transform.position = new Vector3(0, 0, -10);
		Pupil2DLookAt eye = new GameObject("Eye").AddComponent<Pupil2DLookAt>();
		eye.camera = camera;
		eye.pupil = new GameObject("Pupil").transform;
		eye.pupil.SetParent(eye.transform);
		eye.radius = 10f;

		// A touch far to the right pulls the pupil out to its 10-unit radius along x with y near
		// 0, and 4 s at 30 fps gives it time to settle.
		Input.HostSetTouches(new Touch { position = new Vector2(5000, 384) });
		Host.Step(1f / 30f, 120);
		Assert.InRange(eye.pupil.localPosition.x, 9.5f, 10.01f);
		Assert.InRange(eye.pupil.localPosition.y, -0.01f, 0.01f);

		// With no touches the pupil returns to the centre.
		Input.HostSetTouches();
		Host.Step(1f / 30f, 120);
		Assert.InRange(eye.pupil.localPosition.x, -0.01f, 0.01f);
	}

	[Fact]
	public void CanvasFadeRaisesAlphaOverItsTimeThenLowersIt()
	{
		CanvasFade fade = new GameObject("Fade").AddComponent<CanvasFade>();
		fade.canvasGroup = new GameObject("Group").AddComponent<CanvasGroup>();
		fade.fadeInTime = fade.fadeOutTime = 1f;
		bool finished = false;
		fade.OnFadeFinished += () => finished = true;

		fade.FadeIn();
		// Half a second into the 1 s fade-in, alpha is expected between 0.3 and 0.6.
		// OnFadeFinished then marks the end at exactly 1.
		Host.Step(0.1f, 5);
		Assert.InRange(fade.canvasGroup.alpha, 0.3f, 0.6f);
		Assert.True(Host.RunUntil(() => finished, 2f, 0.1f));
		Assert.Equal(1f, fade.canvasGroup.alpha);

		fade.FadeOut();
		Assert.True(Host.RunUntil(() => fade.canvasGroup.alpha == 0f, 2f, 0.1f));
	}

	[Fact]
	public void PlayAnimPlaysOnlyOnItsOwnTrigger()
	{
		PlayAnim onClick = new GameObject("OnClick").AddComponent<PlayAnim>();
		onClick.animator = onClick.gameObject.AddComponent<Animator>();
		onClick.animRaiseType = PlayAnim.AnimRaiseType.ON_POINTER_CLICK;
		onClick.animationName = "Bounce";
		Host.Step();
		// The Bounce state is not current before the click, and a click on the object starts it.
		Assert.False(onClick.animator.GetCurrentAnimatorStateInfo(0).IsName("Bounce"));
		Host.Click(onClick.gameObject);
		Assert.True(onClick.animator.GetCurrentAnimatorStateInfo(0).IsName("Bounce"));

		PlayRandomAnim random = new GameObject("Random").AddComponent<PlayRandomAnim>();
		random.stateNameArray = new[] { "Idle_A", "Idle_B" };
		Host.Step();
		// An Animator is found on the object although the test never adds one, and one of the
		// listed states is current after a step.
		AnimatorStateInfo state = random.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
		Assert.True(state.IsName("Idle_A") || state.IsName("Idle_B"));
	}

	[Fact]
	public void ProximityHandsThePlayerPositionToTheSharedMaterial()
	{
		Proximity proximity = new GameObject("Ground").AddComponent<Proximity>();
		proximity.gameObject.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Proximity"));
		proximity.player = new GameObject("Player").transform;
		proximity.player.position = new Vector3(1, 2, 3);
		Host.Step();
		// The player position reaches the shared material as a Vector4 under _PlayerPosition, with
		// w set to 0.
		Assert.Equal(new Vector4(1, 2, 3, 0), proximity.renderer.sharedMaterial.GetVector("_PlayerPosition"));
	}

	[Fact]
	public void DebugHooksSpawnFlyAndDriveTheMaterial()
	{
		GameObject prefab = new GameObject("Star");
		InstantiateSpacebar spawner = new GameObject("Spawner").AddComponent<InstantiateSpacebar>();
		spawner.gameObject = prefab;
		spawner.key = KeyCode.Space;
		// Holding the key for three frames spawns three clones, one per frame, and releasing it
		// stops spawning.
		Input.HostPressKey(KeyCode.Space);
		Host.Step(1f / 30f, 3);
		Input.HostReleaseKey(KeyCode.Space);
		Host.Step(1f / 30f, 3);
		Assert.Equal(3, System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Star(Clone)").Length);

		ScrollScene scroll = new GameObject("ScrollScene").AddComponent<ScrollScene>();
		scroll.cameraMovement = new GameObject("Camera").AddComponent<CameraMovement>();
		ClickDebug station = new GameObject("Station").AddComponent<ClickDebug>();
		station.transform.position = new Vector3(4, 0, 0);
		Host.Step();
		// Clicking the station starts the camera movement.
		Host.Click(station.gameObject);
		Assert.True(scroll.cameraMovement.IsMovementActive);

		Material material = new Material(Shader.Find("Custom/Tint"));
		material.SetFloat("_Amount", 0.25f);
		ShaderController controller = new GameObject("Slider").AddComponent<Slider>().gameObject.AddComponent<ShaderController>();
		controller.material = material;
		controller.parameter = "_Amount";
		Host.Step();
		// The slider value is written into the named float. Destroying the controller puts back
		// the 0.25 the material held before.
		controller.GetComponent<Slider>().value = 0.75f;
		Host.Step();
		Assert.Equal(0.75f, material.GetFloat("_Amount"));
		Object.DestroyImmediate(controller.gameObject);
		Assert.Equal(0.25f, material.GetFloat("_Amount"));
	}

	[Fact]
	public void LaunchersLoadTheSceneOfTheirButton()
	{
		// Each registered scene builds a launcher and a button. Clicking the button loads the next
		// scene in the chain.
		Host.RegisterScene("ToolsLauncher", () =>
		{
			ToolsLauncherScene launcher = new GameObject("Launcher").AddComponent<ToolsLauncherScene>();
			Button button = new GameObject("CrossStitch").AddComponent<Button>();
			button.onClick.AddListener(launcher.GoToCrossStitch);
		});
		Host.RegisterScene("CrossStitch", () =>
		{
			TestEscaparateCustomersLauncher launcher = new GameObject("Launcher").AddComponent<TestEscaparateCustomersLauncher>();
			new GameObject("Customers").AddComponent<Button>().onClick.AddListener(launcher.GoToCustomers);
		});
		Application.LoadLevel("ToolsLauncher");
		Host.Step(1f / 30f, 3);
		Host.Click(GameObject.Find("CrossStitch"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "CrossStitch", 1f));
		Host.Step(1f / 30f, 3);
		Host.Click(GameObject.Find("Customers"));
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Customers", 1f));
	}

	[Fact]
	public void AudioTestSceneLoadsItsNextSceneAfterItsDelayWhenItsKeyIsPressed()
	{
		// The AudioManager resource is registered the same way the audio tests register it.
		AudioTests.RegisterAudioManager();
		Host.RegisterScene("Scene01", () =>
		{
			Scene01 scene = new GameObject("Scene01").AddComponent<Scene01>();
			scene.key = KeyCode.Return;
			scene.scene = "Scene02";
		});
		Application.LoadLevel("Scene01");
		Host.Step(1f / 30f, 5);
		Input.HostPressKey(KeyCode.Return);
		// 30 frames at 30 fps is 1 s, still short of the delay. Scene02 must load within 1.5 s
		// more.
		Host.Step(1f / 30f, 30);
		Assert.Equal("Scene01", Application.loadedLevelName);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Scene02", 1.5f));
	}

	[Fact]
	public void ConsoleLogsInItsColourAndTimersMeasureGameTime()
	{
		// The text is wrapped in a colour tag named after the COLOR value.
		Console.Log("ready", COLOR.ORANGE);
		Assert.Contains(Host.Log, line => line.Contains("<color=orange>ready</color>"));

		TimeElapsed.Start("load");
		Host.Step(0.5f, 3);
		// TimeElapsed measures game time: three 0.5 s steps give 1.5, and a second Start for the
		// same name does not reset it. End on a name already ended returns -1.
		TimeElapsed.Start("load");
		Assert.Equal(1.5f, TimeElapsed.End("load"), 3);
		Assert.Equal(-1f, TimeElapsed.End("load"));
	}
}
