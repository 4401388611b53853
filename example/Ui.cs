// What the editor does when it saves a scene: objects, their scripts, texts and buttons, blank art.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Ui
{
	public static GameObject Obj(string name, Transform parent = null, string tag = null, bool active = true)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		if (parent != null) go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	public static T Add<T>(GameObject go, Action<T> set = null) where T : Component, new()
	{
		T component = go.AddComponent<T>();
		set?.Invoke(component);
		return component;
	}

	public static Text Label(string name, Transform parent, string text = "")
	{
		Text label = Add<Text>(Obj(name, parent));
		label.text = text;
		return label;
	}

	/// <summary>A panel: an object with an Image.</summary>
	public static GameObject Panel(string name, Transform parent, bool active = true, string tag = null)
	{
		GameObject go = Obj(name, parent, tag, active);
		Add<Image>(go);
		return go;
	}

	/// <summary>A button with its label as child 0; onClick calls the handler, if one is given.</summary>
	public static Button Button(string name, Transform parent, string label = "", UnityAction onClick = null, string tag = null)
	{
		GameObject go = Panel(name, parent, true, tag);
		Button button = Add<Button>(go);
		Label("Text", go.transform, label);
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}

	/// <summary>A button whose script is wired to its click, as the editor wires OnClick and the like.</summary>
	public static T Button<T>(string name, Transform parent, Func<T, UnityAction> handler, Action<T> set = null, string label = "", string tag = null) where T : Component, new()
	{
		Button button = Button(name, parent, label, null, tag);
		T script = Add(button.gameObject, set);
		button.onClick.AddListener(handler(script));
		return script;
	}

	/// <summary>A button prefab with its label as child 0, whose click calls its script.</summary>
	public static Transform Prefab<T>(string name, Func<T, UnityAction> handler, string tag, Action<T> set = null) where T : Component, new() =>
		EngineStandIn.Engine.MakePrefab(Button(name, null, handler, set, "", tag).gameObject).transform;

	/// <summary>Gives every unset clip, font and sprite field a blank placeholder named after the field; a sound effect's clip (a field named ...Sound) lasts a second, music and ambience a minute.</summary>
	public static T Art<T>(T component) where T : Component
	{
		foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
		{
			if (field.GetValue(component) != null) continue;
			if (field.FieldType == typeof(AudioClip)) field.SetValue(component, new AudioClip(field.Name, field.Name.EndsWith("Sound") ? 1 : 60));
			else if (field.FieldType == typeof(Font)) field.SetValue(component, new Font(field.Name));
			else if (field.FieldType == typeof(Sprite)) field.SetValue(component, new Sprite { name = field.Name });
		}
		return component;
	}
}
