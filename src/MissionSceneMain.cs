/*
 * Mission scene root. It holds the rule manager and ties the pause flag to the rule's mission
 * state. It collects the dropped leaf and the dropped items for the end-of-mission request, and
 * loads skill-icon textures and materials. Drop items are pushed during play. A reader calls
 * ReadyTempDropEnum and then GetNextTempDrop once per TempDropCount to read them in order.
 * Renderers that ask for the icon material before it has loaded are queued, and they receive it
 * when the material arrives.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



public class MissionSceneMain : PickingMovableSceneMain 
{
    #region [Private Variables]
    /// <summary>
    /// The state saved on pause and swapped back on resume. After a resume it holds Pause, the
    /// state the rule had just before.
    /// </summary>
    private MissionState m_stateBeforePause;

	private List<RecvDropItemOpenData> m_tempDropItemInven
                = new List<RecvDropItemOpenData>();

    /// <summary>
    /// The leaf dropped in this mission. It is read as a plain int through dropleafValue and
    /// increased by AddDropLeaf.
    /// </summary>
    private DESInteger m_dropleafValue;// drop leaf point

    /// <summary>
    /// The enumerator is stored so reads can span calls. Adding a drop after ReadyTempDropEnum
    /// makes the next MoveNext throw, as List enumerators do when their list changes.
    /// </summary>
    private List<RecvDropItemOpenData>.Enumerator m_tempDropItemEnum;
    #endregion
    
    #region [Public Variables]
    public MissionRuleManager m_RuleMgr				= null;
    #endregion

    #region [Protected Variables]		
    protected MissionState stateBeforePause {
        get {
            return m_stateBeforePause;
        }
    }
    #endregion
    #region [Private Inspactor Variables]
    [SerializeField]        private int m_screenMobMax      = 200;

	[SerializeField]		private string[] m_missionTexturesPaths	= new string[]{
		"Assets/Resources/Data/Common/Textures/UI/Icon/Skill/small/UI_ActiveSkillIconMat.png"
	};
	[SerializeField]		private string[] m_missionMaterialsPaths	= new string[]{
		"Assets/Resources/Data/Common/Textures/UI/Icon/Skill/small/UI_ActiveSkillIconMat.mat"
	};
	[SerializeField]		private List<Texture> m_missionTextures		= new List<Texture>();
	[SerializeField]		private List<Material> m_missionMaterials	= new List<Material>();
	private Queue<Renderer> m_skilIconRenderers		= new Queue<Renderer>();
    #endregion




    #region [Public Properties]
    public override bool pause {
        get {
            return base.pause;
        }
        set {
            // Setting the same value again is ignored, so a repeated pause cannot overwrite the
            // saved state with Pause.
            if (base.pause == value)
                return;

            base.pause = value;

            // On pause the rule's current state is saved and replaced with Pause. On resume the
            // saved state is put back, so whatever state the rule had continues.
            if (value)
            {
                m_stateBeforePause = m_RuleMgr.rule.missionState;
                m_RuleMgr.rule.missionState = MissionState.Pause;
            }
            else
            {
                MissionState temp = m_RuleMgr.rule.missionState;
                m_RuleMgr.rule.missionState = m_stateBeforePause;
                m_stateBeforePause = temp;
            }
        }
	}

    public int dropleafValue {
        get {
            return m_dropleafValue;
        }
    }

    public int screenMobMax {
        get {
            return m_screenMobMax;
        }
    }

    public virtual float P2PDamageFactor {
        get {
            return 0.3f;
        }
    }
    #endregion



    #region [Overrided Methods]
    protected override void Init() {
        // Icon resources load only in package mode, through the asynchronous LoadIconData
        // callbacks.
        if (SystemManager.Instance.bundleLoadSystem.packageMode) {
            LoadMissionResource();
        }

        // The rule manager is fetched before base.Init runs, so it is set by then.
        m_RuleMgr = GetComponent<MissionRuleManager>();

        base.Init();

        Camera.main.backgroundColor = RenderSettings.fogColor;
    }
	#endregion

	#region [Private Methods]
	#region [Public Methods]

    public bool IsMissionEnd() {
        // Fail, Success and TimeOut count as ended. Every other state, including Pause, does not.
        switch (m_RuleMgr.rule.missionState) {
            case MissionState.Fail:
            case MissionState.Success:
            case MissionState.TimeOut:
                return true;
            default:
                return false;
        }
    }
	

    public void AddDropLeaf(int leafValue) {
        m_dropleafValue.value += leafValue;
    }


    public void PushDropItem (RecvDropItemOpenData data) {
        m_tempDropItemInven.Add(data);
    }

    public int TempDropCount {
        get {
            return m_tempDropItemInven.Count;
        }
    }

    public void ReadyTempDropEnum () {
        m_tempDropItemEnum = m_tempDropItemInven.GetEnumerator();
    }

    public bool GetNextTempDrop (ref RecvDropItemOpenData data) {

        bool moveNext = m_tempDropItemEnum.MoveNext();

        // Past the last item, the output is marked with code -1 and pcs 0, the enumerator is
        // disposed and false is returned.
        if (moveNext)
            data = m_tempDropItemEnum.Current;
        else {
            data.code = -1;
            data.pcs = 0;
            m_tempDropItemEnum.Dispose();
        }

        return moveNext;
    }

    //
    // Mission Resource Management
    // 

    private void LoadMissionResource() {
        Texture tex = null;
        BundleLoadSystem bdlSys = SystemManager.Instance.bundleLoadSystem;
        m_missionTextures.Clear();
        // Each path is either requested asynchronously, and the callback appends the result, or it
        // is loaded at once and appended in path order.
        foreach(string texPath in m_missionTexturesPaths) {
			if (bdlSys.packageMode) {
				bdlSys.LoadIconData(texPath, OnIconTextureLoadEnd);
			} else {
				tex = bdlSys.LoadResource<Texture>(SCENE_BUNDLE_INFO_PHASE.TEXTURES,texPath);
				m_missionTextures.Add(tex);
			}
        }

		Material mat = null;
		m_missionMaterials.Clear();
		foreach(string matPath in m_missionMaterialsPaths) {
			if (bdlSys.packageMode) {
				bdlSys.LoadIconData(matPath, OnIconMaterialLoadEnd);
			} else {
				mat = bdlSys.LoadResource<Material>(SCENE_BUNDLE_INFO_PHASE.MATRIALS,matPath);

				if(mat == null) {
					DebugUtil.Error("path is invalid : " + matPath, false);
				}
				
				// The material's shader is replaced by the one Shader.Find returns for the same
				// name. An exception is only logged, and the material is still added.
				try {
					mat.shader = Shader.Find(mat.shader.name);
				} catch {
					DebugUtil.Error("mat = " + mat + ", path = " + matPath, false);
				}
				
				m_missionMaterials.Add(mat);
			}
        }
    }
	
	/// <summary>
	/// Always returns the first loaded material. Before any material has loaded, the renderer is
	/// queued and null is returned, and OnIconMaterialLoadEnd assigns the material later.
	/// </summary>
	public Material GetSkillIconMat(Renderer r) {
		if(m_missionMaterials.Count == 0) {
			m_skilIconRenderers.Enqueue(r);
			return null;
		}
		
		return m_missionMaterials[0];
	}

    public void OnIconTextureLoadEnd(Object obj) {
        Texture icon = (Texture)obj;
        m_missionTextures.Add(icon);
    }
	public void OnIconMaterialLoadEnd(Object obj) {
        Material mat = (Material)obj;
        try {
            mat.shader = Shader.Find(mat.shader.name);
        }catch {
            DebugUtil.Error("mat = " + mat, false);
        }
        m_missionMaterials.Add(mat);

        // Every renderer that asked before loading finished gets this material, and its enabled
        // flag is copied from its parent's renderer.
        while(m_skilIconRenderers.Count != 0) {
            Renderer r = m_skilIconRenderers.Dequeue();
            r.sharedMaterial = mat;
            r.enabled = r.transform.parent.renderer.enabled;
        }
	}

	#endregion
	#endregion
}
