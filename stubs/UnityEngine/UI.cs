// Stand-in for Unity's UI, events, scene management and event system: the members the game's scripts use.
// A button's click comes from the console view (EngineStandIn.ConsoleView) or a test, through onClick.
using System;
using System.Collections.Generic;
using System.Linq;
using EngineStandIn;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1, 1, 1);
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment;

		public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
			new TextGenerationSettings { fontSize = fontSize, generationExtents = extents };
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public struct ColorBlock
	{
		public Color normalColor, highlightedColor, pressedColor, selectedColor, disabledColor;
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
		public ColorBlock colors;
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Scrollbar : Selectable
	{
		public float value;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
		internal abstract UnityEventBase Copy(Func<Delegate, Delegate> remap);
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		/// <summary>Whether a click has anything to call.</summary>
		internal bool HasListeners => listeners.Count > 0;

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToList()) call();
		}

		internal override UnityEventBase Copy(Func<Delegate, Delegate> remap)
		{
			UnityEvent copy = (UnityEvent)MemberwiseClone();
			copy.listeners = listeners.Select(l => (UnityAction)remap(l)).ToList();
			return copy;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		/// <summary>Loads the scene that the example registered under this name, at the end of the frame.</summary>
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);

		public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Nothing of the event system is used; two scripts import the namespace.</summary>
	public class EventSystem : MonoBehaviour
	{
	}
}
