/*
 * Places cached Facebook portraits under the persistent data path at sn/fb/port, with the portrait
 * ID as the last segment, e.g. .../port/42 for ID 42.
 */
using UnityEngine;

public class FbLocalPortraitManager : LocalPortraitManager
{
    private static string Default_Facebook_Path = @"/Animus.app/sn/fb";
    private static string Default_Facebook_Portrait_Path = Default_Facebook_Path + @"/port";

    protected override string MakePath( long portraitID )
    {
        return Application.persistentDataPath + Default_Facebook_Portrait_Path + @"/" + portraitID;
    }
}
