/*
 * Added after the server-status panel opens. The next time the app resumes, it clears the popup
 * list, restarts from the splash scene and removes itself, so this happens only once.
 */
using UnityEngine;
using VALVINOR;
using UnityEngine.SceneManagement;

public class RebootCtrl : MonoBehaviour
{
    // アプリがキルされ、再起動時に「プッシュ通知」からのアクセスの場合オンパウスが走ることを見込んで作成

    private void OnApplicationPause(bool iPauseStatus)
    {
        if (!iPauseStatus)
        {
            // ダイアログ削除
            SceneCtrl.Instance._sharedUI._popupCtrl.deleteList();

            // ゲームを最初から立ち上げる。
            AppSceneManager.Instance.changeScene(BuildScenes.instance.getBuildScene("Sc01Splash")._index);

            // 自身を削除する
            Destroy(gameObject.GetComponent<RebootCtrl>());
        }
    }
}
