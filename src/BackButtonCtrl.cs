/*
 * Back button that clears queued popups, pops the previous scene index from SceneCtrl and switches
 * to it; it stays visible but not clickable on the scene that the running tutorial step points at.
 */
using VALVINOR;
using UnityEngine;
using UnityEngine.UI;

public class BackButtonCtrl : MonoBehaviour {

    public Button _backButton;
    public Text _label;

    private Sc21CollectionDetail m_sc21CollectionDetail;
    private AvatarVoiceCtrl m_avatarVoiceCtrl;

    public void setEnable(bool iIsEnable) {
        gameObject.SetActive(iIsEnable);
        // Interactable is recomputed on every call, so the tutorial check reflects the scene that
        // is current at that moment.
        _backButton.interactable = !isTutorialScene();
    }

    public void setBackScene(string iCurrentSceneLabel) {
        _label.text = iCurrentSceneLabel;
    }

    private bool isTutorialScene() {
        SceneCtrl _sceneCtrl = SingletonMonoBehaviour<SceneCtrl>.GetInstance();
        if (!_sceneCtrl._isTutorial) {
            return false;
        }

        MTutorialVEntity _tutorial = new TutorialDataCtrl().getTutorial(_sceneCtrl._currentTutorialCd);
        SceneBase _sceneBase = SingletonMonoBehaviour<AppSceneManager>.GetInstance().getCurrentSceneBase();
        // Case-insensitive match of the tutorial step's scene_name against the current scene's
        // type name.
        return _tutorial.scene_name.ToLower().Equals(_sceneBase.GetType().ToString().ToLower());
    }

    void Awake() {
        _backButton.onClick.AddListener(changeSceneToBack);
    }

    private void changeSceneToBack() {
        TUserVEntity _user = new UserDataCtrl().getUser();

        SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.deleteList();

        int _prevIndex = SingletonMonoBehaviour<SceneCtrl>.GetInstance().popPrevScene();
        // A popped index of 6 is replaced by 4 before the scene changes.
        if (_prevIndex == 6) {
            _prevIndex = 4;
        }

        // Collection detail tap data is sent only when a user exists and setCollectionDetail has
        // supplied the scene.
        if (_user != null && m_sc21CollectionDetail != null) {
            SingletonMonoBehaviour<AppCtrl>.GetInstance().StartCoroutine(m_sc21CollectionDetail.setAvatarTapData());
        }

        if (m_avatarVoiceCtrl != null)
            m_avatarVoiceCtrl.stopSE();

        SingletonMonoBehaviour<SceneCtrl>.GetInstance().enableIsBacked();
        SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(_prevIndex);
    }

    public void setCollectionDetail(Sc21CollectionDetail sc21, AvatarVoiceCtrl avatarVoice) {
        m_sc21CollectionDetail = sc21;
        m_avatarVoiceCtrl = avatarVoice;
    }
}
