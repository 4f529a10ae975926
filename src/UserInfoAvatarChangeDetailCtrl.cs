/*
 * Builds a selectable grid of avatar icons for a user and tracks which one is checked.
 * createAvatar first waits for a load for the given user id, then reads the collection list from a
 * new UserAvatarDataCtrl. For each entry it instantiates the supplied prefab under _content and
 * starts an asset-bundle load of the icon. The entry flagged as current starts checked, and every
 * button click goes to onClickBtnChangeAvatar, which moves the check mark and records the avatar
 * code that getSelectAvatarName returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

using System.IO;
using AssetBundles;

public class UserInfoAvatarChangeDetailCtrl : MonoBehaviour {

    [SerializeField]
    private GameObject _content;

    private List<TUserAvatarListVEntity> m_IFDataList;
    private string m_SaveCheckName;
    private GameObject m_SaveCheckObject;

    public IEnumerator createAvatar (GameObject iAvatarObject, int iUserId)
    {
        // Waits for the load for iUserId to finish before the list is read below.
        yield return new UserAvatarDataCtrl().loadAsyc(iUserId);
        //DesignData生成
        UserAvatarDataCtrl InformationDataCtrl = new UserAvatarDataCtrl ();
        //スクリプトから呼ぶ
		m_IFDataList = InformationDataCtrl.getMyCollectionList (); //Data.Entityから呼ぶ、key:my_avater_flg

        // Keeping this in a helper lets each button's listener capture its own check object and
        // avatar code from one loop iteration.
        System.Action<Button, GameObject, string> aAddButtonEvent = new System.Action<Button, GameObject, string> ((Button button, GameObject iCheckObject, string iAvatarCd) => 
        {
            
            //送られてきたデータを元に、リストを並べる
            button.onClick.AddListener (() => 
            {
                onClickBtnChangeAvatar (iCheckObject, iAvatarCd);
            });
        });
			

        //keyによってオブジェクトUI決定
        foreach (TUserAvatarListVEntity aIF in m_IFDataList)
        {
            GameObject aAvatar = createPrefab (_content, iAvatarObject);
            UserInfoBtnIconCtrl aPartsInfo = aAvatar.gameObject.GetComponent<UserInfoBtnIconCtrl> ();
            StartCoroutine (GetSpriteAssetBundle(aPartsInfo, aIF.avatar_cd));

            // The flag is compared as the string "1". If several entries carry it, every one of
            // them shows its check mark, but only the last becomes the stored selection.
            if (aIF.my_avater_flg == "1") {
                aPartsInfo._checkObject.gameObject.SetActive (true);
                m_SaveCheckObject = aPartsInfo._checkObject.gameObject;
                m_SaveCheckName = aIF.avatar_cd.ToString ();
            }

            aAddButtonEvent (aPartsInfo._btnAvatar,aPartsInfo._checkObject,aIF.avatar_cd);
        }
    }

    /// <summary>
    /// Method for dynamically generating avatar parts.
    /// </summary>
    /// <param name="iParentObject">Store dynamically generating PreviewUI avatars.</param>
    /// <param name="iPrefabObject">dynamically generating PreviewUI avatars.</param>
    private GameObject createPrefab(GameObject iParentObject , GameObject iPrefabObject)
    {
        // Parents the copy, then resets its local position to zero and local scale to one, so it
        // sits at the parent's origin at unit scale.
        GameObject aObject = Instantiate (iPrefabObject);
        aObject.gameObject.transform.SetParent (iParentObject.transform);
        aObject.gameObject.transform.localPosition = Vector3.zero;
        aObject.gameObject.transform.localScale = Vector3.one;
        return aObject;
    }

    /// <summary>
    /// Same texture-to-sprite conversion as the shop icons, but using the avatar images root and
    /// with no size fitting.
    /// </summary>
    private IEnumerator GetSpriteAssetBundle(UserInfoBtnIconCtrl iAvartarCtrl, string iSpriteName){
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<Texture>(Path.Combine(ResourcePath.avatar._avatarImagesRoot, iSpriteName));
        yield return request;
        Texture2D iTexture = request.GetAsset<Texture2D> ();
        iAvartarCtrl._imageAvator.sprite = Sprite.Create (iTexture, new Rect (0, 0, iTexture.width, iTexture.height), Vector2.one * 0.5f);

    }


    private void onClickBtnChangeAvatar(GameObject iCheckObject, string iAvatarCd)
    {
        // Clicking the avatar already selected does nothing. Otherwise the new check shows, the
        // previous one hides, and the new object and code become the saved selection.
        if(m_SaveCheckName != iAvatarCd)
        {
            iCheckObject.SetActive (true);
            if (m_SaveCheckObject != null) {
                m_SaveCheckObject.SetActive (false);
            }
            m_SaveCheckObject = null;
            m_SaveCheckObject = iCheckObject;
            m_SaveCheckName = iAvatarCd;
        }

    }

    public string getSelectAvatarName()
    {
        return m_SaveCheckName;
    }


}
