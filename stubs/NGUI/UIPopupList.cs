// Stands in for NGUI: UIPopupList, a drop-down list of items, each with an optional data object. Setting value
// selects an item and runs onChange with UIPopupList.current set; DeleteItem takes an item out and tells
// onDelete (the list's delete button).
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	public delegate void DeleteCallback(string value);

	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<object> itemData = new List<object>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public DeleteCallback onDelete;

	[SerializeField] string mSelectedItem;
	object mData;

	public string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			int index = value != null ? items.IndexOf(value) : -1;
			mData = index >= 0 && index < itemData.Count ? itemData[index] : null;
			UIPopupList previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}

	/// <summary>The data object of the selected item.</summary>
	public object data { get { return mData; } }

	public void Clear()
	{
		items.Clear();
		itemData.Clear();
	}

	public void AddItem(string text)
	{
		AddItem(text, null);
	}

	public void AddItem(string text, object data)
	{
		items.Add(text);
		itemData.Add(data);
	}

	/// <summary>Takes the item out of the list and tells onDelete.</summary>
	public void DeleteItem(string text)
	{
		int index = items.IndexOf(text);
		if (index < 0) return;
		items.RemoveAt(index);
		if (index < itemData.Count) itemData.RemoveAt(index);
		if (onDelete != null) onDelete(text);
	}
}
