// Stand-in for the engine's InputField: its text, shown in its text component, and its events.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[SerializeField]
		string textValue = "";

		public OnChangeEvent onValueChanged = new OnChangeEvent();
		public SubmitEvent onEndEdit = new SubmitEvent();
		public int characterLimit;
		public Text textComponent;

		/// <summary>
		/// A new text, cut to characterLimit when that is above 0, is shown in textComponent and
		/// raises onValueChanged; null is "".
		/// </summary>
		public string text
		{
			get { return textValue; }
			set
			{
				string newText = value ?? "";
				if (characterLimit > 0 && newText.Length > characterLimit)
				{
					newText = newText.Substring(0, characterLimit);
				}
				if (newText == textValue)
				{
					return;
				}
				textValue = newText;
				if (textComponent != null)
				{
					textComponent.text = newText;
				}
				onValueChanged.Invoke(newText);
			}
		}
	}
}
