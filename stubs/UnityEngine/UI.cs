// Stands in for the Unity engine's UI module, which is not on these machines: a text and a toggle,
// drawn nowhere.
using System;

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class Toggle : Component
	{
		private bool on;

		public event Action<bool> onValueChanged;

		/// <summary>
		/// A change fires the onValueChanged listeners.
		/// </summary>
		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				on = value;
				onValueChanged?.Invoke(value);
			}
		}
	}
}
