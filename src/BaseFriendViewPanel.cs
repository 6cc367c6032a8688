/*
 * Places a friend's 3D character on a plane tagged FriendModelPlane and enables a
 * FriendViewController around it. ShowFriend always destroys the previous model first, then loads
 * either a job-specific model, with costumes applied from the friend's equipment, or a single
 * random-friend model, and sets its animation to loop. The controller and plane are looked up when
 * first needed and then cached. Only one loaded character exists at a time, held in m_loadedChar.
 */
using UnityEngine;

public class BaseFriendViewPanel : BaseSlideCamMenu
{
    [SerializeField]
    private string[] m_charModels_Path;

    // Path for random friend
    [SerializeField]
    private string m_randomCharModelPath;

    [SerializeField]
    private FriendViewController m_friendViewCtrl;

    [SerializeField]
    private Vector3 m_viewTranslate;

    Transform m_friendModelPlane;
    GameObject m_loadedChar;

    protected FriendViewController friendViewCtrl
    {
        get
        {
            if (m_friendViewCtrl == null)
            {
                // The scene search only runs when the inspector field is empty; the result is then
                // reused.
                m_friendViewCtrl = FindObjectOfType(typeof(FriendViewController)) as FriendViewController;
            }

            return m_friendViewCtrl;
        }
    }

    protected Transform friendModelPlane
    {
        get
        {
            if (m_friendModelPlane == null)
            {
                m_friendModelPlane = GameObject.FindGameObjectWithTag("FriendModelPlane").transform;
            }

            return m_friendModelPlane;
        }
    }

    protected GameObject LoadedChar
    {
        get
        {
            return m_loadedChar;
        }
    }

    protected void EnableFriendView()
    {
        friendViewCtrl.EnableFriendView(friendModelPlane, m_viewTranslate);
    }

    protected void DisableFriendView()
    {
        friendViewCtrl.DisableFriendView();
        ClearFriend();
    }

    // 종특 환경에 친구 캐릭 붙이기
    protected void ShowFriend(Friend friend)
    {
        ClearFriend();

        // 캐릭터 컨테이너 그려낸다.
        BundleLoadSystem bundleLoadSystem = SystemManager.Instance.bundleLoadSystem;
 
        // A positive cIdx is a real character. Zero or negative values, such as the list's special
        // rows, use the random model when its path is set; otherwise no model is loaded.
        if (friend.m_cIdx > 0)
        {
            // Jobs are numbered from 1 against a zero-based path array, so job 1 uses
            // m_charModels_Path[0].
            int job = (int)friend.job - 1;
            Object obj_char = null;

            string charModelPath = m_charModels_Path[job];

            // "/PC" is added after whatever GetDirectory returns: if it returns "A/B" for "A/B/C",
            // the loaded path becomes "A/B/PC/C". Replace changes every occurrence of that
            // directory text in the path.
            string currentEntry = BaseFileSystemUtil.GetDirectory(charModelPath);
            string newEntry = currentEntry + "/PC";
            charModelPath = charModelPath.Replace(currentEntry, newEntry);

            obj_char = FileSystemUtil.Load(charModelPath);

            // Created at the plane's pose and parented to it, so the model follows the plane.
            m_loadedChar = (GameObject)Object.Instantiate(obj_char, friendModelPlane.position, friendModelPlane.rotation);
            m_loadedChar.transform.parent = friendModelPlane;

            int equipItemCount = friend.m_equipItems.GetItemCount();
            ClientItemData itemData;

            CostumeChanger costumeChanger = m_loadedChar.GetComponent<CostumeChanger>();
            for (int i = 0; i < equipItemCount; i++)
            {
                itemData = friend.m_equipItems.GetItem(i);
                // Every equipped item is applied as a costume by code and level, with no slot
                // filter like the one in UpdateEquip.
                costumeChanger.ChangeCostume((uint)itemData.code, itemData.level);
            }
        }
        else if (!string.IsNullOrEmpty(m_randomCharModelPath))
        {
            Object obj_char = null;

            string charModelPath = m_randomCharModelPath;   

            string currentEntry = BaseFileSystemUtil.GetDirectory(charModelPath);
            string newEntry = currentEntry + "/PC";
            charModelPath = charModelPath.Replace(currentEntry, newEntry);

            obj_char = FileSystemUtil.Load(charModelPath);

            m_loadedChar = (GameObject)Object.Instantiate(obj_char, friendModelPlane.position, friendModelPlane.rotation);
            m_loadedChar.transform.parent = friendModelPlane;


            MeshRenderer skinRenderer = m_loadedChar.GetComponentInChildren<MeshRenderer>();
            if (skinRenderer != null)
            {
                if (skinRenderer.sharedMaterial != null)
                    skinRenderer.sharedMaterial.shader = Shader.Find(skinRenderer.sharedMaterial.shader.name);
            }
        }

        if (m_loadedChar != null)
        {
            // Assumes the loaded model has an Animation component in its hierarchy.
            Animation charAniObj = m_loadedChar.GetComponentInChildren<Animation>();
            charAniObj.wrapMode = WrapMode.Loop;
        }
    }

    protected void ClearFriend()
    {
        if (m_loadedChar != null)
        {
            // The field is cleared right away, so the next ShowFriend starts without a model even
            // though Unity removes the object later.
            Destroy(m_loadedChar);
            m_loadedChar = null;
        }
    }
}
