// The start's stat views the scenes and prefabs held: the town info bar's exp bar and charge buttons, the inventory's hero stats, the arena's points,
// the mission HUD's helper, the loading scene's tip, the treasure box's animation and the friends' Facebook portraits.
using UnityEngine;

public static partial class PlayerBoot
{
	// The town's: the info bar's exp bar and its "+" beside each count (the charge panel's tab it opens), the arena's points, the inventory pack's hero view,
	// the open panel's box model.
	static void Hud(TownInfoController info, BasePanelController[] scenePanels)
	{
		Child<UIProgressBar>(info.gameObject, "ExpGage").gameObject.AddComponent<HeroExpGage>();
		foreach (ChargeType kind in new ChargeType[] { ChargeType.Leaf, ChargeType.Caramel, ChargeType.Stamina, ChargeType.Ticket })
			Set(Child<UIButton>(info.gameObject, kind + "ChargeBtn").gameObject.AddComponent<ButtonLinkToChargePanel>(), "m_startingTab", kind);
		Label<ArenaPointText>(Child<UIStateToggleBtn>(scenePanels[(int)DynamicPanels.Arena].gameObject, "ArenaPoint"));
		InventoryCtrler inven = (Resources.Load("Prefabs/UI/Packs/InventoryPack") as GameObject).GetComponentsInChildren<InventoryCtrler>(true)[0];
		if (inven.transform.Find("HeroStat") == null)	// the hero's stats beside the worn items, each equipment bonus by its stat
		{
			GameObject stat = Child(inven.gameObject, "HeroStat", typeof(Transform), true).gameObject;
			foreach (System.Type label in new System.Type[] { typeof(HeroLevelTextUpdater), typeof(HeroAttackPointText), typeof(HeroDefencePointText), typeof(HeroHealthText),
				typeof(HeroManaText), typeof(HeroMaxHPText), typeof(HeroMaxMpText), typeof(HeroAttackRangeText), typeof(HeroAttackSpeedText), typeof(HeroAddAttackPointText),
				typeof(HeroAddDefencePointText), typeof(HeroAddHealthText), typeof(HeroAddManaText), typeof(HeroAddMaxHPText), typeof(HeroAddMaxMpText),
				typeof(HeroAddAttackRangeText), typeof(HeroAddAttackSpeedText) })
				Child(stat, label.Name, typeof(SpriteText), true).gameObject.AddComponent(label);
		}
		GameObject box = Resources.Load("Prefabs/UI/Scene/04/TreasureBoxModel") as GameObject;	// the box model: its opening clip on the model, the effect's place
		if (box.GetComponent<TreasureBoxAnimation>() == null)
		{
			Child(box, "Model", typeof(Animation), true);
			Link(box.AddComponent<TreasureBoxAnimation>(), 1, true).transform.Find("m_effectPosition").localPosition = new Vector3(0f, 0.5f, 0f);
		}
	}

	// The mission HUD's helper: name, level and HP / MP bars on a panel of its own, which it hides when no friend helps.
	static void FriendHud(GameObject ui)
	{
		Child(Child<Transform>(ui, "FriendInfoPanel").gameObject, "FriendInfoPanelController", typeof(FriendInfoPanelController), false, 1);
	}

	// 03_Loading's tip: its label placed for a 1024 x 768 layout near the bottom, by the UI camera (a pixel a unit).
	static void Tip()
	{
		Camera camera = Child<Camera>(null, "UICamera");
		camera.orthographicSize = 360f;
		new GameObject("UIManager").AddComponent<UIManager>().rayCamera = camera;
		Set(Child(null, "LoadingTip", typeof(LoadingTip), false, 1), "m_posInPixels", new Vector3(0f, -330f, 0f));
	}

	// A Facebook portrait of a friend's view (any but the player's own: the town's info bar, the options' account) asks for that friend's picture.
	static System.Type Portrait(GameObject parent, System.Type type)
	{
		if (type != typeof(FbImgDownLoader) || parent == null || parent.GetComponent<TownInfoController>() != null || parent.GetComponent<InfoSettingPanelController>() != null) return type;
		return typeof(FbFriendImgDownLoader);
	}
}
