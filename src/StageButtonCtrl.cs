/*
 * Sets up one stage button on the stage map from a stage entity: its number label, its earned
 * stars, a sprite chosen by its position relative to the current stage, and whether the stars,
 * name and click are available. The entity and star count are kept and exposed through read-only
 * properties.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StageButtonCtrl : MonoBehaviour
{
  [SerializeField]
  private Sprite[] m_ButtonSprites = null;
  [SerializeField]
  private Image m_ButtonImage;
  [SerializeField]
  private Text m_StageName;
  [SerializeField]
  private RectTransform m_StarsRoot;
  [SerializeField]
  private Image[] m_Stars;

  private MStageVEntity m_Entity;
  private int m_StarCount;

  public MStageVEntity _entity
  {
    get
    {
      return m_Entity;
    }
  }

  public int _starCount
  {
    get
    {
      return m_StarCount;
    }
  }

  public void setData(MStageVEntity iEntity, StageButtonType iType, int iStarCount, int iClearCount, bool iIsSelectable)
  {
    m_StageName.text = String.Format("{0:0}", iEntity.stage_no);
    m_Entity = iEntity;
    m_StarCount = iStarCount;
    for (int i = 0; i < m_Stars.Length; i++)
    {
      m_Stars[i].enabled = iStarCount > i;
    }

    // Forwards uses sprite 0, Backwards 1 and Current 2; the image is then sized to that sprite's
    // pixel rect.
    switch (iType)
    {
      case StageButtonType.Backwards:
        m_ButtonImage.sprite = m_ButtonSprites[1];
        break;
      case StageButtonType.Current:
        m_ButtonImage.sprite = m_ButtonSprites[2];
        break;
      case StageButtonType.Forwards:
        m_ButtonImage.sprite = m_ButtonSprites[0];
        break;
    }
    ImageSizeFitter.Fit(m_ButtonImage, m_ButtonImage.sprite.rect.width, m_ButtonImage.sprite.rect.height);

    // Stars show for Backwards stages, and for Current only when it has been cleared at least once
    // and no tutorial is running; e.g. a Current stage with clear count 0 hides them.
    m_StarsRoot.gameObject.SetActive(
      (!SceneCtrl.GetInstance()._isTutorial || iType != StageButtonType.Current) &&
      (iType == StageButtonType.Backwards || 
      (iType == StageButtonType.Current && iClearCount > 0)));
    m_StageName.enabled = !SceneCtrl.GetInstance()._isTutorial || !(iType == StageButtonType.Current);
    GetComponent<Button>().interactable = iIsSelectable;
  }

  public void setClickedEvent(UnityEngine.Events.UnityAction iEvent)
  {
    // Adds a listener without removing earlier ones, so each call stacks another handler.
    GetComponent<Button>().onClick.AddListener(iEvent);
  }
}
