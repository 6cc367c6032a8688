/*
 * Boots the game, waits until its four XML loaders finish, then checks rows read through the
 * database accessor's tables and items and skills parsed by the loaders.
 */
using UnityEngine;
using Xunit;

// Data tables: sqlite tables copied from their CSV, XML tables parsed into the loaders' objects.
public class DataTableTests
{
	/// <summary>
	/// True only once every one of the four XML tables reports LOADED; it serves as the wait
	/// condition below.
	/// </summary>
	static bool Loaded(SystemManager m)
	{
		return m.itemTbl.loadState == XML_LOAD_STATE.LOADED && m.SkillList.loadState == XML_LOAD_STATE.LOADED
			&& m.bossRushData.loadState == XML_LOAD_STATE.LOADED && m.dailyRewardList.loadState == XML_LOAD_STATE.LOADED;
	}

	[Fact]
	public void BootPreloadsTheCsvTablesAndParsesTheXmlTables()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => Loaded(manager), 300));

		DefaultDBAccessor db = DefaultDBAccessor.Instance;
		Assert.True(db.UIStringTable.HasPreloaded);
		Assert.Equal("{0}일 {1}시간 {2}분 {3}초 남음", db.UIStringTable.GetPreloadedRow(4201).text);
		Assert.Equal("파이터", db.JobInfoTable.GetPreloadedRow(1).name);
		string itemName = null;
		// The row comes back through a callback, so its name is captured in a local before the
		// check.
		db.ItemInfoTable.Query(1001, info => itemName = info.name);
		Assert.Equal("나무 검", itemName);

		ItemTableData sword = manager.itemTbl.GetItem(1001);
		Assert.Equal(10f, sword.m_attack);
		Assert.Equal(2001u, sword.m_ingredients[0].c);
		Assert.Equal(2u, sword.m_ingredients[0].n);
		Assert.Equal(1001u, manager.itemTbl.GetBaseItemFromCode(1003));
		// An unknown item code yields null rather than throwing.
		Assert.Null(manager.itemTbl.GetItem(99999));
		// "#1" in the skill list is row 1 of the xmltext table.
		Assert.Equal("베기", manager.SkillList.GetSkillDataInfo(101).m_name);
	}
}
