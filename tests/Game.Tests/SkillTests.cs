using System.Linq;
using UnityEngine;
using Xunit;

// Job 13: skills — the skill panel (SkillPanelController) lists the skills and learns one by its leaf button.
public class SkillTests
{
	static RecvSkillListData[] List()
	{
		var list = ItemSession.Call<SkillListSR>(Packet_id.SkillList, (sr, cb) => sr.RequestSkillList(cb));
		Assert.Equal(0, list.code);
		return (RecvSkillListData[])list.data;
	}

	static (object data, int code) Up(int skill, CASH_TYPE cash)
	{
		return ItemSession.Call<SkillUpSR>(Packet_id.SkillUp, (sr, cb) => sr.RequestSkillUp(cb, new ReqSkillUpData { skillCode = skill, cashType = (int)cash }));
	}

	[Fact]
	public void ASkillLevelsUpForItsLeafPriceAndNotPastTheCharacterLevel()
	{
		UserInfoSystem user = TownTests.InTown("skill-up", "Skilly");
		UIPanelManager.instance.GetComponent<DynamicUISystem>().DoLoadUI((int)MENU_TYPE.SkillList - 1, null, false, 0, 0);	// as the skill NPC's menu opens it
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return UIPanelManager.instance.CurrentPanel != null && UIPanelManager.instance.CurrentPanel.name == "SkillPanel"; }, 600));
		SkillInfoSystem skills = user.charInfoSystem.skillInfoSystem;
		Assert.Equal(1, skills.GetActiveSkillCount());
		Assert.Equal(0, skills.GetPassiveSkillInfo(0).level);
		int price = List().Single(s => s.code == 102).leaf;

		SkillListItem row = Object.FindObjectsOfType<SkillListItem>().Single(r => r.SkillCode == 102);
		TownTests.Press(row, "m_leafBuyButton");								// learn 102 for leaf, then the result popup's OK
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return GlobalUIManager.instance.MessageBox.isShown; }, 300));
		TownTests.Press(GlobalUIManager.instance.MessageBox, "m_btns0");
		Assert.True(EngineLoop.RunUntil(() => { System.Threading.Thread.Sleep(1); return skills.GetPassiveSkillInfo(0).level == 1; }, 300));
		Assert.Equal(500 - price, ItemSession.Server(s => s.AccountByUid("skill-up").Leaf));

		Assert.Equal((int)PktRecvErrorCode.no_levelup_item, Up(102, CASH_TYPE.CASH_TYPE_LEAF).code);	// a level 1 character: skills stop at level 1
		Assert.Equal(1, List().Single(s => s.code == 102).level);
	}
}
