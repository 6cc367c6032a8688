// The names the combat and rule files give the mission outcome kept by MissionRuleManager.
global using MissionSuccess = MissionRuleManager.MissionSuccessState;
global using MissionSuccessType = MissionRuleManager.MissionSuccessState;
