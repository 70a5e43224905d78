/*
 * Shows floating HUD numbers drawn from an object pool built in Start from hudNumberObject.
 * GetNumber hands out an entry that lives for one second and tracks it in numberList. Each frame,
 * Update counts the lifetimes down, and StoreNumber returns expired entries to the pool.
 */
using System;
using System.Collections.Generic;
using ResourceManagement;
using UnityEngine;

public class UIHUD : UIController
{
	public class NumberInfo
	{
		public float showTime;

		public GameObject number;

		public UILabel label;

		public UISprite sprite;
	}

	public GameObject hudObject;

	public GameObject hudNumberObject;

	public GameObjectPool hudNumberPool;

	private List<UIHUD.NumberInfo> numberList = new List<UIHUD.NumberInfo>();

	private void Start()
	{
		this.hudNumberPool = new GameObjectPool(this.hudNumberObject, Vector3.zero, Quaternion.identity);
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		// StoreNumber removes the entry from numberList, which shifts the next entry into slot i.
		// The i-- makes sure that entry is checked too.
		for (int i = 0; i < this.numberList.Count; i++)
		{
			this.numberList[i].showTime -= deltaTime;
			if (this.numberList[i].showTime <= 0f)
			{
				this.StoreNumber(this.numberList[i]);
				i--;
			}
		}
	}

	protected override void OnLoadComplete()
	{
		// Cancels the UI root's scale: with a root scale of 0.002 this object gets scale 500, so
		// the HUD works in world units.
		base.transform.localScale = Vector3.one * (1f / UIRoot.list[0].transform.localScale.x);
		this.hudObject.gameObject.SetActive(false);
		this.hudNumberObject.gameObject.SetActive(false);
	}

	/// <summary>
	/// The label and sprite start hidden, and the caller decides which one to show.
	/// </summary>
	public UIHUD.NumberInfo GetNumber()
	{
		UIHUD.NumberInfo numberInfo = new UIHUD.NumberInfo();
		numberInfo.showTime = 1f;
		numberInfo.number = this.hudNumberPool.New();
		numberInfo.number.SetActive(true);
		UILabel[] componentsInChildren = numberInfo.number.GetComponentsInChildren<UILabel>(true);
		if (componentsInChildren != null)
		{
			numberInfo.label = componentsInChildren[0];
			numberInfo.label.gameObject.SetActive(false);
		}
		UISprite[] componentsInChildren2 = numberInfo.number.GetComponentsInChildren<UISprite>(true);
		if (componentsInChildren2 != null)
		{
			numberInfo.sprite = componentsInChildren2[0];
			numberInfo.sprite.gameObject.SetActive(false);
		}
		this.numberList.Add(numberInfo);
		return numberInfo;
	}

	public void StoreNumber(UIHUD.NumberInfo info)
	{
		info.number.transform.parent = base.transform;
		if (info.label)
		{
			info.label.gameObject.SetActive(false);
		}
		if (info.sprite)
		{
			info.sprite.gameObject.SetActive(false);
		}
		this.hudNumberPool.Store(info.number);
		this.numberList.Remove(info);
	}

	public void ClearHUDNumber()
	{
		// The count is read once and index 0 is stored each pass, because every StoreNumber call
		// shrinks the list.
		for (int i = this.numberList.Count, j = 0; j < i; j++)
		{
			this.StoreNumber(this.numberList[0]);
		}
	}
}
