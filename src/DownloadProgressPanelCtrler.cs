using System;
using UnityEngine;

/// <summary>
/// 다운로드 패널 컨트롤러
/// </summary>
public class DownloadProgressPanelCtrler : BasePanelController
{
    [SerializeField]
    private SpriteText m_text;

    [SerializeField]
    private GameObject[] m_loadingAnimClips;    // 로딩 애니메이션들(animation 컴포넌트를 가진 게임오브젝트)


    private int m_fileMax;              // 다운로드 할 파일 갯수
    private int m_fileDownloaded;       // 지금까지 다운로드한 파일 갯수
    private float m_downloadProgress;   // 다운로드 진행도 (0.0 ~ 1.0)

    /// <summary>
    /// 다운로드할 파일 개수가 바뀌면 텍스트를 갱신
    /// </summary>
    public int fileMax
    {
        get
        {
            return this.m_fileMax;
        }
        set
        {
            this.m_fileMax = value;
            this.UpdateText();
        }
    }

	/// <summary>
	/// 다운로드 완료 후 파일 개수가 바뀌면 텍스트를 갱신
	/// </summary>
    public int fileDownloaded
    {
        get
        {
            return this.m_fileDownloaded;
        }
        set
        {
            this.m_fileDownloaded = value;
            this.UpdateText();
        }
    }

	/// <summary>
	/// 다운로드 퍼센트 수치가 바뀌면 텍스트 갱신
	/// </summary>
    public float downloadProgress
    {
        get
        {
            return this.m_downloadProgress;
        }
        set
        {
            this.m_downloadProgress = value;
            this.UpdateText();
        }
    }

	/// <summary>
	/// 초기화
	/// </summary>
	protected override void OnInitPanelCtrl()
	{
		base.OnInitPanelCtrl();
		StopAndHideAnim();
	}
    
    /// <summary>
    /// 지금까지 다운로드 된 횟수와 전체 다운로드해야할 개수로 퍼센트 수치 텍스트를 바꾼다.
    /// </summary>
    private void UpdateText()
    {
        string downloadMessage = DefaultDBAccessor.Instance.UIStringTable.GetPreloadedRow(4801).text;

		// Row 4801 is used as a format string with {0} = files done and {1} = total.
		string text = string.Format(downloadMessage, m_fileDownloaded, m_fileMax);
		// Example: 0.456 prints " 46%"; with "###." a progress of 0 prints " %" with no digit.
		string progress = string.Format(" {0:###.}%", this.m_downloadProgress * 100);
		m_text.Text = text + progress;
    }

    /// <summary>
    /// 다운로드 시작 시 패널 출력
    /// </summary>
    public void ShowPanel()
    {
		Activate();
		// Refreshes the text when no setter has run yet, so the format string still gets filled.
		if (m_fileDownloaded == 0 && m_fileMax == 0)
			UpdateText();

		SelectLoadingAnim();

		m_mainPanel.BringIn();

		DebugUtil.Log("DownloadProgressPanelCtrler:ShowPanel");
    }

	/// <summary>
	/// 로딩 애니메이션 중 랜덤 하나 보여주기
	/// </summary>
	private void SelectLoadingAnim()
	{
		int count = m_loadingAnimClips.Length;

		// Range with int bounds excludes count, so pick is 0..count-1; an empty array gives 0 and
		// indexing then throws.
		int pick = UnityEngine.Random.Range(0, count);
		DebugUtil.Warning(string.Format("seed : {0} count : {1} pick : {2}", UnityEngine.Random.seed, count, pick));
		SelectLoadingAnim(pick);
	}
	private void SelectLoadingAnim(int index)
	{
		GameObject anim = m_loadingAnimClips[index];
		Animation animation = anim.animation;

		SystemUtil.SetLayerRecursively(anim, TagLayerID.UI);
		animation.wrapMode = WrapMode.Loop;
		animation.Play();
	}

	/// <summary>
	/// 로딩 애니메이션 전부 끄고 가리기
	/// </summary>
	private void StopAndHideAnim()
	{
		for (int i = 0, count = m_loadingAnimClips.Length; i < count; i++)
		{
			GameObject anim = m_loadingAnimClips[i];
			Animation animation = anim.animation;

			// Hidden by moving to the Invisible layer rather than deactivating; SelectLoadingAnim
			// puts the chosen one back on UI.
			SystemUtil.SetLayerRecursively(anim, TagLayerID.Invisible);
			animation.Stop();
		}
	}

    /// <summary>
    /// 다운로드 완료 후 패널 숨김
    /// </summary>
    public void HidePanel()
    {
		DebugUtil.Log("DownloadProgressPanelCtrler:HidePanel");

		// Set up before Dismiss so deactivation follows the dismiss transition.
		DeactivateAfterTransition();

		StopAndHideAnim();

		m_mainPanel.Dismiss();
	}
}
