// Stand-in for the Unity engine: objects, components and the transform hierarchy.
// Only what the game's scripts use, with the run-time behaviour they rely on (see EngineStandIn.Engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; } = "";

		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static void DontDestroyOnLoad(Object obj) => Engine.Keep(obj);

		/// <summary>
		/// This stub ignores position and rotation and returns an unmoved copy, unlike Unity, which
		/// places the copy at them.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original);

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
			GameObject copy = Engine.Clone(source, out Dictionary<Object, Object> map);
			return (T)map[original];
		}

		internal Object ShallowCopy() => (Object)MemberwiseClone();

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public override string ToString() => name;
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public string tag { get => owner.tag; set => owner.tag = value; }
		public override string name { get => owner.name; set => owner.name = value; }

		public T GetComponent<T>() => owner.GetComponent<T>();
		public Component GetComponent(Type type) => owner.GetComponent(type);
		public void SendMessage(string methodName) => owner.SendMessage(methodName);
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool prefab, kept;
		internal long order;
		internal Transform transformComponent;

		public string tag = "Untagged";

		public GameObject() : this("GameObject") { }

		public GameObject(string name)
		{
			this.name = name;
			// Every object gets a RectTransform in this stub, unlike Unity, which gives a plain
			// Transform outside UI.
			transformComponent = new RectTransform();
			transformComponent.owner = this;
			components.Add(transformComponent);
			Engine.Register(this);
		}

		public Transform transform => transformComponent;
		public GameObject gameObject => this;
		public bool activeSelf => activeSelfFlag;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (!t.owner.activeSelfFlag) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			// This stub only awakes new scripts here and calls neither OnEnable nor OnDisable,
			// unlike Unity.
			if (value) Engine.AwakeHierarchy(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.owner = this;
			components.Add(component);
			Engine.ComponentAdded(component);
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

		public Component[] GetComponentsInChildren(Type type) =>
			Engine.Hierarchy(this).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();

		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (Component component in components.ToList())
				received |= Engine.Call(component, methodName);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Engine.FindAll(tag).FirstOrDefault();

		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.FindAll(tag).ToArray();
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value, true);
		}

		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// worldPositionStays is ignored in this stub, unlike Unity, which adjusts the local
		/// position to keep the world one.
		/// </summary>
		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		/// <summary>Height follows the text laid out in this object, like a content size fitter.</summary>
		public Rect rect
		{
			get
			{
				float height = sizeDelta.y;
				UI.Text text = owner.GetComponent<UI.Text>();
				if (text != null) height = new TextGenerator().GetPreferredHeight(text.text, text.GetGenerationSettings(sizeDelta));
				return new Rect(0, 0, sizeDelta.x, height);
			}
		}
	}
}
