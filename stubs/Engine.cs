// Stand-in for the Unity engine's player loop: scenes, Awake/Start/Update, Instantiate, Destroy, tags.
// Not Unity: a plain loop that does what the game's scripts rely on, for the example and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;

namespace EngineStandIn
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static long counter;
		static string pendingScene;
		static bool building;

		/// <summary>The scene loaded last.</summary>
		public static string ActiveScene { get; private set; } = "";

		/// <summary>Set by Application.Quit; the loop that runs the game stops.</summary>
		public static bool QuitRequested { get; internal set; }

		/// <summary>Exceptions thrown by scripts; like the engine, the loop logs them and goes on.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		/// <summary>Game time of one frame, in seconds.</summary>
		public const float FrameTime = 1f / 30f;

		/// <summary>Registers what a scene holds: the builder creates its objects, as the editor saved them.</summary>
		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		/// <summary>Marks an object as a prefab: kept outside the scene, never found, updated or shown.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			go.prefab = true;
			return go;
		}

		/// <summary>Forgets every object, kept ones too, and the pending work: a fresh start of the program.</summary>
		public static void Reset()
		{
			objects.Clear();
			pendingDestroy.Clear();
			pendingScene = null;
			ActiveScene = "";
			QuitRequested = false;
			Errors.Clear();
			PlayerPrefs.Reload();
		}

		internal static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
			pendingScene = name;
		}

		/// <summary>Runs one frame: Start for new scripts, Update for all, then the scene load and destroys asked for.</summary>
		public static void Frame(float deltaTime = FrameTime)
		{
			Time.deltaTime = deltaTime;
			foreach (Component component in LiveComponents())
			{
				if (!component.awoken || component.started) continue;
				component.started = true;
				Call(component, "Start");
			}
			foreach (Component component in LiveComponents())
				if (component.started) Call(component, "Update");
			foreach (AudioSource source in LiveComponents().OfType<AudioSource>())
				source.Advance(deltaTime);
			EndOfFrame();
		}

		/// <summary>Carries out a scene load and the destroys that are pending.</summary>
		public static void EndOfFrame()
		{
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				foreach (GameObject go in objects.Where(g => !Root(g).kept).ToList()) Remove(go);
				ActiveScene = name;
				long first = counter;
				building = true;
				try { scenes[name](); }
				finally { building = false; }
				foreach (GameObject go in objects.Where(g => g.order >= first).ToList())
					foreach (Component component in go.components) FillSerialized(component, 0);
				foreach (GameObject go in objects.Where(g => g.order >= first).ToList())
					if (!go.destroyed && go.activeInHierarchy && !Root(go).prefab)
						foreach (Component component in go.components.ToList()) Awake(component);
			}
			while (pendingDestroy.Count > 0)
			{
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (obj is GameObject go) Remove(go);
				else if (obj is Component component && !component.destroyed)
				{
					component.owner.components.Remove(component);
					component.destroyed = true;
				}
			}
		}

		/// <summary>The objects of the scene, kept ones included, in hierarchy order: roots as created, then depth first.</summary>
		public static IEnumerable<GameObject> SceneObjects() =>
			objects.Where(g => g.transform.parent == null && !g.prefab).ToList().SelectMany(Hierarchy);

		internal static void Register(GameObject go)
		{
			go.order = counter++;
			objects.Add(go);
		}

		internal static void ComponentAdded(Component component)
		{
			if (!building && component.owner.activeInHierarchy && !Root(component.owner).prefab) Awake(component);
		}

		internal static void AwakeHierarchy(GameObject go)
		{
			if (building || Root(go).prefab) return;
			foreach (GameObject g in Hierarchy(go).ToList())
				if (g.activeInHierarchy)
					foreach (Component component in g.components.ToList()) Awake(component);
		}

		static void Awake(Component component)
		{
			if (component.awoken || component.destroyed) return;
			component.awoken = true;
			Call(component, "Awake");
		}

		/// <summary>Calls a script's method that takes no arguments, if it has one; a throw is logged, as the engine does.</summary>
		internal static bool Call(Component component, string name)
		{
			Type type = component.GetType();
			if (!methods.TryGetValue((type, name), out MethodInfo method))
			{
				for (Type t = type; t != null && method == null; t = t.BaseType)
					method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(type, name)] = method;
			}
			if (method == null) return false;
			try { method.Invoke(component, null); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		/// <summary>Logs a script's exception and keeps it for the tests.</summary>
		public static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.ToString());
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null) pendingDestroy.Add(obj);
		}

		internal static void Keep(Object obj)
		{
			GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
			Root(go).kept = true;
		}

		static void Remove(GameObject go)
		{
			if (go.destroyed) return;
			go.transform.parent?.children.Remove(go.transform);
			foreach (GameObject g in Hierarchy(go).ToList())
			{
				g.destroyed = true;
				foreach (Component component in g.components) component.destroyed = true;
				objects.Remove(g);
			}
		}

		static IEnumerable<Component> LiveComponents() =>
			objects.Where(g => g.activeInHierarchy && !Root(g).prefab).ToList()
				.SelectMany(g => g.components.ToList().Select(c => (g, c)))
				.Where(p => !p.g.destroyed && !p.c.destroyed && p.g.activeInHierarchy).Select(p => p.c);

		internal static IEnumerable<GameObject> FindAll(string tag) =>
			objects.Where(g => g.tag == tag && g.activeInHierarchy && !Root(g).prefab).ToList();

		internal static GameObject Root(GameObject go)
		{
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			return t.gameObject;
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
		}

		/// <summary>Copies an object with its children and scripts; references into the original point at the copy.</summary>
		internal static GameObject Clone(GameObject source, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<GameObject> originals = Hierarchy(source).ToList();
			foreach (GameObject original in originals)
			{
				GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelfFlag = original.activeSelfFlag };
				copy.components.Clear();
				foreach (Component component in original.components)
				{
					Component c = (Component)component.ShallowCopy();
					c.owner = copy;
					c.awoken = c.started = false;
					copy.components.Add(c);
					if (component == original.transform) copy.transformComponent = (Transform)c;
					map[component] = c;
				}
				map[original] = copy;
			}
			foreach (GameObject original in originals)
				foreach (Component component in original.components)
					RemapFields(map[component], map);
			GameObject root = (GameObject)map[source];
			root.transform.parentTransform = null;
			AwakeHierarchy(root);
			return root;
		}

		/// <summary>
		/// Gives the saved fields the values a scene file holds: no null string, list or serializable class,
		/// as the editor's serializer leaves them. Tables, engine objects and private fields stay as they are.
		/// </summary>
		static void FillSerialized(object target, int depth)
		{
			if (depth > 7) return;
			for (Type t = target.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (field.IsInitOnly || field.IsNotSerialized) continue;
					Type type = field.FieldType;
					object value = field.GetValue(target);
					if (type == typeof(string)) value ??= "";
					else if (type.IsArray && IsSerializable(type.GetElementType())) value ??= System.Array.CreateInstance(type.GetElementType(), 0);
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(type.GetGenericArguments()[0]))
						value ??= Activator.CreateInstance(type);
					else if (IsSerializableClass(type))
						value ??= type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
					else continue;
					field.SetValue(target, value);
					if (value is IList list)
						foreach (object item in list) { if (item != null && IsSerializableClass(item.GetType())) FillSerialized(item, depth + 1); }
					else if (IsSerializableClass(type)) FillSerialized(value, depth + 1);
				}
		}

		static bool IsSerializable(Type type) =>
			type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type) || type.IsValueType || IsSerializableClass(type);

		static bool IsSerializableClass(Type type) =>
			type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !typeof(Object).IsAssignableFrom(type) && !typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string);

		static void RemapFields(Object target, Dictionary<Object, Object> map)
		{
			for (Type t = target.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!field.IsInitOnly) field.SetValue(target, Remap(field.GetValue(target), map));
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object obj:
					return map.TryGetValue(obj, out Object copy) ? copy : obj;
				case UnityEventBase unityEvent:
					return unityEvent.Copy(d => d.Target is Object o && map.TryGetValue(o, out Object c) ? Delegate.CreateDelegate(d.GetType(), c, d.Method) : d);
				case System.Array array when !array.GetType().GetElementType().IsPrimitive:
					System.Array arrayCopy = (System.Array)array.Clone();
					for (int i = 0; i < arrayCopy.Length; i++) arrayCopy.SetValue(Remap(arrayCopy.GetValue(i), map), i);
					return arrayCopy;
				case IList list when value.GetType().IsGenericType:
					IList listCopy = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) listCopy.Add(Remap(item, map));
					return listCopy;
				default:
					return value;
			}
		}
	}
}
