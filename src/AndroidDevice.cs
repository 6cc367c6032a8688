/*
 * Maps the running Android device's model string to a small ID enum. The lookup table is built
 * lazily on the first read of deviceID, and each read logs whether the model was recognised.
 */
using UnityEngine;

using System.Collections.Generic;

public class AndroidDevice
{
	static bool dictInit = false;
	
	public enum ID
	{
		Unknown = 0,
		SamsungGalaxyS3_LTE = 1, // SHV-E210S
		SamsungGalaxyS3_3G = 2, // SHW-M440S
	}
	
	static Dictionary<string, ID> deviceCodeDict = null;
	static void InitDeviceCodeDict() {
		if(dictInit == false){
			deviceCodeDict = new Dictionary<string, ID>();
		
			deviceCodeDict["samsung SHV-E210S"] = ID.SamsungGalaxyS3_LTE;
			deviceCodeDict["samsung SHW-M440S"] = ID.SamsungGalaxyS3_3G;
			
			dictInit = true;
		}
	}
	
	static public ID deviceID
	{
		get {
			InitDeviceCodeDict();

			string modelName = SystemInfo.deviceModel;
			// Lookup is an exact, case-sensitive match on SystemInfo.deviceModel, so "samsung
			// SHV-E210S" gives SamsungGalaxyS3_LTE; any other string gives Unknown.
			if(deviceCodeDict.ContainsKey(modelName)) {
				ID recgID = deviceCodeDict[modelName];
				
				DebugUtil.Log(string.Format("Android model recognization success : {0} ({1})", modelName, recgID), false);
				
				return recgID;
			}
			else {
				DebugUtil.Warning("Android model recognization failed : " + modelName, false);
				return ID.Unknown;
			}
		}
	}
}
