/*
 * Quantity picker dialog: Popup starts the count at the given maximum, the buttons step or jump it
 * between 1 and that maximum, and confirm passes the count to the callback while close passes 0.
 * Both then dismiss the panel, which deactivates when the transition ends unless Popup was called
 * again first.
 */
using UnityEngine;
using System.Collections;

public class ItemSellQuantityPanel : BasePanelController
{
  public delegate void ConfirmCB(int quantity);

  [SerializeField]
  private SpriteText m_quantityText;

  private int m_maxQuantity;
  private int m_curQuantity;
  private ConfirmCB m_callback;

  private bool m_doNotDeactivate;

  public void Popup(int maxQuantity, ConfirmCB callback)
  {
    Activate();

    m_doNotDeactivate = true;

    m_maxQuantity = maxQuantity;
    m_curQuantity = maxQuantity;
    UpdateQuantity();

    m_callback = callback;

    m_mainPanel.BringIn();

    StartCoroutine(AlignTitleP());
  }
  
  IEnumerator AlignTitleP()
  {
    yield return null;
    transform.parent.GetComponent<DialogComponentAlign>().AlignTitlePatterns();
  }

  public void ClosePopup()
  {
    m_doNotDeactivate = false;

    m_mainPanel.AddTempTransitionDelegate(OnEndTransition);
    m_mainPanel.Dismiss();
  }
  void OnEndTransition(UIPanelBase panel, EZTransition transition)
  {
    if(!m_doNotDeactivate)
    {
      Deactivate();
    }
  }

  private void UpdateQuantity()
  {
    m_quantityText.Text = m_curQuantity.ToString();
  }

  private  void OnDecreaseBtn()
  {
    // Clamped below at 1, so decreasing never reaches 0; 0 is passed only by OnCloseBtn.
    m_curQuantity = Mathf.Max(1, m_curQuantity - 1);
    UpdateQuantity();
  }
  private void OnIncreaseBtn()
  {
    m_curQuantity = Mathf.Min(m_maxQuantity, m_curQuantity + 1);
    UpdateQuantity();
  }

  private void OnMinBtn()
  {
    m_curQuantity = 1;
    UpdateQuantity();
  }
  private void OnMaxBtn()
  {
    m_curQuantity = m_maxQuantity;
    UpdateQuantity();
  }

  private void OnConfirmBtn()
  {
    m_callback(m_curQuantity);
    ClosePopup();
  }
  private void OnCloseBtn()
  {
    // A quantity of 0 tells the callback the dialog was cancelled.
    m_callback(0);
    ClosePopup();
  }
}
