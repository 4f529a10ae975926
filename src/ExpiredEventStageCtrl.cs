/*
 * Checks whether the stage recorded in StageInfo belongs to an event map that is no longer
 * offered. If so, it shows a one-button popup; closing that popup clears queued popups and returns
 * to the home scene.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ExpiredEventStageCtrl {

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <returns>結果をコールバック</returns>
    public IEnumerator tryOpen(UnityAction<bool> iOnChecked) {
        var wasExpired = false;
        // Non-event maps are never treated as expired.
        if (StageInfo._isEventMap) {
            var eventMapsIterator = new SelectStageDataCtrl().loadEventMapAsync();
            yield return eventMapsIterator;
            // The loader's result is read from Current after the nested iteration; anything that
            // is not a List<MMapVEntity> is treated as null.
            var eventMaps = eventMapsIterator.Current as List<MMapVEntity>;

            // The map counts as expired when the list is null or empty, or when no entry's map_id
            // equals StageInfo._mapId.
            if (eventMaps == null || eventMaps.Count <= 0 || !eventMaps.Select(arg => arg.map_id).Contains(StageInfo._mapId))
                wasExpired = true;
        }

        if (wasExpired)
            openPopup();

        // The callback runs after the popup has opened and receives true only in the expired case.
        if (iOnChecked != null) {
            iOnChecked.Invoke(wasExpired);
        }
    }

    public CommonDGPopupCtrl open() {
        return openPopup();
    }

    private CommonDGPopupCtrl openPopup() {
        string title = "イベント終了";
        string message = "既に終了したイベントです。\n" + "期間外の為ゲームをプレイすることができません。\nご了承下さい。";
        string okButtonText = "ホームへ";

        var prefab = Resources.Load<GameObject>(ResourcePath.popup._commonDG);
        var popup = GameObject.Instantiate(prefab).GetComponent<CommonDGPopupCtrl>();
        popup.transform.SetParent(VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._overlayUI.transform, false);
        popup.setButtonType(CommonDGPopupCtrl.ButtonType.Single);
        popup.setMessageType(PopupBase.MessageType.Simple);
        popup.setTitle(title);
        popup.setMessage(message);
        popup._panelSize = new Vector2(-120.0f, 600.0f);
        popup.setOKButtonText(okButtonText, false);
        popup.setOnOKEvent(() => popup.close());
        // The scene change and the destruction of the popup happen on close, so the OK button's
        // close call drives the whole exit.
        popup.setOnClosedEvent(() => {
            VALVINOR.SingletonMonoBehaviour<SceneCtrl>.GetInstance()._sharedUI._popupCtrl.deleteList();
            VALVINOR.SingletonMonoBehaviour<AppSceneManager>.GetInstance().changeScene(BuildScenes.instance.getBuildScene("Sc06Home")._index);
            GameObject.Destroy(popup.gameObject);
        });
        popup.open();
        return popup;
    }
}
