/*
 * Shared construction helpers for the scene builders. They create GameObjects, either plain or
 * with a RectTransform, attach UI parts and prefab-style sprite objects, and fill component fields
 * by reflection so that non-public fields can be set. Sprites and audio clips are cached by name
 * in two static dictionaries, so every request for the same name returns the same instance for the
 * life of the process. The helpers build on each other: Button uses Ui and Text, while Transition
 * and Sound use Set.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small helpers the scene builders share: objects, UI parts, placeholders and field setting.
/// </summary>
static class B
{
	static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
	static readonly Dictionary<string, AudioClip> clips = new Dictionary<string, AudioClip>();

	public static GameObject Go(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// Passing worldPositionStays false keeps the local position, rotation and scale as
		// created, instead of preserving world placement under the new parent.
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	public static GameObject Ui(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		return go;
	}

	static FieldInfo Field(Type type, string field)
	{
		// Walks from the type up through each base type with DeclaredOnly, because GetField on a
		// derived type does not return a private field declared on a base class. Throws
		// MissingFieldException when no level declares the name.
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null)
				return f;
		}
		throw new MissingFieldException(type.Name, field);
	}

	public static void Set(object target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
	}

	public static Sprite Sprite(string name)
	{
		if (!sprites.TryGetValue(name, out Sprite s))
			sprites[name] = s = new Sprite(name);
		return s;
	}

	/// <summary>
	/// length matters only on the first call for a name: a later Clip("X", 60) after Clip("X")
	/// returns the 1-second clip already cached.
	/// </summary>
	public static AudioClip Clip(string name, float length = 1)
	{
		if (!clips.TryGetValue(name, out AudioClip c))
			clips[name] = c = new AudioClip(name, length);
		return c;
	}

	public static GameObject Prefab(string name)
	{
		return Go(name, Engine.PrefabRoot);
	}

	/// <summary>A world object with a SpriteRenderer showing a placeholder of its name; a prefab unless a parent is given.</summary>
	public static GameObject SpriteObject(string name, Transform parent = null, string tag = null)
	{
		GameObject go = Go(name, parent ?? Engine.PrefabRoot);
		go.AddComponent<SpriteRenderer>().sprite = Sprite(name);
		if (tag != null)
			go.tag = tag;
		return go;
	}

	public static Text Text(string name, Transform parent, string content = "")
	{
		Text text = Ui(name, parent).AddComponent<Text>();
		text.text = content;
		return text;
	}

	public static Image Image(string name, Transform parent, Sprite s = null)
	{
		Image image = Ui(name, parent).AddComponent<Image>();
		image.sprite = s;
		return image;
	}

	public static Button Button(string name, Transform parent, UnityAction onClick = null)
	{
		GameObject go = Ui(name, parent);
		go.AddComponent<Image>();
		Button button = go.AddComponent<Button>();
		Text("Text", go.transform, name);
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	public static Transition Transition(GameObject go)
	{
		Transition t = go.AddComponent<Transition>();
		Set(t, "playOnAwake", false);
		Set(t, "duration", 0.3f);
		Set(t, "realTime", true);
		return t;
	}

	public static SoundManager Sound(GameObject go, params string[] clipNames)
	{
		SoundManager sound = go.AddComponent<SoundManager>();
		sound.soundClips = new List<SoundClip>();
		foreach (string n in clipNames)
			sound.soundClips.Add(new SoundClip { name = n, clip = new List<AudioClip> { Clip(n) }, pitch = 1, volume = 1, soundType = SoundType.sfx });
		Set(sound, "playOnAwake", false);
		return sound;
	}
}
