/*
 * Holds UI pack indices and per-scene sound ids. UI_PACK_INDEX.max is 6 because ui_none sits at
 * -1, so max can size an array of the real packs.
 */
using UnityEngine;

public enum UI_PACK_INDEX
{
	ui_none = -1,
	ui_share,
	ui_02select,
	ui_04town,
	ui_05mission,
	ui_05tutorial,
	ui_06arena,
	max,
};

public enum UITownSceneSound
{
	inventoryAccessory,
	inventoryArmor,
	inventoryQuickslot,
	inventoryWeapon,
	invnetoryItemSell,
	shopItemBuy,
	inventoryOpen,
	ShopOpen,
	SkillOpen,
	SkillLearn,
	ExpeditionBubble,
	LevelUp,
	EnchantSuccess,
	EnchantFailed,
	/// <summary>
	/// Alias of value 4; both names compare equal.
	/// </summary>
	inventorySell = invnetoryItemSell,
};

public enum UIArenaSceneSound
{
	RankChanged,
	RivalKill01,
	RivalKill02,
	RivalKill03,
	ArenaBuzzer,
	StartCountdown,
	EndCountdown,
	EnemyEncounter,
	EnemyKill,
};
