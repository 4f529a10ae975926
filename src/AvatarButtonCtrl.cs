/*
 * Fills one avatar collection entry: setAvaterList writes the number, name and ID texts and keeps
 * the flags, then setImage chooses a lock overlay, a black silhouette with a masked name, or the
 * shown avatar with its badges. The sprite arrives asynchronously from an asset bundle through the
 * setSprite coroutine. getID reads back the ID text, and createColPopup hands the shown number,
 * sprite and flag to the Sc20Collections found in Awake.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using AssetBundles;
using System;
using VALVINOR;

public class AvatarButtonCtrl : MonoBehaviour
{
    public enum EntryType
    {
        ID,
        Recipe,
        Skill,
        Event
    }

    [Space(10)]
    public EntryType m_entryType;

    // Avatar一覧
    [Header("Collection")]
    [SerializeField] Image m_AvatarImg;
    [SerializeField] Text m_NameTxt;
    [SerializeField] Text m_NoText;
    [SerializeField] GameObject m_Bookmark;
    [SerializeField] GameObject m_Avatar;
    [SerializeField] GameObject m_NewImg;
    [SerializeField] GameObject m_LockObject;
    [SerializeField] Button m_Button;
    bool m_Bookmark_flg = false;
    bool m_Avatar_flg = false;
    bool m_lock_flg = false;

    Sc20Collections m_sc20Collections;
    EventTrigger m_eventTrigger;

    /// <summary>
    /// アセットモデル
    /// </summary>
    /// <value>The AV recipe entity.</value>
    public TUserAvatarListVEntity _entityAC { private set; get; }

    public Button _button
    {
        get { return m_Button; }
    }

    // 詳細画面
    [Header("CollectionDetail")]
    [SerializeField] Text IDTxt;

    private void Awake()
    {
        if (m_sc20Collections == null)
        {
            m_sc20Collections = FindObjectOfType<Sc20Collections>();
        }
    }

    // 画像表示
    IEnumerator setSprite(string spriteName)
    {
        var request = AssetBundleManager.LoadAssetAsync<Sprite>(Path.Combine(ResourcePath.avatar._avatarImagesRoot,
                                                                             spriteName));
        yield return request;

        // ロードしたスプライトを設定
        Sprite sprite = request.GetAsset<Sprite>();
        m_AvatarImg.sprite = sprite;
    }

    // Avaterの設定
    public void setAvaterList(int iID, string iNo, string iName, int iNum, string iCd, string iDescription, bool iRead, bool ilock, bool iFavarite, bool iAvater)
    {
        // int.Parse drops zero padding, so "041" shows as "41", while setImage still gets the raw
        // padded iNo; a non-numeric iNo throws FormatException before any field is set.
        m_NoText.text = string.Format("{0}", int.Parse(iNo));
        m_NameTxt.text = iName;
        m_lock_flg = ilock;
        m_Bookmark_flg = iFavarite;
        m_Avatar_flg = iAvater;
        IDTxt.text = iID.ToString();
        setImage(iCd, iNo, iName, iNum, iRead);
    }

    // リアトのアバターは常に光らせる
    void setImage(string iCd, string iNo, string iName, int iNum, bool iRead)
    {
        // Matches the zero-padded avatar_no string, such as "001".
        switch (iNo)
        {
            // These numbers are forced to unlocked and obtained (flag true, count 1), whatever
            // values were passed in.
            case "001":
            case "041":
            case "042":
                m_lock_flg = true;
                iNum = 1;
                break;
        }

        // A true m_lock_flg shows the avatar; false only turns on the lock overlay and loads no
        // sprite.
        if (m_lock_flg)
        {
            StartCoroutine("setSprite", iCd);

            // 未取得
            if (iNum == 0)
            {
                // Not obtained: the sprite is tinted black, the name is masked and no badges are
                // shown. A negative count matches neither branch and leaves just the sprite.
                m_AvatarImg.color = Color.black;
                setFaintLetter(iName);
            }
            // 取得後
            else if (iNum >= 1)
            {
                if (iRead == false)
                {
                    // The new badge appears for unread entries, except during the tutorial.
                    m_NewImg.SetActive(!SceneCtrl.GetInstance()._isTutorial);
                }
                setBookmark(m_Bookmark_flg);
                setAvater(m_Avatar_flg);
            }
        }
        else
        {
            m_LockObject.gameObject.SetActive(true);
        }
    }

    // アバター名を伏せ字にする
    void setFaintLetter(string iName)
    {
        m_NameTxt.text = string.Empty;

        // Writes one "?" per UTF-16 char of the name, so a 5-char name becomes "?????".
        for (int i = 0; i < iName.Length; i++)
        {
            m_NameTxt.text += "?"; 
        }
    }

    // bookmarkアイコン表示
    void setBookmark(bool ibool)
    {
        m_Bookmark.gameObject.SetActive(ibool);
    }

    // ARチェックアイコン表示
    void setAvater(bool ibool)
    {
        m_Avatar.gameObject.SetActive(ibool);
    }

    /// <summary>
    /// 文字列からentryを設定
    /// </summary>
    public void setEntryType(string iEntryType)
    {
        // Enum.Parse is case-sensitive here: "Recipe" sets EntryType.Recipe, and an unknown name
        // throws ArgumentException.
        m_entryType = (EntryType)Enum.Parse(typeof(EntryType), iEntryType);
    }

    /// <summary>
    /// entryを文字列で取得
    /// </summary>
    public string getEntryType()
    {
        string str = m_entryType.ToString();
        return str;
    }

    /// <summary>
    /// アバターIDを取得する
    /// </summary>
    /// <returns></returns>
    public int getID()
    {
        return int.Parse(IDTxt.text);
    }

    public delegate void OnTapped(AvatarButtonCtrl iButton);

    public void setOnTappedEvent(OnTapped iAction)
    {
        // Clearing first keeps one handler per button; a null action still registers a listener,
        // which then does nothing.
        m_Button.onClick.RemoveAllListeners();

        // 押下イベント登録
        m_Button.onClick.AddListener(() => {

            if (iAction != null)
            {
                iAction(this);
            }

        });

    }

    /// <summary>
    /// ColPopupの作成
    /// </summary>
    public void createColPopup()
    {
        // Passes the unpadded number text, whatever sprite is on the image at this moment (the
        // load may not have finished), and the flag as setImage may have forced it.
        m_sc20Collections.onClickBtnToColPopup(m_NoText.text, m_AvatarImg.sprite, m_lock_flg);
    }

}
