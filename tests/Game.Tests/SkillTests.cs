using System.Linq;
using UnityEngine;
using Xunit;

// Skills — the skill NPC's panel (SkillPanelController) lists the skills and learns one by its leaf button.
public class SkillTests
{
	// A level 3 character whose active skill the server holds at level 3: the skill NPC's panel learns the passive one for its leaf and keeps the active one's buy locked (it is at its limit).
	[Fact]
	public void ASkillLevelsUpForItsLeafPriceAndNotPastTheCharacterLevel()
	{
		UserInfoSystem user = TownTests.InTown("skill-up", "Skilly", 3);
		GameServer.Account me = ItemSession.Server(s => s.AccountByUid("skill-up"));
		ItemSession.Server(s => me.Chars[0].Skills[101] = 3);
		TownTests.Npc(MENU_TYPE.SkillList);
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "SkillPanel"; }, 600));
		SkillInfoSystem skills = user.charInfoSystem.skillInfoSystem;
		Assert.Equal(0, skills.GetPassiveSkillInfo(0).level);

		SkillListItem row = Object.FindObjectsOfType<SkillListItem>().Single(r => r.SkillCode == 102);
		TownTests.Press(row, "m_leafBuyButton");								// learn 102 for leaf, then the result popup's OK
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return GlobalUIManager.instance.MessageBox.isShown; }, 300));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return skills.GetPassiveSkillInfo(0).level == 1; }, 300));
		Assert.Equal(500 - ItemSession.Server(s => s.SkillUpLeaf), ItemSession.Server(s => me.Leaf));
		Assert.Equal(1, ItemSession.Server(s => me.Chars[0].Skills[102]));

		row = Object.FindObjectsOfType<SkillListItem>().Single(r => r.SkillCode == 101);	// at its limit (3): mastered
		Assert.False(row.transform.Find("m_leafBuyButton").GetComponent<UIButton>().controlIsEnabled);
	}
}
