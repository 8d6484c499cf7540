/*
 * Drives start-up through the test host, which builds each registered scene when that level loads,
 * then steps simulated time until the GameManager reports the expected level with loading
 * finished. The first test loads Splash and checks that the splash clears the
 * HomeCollectionFirstTime flag, that Splash is followed by AppTitlePage, and that the title then
 * goes to Home. The second sets the static INITIAL_SCENE_HOME_COLLECTION flag so that Splash leads
 * to HomeCollection.
 */
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	static Splash BuildSplash()
	{
		// The Animator is assigned right after AddComponent, so the Splash has its SplashImage
		// before any frame step runs.
		Splash splash = new GameObject("Splash").AddComponent<Splash>();
		splash.SplashImage = new GameObject("SplashImage").AddComponent<Animator>();
		return splash;
	}

	// The level is loaded and the GameManager has finished starting it.
	static bool Ready(string scene, float seconds)
	{
		return Host.RunUntil(() => Application.loadedLevelName == scene && !SingletonGameObject<GameManager>.Instance.isLoading, seconds);
	}

	[Fact]
	public void SplashFadesThenLoadsTheTitleAndTheTitleGoesHome()
	{
		// The flag is set to true beforehand, so the later false reading shows that the splash
		// cleared it.
		PersistenceManager.SaveExecBool("HomeCollectionFirstTime", true);
		Host.RegisterScene("Splash", () => BuildSplash());
		Host.RegisterScene("AppTitlePage", () => new GameObject("Title").AddComponent<AppTitlePage>());
		Application.LoadLevel("Splash");

		// After two 0.5 s steps, only Splash has loaded and the title has not loaded yet.
		Host.Step(0.5f, 2);
		Assert.Equal(new[] { "Splash" }, Host.LoadedScenes);
		Assert.False(PersistenceManager.GetExecBool("HomeCollectionFirstTime"));

		Assert.True(Ready("AppTitlePage", 3f));
		GameManager manager = SingletonGameObject<GameManager>.Instance;
		Assert.IsType<AppTitlePage>(manager.currentScene);

		((AppTitlePage)manager.currentScene).gotoHome();
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Home", 1f));
		Assert.Equal(new[] { "Splash", "AppTitlePage", "Home" }, Host.LoadedScenes);
		Assert.Empty(Host.Exceptions);
	}

	[Fact]
	public void WithTheHomeCollectionFirstItsHomeButtonGoesToTheTitleOnceThenHome()
	{
		// This is a static flag shared by all tests; the finally block resets it so later tests
		// start from the default.
		AppConfig.INITIAL_SCENE_HOME_COLLECTION = true;
		try
		{
			Host.RegisterScene("Splash", () => BuildSplash());
			Application.LoadLevel("Splash");
			Assert.True(Ready("HomeCollection", 3f));

			new GameObject("HomeButton").AddComponent<MainButtonHomeCollection>().goToHome();
			Assert.True(Ready("AppTitlePage", 1f));

			// A second, fresh button goes to Home, while the first press went to the title.
			new GameObject("HomeButton").AddComponent<MainButtonHomeCollection>().goToHome();
			Assert.True(Ready("Home", 1f));
		}
		finally
		{
			AppConfig.INITIAL_SCENE_HOME_COLLECTION = false;
		}
	}
}
