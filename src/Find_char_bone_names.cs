// Paths (under the animated model) of the character bones the scripts look up; the first ten follow Bone_ID.
public class Find_char_bone_names
{
	/// <summary>
	/// Each member takes its value from Bone_ID rather than a number of its own.
	/// </summary>
	public enum Bone_Names
	{
		BACKBONE = Bone_ID.Bip001_Spine,
	}

	public enum Bone
	{
		PelvisCenter = Bone_ID.Bip001,
	}

	/// <summary>
	/// Thirteen slash-separated child paths from Bip001 down; indices 10, 11 and 12 are the left
	/// foot, right foot and Fire paths that Find_char_bone numbers directly.
	/// </summary>
	public static readonly string[] Bone_String = new string[]
	{
		"Bip001",
		"Bip001/Bip001 Pelvis/Bip001 Spine",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head/Bip001 HeadNub",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm/Bip001 R Forearm/Bip001 R Hand",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm/Bip001 L Forearm/Bip001 L Hand",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 Head",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 HeadNub",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 R Clavicle/Bip001 R UpperArm",
		"Bip001/Bip001 Pelvis/Bip001 Spine/Bip001 Spine1/Bip001 Neck/Bip001 L Clavicle/Bip001 L UpperArm",
		"Bip001/Bip001 Pelvis/Bip001 L Thigh/Bip001 L Calf/Bip001 L Foot",
		"Bip001/Bip001 Pelvis/Bip001 R Thigh/Bip001 R Calf/Bip001 R Foot",
		"Bip001/Fire",
	};
}

public enum Center_bone
{
	bip001 = Bone_ID.Bip001,
}

public enum Find_char_bone
{
	lefthand = Bone_ID.Bip001_L_Hand,
	/// <summary>
	/// These three are set as plain numbers that match the Bone_String positions of the left foot,
	/// right foot and Fire entries.
	/// </summary>
	leftfoot = 10,
	rightfoot = 11,
	fire = 12,
}
