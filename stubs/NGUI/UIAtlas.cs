// Stands in for NGUI: UIAtlas, the sheet of images that sprites name by spriteName. The art is not here; an atlas
// holds the names of its sprites (set from the prefab).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<string> spriteNames = new List<string>();

	/// <summary>The names of the atlas's sprites that begin with the prefix, in order.</summary>
	public List<string> GetListOfSprites(string match)
	{
		List<string> list = new List<string>();
		foreach (string s in spriteNames)
			if (string.IsNullOrEmpty(match) || s.StartsWith(match)) list.Add(s);
		return list;
	}
}
