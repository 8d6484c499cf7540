// The start: plays the engine's part. It builds the objects of Splash, the scene the game starts
// in, steps frames and prints each scene that loads and what the game logs.
using System;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0]) : 5f;
		Host.RegisterScene("Splash", () => Build(typeof(Splash)));
		Application.LoadLevel("Splash");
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
