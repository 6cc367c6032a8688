/*
 * Requests a portrait at the size of the render target's current main texture: the local user's
 * own ID goes to the base user-picture request, and any other ID goes to a friend-picture request.
 */
using UnityEngine;

public class FbFriendImgDownLoader : FbImgDownLoader
{
    public override void ReqesetPhotoURL()
    {
        if (m_portraitID == SystemManager.Instance.socialNetworkSystem.snsManager.userLongID)
        {
            base.ReqesetPhotoURL();
        }
        else
        {
            DebugUtil.Log("FbFriendImgChanger:ReqesetPhotoURL id = " + m_portraitID + " url = " + m_imageURL);

            Texture portraitTexture = renderTarget.material.GetTexture("_MainTex");

            ((FacebookSNSManager)SystemManager.Instance.socialNetworkSystem.snsManager).RequestFriendPicture(m_portraitID, this, portraitTexture.width, portraitTexture.height);
        }
    }
}
