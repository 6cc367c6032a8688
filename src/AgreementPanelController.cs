/*
 * Gates startup behind a terms-agreement screen. ShowPanel goes straight to the logo panel when
 * agreement is already recorded. Otherwise it starts loading every agreement text, and a coroutine
 * polls each frame until all have finished, then brings the main panel in. OnAgree records
 * acceptance only when no agree toggle is OFF, then dismisses this panel and brings in
 * "LogoPanel".
 */
using System.Collections;
using UnityEngine;

public class AgreementPanelController : MonoBehaviour
{
    public static bool Accepted
    {
        get
        {
            // Acceptance is the stored flag, or true whatever is stored when the current service
            // is one particular ServiceType; the setter only writes the stored flag.
            return (PlistReadWriter.GetDecodeBoolean(c_field_accepted, false) ||
                     (SystemManager.Instance.serviceMgr.currentService == ServiceType.GameForge)
                   );
        }
        set
        {
            PlistReadWriter.SetEncodeBoolean(c_field_accepted, value);
        }
    }
    
    private const string c_field_accepted = "agreement";

    [SerializeField]
    private UIStateToggleBtn[] m_agreeBtns;

    [SerializeField]
    private ScrolledTextView[] m_agreements;

    [SerializeField]
    private UIPanel m_mainPanel;

    public void ShowPanel()
    {
        if (Accepted)
        {
            MoveToLogoPanel();
        }
        else
        {
            foreach (var tview in m_agreements)
            {
                tview.LoadText();
            }
            StartCoroutine(CheckLoadAndShowPanel());
        }
    }

    IEnumerator CheckLoadAndShowPanel()
    {
        var loading = true;
        while (loading)
        {
            // Yields first, so at least one frame always passes; with an empty agreement array the
            // loop ends after that one frame.
            yield return null;
            loading = false;
            foreach (var tview in m_agreements)
            {
                if (!tview.loadComplete)
                {
                    loading = true;
                    break;
                }
            }
        }
        StartCoroutine(DelayedBringIn());
    }

    IEnumerator DelayedBringIn()
    {
        // Android waits a full second before bringing the panel in, while other platforms wait a
        // single frame.
        if (Application.platform == RuntimePlatform.Android)
        {
            yield return new WaitForSeconds(1.0f);
        }
        else
        {
            yield return null;
        }
        this.m_mainPanel.BringIn();
    }

    private void OnAgree()
    {
        var result = true;
        // Any toggle still OFF blocks acceptance, and the panel simply stays up; with no toggles
        // the loop finds none and acceptance goes through.
        for (int i = 0, length = this.m_agreeBtns.Length; i < length; i++)
        {
            if (this.m_agreeBtns[i].StateNum == (int)STATE.OFF)
            {
                result = false;
                break;
            }
        }
        if (result)
        {
            Accepted = true;
            MoveToLogoPanel();
        }
    }

    private void MoveToLogoPanel()
    {
        this.m_mainPanel.Dismiss();
        UIPanelManager.instance.BringIn("LogoPanel");
    }
}
