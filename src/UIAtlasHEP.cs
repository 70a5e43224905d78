/*
 * Registers the inspector-assigned battle number font and six atlases with UIs, so other panels
 * can fetch them through UIs.GetAtlas.
 */
using UnityEngine;

public class UIAtlasHEP : UIController {
	public UIFont battleNumber;
	public UIAtlas commonAtlas;
	public UIAtlas itemAtlas;
	public UIAtlas npcAtlas;
	public UIAtlas skillAtlas;
	public UIAtlas achieveAtlas;
	public UIAtlas emojiAtlas;
	
	protected override void OnLoadComplete()
	{
		UIs.battleNumber = battleNumber;
		UIs.SetAtlas(UIs.EAtlas.Common, commonAtlas);
		UIs.SetAtlas(UIs.EAtlas.Item, itemAtlas);
		UIs.SetAtlas(UIs.EAtlas.Npc, npcAtlas);
		UIs.SetAtlas(UIs.EAtlas.Skill, skillAtlas);
		UIs.SetAtlas(UIs.EAtlas.Achievement, achieveAtlas);
		UIs.SetAtlas(UIs.EAtlas.Emoji, emojiAtlas);
		// The base handler runs only after every atlas has been registered.
		base.OnLoadComplete ();
	}
}
