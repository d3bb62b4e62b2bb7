// Stand-in for the Unity engine: UI widgets and events.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public abstract class UnityEventBase
	{
		internal List<UnityAction> l = new List<UnityAction>();
		public void RemoveAllListeners() => l.Clear();
	}
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => l.Add(call);
		public void RemoveListener(UnityAction call) => l.Remove(call);
		public void Invoke() { foreach (var a in l.ToArray()) a(); }
	}
}
namespace UnityEngine.EventSystems { public class UIBehaviour : MonoBehaviour { } }
namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;
	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}
	public class MaskableGraphic : Graphic { }
	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
	}
	public class Image : MaskableGraphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1;
		/// <summary>
		/// Does nothing here; in Unity it resizes the image to its sprite's size.
		/// </summary>
		public void SetNativeSize() { }
	}
	public class Selectable : UIBehaviour { public bool interactable { get; set; } = true; }
	public class Button : Selectable
	{
		public class ButtonClickedEvent : Events.UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}
	public class ScrollRect : UIBehaviour { public Vector2 velocity { get; set; } }
}
