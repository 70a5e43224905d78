/*
 * Holds one composite entry's references: event trigger, object, background, icon, and name and
 * stack labels, plus an assigned index.
 */
using UnityEngine;

public class CompositeController : MonoBehaviourEx {

	public int index
	{
		get;
		set;
	}
	public UIEventTrigger eventTrigger;
	public GameObject go;
	public UISprite bg;
	public UISprite icon;
	public UILabel name;
	public UILabel stack;

}
