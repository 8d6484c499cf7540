// The start: plays the engine's part. It builds the objects of the scene it starts in, steps
// frames and prints each scene that loads and what the game logs.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class Program
{
	// Scene name -> the component that drives it.
	static readonly Dictionary<string, string> Drivers = new Dictionary<string, string>
	{
		{ "Splash", "Splash" }, { "AppTitlePage", "AppTitlePage" }, { "Home", "Home" },
		{ "HomeCollection", "HomeCollection" }, { "SewingMachine", "SewingMachineScene" },
		{ "KnittingNeedles", "KnittingNeedlesScene" }, { "Amigurumi", "AmigurumiScene" },
		{ "CrossStitch", "CrossStitchScene" }, { "DressUp", "DressUpScene" },
		{ "Escaparate", "EscaparateScene" }, { "Customers", "CustomersScene" },
		{ "TestInApps", "PaymentTestController" }, { "ToolsLauncher", "ToolsLauncherScene" },
	};

	public static int Main(string[] args)
	{
		string scene = args.Length > 0 ? args[0] : "Splash";
		float seconds = args.Length > 1 ? float.Parse(args[1]) : 5f;
		string driver;
		Type type = Drivers.TryGetValue(scene, out driver) ? typeof(Splash).Assembly.GetType(driver) : null;
		if (type == null)
		{
			Console.Error.WriteLine("No driver for scene " + scene + " in this build.");
			return 1;
		}
		Host.RegisterScene(scene, () => Build(type));
		Application.LoadLevel(scene);
		Host.Step();
		Host.RunUntil(() => Host.QuitRequested, seconds);
		return 0;
	}

	// The driver on its own object, each component it references on a child of its own.
	static void Build(Type type)
	{
		Component driver = new GameObject(type.Name).AddComponent(type);
		foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.GetValue(driver) == null)
			{
				GameObject child = new GameObject(field.Name);
				child.transform.SetParent(driver.transform);
				field.SetValue(driver, field.FieldType == typeof(Transform) ? child.transform : child.AddComponent(field.FieldType));
			}
		}
	}
}
