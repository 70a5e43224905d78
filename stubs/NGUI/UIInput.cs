// Stands in for NGUI: UIInput, a text field. Its label shows the value (or defaultText while it is empty, stars
// for a password); setting value runs onChange and Submit runs onSubmit, with UIInput.current set to the input.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType
	{
		Standard,
		AutoCorrect,
		Password,
	}

	public enum KeyboardType
	{
		Default = 0,
		ASCIICapable = 1,
		NumbersAndPunctuation = 2,
		URL = 3,
		NumberPad = 4,
		PhonePad = 5,
		NamePhonePad = 6,
		EmailAddress = 7,
	}

	public static UIInput current;

	public UILabel label;
	public InputType inputType = InputType.Standard;
	public KeyboardType keyboardType = KeyboardType.Default;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText;

	bool mSelected;

	/// <summary>The text that the label shows while the value is empty; at first the label's own text.</summary>
	public string defaultText
	{
		get
		{
			if (mDefaultText == null) mDefaultText = label != null ? label.text : "";
			return mDefaultText;
		}
		set
		{
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			// The default text is read from the label before the label first shows a value.
			string dt = defaultText;
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			Run(onChange);
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; }
	}

	void UpdateLabel()
	{
		if (label == null) return;
		if (string.IsNullOrEmpty(mValue)) label.text = defaultText;
		else if (inputType == InputType.Password) label.text = new string('*', mValue.Length);
		else label.text = mValue;
	}

	/// <summary>The user's enter: runs onSubmit.</summary>
	public void Submit()
	{
		Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = previous;
		}
	}
}
