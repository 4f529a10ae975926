/*
 * Fills an avatar detail view with name and description text, a skill label, bookmark, avatar and
 * new icons, and a 3D model loaded from an asset bundle. setAvaterData runs the steps in order: it
 * takes the list index from Sc21CollectionDetail, sets the texts, and waits for setCharacter to
 * swap the model. Only then does it resolve the skill and the icons. The model goes to
 * AvatarRotateCtrl for position, scale and rotation, and to AvatarTapCtrl for tap animations.
 * getID moves the stored index for previous and next navigation.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;

using VALVINOR;

// Var9000_User_Avatar
public class AvatarDetailCtrl : MonoBehaviour
{
	// アバター詳細説明画面
	// 呼び出し元：Sc24CollectionDetail

	public enum SkillType
	{
		None,
		SpeedUp
	};

	public SkillType _skillType;

	[Header("AvatarRotateCtrl")]
	public AvatarRotateCtrl _avatarRotateCtrl;

	private Sc21CollectionDetail m_sc21CollectionDetail;

	[Header("AvatarDataCtrl")]
	private UserAvatarDataCtrl m_userAvaterDataCtrl;
	private List<MAvatarSkillTypeVEntity> m_SkillList;

	[Space(10)]
	[SerializeField] private Text _nameTxt = null;

	[SerializeField] private Text _messageTxt = null;

	[SerializeField] private Text _skillTxt = null;

	[Header("ICON")]
	// お気に入り・プレゼント装着
	[SerializeField] private GameObject _bookmark = null;
	[SerializeField] private GameObject _avatar = null;
	[SerializeField] private GameObject _new = null;

	[Header("Avatar")]
	[SerializeField] private Button _btnAvatar = null;
	[SerializeField] private GameObject _btnFade = null;
	[Header("Bookmark")]
	[SerializeField] private bool _btnBookmarkflg = false;
	[SerializeField] private Text _txtBookmark = null;

	[Header("AvatarTap")]
	[SerializeField] private AvatarTapCtrl _avatarObject = null;

	[Header("3D")]
	[SerializeField] private Transform _parent = null;

	private int _avatarID;

	void Awake()
	{
		m_sc21CollectionDetail = FindObjectOfType<Sc21CollectionDetail> ();
		m_userAvaterDataCtrl = UserAvatarDataCtrl.Instance;
		m_SkillList = m_userAvaterDataCtrl.getSkill ();
	}
	private IEnumerator setCharacter(string characterName,float iScale,float iAngle,float iPosX,float iPosY)
	{
		// キャラクターオブジェクトを削除
		if (_avatarRotateCtrl.m_3DObject != null && _avatarRotateCtrl.m_3DObject != _avatarRotateCtrl.m_NoneObject) {
			// The placeholder m_NoneObject is never destroyed here. It is only hidden below and
			// shown again when a load finds nothing.
			Destroy (_avatarRotateCtrl.m_3DObject);
			_avatarRotateCtrl.m_3DObject = null;		
		}

		// フレームなしオブジェクトをActive状態へ
		if (_avatarRotateCtrl.m_NoneObject.activeSelf) {
			_avatarRotateCtrl.setNoneObjectActive(false);
		}

		// キャラクターを取得して状態をセットしていく
		string path = Path.Combine(ResourcePath.avatar._avatarModelsRoot, characterName ); 
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<GameObject>( path);
		yield return request;
		GameObject avater = request.GetAsset<GameObject>();

		if (avater != null) {
			GameObject prefabInstance = GameObject.Instantiate (request.GetAsset<GameObject> ()) as GameObject;
			_avatarObject.setAnimObject (prefabInstance);

			// Prefab get to parent
			prefabInstance.transform.SetParent (_parent, false);
			// The model is parented under _parent keeping its local values and tilted about X by
			// iAngle, and the display's position object moves to (iPosX, iPosY, -0.8).
			prefabInstance.transform.Rotate (new Vector3 (iAngle, 0, 0));
			_avatarRotateCtrl.setPositionObject (new Vector3 (iPosX, iPosY, -0.8f));

			// サイズの調整は一ヶ所で統括
			float iDenominator = 2.2f;
			// Scale is uniform: iScale 0.5 gives 2.2 × 0.5 = 1.1 on each axis.
			_avatarRotateCtrl.setObject (new Vector3 (iDenominator * iScale, iDenominator * iScale, iDenominator * iScale));
			// Registering the instance as m_3DObject starts AvatarRotateCtrl's per-frame rotation
			// and marks it for destruction on the next call.
			_avatarRotateCtrl.setPrefab (prefabInstance);
		} else {
			// When the bundle yields no asset, the placeholder is shown and registered instead, so
			// it rotates like a model.
			GameObject iNone = _avatarRotateCtrl.setNoneObject();
			_avatarRotateCtrl.setPrefab (iNone);
		}
	}
	private void setSkillType(string iSkill)
	{
		// iSkill is parsed as a zero-based index into the skill list read in Awake. A non-numeric
		// string throws FormatException and an out-of-range number throws
		// ArgumentOutOfRangeException.
		int iNumber = int.Parse (iSkill);
		_skillTxt.text = m_SkillList[iNumber].skill_name;
	}
	private void setNew(bool iNew)
	{
		// The flag is applied inverted: true hides the _new icon and false shows it.
		if (iNew) {
			_new.SetActive (false);
		}else if(!iNew){
			_new.SetActive (true);
		}
	}
	private void setBtnAvatar(bool ibool)
	{
		// While the avatar is set, the fade overlay is shown and the avatar button is disabled;
		// false reverses both.
		_btnFade.SetActive (ibool);
		_btnAvatar.enabled = !ibool;
	}
	private void setBtnBookmark(bool ibool)
	{
		_btnBookmarkflg = ibool;
		_txtBookmark.text = _btnBookmarkflg ? "お気に入り解除" : "お気に入り登録";
	}

	// call for this.SC21
	public IEnumerator setAvaterData(string iName,int iNum,string iCD,string iDescription,
									string iSkill,float iScale,float iAngle,float iPosX,float iPosY,
									bool iNew, bool iFavarite, bool iAvatar)
	{
		// Sc24 table data setting
		_avatarID = m_sc21CollectionDetail.setID (iName);
		_nameTxt.text = iName;
		_messageTxt.text = iDescription;

		// Character
		yield return setCharacter (iCD, iScale, iAngle, iPosX, iPosY);

		// Sc24 table skill setting
		setSkillType (iSkill);

		// Function icon
		setBookmark (iFavarite);
		setAvatar (iAvatar);
		setNew (iNew);

		yield return null;
	}

	// Button
	public int getID(List<TUserAvatarListVEntity> iDataList, bool ibool)
	{
		if (ibool) {
			// true steps forward and false steps back, clamped to 0..Count-1. With 5 entries, next
			// from 4 stays 4 and previous from 0 stays 0, and an empty list leaves the index
			// unchanged.
			if (_avatarID < iDataList.Count - 1) {
				_avatarID++;
			}
		} else {
			if (_avatarID >= 1) {
				_avatarID--;
			}
		}
		return _avatarID;
	}
	public void setBookmark(bool ibool)
	{
		_bookmark.SetActive(ibool);
		setBtnBookmark(ibool);
	}
	public void setAvatar(bool ibool)
	{
		_avatar.SetActive(ibool);
		setBtnAvatar(ibool);
	}
	public bool getBookmark()
	{
		bool ibool = false;
		// Returns the inverse of the icon's visibility, so passing the result to setBookmark flips
		// it.
		ibool = _bookmark.activeSelf ? false : true;
		return ibool;
	}
	public bool getAvater()
	{
		bool ibool = false;
		ibool = _avatar.activeSelf ? false : true;
		return ibool;
	}
}
