/*
 * Drives one text input that edits either the user name or the comment. initializeInputField sets
 * the length limit, prefills the field from UserDataCtrl, hooks ValidateInput and clears
 * firstChangeFlag last. changeValue reports through the callback registered with changeInput, so
 * changeInput must be called before changeValue runs. EndEdit empties text containing rich-text
 * tags and otherwise cuts characters from the end based on where line breaks fall.
 */
using UnityEngine;
using UnityEngine.UI;


public class UserInfoChangeDetailCtrl : MonoBehaviour {

    [SerializeField]
    private Text _textDescription;
    [SerializeField]
    private InputField _textInput;

    private bool firstChangeFlag = true;

    private System.Action<bool> m_ChangeInputValueCallback;

    public void changeInput(System.Action<bool> iCallback)
    {
        // Only one callback is kept; a later call replaces the earlier one.
        m_ChangeInputValueCallback = iCallback;
    }

    //入力フィールドの初期化
    public void initializeInputField(int iLimitNum, string iDescriptionValue, Vector2 iSize, bool iInfoNameType)
    {
        _textInput.characterLimit = iLimitNum;

        // True forces a single-line field and prefills user_name. False keeps the prefab's line
        // type and prefills the comment.
        if (iInfoNameType) {
            _textInput.lineType = InputField.LineType.SingleLine;
            if (new UserDataCtrl().getUser()  !=  null) {
                _textInput.text = new UserDataCtrl().getUser ().user_name;
            }
        } else {
            if (new UserDataCtrl().getUser()  !=  null) {
                _textInput.text = new UserDataCtrl().getUser ().comment;
            }
        }
        // The handler is added with += on every call, so a second call registers ValidateInput
        // twice.
        _textInput.onValidateInput += this.ValidateInput;

        _textDescription.text = iDescriptionValue;
        _textInput.gameObject.GetComponent<RectTransform>().sizeDelta = iSize;

        // Until this line has run, changeValue stops after the blank check, without touching line
        // breaks or reporting non-blank text.
        this.firstChangeFlag = false;
    }

    public void changeValue()
    {
        //フォームのバリデート確認
        if (string.IsNullOrEmpty(_textInput.text) || _textInput.text.Trim().Length == 0){
            // Empty or whitespace-only text reports false and skips all further handling.
            m_ChangeInputValueCallback(false);
            return;
        }

        if (!this.firstChangeFlag) {
            //改行禁止状態で改行検出時の処理
            var aL = 0;
            // foreach walks the string as it was before any removal, so exactly one break is
            // removed when two or more are found. For example "a\nb\nc" becomes "a\nbc".
            foreach (char aChar in _textInput.text)
            {
                if (aChar == '\n')
                {
                    aL++;
                    // On a second line break the last break is dropped, keeping at most one
                    // break.
                    if (aL == 2)
                    {
                        _textInput.text = _textInput.text.Remove(_textInput.text.LastIndexOf('\n'), 1);
                    }
                }
            }

            //文字数が15文字超えていて、かつ、改行を含まなければ、改行を無理矢理強制挿入
            if (_textInput.text.Length > 15)
            {
                if (_textInput.text.IndexOf("\n") < 0)
                {
                    // For example, a 20-character line without a break becomes 15 characters, a
                    // break, then the other 5.
                    _textInput.text = _textInput.text.Insert(15, "\n");
                }
            }

            if (_textInput.text != string.Empty)
            {
                m_ChangeInputValueCallback(true);
            }else if (_textInput.text == string.Empty)
            {
                m_ChangeInputValueCallback(false);
            }
        }
    }

    //Scene変更した場合は、入力したデータを破棄
    public void EndEdit()
    {
        var aL = 0;
        var aNowLength = 0;
        var aTextLength = 0;
        var aDeleteTargetNum = 0;
        // Any of these rich-text opening tags clears the whole text instead of stripping the tag.
        if (_textInput.text.IndexOf("<b>") >= 0 || _textInput.text.IndexOf("<i>") >= 0 || _textInput.text.IndexOf("<size=") >= 0 || _textInput.text.IndexOf("<color=") >= 0)
        {
            _textInput.text = string.Empty;
        }
        else
        {
            // aL is the index of the current character, so at a break aTextLength - aL counts the
            // break plus everything after it. With 10 characters, a break and 20 more (31 in
            // total), 21 remain at the break, 6 are cut and 25 are kept.
            aTextLength = _textInput.text.Length;

            foreach (char aChar in _textInput.text)
            {
                   
                if (aChar == '\n')
                {
                    aNowLength = aTextLength - aL;
                    if (aNowLength > 15)
                    {
                        aDeleteTargetNum = aNowLength - 15;
                        // The loop keeps walking the original string while aTextLength follows the
                        // shortened text.
                        _textInput.text = _textInput.text.Remove(_textInput.text.Length - aDeleteTargetNum);
                        aTextLength = _textInput.text.Length;
                    }
                }
                aL++;
            }
        }
    }


    public string getInputText()
    {
        return _textInput.text;
    }

    //改行ケアの方処理
    public char ValidateInput(string text, int charIndex, char addedChar)
    {
        //文字が追加されるたびに呼び出される
        if (System.Char.IsSurrogate(addedChar))
        {  // サロゲートペアならば
            addedChar = '\0';                   // 入力を禁止する
        }
        // Every character that is not a surrogate is returned unchanged.
        return addedChar;
    }

}
