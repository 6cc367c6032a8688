// Town screen sounds under the names the skill panel uses.
public enum TownUISound
{
	MouseClickDeep = UITownSceneSound.SkillOpen,
	ConfirmPopup = UITownSceneSound.SkillLearn,
}
