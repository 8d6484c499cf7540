using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using com.CYNORIX.GameManagerFramework.Base;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and its own saved-data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	readonly List<TestServer> servers = new List<TestServer>();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("STANDIN_PERSISTENT_DATA", dataPath);
		Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", null);
		Host.Reset();
		// The SDK stand-ins keep what a test's own calls set: each test starts unpaid and unfilled.
		IAP.TestReset();
		SponsorPayManager.TestSetFill(false);
		GAdsLibManager.TestReset();
		com.adjust.sdk.Adjust.Sent.Clear();
		GameAnalyticsSDK.GameAnalytics.Sent.Clear();
		// Each test is a new run: the statics of the last one (exec values, a quit, the user data caches) are gone.
		const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
		((IDictionary)typeof(PersistenceManager).GetField("_execValues", Static).GetValue(null)).Clear();
		typeof(AudioManager).GetField("isQuit", Static).SetValue(null, false);
		foreach (Type t in new[] { typeof(UserDataController), typeof(VideoSessionDataController) })
		{
			t.GetField("_loaded", Static).SetValue(null, false);
		}
		typeof(UserDataController).GetField("_userData", Static).SetValue(null, null);
		typeof(VideoSessionDataController).GetField("videoSessionData", Static).SetValue(null, new Dictionary<string, int>());
	}

	public virtual void Dispose()
	{
		Host.Reset();
		foreach (TestServer server in servers) server.Dispose();
		Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", null);
	}

	/// <summary>The text of a bundled data file in Resources.</summary>
	protected static string Bundled(string file)
	{
		return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file));
	}

	/// <summary>The analytics entry point with empty Adjust and GameAnalytics prefabs (no trackers).</summary>
	protected static AnalyticsManager BuildAnalytics()
	{
		GameObject go = new GameObject("AnalyticsManager");
		go.SetActive(false);
		AnalyticsManager analytics = go.AddComponent<AnalyticsManager>();
		analytics.adjustPrefab = Host.MakePrefab(new GameObject("Adjust"));
		analytics.gameAnalyticsPrefab = Host.MakePrefab(new GameObject("GameAnalytics"));
		go.SetActive(true);
		Assert.Same(analytics, AnalyticsManager.GetInstance());
		return analytics;
	}

	/// <summary>The payments manager with the bundled paymentsConfig.json and its store pop-up manager.</summary>
	protected static PaymentsManager BuildPayments()
	{
		PaymentsConfigAsset config = ScriptableObject.CreateInstance<PaymentsConfigAsset>();
		config.localConfig = new TextAsset(Bundled("paymentsConfig.json"));
		GameObject go = new GameObject("PaymentsManager");
		go.SetActive(false);
		PaymentsManager payments = go.AddComponent<PaymentsManager>();
		payments.localConfig = config;
		payments.currentVersionConfig = ScriptableObject.CreateInstance<PaymentsVersionDataConfigAsset>();
		payments.currentVersionConfig.defaultConfig = config.localConfig;
		payments.paymentPopUpManager = go.AddComponent<PaymentPopUpManager>();
		go.SetActive(true);
		Assert.Same(payments, PaymentsManager.Instance);
		return payments;
	}

	/// <summary>A camera that maps screen pixels 1:1 onto world units.</summary>
	protected static void PixelCamera()
	{
		GameObject go = new GameObject("Camera");
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 384;
		go.transform.position = new Vector3(512, 384, -10);
	}

	/// <summary>Presses go at from and drags it to to, where the finger stays down.</summary>
	protected static void DragObject(GameObject go, Vector2 from, Vector2 to)
	{
		Host.PointerDown(go, from);
		Input.HostSetMouse(to, true);
		Host.Drag(go, from, to, 4);
		Host.Step();
	}

	/// <summary>A 2x2 sprite pivoted at its centre.</summary>
	protected static Sprite NewSprite()
	{
		return Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
	}

	protected static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	protected static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}

	protected static AnimationClip Clip(string name, float seconds)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.SetLength(seconds);
		return clip;
	}

	/// <summary>A pop-up layer prefab: CanvasGroup, Animation with 0.5 s in/out clips, and an optional extra component.</summary>
	protected static PopUpLayer LayerPrefab(string name, Type extra = null)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		go.AddComponent<RectTransform>();
		go.AddComponent<CanvasGroup>();
		go.AddComponent<Animation>();
		PopUpLayer layer = go.AddComponent<PopUpLayer>();
		SetField(layer, "doInClip", Clip(name + "_in", 0.5f));
		SetField(layer, "doOutClip", Clip(name + "_out", 0.5f));
		if (extra != null)
		{
			Component c = go.AddComponent(extra);
			FieldInfo text = extra.GetField("mensaje");
			if (text != null) text.SetValue(c, Child(go, "Text").AddComponent<Text>());
		}
		Host.MakePrefab(go);
		return layer;
	}

	protected static PopUpGroupAsset Group(string id, bool exclusive, params PopUpLayer[] layers)
	{
		PopUpGroupAsset group = ScriptableObject.CreateInstance<PopUpGroupAsset>();
		group.id = id;
		group.exclusive = exclusive;
		foreach (PopUpLayer l in layers) group.prefab.Add(new PopUpGroupData { popupPrefab = l, below = PopUpBlock.DISABLED });
		return group;
	}

	protected static PopUpsManager Popups(GameObject parent, params PopUpGroupAsset[] groups)
	{
		GameObject go = Child(parent, "PopUps");
		go.SetActive(false);
		PopUpsManager manager = go.AddComponent<PopUpsManager>();
		GameObject main = Child(go, "MainLayer");
		main.AddComponent<CanvasGroup>();
		manager.mainLayer = main.AddComponent<PopUpLayer>();
		manager.mainLayer.manager = manager;
		manager.placeholder = Child(go, "Placeholder").AddComponent<RectTransform>();
		manager.popUps.AddRange(groups);
		go.SetActive(true);
		return manager;
	}

	/// <summary>The GUI with its two promo buttons and a pop-up manager over groups, inactive for the caller to finish.</summary>
	protected static GUIControl Gui(params PopUpGroupAsset[] groups)
	{
		GameObject root = new GameObject("GUI");
		root.SetActive(false);
		GUIControl gui = root.AddComponent<GUIControl>();
		gui.moreAppsBtn = Child(root, "MoreApps").transform;
		gui.ingamePromoBtn = Child(root, "IngamePromo").transform;
		gui.popupManager = Popups(root, groups);
		return gui;
	}

	/// <summary>The pop-up group the GUI has open once it is done with what it was asked to show.</summary>
	protected static string Opened()
	{
		PopUpsManager popups = GUIControl.Instance.popupManager;
		Assert.True(Host.RunUntil(() => popups.currentGroup != null && popups.nextGroup == null && popups.intentions.Count == 0 && popups.state == PopUpsManagerState.IDLE, 3f));
		return popups.currentGroup.id;
	}

	/// <summary>Loads a level whose scene object holds an MKBScene (and what build adds) through the GameManager, until it has started.</summary>
	protected static void LoadScene(string name, Action<GameObject> build = null)
	{
		Host.RegisterScene(name, () =>
		{
			GameObject scene = new GameObject(name);
			scene.SetActive(false);
			scene.AddComponent<MKBScene>();
			if (build != null) build(scene);
			scene.SetActive(true);
		});
		SingletonGameObject<GameManager>.Instance.LoadLevel(name);
		Assert.True(Host.RunUntil(() => !SingletonGameObject<GameManager>.Instance.isLoading, 1f, 0.01f));
	}

	/// <summary>Starts a local HTTP server that STANDIN_HTTP_SERVER points at; it is closed in Dispose.</summary>
	protected TestServer StartServer()
	{
		TestServer server = new TestServer();
		servers.Add(server);
		return server;
	}

	/// <summary>
	/// Serves Files (path without query -> body; anything else is a 404) on a free 127.0.0.1 port and records each path and query.
	/// </summary>
	protected sealed class TestServer : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
		public readonly List<string> Requests = new List<string>();
		public readonly string Url;

		internal TestServer()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
			probe.Stop();
			listener.Prefixes.Add(Url);
			listener.Start();
			Environment.SetEnvironmentVariable("STANDIN_HTTP_SERVER", Url);
			new Thread(Listen) { IsBackground = true }.Start();
		}

		void Listen()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				byte[] body;
				lock (Files)
				{
					Requests.Add(context.Request.Url.PathAndQuery);
					Files.TryGetValue(context.Request.Url.AbsolutePath, out body);
				}
				context.Response.StatusCode = body == null ? 404 : 200;
				if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
		}

		/// <summary>Serves body at path; null makes it a 404 again.</summary>
		public void Serve(string path, byte[] body)
		{
			lock (Files)
			{
				if (body == null) Files.Remove(path);
				else Files[path] = body;
			}
		}

		/// <summary>Serves text (UTF-8) at path.</summary>
		public void Serve(string path, string text)
		{
			Serve(path, Encoding.UTF8.GetBytes(text));
		}

		// The variable keeps pointing here, so requests now fail to connect.
		public void Dispose()
		{
			listener.Close();
		}
	}
}
