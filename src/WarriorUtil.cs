/// <summary>
/// Extension helpers on warrior save data: look up its NPC name, and count equipped gear pieces
/// belonging to a given suit.
/// </summary>
public static class WarriorUtil
{
	public static string NpcName(this WarriorSaveData warriorSaveData)
	{
		return Function.GetNpcName(warriorSaveData.npcId,false);
	}

	public static int Get_SuitCount(this WarriorSaveData warriorSaveData, byte suitNo)
	{
		int result = 0;
		// Returns zero when gear is empty or nothing matches.
		for (int i = 0; i<warriorSaveData.gear.Length; i++) {
			if (warriorSaveData.gear [i].suit == suitNo) {
				result++;
			}
		}
		return result;
	}
}
