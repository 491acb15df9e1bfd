// Stand-in for part of Unity's UI package (UnityEngine.UI) and its events, which cannot be had here:
// the Text that scripts write and the Button whose OnClick list the player presses.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (UnityAction call in calls) call(); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; }
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
	}
}
