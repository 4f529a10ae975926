/*
 * Fills the popup for opening a treasure chest early with gold. It shows the gold the user holds
 * (paid money plus money_free), the gold needed, and a message that depends on whether the user
 * has enough. It also shows the remaining time as hours and minutes, and a chest icon loaded
 * asynchronously from Resources by treasure code.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/*================================================================================================*/
public class TimeSavingDetailCtrl : MonoBehaviour {
    [SerializeField]
    private Image _imageTreasureChestIcon;
    [SerializeField]
    private Text _textHaveGold;

    public  Text _textTimer;
    public  Text _textNecessaryGold;

    [SerializeField]
    private Text _textDescription;

    /*---------------------------------------------------------------------------------*/
    public void onInitialize(TUserTreasureBoxList iData, int TotalTime, string iNeedGold ,bool iMoneyShortage) {
        // A new UserDataCtrl is created on every call to read the current user.
        TUserVEntity iEntityData = new UserDataCtrl().getUser();
        _textHaveGold.text = (iEntityData.money + iEntityData.money_free).ToString();
        StartCoroutine(createSprite(iData.treasure_cd));
        _textNecessaryGold.text = iNeedGold;
        if(iMoneyShortage) {
            _textDescription.text = "所持ぐでたまゴールドが\n<color=red>不足</color>しています。";
        } else {
            _textDescription.text = "ぐでたまゴールドを消費して、\nいますぐ宝箱をオープンしますか？";
        }
        // TotalTime is in minutes: 120 gives "2時間", 135 gives "2時間15分" and 45 gives "45分". Zero
        // takes the first branch and gives "0時間".
        if(TotalTime%60 == 0) {
            _textTimer.text = TotalTime / 60 + "時間";
        } else if( TotalTime >=60 ) { 
            _textTimer.text = TotalTime / 60 + "時間" + TotalTime % 60 + "分";
        } else {
            _textTimer.text = TotalTime % 60 + "分";
        }
    }

    private IEnumerator createSprite(string iTreasureCd) {
        var request = Resources.LoadAsync<Sprite>(Path.Combine(ResourcePath.treasureBoxes.TreasureBoxesImagesRoot,iTreasureCd));
        yield return request;
        _imageTreasureChestIcon.sprite = (Sprite)request.asset;
    }
}
