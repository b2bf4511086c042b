using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Blank placeholder objects for the scene builders, made as the Unity editor would: a name, a parent,
/// components, and buttons wired to their handlers.
/// </summary>
public static class Parts
{
	public static GameObject Object(string name, Transform parent, params Type[] components)
	{
		var g = new GameObject(name, components);
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	public static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		return Object(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray());
	}

	public static T Ui<T>(string name, Transform parent) where T : Component
	{
		return Ui(name, parent, typeof(T)).GetComponent<T>();
	}

	public static GameObject Hidden(GameObject g)
	{
		g.SetActive(false);
		return g;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		Text label = Ui<Text>(name, parent);
		label.text = text;
		return label;
	}

	/// <summary>A button with a text label, wired to its handlers (a method of a prefab's part is pointed at the copy's part).</summary>
	public static Button Button(string name, Transform parent, params UnityAction[] calls)
	{
		Button button = Ui<Button>(name, parent);
		Label("Text", button.transform, name);
		foreach (UnityAction call in calls) button.onClick.AddListener(call);
		return button;
	}

	/// <summary>Shows one object and hides another, as a menu button does.</summary>
	public static UnityAction Swap(GameObject show, GameObject hide)
	{
		return () =>
		{
			show.SetActive(true);
			hide.SetActive(false);
		};
	}

	public static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}
}
