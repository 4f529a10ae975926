using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Input Close用ポップアップコントローラクラス
/// </summary>
public class InputClosePopup : ClosePopupCtrl
{
    /// <summary>
    /// 入力データを取得するためのInputFieldオブジェクト
    /// </summary>
    public InputField _inputField;

    public string _inputText
    {
        // Reads the field's current text live, so it may be read before editing has ended.
        get { return _inputField.text; }
    }

    /// <summary>
    /// 入力編集が終了した後に処理のイベント設定
    /// </summary>
    /// <param name="onEndEdit">入力編集終了後の処理</param>
    public void setOnEndEditEvent(InputField.SubmitEvent onEndEdit)
    {
        // Replaces the whole onEndEdit event, discarding any listeners set in the Inspector.
        _inputField.onEndEdit = onEndEdit;
    }
}
