/*
 * Fills one of four login-bonus boxes from master rows (MLoginBonusVEntity) and user rows
 * (TUserLoginBonusVEntity), chosen by a bonus type from 1 to 4. Normal (1) and event (4) bonuses
 * spread the user's rows for that bonus over a fixed set of slot objects in sort order, then
 * highlight and animate the received slot. Beginner (2) and registration (3) bonuses show a single
 * reward with its day label, name and count, and play a sound. They load the reward's icon
 * asynchronously, from asset bundles for incentive types 1 to 4 and from Resources otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;




public class LoginBonusCtrl : MonoBehaviour
{

    [SerializeField]
    private List<GameObject> _boxBonusList;

    [Header("Normal")]
    [SerializeField]
    private GameObject[] _objectContentList;
    [SerializeField]
    private Text _textNormalDescription;

    [Header("Beginner")]
    [SerializeField]
    private Text _textBeginnerLoginDay;
    [SerializeField]
    private Text _textBeginnerDescription;
    [SerializeField]
    private Text _txtBeginnerBonusName;
    [SerializeField]
    private Image _imgBeginnerPresent;

    [Header("Registration")]
    [SerializeField]
    private Text _textRegistrationLoginDay;
    [SerializeField]
    private Text _textRegistrationDescription;
    [SerializeField]
    private Text _txtRegistrationBonusName;
    [SerializeField]
    private Image _imgRegistrationPresent;

    [Header("Event")]
    [SerializeField]
    private GameObject[] _objectEventContentList;
    [SerializeField]
    private Text _textEventDescription;
    
    /// <summary>
    /// Type n activates and returns box n − 1, e.g. type 3 uses index 2. The OK button and its text
    /// go only to the normal and event setups, and the registration counter goes only to the
    /// registration setup.
    /// </summary>
    public GameObject setLoginBonus(List<MLoginBonusVEntity> iLoginBonusList, List<TUserLoginBonusVEntity> iUserLoginBonusBoxList, List<TUserLoginBonusVEntity> iRegistrationProcessBonus, int iLoginBonusType, int iRegistrationCounter, Button iOkButton, Text iOkText)
    {
        switch (iLoginBonusType)
        {
            case 1:
                _boxBonusList[iLoginBonusType - 1].SetActive(true);
                setNormalLoginBonus(iLoginBonusList, iUserLoginBonusBoxList, iOkButton, iOkText, iLoginBonusType);
                break;
            case 2:
                _boxBonusList[iLoginBonusType - 1].SetActive(true);
                setBeginnerLoginBonus(iLoginBonusList, iUserLoginBonusBoxList, iLoginBonusType);
                VALVINOR.SingletonMonoBehaviour<VALVINOR.SoundManagement.SoundManager>.GetInstance().playSE (ResourcePath.audio._se._getLoginBonus);
                break;
            case 3:
                _boxBonusList[iLoginBonusType - 1].SetActive(true);
                setRegistrationProcessBonus(iLoginBonusList, iRegistrationProcessBonus, iRegistrationCounter, iLoginBonusType);
                VALVINOR.SingletonMonoBehaviour<VALVINOR.SoundManagement.SoundManager>.GetInstance().playSE (ResourcePath.audio._se._getLoginBonus);
                break;
            case 4:
                _boxBonusList[iLoginBonusType - 1].SetActive(true);
                setEventLoginBonus(iLoginBonusList, iUserLoginBonusBoxList, iOkButton, iOkText, iLoginBonusType);
                break;
            default:
                break;
        }

        return _boxBonusList[iLoginBonusType - 1]; 
    }

    void setNormalLoginBonus(List<MLoginBonusVEntity> iLoginBonusList, List<TUserLoginBonusVEntity> iUserLoginBonusBoxList, Button iOkButton, Text iOkText, int iLoginBonusType)
    {
        int counter = 0;

        GameObject getLoginBonusObject = null;
        GameObject getLoginBonusIcon = null;

        // First master row whose id equals the type; its description is shown below the slots, so
        // such a row has to exist.
        MLoginBonusVEntity loginBonus = iLoginBonusList.Where(x => x.login_bonus_id == iLoginBonusType).FirstOrDefault();

        // Rows with bonus id 1 in ascending login_bonus_sort order; the nth row fills the nth
        // slot, so there can be no more rows than slots in _objectContentList.
        var results =
             from bonus in iUserLoginBonusBoxList.OrderBy(bonus => bonus.login_bonus_sort)
             where (bonus.login_bonus_id == 1)
             select new {bonus.incentive_type, bonus.incentive_label, bonus.incentive_cd, bonus.incentive_num, bonus.receipt_flg};
        foreach (var result in results)
        {
            GameObject selObjectContentList = _objectContentList[counter];
            selObjectContentList.gameObject.GetComponent<NormalLoginBonusContentCtrl>().setData(result.incentive_type, result.incentive_label, result.incentive_cd, result.incentive_num, result.receipt_flg, iOkButton, iOkText);
            // If several rows are flagged "1", the last one in sort order becomes the highlighted
            // slot. At least one flagged row is needed for the steps after the loop.
            if(result.receipt_flg == "1")
            {
                getLoginBonusObject = selObjectContentList;
                getLoginBonusIcon = selObjectContentList.gameObject.GetComponent<NormalLoginBonusContentCtrl>()._ImgImgGetLoginBonusIcon;
            }

            counter ++;
        }
        _textNormalDescription.text = loginBonus.login_bonus_description;
        // Moving the slot to the last sibling draws it above the other slots. Its received icon is
        // then shown, and its Animator is enabled and restarted at normalized time 0 of the
        // "ImgBGLoginBonus" state.
        getLoginBonusObject.transform.SetAsLastSibling();
        getLoginBonusIcon.SetActive(true);
        Animator animator = getLoginBonusObject.GetComponent<Animator> ();
        animator.enabled = true;
        animator.Play("ImgBGLoginBonus", 0, 0f);
    }

    /// <summary>
    /// Shows the beginner reward flagged as received, with the day from incentive_label and a name
    /// such as "Boost × 2".
    /// </summary>
    void setBeginnerLoginBonus(List<MLoginBonusVEntity> iLoginBonusList, List<TUserLoginBonusVEntity> iUserLoginBonusBoxList, int iLoginBonusType)
    {
        MLoginBonusVEntity loginBonus = iLoginBonusList.Where(x => x.login_bonus_id == iLoginBonusType).FirstOrDefault();

        // Needs a row with receipt_flg "1" for the starter bonus, or userBonus is null.
        TUserLoginBonusVEntity userBonus = iUserLoginBonusBoxList.Where(x => x.login_bonus_id == iLoginBonusType && x.receipt_flg == "1").FirstOrDefault();

        _textBeginnerLoginDay.text = userBonus.incentive_label;
        _textBeginnerDescription.text = loginBonus.login_bonus_description;
        _txtBeginnerBonusName.text = userBonus.incentive_name + " × " +  userBonus.incentive_num.ToString();
        // Incentive types 1 to 4 load a texture from an asset bundle; any other type, such as 5, 6
        // or F, loads a sprite from Resources.
        if(userBonus.incentive_type == "1" ||
           userBonus.incentive_type == "2" ||
           userBonus.incentive_type == "3" ||
           userBonus.incentive_type == "4")
        {
            StartCoroutine(GetSpriteAssetBundle(_imgBeginnerPresent, userBonus.incentive_cd, userBonus.incentive_type));
        }
        else
        {
            StartCoroutine (createSprite(_imgBeginnerPresent, userBonus.incentive_type));
        }
    }

    void setRegistrationProcessBonus(List<MLoginBonusVEntity> iLoginBonusList, List<TUserLoginBonusVEntity> iRegistrationProcessBonus, int iRegistrationCounter, int iLoginBonusType)
    {
        MLoginBonusVEntity loginBonus = iLoginBonusList.Where(x => x.login_bonus_id == iLoginBonusType).FirstOrDefault();
        // iRegistrationCounter indexes the registration rows directly, so it must be between 0 and
        // Count − 1; e.g. counter 2 shows the third row.
        _textRegistrationLoginDay.text = iRegistrationProcessBonus [iRegistrationCounter].incentive_label;
        _textRegistrationDescription.text = loginBonus.login_bonus_description;
        _txtRegistrationBonusName.text = iRegistrationProcessBonus [iRegistrationCounter].incentive_name + " × " +  iRegistrationProcessBonus [iRegistrationCounter].incentive_num.ToString();
        if(iRegistrationProcessBonus [iRegistrationCounter].incentive_type == "1" ||
            iRegistrationProcessBonus [iRegistrationCounter].incentive_type == "2" ||
            iRegistrationProcessBonus [iRegistrationCounter].incentive_type == "3" ||
            iRegistrationProcessBonus [iRegistrationCounter].incentive_type == "4")
        {
            StartCoroutine(GetSpriteAssetBundle(_imgRegistrationPresent, iRegistrationProcessBonus [iRegistrationCounter].incentive_cd, iRegistrationProcessBonus [iRegistrationCounter].incentive_type));
        }
        else
        {
            StartCoroutine (createSprite(_imgRegistrationPresent, iRegistrationProcessBonus [iRegistrationCounter].incentive_type));
        }
    }

    void setEventLoginBonus(List<MLoginBonusVEntity> iLoginBonusList, List<TUserLoginBonusVEntity> iUserLoginBonusBoxList, Button iOkButton, Text iOkText, int iLoginBonusType)
    {

        int counter = 0;
        
        GameObject getLoginBonusObject = null;
        GameObject getLoginBonusIcon = null;

        MLoginBonusVEntity loginBonus = iLoginBonusList.Where(x => x.login_bonus_id == iLoginBonusType).FirstOrDefault();
        
        // Same slot filling as the normal bonus, but with rows of bonus id 4 and the event slot
        // array.
        var results =
             from bonus in iUserLoginBonusBoxList.OrderBy(bonus => bonus.login_bonus_sort)
             where (bonus.login_bonus_id == 4)
             select new {bonus.incentive_type, bonus.incentive_label, bonus.incentive_cd, bonus.incentive_num, bonus.receipt_flg};
        foreach (var result in results)
        {
            GameObject selObjectContentList = _objectEventContentList[counter];
            selObjectContentList.gameObject.GetComponent<NormalLoginBonusContentCtrl>().setData(result.incentive_type, result.incentive_label, result.incentive_cd, result.incentive_num, result.receipt_flg, iOkButton, iOkText);
            if(result.receipt_flg == "1")
            {
                getLoginBonusObject = selObjectContentList;
                getLoginBonusIcon = selObjectContentList.gameObject.GetComponent<NormalLoginBonusContentCtrl>()._ImgImgGetLoginBonusIcon;
            }

            counter ++;
        }
        _textEventDescription.text = loginBonus.login_bonus_description;
        getLoginBonusObject.transform.SetAsLastSibling();
        getLoginBonusIcon.SetActive(true);
        Animator animator = getLoginBonusObject.GetComponent<Animator> ();
        animator.enabled = true;
        animator.Play("ImgBGLoginBonus", 0, 0f);
    }

    IEnumerator createSprite(Image iSprite, string iSpriteType)
    {
        string _item = string.Empty;
        // Maps 5 to the soy sauce icon, 6 to the coin icon and F to the gold egg; the name is
        // joined under the present images root in Resources.
        switch(iSpriteType)
        {
            case "5":
                _item = "PresentIcon_SoySauce";
                break;

            case "6":
                _item = "PresentIcon_Coin";
                break;

            case "F":
                _item = "GoldEgg_M";
                break;
        }

        ResourceRequest request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.home.PresentImagesRoot, _item));
        yield return request;
        // Once the sprite is loaded, it is fitted to the image's current rect size.
        iSprite.sprite = request.asset as Sprite;
        ImageSizeFitter.Fit(iSprite, iSprite.rectTransform.sizeDelta.x, iSprite.rectTransform.sizeDelta.y);
    }

    IEnumerator GetSpriteAssetBundle(Image iSprite, string iSpriteName, string iIncentiveType)
    {
        string _root = string.Empty;
        // Types 2 and 3 share the tickets folder. Type 4 uses the ingredients folder and a large
        // variant, so a code "abc" is loaded as "abc_L".
        switch(iIncentiveType)
        {
            case "1":
                _root = ResourcePath.commonTexture._boostsRoot;
                break;
                
            case "2":
                _root = ResourcePath.commonTexture._ticketsRoot;
                break;

            case "3":
                _root = ResourcePath.commonTexture._ticketsRoot;
                break;

            case "4":
                _root = ResourcePath.commonTexture._ingredientsRoot;
                iSpriteName = iSpriteName + "_L";
                break;
        }

        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(_root, iSpriteName));
        yield return request;
        Texture2D iTexture = request.GetAsset<Texture2D>();
        // The sprite covers the whole texture with its pivot in the centre (0.5, 0.5), and it is
        // then fitted to the image's current rect size.
        iSprite.sprite = Sprite.Create(iTexture, new Rect(0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);
        ImageSizeFitter.Fit(iSprite, iSprite.rectTransform.sizeDelta.x, iSprite.rectTransform.sizeDelta.y);
    }
}
