using System.IO;
using UnityEngine;
using Xunit;

// Job 23: data tables: sqlite tables copied from their CSV, XML tables parsed into the loaders' objects.
public class DataTableTests
{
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
		db.ItemInfoTable.Query(1001, info => itemName = info.name);
		Assert.Equal("나무 검", itemName);

		ItemTableData sword = manager.itemTbl.GetItem(1001);
		Assert.Equal(10f, sword.m_attack);
		Assert.Equal(2001u, sword.m_ingredients[0].c);
		Assert.Equal(2u, sword.m_ingredients[0].n);
		Assert.Equal(1001u, manager.itemTbl.GetBaseItemFromCode(1003));
		// "#1" in the skill list is row 1 of the xmltext table.
		Assert.Equal("베기", manager.SkillList.GetSkillDataInfo(101).m_name);
	}

	[Fact]
	public void AMissingKeyOrFileTakesTheTableOrLoadersErrorPath()
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => Loaded(manager), 300));
		Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(99999));
		Assert.Null(manager.itemTbl.GetItem(99999));

		// A loader reading from the data folder by download (not a local file): a missing file stops at its error, unloaded.
		ItemTableXmlLoader missing = Loader(manager, "Xml/NoSuchTable");
		EngineLoop.Run(10);
		Assert.NotEqual(XML_LOAD_STATE.LOADED, missing.loadState);
		Assert.False(missing.isValidItemCode(1001));
	}

	[Fact]
	public void MalformedItemRowsKeepTheFirstCodeAndTheGoodIngredients()
	{
		SystemManager manager = PlayerBoot.Boot();
		string dir = Path.Combine(Application.dataPath, "Resources", "Xml");
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "BadItems.xml"), "<itemtable>"
			+ "<item code=\"7\"><attack>5</attack><evolSpendItem>11/2,x/1,12</evolSpendItem></item>"
			+ "<item code=\"7\"><attack>9</attack></item>"
			+ "<item code=\"8\"><equip_slot>tail</equip_slot></item></itemtable>");
		ItemTableXmlLoader bad = Loader(manager, "Xml/BadItems");
		Assert.True(EngineLoop.RunUntil(() => bad.loadState == XML_LOAD_STATE.LOADED, 100));

		ItemTableData first = bad.GetItem(7);
		Assert.Equal(5f, first.m_attack);
		Assert.Equal(3, first.m_ingredients.Length);
		Assert.Equal(11u, first.m_ingredients[0].c);
		Assert.Equal(2u, first.m_ingredients[0].n);
		Assert.Equal(0u, first.m_ingredients[2].c);
		Assert.Equal(cItemEquipStyle.ItemEquipStyle.max, bad.GetItem(8).m_equip_slot);
	}

	// Another item table loader under SystemManager, set to download its file from the data folder.
	static ItemTableXmlLoader Loader(SystemManager manager, string url)
	{
		GameObject go = new GameObject("ItemTableXmlLoader2");
		go.SetActive(false);
		go.transform.parent = manager.transform;
		ItemTableXmlLoader loader = go.AddComponent<ItemTableXmlLoader>();
		PlayerBoot.Set(loader, "m_dataURL", url);
		PlayerBoot.Set(loader, "m_LocalFile", false);
		go.SetActive(true);
		return loader;
	}
}
