/*
 * Gives item level-up prices from two fixed tables, one for weapons and one for armor. The row is
 * the item's level band and the column is the grade. GetPrice finds the row with
 * GetIndexFromItemLevel and uses grade directly as the column, so grade must lie in 0 to 6.
 */
using UnityEngine;

public class ItemLvUpPrice
{
	static int[,] WeaponPrice2 = new int[,] {
		{0, 0, 36, 60, 84, 116, 140},
		{0, 0, 41, 65, 89, 121, 145},
		{0, 0, 66, 90, 114, 146, 170},
		{0, 0, 106, 130, 154, 186, 210},
		{0, 0, 161, 185, 209, 241, 265},
		{0, 0, 231, 255, 279, 311, 335},
		{0, 0, 316, 340, 364, 396, 420},
		{0, 0, 416, 440, 464, 496, 520},
		{0, 0, 536, 560, 584, 616, 640},
	};
	static int[,] ArmorPrice2 = new int[,] {
		{0, 0, 30, 48, 66, 90, 108},
		{0, 0, 38, 56, 74, 98, 112},
		{0, 0, 66, 84, 102, 126, 128},
		{0, 0, 118, 136, 154, 178, 152},
		{0, 0, 186, 204, 222, 246, 188},
		{0, 0, 274, 292, 310, 334, 232},
		{0, 0, 382, 400, 418, 442, 288},
		{0, 0, 510, 528, 546, 570, 352},
		{0, 0, 654, 672, 690, 714, 428},
	};
	static int[] ItemLevel = new int[] { 1, 5, 10, 15, 20, 25, 30, 35, 40 };
	/// <summary>
	/// Returns the band whose lower bound is at most level. Level 12 stops at i = 3, since 12 &lt;
	/// 15, and gives row 2. Levels below 5, negatives included, give row 0; levels of 40 and above
	/// give row 8.
	/// </summary>
	static int GetIndexFromItemLevel(int level)
	{
		for (int i = 1; i < ItemLevel.Length; ++i)
		{
			if (level < ItemLevel[i]) return i - 1;
		}
		return ItemLevel.Length - 1;
	}
	public static int GetPrice(bool weapon, int level, int grade)
	{
		int index = GetIndexFromItemLevel(level);
		if (weapon) return WeaponPrice2[index, grade];
		else return ArmorPrice2[index, grade];
	}
}
