using UnityEngine;
using Xunit;

// Job 4: characters — name input, create, list, select (town join), delete.
public class CharacterTests
{
	static T Field<T>(object target, string name)
	{
		return (T)target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}

	// The start as far as character select, signed in as a guest with the given device id.
	internal static CharSelectPanel CharSelect(string uid)
	{
		SystemManager manager = PlayerBoot.Boot();
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<LoginSelectPanel>() != null, 300));
		EngineLoop.Run(30);
		Object.FindObjectOfType<LoginSelectPanel>().DoGuestLogin(uid);
		Assert.True(EngineLoop.RunUntil(() => manager.sceneMain is CharSelectAndCreateSceneMain, 600));
		EngineLoop.Run(10);
		return Object.FindObjectOfType<CharSelectPanel>();
	}

	// Name input, create (the first job of the list), and the town join that selects the new character.
	internal static UserInfoSystem FirstCharacter(string uid, string nick)
	{
		CharSelectPanel select = CharSelect(uid);
		NameInputPanelCtrler nameInput = Field<NameInputPanelCtrler>(select, "m_nameInputCtrler");
		Field<UITextField>(nameInput, "m_inputField").Text = nick;
		nameInput.OnCreateBtn();
		Field<CharCreateController>(select, "m_charCreateCtrler").OnCreateBtn();
		UserInfoSystem user = SystemManager.Instance.userInfo;
		Assert.True(EngineLoop.RunUntil(() => user.selectedChar != null && user.selectedChar.nick == nick, 600));
		return user;
	}

	[Fact]
	public void FirstCharacterIsCreatedWithItsNameAndSelected()
	{
		UserInfoSystem user = FirstCharacter("char-first", "Hana");

		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
		{
			GameServer.Character made = state.AccountByUid("char-first").Chars[0];
			Assert.Equal("Hana", made.Nick);
			Assert.Equal(1, made.Job);
			Assert.Equal(made.CIdx, user.cIdx);
		}
		ClientLoginCharData listed;
		Assert.True(user.GetCharData(user.cIdx, out listed));
		Assert.Equal(2, Field<UIScrollList>(Object.FindObjectOfType<CharSelectPanel>(), "m_list").Count);
	}

	// A second character, then the delete the confirm panel's OK asks for: the list keeps only the first; deleting that too leaves the create item alone.
	[Fact]
	public void DeletedCharacterLeavesTheServerAndTheList()
	{
		UserInfoSystem user = FirstCharacter("char-delete", "Delia");
		int first = user.cIdx;
		CharSelectPanel select = Object.FindObjectOfType<CharSelectPanel>();
		CharCreateController create = Field<CharCreateController>(select, "m_charCreateCtrler");
		Field<UIScrollList>(create, "m_list").SetSelectedItem(1);
		create.OnCreateBtn();
		Assert.True(EngineLoop.RunUntil(() => user.cIdx != first && user.selectedChar.job == 2, 600));
		int second = user.cIdx;

		select.SendMessage("requestCharDel");
		ClientLoginCharData data;
		Assert.True(EngineLoop.RunUntil(() => !user.GetCharData(second, out data), 600));
		Assert.True(user.GetCharData(first, out data));
		GameServer.ServerState state = GameServer.LocalGameServer.EnsureStarted().State;
		lock (state)
			Assert.Equal(new[] { first }, state.AccountByUid("char-delete").Chars.ConvertAll(c => c.CIdx));

		select.SendMessage("requestCharDel");
		Assert.True(EngineLoop.RunUntil(() => !user.GetCharData(first, out data), 600));
		Assert.Equal(1, Field<UIScrollList>(select, "m_list").Count);
		lock (state)
			Assert.Empty(state.AccountByUid("char-delete").Chars);
	}
}
