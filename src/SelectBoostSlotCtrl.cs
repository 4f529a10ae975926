/*
 * Drives one boost slot of the selection panel: its entity, its image and its count badge, plus a
 * button whose state follows whether the slot is filled. The panel fills slots through either
 * setData overload and empties them with clear; each change re-runs updateButtonState, and the
 * image is fitted to 150 by 150.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.IO;

public class SelectBoostSlotCtrl : MonoBehaviour
{
  [SerializeField]
  private Sprite m_EmptyImage = null;
  [SerializeField]
  private Button m_Button = null;
  [SerializeField]
  private RectTransform m_AmountBack = null;
  [SerializeField]
  private Text m_Amount = null;

  /// <summary>
  /// スロットに添えられているブースト情報（ヌルの可能性あり）
  /// </summary>
  /// <value>ブースト情報</value>
  public TUserItemBoostVEntity _entity
  {
    get; private set;
  }
  /// <summary>
  /// スロットに添えられている画像（ヌルの可能性あり）
  /// </summary>
  /// <value>画像</value>
  public Image _image
  {
    get
    {
      return GetComponent<Image>();
    }
  }

  /// <summary>
  /// Set only by the loading overload of setData; clear and the sprite overload leave it unchanged,
  /// so a dummy slot stays disabled.
  /// </summary>
  private bool m_IsDummyData;

  private void Start()
  {
    updateButtonState();
    ImageSizeFitter.Fit(_image, 150.0f, 150.0f);
  }

  /// <summary>
  /// ブースト情報を設定
  /// </summary>
  /// <param name="iEntity">ブースト情報</param>
  /// <param name="iImage">画像. null = EmptyImage</param>
  public void setData(TUserItemBoostVEntity iEntity, Sprite iImage)
  {
    _entity = iEntity;
    _image.sprite = iImage != null ? iImage : m_EmptyImage;
    ImageSizeFitter.Fit(_image, 150.0f, 150.0f);
    if (_entity != null) m_Amount.text = _entity.item_num.ToString();

    updateButtonState();
  }

  /// <summary>
  /// Loads the slot image asynchronously from the boosts texture folder by item_cd through a newly
  /// added LoadImageAsyncCtrl, one more component per call; dummy data shows no count.
  /// </summary>
  public void setData(TUserItemBoostVEntity iEntity, bool iIsDummyData)
  {
    m_IsDummyData = iIsDummyData;
    _entity = iEntity;
    string path = Path.Combine(ResourcePath.commonTexture._boostsRoot, iEntity.item_cd);
    gameObject.AddComponent<LoadImageAsyncCtrl>().startLoad(path, true, image =>
    {
      ImageSizeFitter.Fit(image, 150.0f, 150.0f);
    });
    if (!m_IsDummyData) m_Amount.text = _entity.item_num.ToString();

    updateButtonState();
  }

  /// <summary>
  /// ブーストの個数を加算
  /// </summary>
  /// <param name="iAddCount">加算する数値</param>
  public void updateBoostCount(int iAddCount)
  {
    // Adds rather than sets: passing 3 to a count of 2 shows 5.
    _entity.item_num += iAddCount;
    m_Amount.text = _entity.item_num.ToString();
  }

  /// <summary>
  /// クリック処理登録
  /// </summary>
  /// <param name="iAction">処理</param>
  public void setOnClickedEvent(UnityAction<SelectBoostSlotCtrl> iAction)
  {
    // Clearing earlier listeners first keeps exactly one handler per slot even when this is called
    // again.
    m_Button.onClick.RemoveAllListeners();
    m_Button.onClick.AddListener(() => iAction(this));
  }

  public void setInteractive(bool iIsInteractive)
  {
    m_Button.interactable = iIsInteractive;
  }

  public void clear()
  {
    _entity = null;
    _image.sprite = m_EmptyImage;
    ImageSizeFitter.Fit(_image, 150.0f, 150.0f);
    updateButtonState();
  }

  /// <summary>
  /// A normal slot is clickable and shows its count only while filled; a dummy slot disables the
  /// Button component itself and hides the count.
  /// </summary>
  private void updateButtonState()
  {
    if (!m_IsDummyData)
    {
      m_Button.interactable = _entity != null;
      m_AmountBack.gameObject.SetActive(_entity != null);
    }
    else
    {
      m_Button.enabled = false;
      m_AmountBack.gameObject.SetActive(false);
    }
  }
}
