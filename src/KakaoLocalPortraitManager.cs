/*
 * Places cached Kakao portraits under the persistent data path at sn/ka/port, with the portrait ID
 * as the last path segment.
 */
using UnityEngine;

public class KakaoLocalPortraitManager : LocalPortraitManager
{
    private static string Default_Kakao_Path = @"/Animus.app/sn/ka";
    private static string Default_Kakao_Portrait_Path = Default_Kakao_Path + @"/port";

    protected override string MakePath( long portraitID )
    {
        return Application.persistentDataPath + Default_Kakao_Portrait_Path + @"/" + portraitID;
    }
}
