/*
 * Shows a newly obtained warrior: opening loads the effect textures, takes the reward from the
 * first parameter, shows the "new" marker if the warrior is in the mall's new-warrior list, and
 * fills name, line, stars and portrait from the NPC data. Opening also sets step 0, which
 * announces and removes a matching warrior-coin entry. FixedUpdate moves to step 1 after 0.5 s,
 * which plays the hire sound. The tweens cached in OnLoadComplete are replayed by ResetShow, so
 * OnLoadComplete must run before the UI opens.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINewWarrior : UIController
{
	const int max_StarCount = 5;
	const int effectCount = 5;
	public UITexture warriorPic;
	public UILabel label_Name;
	public UILabel label_Talk;
	public UITexture[] texture_GetNewWarriorEffect;
	/// <summary>
	/// Must hold exactly max_StarCount entries: OnLoadComplete writes the five-slot tween arrays by
	/// this array's index, and UpdateUI reads five stars.
	/// </summary>
	public UISprite[] sprite_Stars = new UISprite[max_StarCount];
	public UISprite newWarrior;

	RewardData rewardData;
	float passTime;
	int nowStep;

	TweenScale tweenScale_Warrior;
	TweenAlpha tweenAlpha_Warrior;

	TweenScale[] tweenScale_Stars = new TweenScale[max_StarCount];
	TweenRotation[] tweenRotation_Stars = new TweenRotation[max_StarCount];

	/// <summary>
	/// One name per effect slot; OnOpenUI loads name i into texture_GetNewWarriorEffect[i], so that
	/// array needs at least five entries.
	/// </summary>
	string[] texture_Name = new string[effectCount] {
		"BlueStar", "starlight_01", "ringB", "ringB", "wateryB"
	};

	protected override void OnLoadComplete()
	{
		if (sprite_Stars != null)
		{
			for (int index = 0; index < sprite_Stars.Length; index++)
			{
				// Cached so ResetShow can rewind and replay each star's tweens.
				tweenScale_Stars[index] = sprite_Stars[index].gameObject.GetComponent<TweenScale>();
				tweenRotation_Stars[index] = sprite_Stars[index].gameObject.GetComponent<TweenRotation>();
			}
		}
		if (warriorPic != null)
		{
			tweenScale_Warrior = warriorPic.gameObject.GetComponent<TweenScale>();
			tweenAlpha_Warrior = warriorPic.gameObject.GetComponent<TweenAlpha>();
		}
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		if (texture_GetNewWarriorEffect != null)
		{
			for (int index = 0; index < 5; index++)
				TextureManager.Load(texture_Name[index], texture_GetNewWarriorEffect[index]);
		}
		// With no parameter, a fresh RewardData is used; UpdateUI then fills nothing unless its
		// npcId is found in npcData.
		rewardData = paramList.Length >= 1 ? (RewardData)paramList[0] : new RewardData();

		// Kept hidden until LoadTextureCallback receives the portrait; a null texture leaves it
		// hidden.
		warriorPic.gameObject.SetActive(false);
		newWarrior.gameObject.SetActive(Mall.Inst.newWarriorList.Contains(rewardData.npcId));
		// Step 0 resets passTime, so FixedUpdate counts its 0.5 s from this open.
		Set_Step(0);
		UpdateUI();

		Audio.PlaySound(20013, base.transform);

		base.OnOpenUI(callByPrevius, paramList);
	}

	void LoadTextureCallback(Texture texture, object parameter)
	{
		if (texture == null)
		{
			return;
		}
		warriorPic.mainTexture = texture;
		warriorPic.width = texture.width;
		warriorPic.height = texture.height;
		warriorPic.gameObject.SetActive(true);
	}

	void UpdateUI()
	{
		if (Data.Inst.npcData.ContainsKey(rewardData.npcId))
		{
			ResetShow();

			string texName = "Warrior_";
			NpcData tempNpcData = Data.Inst.npcData[rewardData.npcId];
			texName += tempNpcData.warriorImage.ToString();

			TextureManager.Load(texName, LoadTextureCallback);

			label_Name.text = rewardData.GetName(false);
			label_Talk.text = Text.Get(Data.Inst.npcData[rewardData.npcId].hireDescription);
			for (int i = 0; i < max_StarCount; i++)
			{
				// Example: star 3 shows stars 0–2 and hides 3 and 4.
				sprite_Stars[i].gameObject.SetActive(i < Data.Inst.npcData[rewardData.npcId].star);
			}
		}
	}

	void FixedUpdate()
	{
		if (isVisible == false)
			return;
		switch (nowStep)
		{
			case 0:
				passTime += Time.fixedDeltaTime;
				// Only step 0 advances; with a 0.02 s fixed step this happens on the 25th tick,
				// and step 1 then stays put.
				if (passTime >= 0.5f)
				{
					Set_Step(nowStep + 1);
				}
				break;
			default:
				break;
		}
	}

	void Set_Step(int step)
	{
		nowStep = step;

		switch (nowStep)
		{
			case 0:
				// Only the first entry for this NPC is announced with its power and removed; the
				// break stops the scan at once, so there is at most one removal per open.
				for (int i = 0; i < Mall.Inst.warriorCoinList.Count; i++)
				{
					if (Mall.Inst.warriorCoinList[i].npcId == rewardData.npcId)
					{
						UIs.AddCenterMessage(string.Format(Text.Get(50620u), Function.GetNpcName(rewardData.npcId), Mall.Inst.warriorCoinList[i].power));
						Mall.Inst.warriorCoinList.RemoveAt(i);
						break;
					}
				}

				passTime = 0f;
				break;

			case 1:
				Audio.PlaySound(Data.Inst.npcData[rewardData.npcId].hireAudio, transform);
				break;

			default:
				break;
		}
	}

	public void Submit_OnClick()
	{
		List<ushort> showWarriors = new List<ushort>();
		showWarriors.AddRange(Warrior.Inst.warriorsCoin.Keys);
		// Passes every warrior key in warriorsCoin plus the id to show.
		UIs.OpenUI<UIWarriorInfo>(showWarriors, rewardData.npcId);
		showWarriors = null;
	}

	public void Exit_OnClick()
	{
		UIs.CloseUI<UINewWarrior>();
		UISearchWarrior ui = UIs.GetUI<UISearchWarrior>();
		// If the search screen is visible and the store effect is enabled, its sequence continues;
		// otherwise the next new warrior is pushed.
		if (ui && ui.isVisible == true && Setting.Inst.storeShowEffectEnable == true)
			ui.Next_Step();
		else
			Warrior.Inst.PushNewWarrior();
	}

	public void ResetShow()
	{
		// Rewinding before PlayForward lets each reopen replay the entrance from the start.
		tweenScale_Warrior.ResetToBeginning();
		tweenAlpha_Warrior.ResetToBeginning();
		for (int index = 0; index < tweenScale_Stars.Length; index++)
		{
			tweenScale_Stars[index].ResetToBeginning();
			tweenRotation_Stars[index].ResetToBeginning();
		}

		tweenScale_Warrior.PlayForward();
		tweenAlpha_Warrior.PlayForward();
		for (int index = 0; index < tweenScale_Stars.Length; index++)
		{
			tweenScale_Stars[index].PlayForward();
			tweenRotation_Stars[index].PlayForward();
		}
	}
}
