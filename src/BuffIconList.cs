/*
 * Keeps a row of buff icons keyed by buff ID. Showing an ID already present restarts or re-sets
 * that icon, while a new ID instantiates the loaded icon prefab, parents it here and appends it.
 * Icons report expiry through OnIconTimeOver, which destroys and unlinks the matching one, and
 * after each add or removal the row is laid out again from left to right.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffIconList : MonoBehaviour {
	[SerializeField] string 	m_buffIconItemPath	= "Prefabs/UI/Scene/Arena/BuffIcon";
	[SerializeField] float 		m_xPosStep			= 25f;
	
    struct IdIconPair
    {
        public int      ID;
        public BuffIcon icon;
    }
    LinkedList<IdIconPair> m_iconList = new LinkedList<IdIconPair>();

    public void ShowBuffIcon(BuffIconInfo iconInfo, bool fastReset = true)
    {
        bool found = false;
        foreach (IdIconPair pair in m_iconList)
        {
            if (pair.ID == iconInfo.ID)
            {
                if (fastReset)
                {
                    // pair is a struct copy, but icon is a reference, so the call reaches the live
                    // icon.
                    pair.icon.ResetTimer();
                }
                else
                {
			        pair.icon.Setup(iconInfo, OnIconTimeOver);
                }
                found = true;
                break;
            }
        }

        if (!found)
        {
			var loadedObj = FileSystemUtil.Load(m_buffIconItemPath) as GameObject;
			var instObj = Instantiate(loadedObj) as GameObject;
            
            BuffIcon icon = instObj.GetComponent<BuffIcon>();
            icon.Setup(iconInfo, OnIconTimeOver);
            // Transform Parent
            Transform iconTrans = icon.transform;
            iconTrans.parent = this.transform;
            iconTrans.localPosition = Vector3.zero;

            // Add to list
            IdIconPair pair   = new IdIconPair();
            pair.ID           = iconInfo.ID;
            pair.icon         = icon;
            m_iconList.AddLast(pair);
            this.AlignIconPosition();

			instObj = null;
        }
    }

    void AlignIconPosition()
    {
        Vector3 position = Vector3.zero;
        foreach (IdIconPair pair in m_iconList)
        {
            pair.icon.transform.localPosition = position;
            // Positions follow list order from x = 0; with the default step of 25, the third icon
            // sits at x = 50.
            position.x += m_xPosStep;
        }
    }


    void OnIconTimeOver(int iconID)
    {
        for (LinkedListNode<IdIconPair> curr = m_iconList.First; curr != null; curr = curr.Next)
        {
            if (curr.Value.ID == iconID)
            {
                GameObject.Destroy(curr.Value.icon.gameObject);
                m_iconList.Remove(curr);
                break;
            }
        }
        // Realigns even when no icon matched the ID.
        this.AlignIconPosition();
    }


    public void GamePause()
    {
		foreach(IdIconPair pair in m_iconList)
		{
			pair.icon.GamePause();
		}
	}
}
