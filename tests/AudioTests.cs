/*
 * Tests the audio components by building objects in code, advancing simulated time with Host.Step
 * and checking volumes, playback state and saved settings. The constructor registers an inactive
 * AudioManager object under the resource name AudioManager, and each test then reaches it through
 * AudioManager.Instance. That object has two music channels, a voices channel and a two-source SFX
 * group. Clips are generated at 1000 samples per second, so a clip's length in seconds is set
 * directly by its sample count. Fades are checked by stepping a fixed frame time a counted number
 * of times and comparing against the volume expected at that total.
 */
using System.Linq;
using System.Reflection;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AudioTests : GameTest
{
	static AudioClip Clip(string name, float seconds)
	{
		// Mono at 1000 Hz, so the sample count is seconds × 1000: Clip("pop", 5f) has 5000 samples
		// and lasts 5 s, and the cast truncates, so 0.2 s gives 200 samples.
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	static AudioSource Source(GameObject parent, string name)
	{
		// Each source gets its own child object, so channels can be told apart by name and are
		// destroyed along with the manager's object.
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go.AddComponent<AudioSource>();
	}

	// Resources/AudioManager: two music channels, a voices channel and an SFX group of two sources.
	internal static void RegisterAudioManager()
	{
		GameObject go = new GameObject("AudioManager");
		// The object stays inactive while its fields are filled, so setup the component runs on
		// activation already sees the sources and the SFX group.
		go.SetActive(false);
		AudioManager manager = go.AddComponent<AudioManager>();
		manager.backgroundAudioSourceA = Source(go, "MusicA");
		manager.backgroundAudioSourceB = Source(go, "MusicB");
		manager.voicesAudioSource = Source(go, "Voices");
		manager.audioGroupConfigs.Add(new AudioGroupConfig("SFX", 2, 1f, 1f));
		Host.RegisterResource("AudioManager", go);
	}

	static AudioSource Layer(AudioGroupLayered group, string clip)
	{
		// Single throws unless exactly one child source holds the named clip, so a missing or
		// duplicated layer fails the test here.
		return group.GetComponentsInChildren<AudioSource>().Single(s => s.clip != null && s.clip.name == clip);
	}

	public AudioTests()
	{
		// This runs before every test, because xUnit creates a new instance of the class for each
		// fact.
		RegisterAudioManager();
	}

	[Fact]
	public void PlaySoundUsesAPooledSourceAndAGroupFadeReachesItsVolume()
	{
		AudioManager manager = AudioManager.Instance;
		AudioClip pop = Clip("pop", 5f);
		AudioSource source = manager.PlaySound(pop, "SFX");
		Assert.True(source.isPlaying);
		Assert.Same(pop, source.clip);
		Assert.Equal("SFX", source.transform.parent.name);

		// This fades the group from full to silent over 2 s. After 10 steps of 0.1 s, 1 s has
		// passed and the source is expected at 0.5. After 11 more steps the fade is past its end
		// and the volume must be exactly 0.
		manager.SetGroupVolume("SFX", 0f, 2f);
		Host.Step(0.1f, 10);
		Assert.Equal(0.5f, source.volume, 2);
		Host.Step(0.1f, 11);
		Assert.Equal(0f, source.volume);
		// An unknown group name yields null rather than a source.
		Assert.Null(manager.PlaySound(pop, "Unknown"));
	}

	[Fact]
	public void BackgroundMusicCrossFadesBetweenTheTwoChannels()
	{
		AudioManager manager = AudioManager.Instance;
		AudioSource a = manager.backgroundAudioSourceA, b = manager.backgroundAudioSourceB;
		manager.PlayBackgroundMusic(Clip("first", 60f));
		// 36 steps of 0.1 s is 3.6 s, enough for channel A to reach full volume.
		Host.Step(0.1f, 36);
		Assert.True(a.isPlaying);
		Assert.Equal(1f, a.volume);

		// The second track goes to channel B. After 1.8 s both channels are near half volume, in
		// the middle of the cross-fade. After another 1.8 s, A has stopped and B holds the new
		// clip at 1.
		manager.PlayBackgroundMusic(Clip("second", 60f));
		Host.Step(0.1f, 18);
		Assert.True(a.isPlaying && b.isPlaying);
		Assert.InRange(a.volume, 0.4f, 0.6f);
		Assert.InRange(b.volume, 0.4f, 0.6f);
		Host.Step(0.1f, 18);
		Assert.False(a.isPlaying);
		Assert.Equal("second", b.clip.name);
		Assert.Equal(1f, b.volume);
	}

	[Fact]
	public void VoicesPlayFadeAndStopAndAreNotQueued()
	{
		AudioManager manager = AudioManager.Instance;
		manager.masterVolume = 0.5f;
		// The voice volume is masterVolume 0.5 times the requested 0.8, which gives the expected
		// 0.4.
		manager.PlayVoices(Clip("hello", 10f), 0.8f, 1f);
		// This call is dropped while hello still plays, because voices are not queued, so the clip
		// stays hello.
		manager.PlayVoices(Clip("dropped", 10f), 1f, 1f);
		Assert.True(manager.isVoicesPlaying);
		Assert.Equal("hello", manager.voicesAudioSource.clip.name);
		Assert.Equal(0.4f, manager.voicesAudioSource.volume, 3);

		manager.SetVoicesVolume(0f, 1f);
		Host.Step(0.1f, 11);
		Assert.Equal(0f, manager.voicesAudioSource.volume);
		// Stopping after the fade to 0 clears isVoicesPlaying.
		manager.StopVoices();
		Assert.False(manager.isVoicesPlaying);
	}

	[Fact]
	public void ResumeGoesOnWithWhatPauseHeldAndLeavesFinishedSoundsSilent()
	{
		AudioManager manager = AudioManager.Instance;
		AudioSource held = manager.PlaySound(Clip("long", 10f), "SFX");
		AudioSource done = manager.PlaySound(Clip("short", 0.2f), "SFX");
		manager.PlayVoices(Clip("line", 0.2f), 1f, 1f);
		manager.PlayBackgroundMusic(Clip("music", 60f));
		manager.StopBackgroundMusic();
		// 4 s of stepping lets both 0.2 s clips run out while the 10 s clip reaches 4 s. The music
		// was already stopped before this.
		Host.Step(0.1f, 40);

		manager.Pause();
		// Half a second passes while paused. The held clip must not advance, so it resumes at 4 s,
		// and sounds that had finished must not restart.
		Host.Step(0.1f, 5);
		manager.Resume();
		Assert.True(held.isPlaying);
		Assert.Equal(4f, held.time, 2);
		Assert.False(done.isPlaying);
		Assert.False(manager.isVoicesPlaying);
		Assert.False(manager.backgroundAudioSourceA.isPlaying);
	}

	[Fact]
	public void PoolPrefersAnIdleSourceAndReusesTheOldestWhenAllAreBusy()
	{
		AudioManager manager = AudioManager.Instance;
		AudioSource first = manager.PlaySound(Clip("long", 10f), "SFX");
		AudioSource second = manager.PlaySound(Clip("short", 0.2f), "SFX");
		Assert.NotSame(first, second);
		// After 0.3 s the 0.2 s clip has ended, which makes second the idle source the pool hands
		// out next.
		Host.Step(0.1f, 3);

		Assert.Same(second, manager.PlaySound(Clip("next", 10f), "SFX"));
		// Both sources are busy now, so the pool reuses first, the one started longest ago, and
		// restarts it on the new clip.
		AudioSource reused = manager.PlaySound(Clip("last", 10f), "SFX");
		Assert.Same(first, reused);
		Assert.Equal("last", reused.clip.name);
		Assert.True(reused.isPlaying);
	}

	[Fact]
	public void MuteSilencesEverythingIsSavedAndUnMuteRestores()
	{
		AudioManager manager = AudioManager.Instance;
		manager.PlayBackgroundMusic(Clip("music", 60f));
		manager.PlayVoices(Clip("voice", 60f), 1f, 1f);
		AudioSource sfx = manager.PlaySound(Clip("sfx", 60f), "SFX");
		manager.Mute();
		Assert.True(manager.backgroundAudioSourceA.mute && manager.voicesAudioSource.mute && sfx.mute);
		// Mute is also persisted through PersistenceManager under the mute key.
		Assert.True(PersistenceManager.GetBool(AudioManagerDefs.AUDIO_MUTE_PLAYERPREF));

		// Object.Destroy takes effect at the end of a frame, so one step is needed before Instance
		// returns a fresh manager. The new manager must read the saved mute state and apply it to
		// music and sounds started afterwards.
		Object.Destroy(manager.gameObject);
		Host.Step();
		manager = AudioManager.Instance;
		Assert.True(manager.isMute);
		manager.PlayBackgroundMusic(Clip("music", 60f));
		Assert.True(manager.backgroundAudioSourceA.mute);
		Assert.True(manager.PlaySound(Clip("sfx", 60f), "SFX").mute);

		MuteButtonView view = new GameObject("Mute").AddComponent<MuteButtonView>();
		view.muteSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		view.unMuteSprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
		view.icon = view.gameObject.AddComponent<Image>();
		// While muted, the button shows unMuteSprite. After UnMute it shows muteSprite.
		view.SetupButton(manager.isMute);
		Assert.Same(view.unMuteSprite, view.icon.overrideSprite);

		manager.UnMute();
		Assert.False(manager.backgroundAudioSourceA.mute);
		Assert.False(PersistenceManager.GetBool(AudioManagerDefs.AUDIO_MUTE_PLAYERPREF));
		view.SetupButton(manager.isMute);
		Assert.Same(view.muteSprite, view.icon.overrideSprite);
	}

	[Fact]
	public void SceneCuesPlayByIdAndLayersBuildUp()
	{
		// The per-scene audio object holds one cue and a layered group with two clips. A single
		// step after setup lets them start.
		MKBScene scene = new GameObject("Scene").AddComponent<MKBScene>();
		GameObject audio = new GameObject("Audio");
		audio.transform.SetParent(scene.transform);
		AudioManagerPerScene perScene = audio.AddComponent<AudioManagerPerScene>();
		PlayAudioId init = new GameObject("Init").AddComponent<PlayAudioId>();
		init.transform.SetParent(audio.transform);
		init.audioId = AudioIdsConst.ON_TOOLS_SCENE_INIT;
		init.audioClip = Clip("init", 10f);
		AudioGroupLayered layered = new GameObject("Layers").AddComponent<AudioGroupLayered>();
		layered.transform.SetParent(audio.transform);
		layered.config = new AudioGroupConfig(AudioGroupConst.AUDIOGROUP_CUSTOMERS_LAYERED, 1, 1f, 1f);
		layered.layers = new[] { Clip("drums", 30f), Clip("bass", 30f) };
		Host.Step();

		// The test expects the cue set up above to answer to Scene_Init. An unknown id plays
		// nothing, so exactly one source in the first group ends up playing.
		scene.PlayAudio("Scene_Init");
		scene.PlayAudio("NoSuchId");
		AudioSource[] sfx = AudioManager.Instance.audioGroups[0].GetComponentsInChildren<AudioSource>();
		AudioSource playing = sfx.Single(s => s.isPlaying);
		Assert.Equal("init", playing.clip.name);
		scene.StopAudio("Scene_Init");
		Assert.False(playing.isPlaying);

		AudioSource drums = Layer(layered, "drums");
		AudioSource bass = Layer(layered, "bass");
		// All layers start together, looped and silent. One AddAudioLayer call raises drums to 1
		// within 1.1 s while bass stays at 0.
		Assert.True(drums.isPlaying && bass.isPlaying && drums.loop);
		Assert.Equal(0f, drums.volume);
		Assert.Same(perScene, scene.GetAudioManagerPerScene());
		scene.GetAudioManagerPerScene().AddAudioLayer();
		Host.Step(0.1f, 11);
		Assert.Equal(1f, drums.volume);
		Assert.Equal(0f, bass.volume);

		// Going home, the scene fades the layered group out through the AudioManager.
		AudioManager.Instance.SetGroupVolume(AudioGroupConst.AUDIOGROUP_ESCAPARATE_LAYERED, 0f, 1f);
		Host.Step(0.1f, 11);
		Assert.Equal(0f, drums.volume);
		// Host.Exceptions collects errors thrown while stepping, and none may have been raised.
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void AButtonSoundClickPlaysItsClipBeforeTheListeners()
	{
		GameObject go = new GameObject("Button");
		ButtonSound button = go.AddComponent<ButtonSound>();
		// The PlayAudioFromAnim is not added here, so it is expected to arrive with ButtonSound.
		PlayAudioFromAnim sound = go.GetComponent<PlayAudioFromAnim>();
		sound.audioClip = Clip("click", 1f);
		bool heardFirst = false;
		// The listener records whether an SFX source is already playing when it runs. A true
		// result shows the click clip started before the listeners were invoked.
		button.onClick.AddListener(() => heardFirst = AudioManager.Instance.audioGroups[0].GetComponentsInChildren<AudioSource>().Any(s => s.isPlaying));
		Host.Step();

		Host.Click(go);
		Assert.True(heardFirst);
	}

	[Fact]
	public void MusicPlayerFadesFromOneClipToTheNext()
	{
		GameObject go = new GameObject("MusicPlayer");
		// The object stays inactive until both sources are assigned.
		go.SetActive(false);
		MusicPlayer player = go.AddComponent<MusicPlayer>();
		player.audioSourceA = go.AddComponent<AudioSource>();
		player.audioSourceB = go.AddComponent<AudioSource>();
		go.SetActive(true);

		player.PlayMusic(Clip("theme", 60f));
		// 1.1 s after the first clip starts, channel A is at 0.5, which is the top volume this
		// player reaches in the test.
		Host.Step(0.1f, 11);
		Assert.Equal(0.5f, player.audioSourceA.volume);

		player.PlayMusic(Clip("chase", 60f));
		// Half a second into the switch, both channels sit between 0.2 and 0.3. After 1.1 s in
		// total, A has stopped and B plays chase at 0.5.
		Host.Step(0.1f, 5);
		Assert.InRange(player.audioSourceA.volume, 0.2f, 0.3f);
		Assert.InRange(player.audioSourceB.volume, 0.2f, 0.3f);
		Host.Step(0.1f, 6);
		Assert.False(player.audioSourceA.isPlaying);
		Assert.Equal("chase", player.audioSourceB.clip.name);
		Assert.Equal(0.5f, player.audioSourceB.volume);
	}

	[Fact]
	public void AOneShotFollowsTheSfxVolumePausesAndDestroysItself()
	{
		GameObject holder = new GameObject("Holder");
		// The one-shot adds its AudioSource to the given holder object.
		Sound sound = SingletonGameObject<SoundManager>.Instance.PlaySound(Clip("ding", 1f), 0f, holder);
		AudioSource source = holder.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		Assert.Equal(1f, source.volume);

		// Setting sfxVolume changes the already playing source at once, without a step.
		SingletonGameObject<Persistence>.Instance.sfxVolume = 0.3f;
		Assert.Equal(0.3f, source.volume);

		// 0.5 s plays, then 2 s pass while the application is paused. The sound neither advances
		// nor is destroyed, so on resume its time is still 0.5 s.
		Host.Step(0.1f, 5);
		Host.ApplicationPause(true);
		Host.Step(0.1f, 20);
		Assert.False(source.isPlaying);
		Assert.True(sound != null);
		Host.ApplicationPause(false);
		Assert.Equal(0.5f, source.time, 2);

		// 0.7 s more takes the 1 s clip past its end. The Sound, its AudioSource and its entry in
		// sounds are then gone. The checks use == null because Unity's overloaded operator reports
		// destroyed objects as null.
		Host.Step(0.1f, 7);
		Assert.True(sound == null);
		Assert.True(holder.GetComponent<AudioSource>() == null);
		Assert.Empty(SingletonGameObject<SoundManager>.Instance.sounds);
	}

	[Fact]
	public void AVolumeChangeIsSavedUnderTheAppsKeyBeforeItIsHeardAndOnlyWhenItChanges()
	{
		Persistence persistence = SingletonGameObject<Persistence>.Instance;
		// The key is the private static appId, read through reflection, followed by .musicVolume.
		string key = typeof(Persistence).GetField("appId", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) + ".musicVolume";
		float heard = -1f;
		// The handler reads the stored value back, so heard shows what had been saved when the
		// event fired.
		persistence.OnMusicVolumeChange += v => heard = PlayerPrefs.GetFloat(key, -2f);
		// Assigning the current value fires nothing, so heard stays -1. A new value is saved
		// before the event fires, so the handler reads 0.2 rather than the -2 fallback.
		persistence.musicVolume = persistence.musicVolume;
		Assert.Equal(-1f, heard);
		persistence.musicVolume = 0.2f;
		Assert.Equal(0.2f, heard);
	}
}
