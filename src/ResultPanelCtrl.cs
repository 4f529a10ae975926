/*
 * Shows the ingredients gained from a stage in a popup. initialize sorts the gunny-bag counts into
 * three slots by code, fills the ingredient slots in dictionary order and hides them, and locks
 * the OK button. When the popup reports that it has opened, showIngredientsAsync waits for each
 * filled slot's image to load. It reveals the slots one at a time, 0.2 seconds apart, and then
 * unlocks OK. m_IngredientCount tells the coroutine how many slots were filled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VALVINOR;
using Object = UnityEngine.Object;

public class ResultPanelCtrl : MonoBehaviour
{
    [SerializeField] private GameObject[] m_GunnyBags;
    [SerializeField] private Text[] m_GunnyBagCounts;

    [SerializeField] private ResultPanelElementCtrl[] m_Ingredients;

    private int m_IngredientCount;
    
    /// <summary>
    /// The two dictionaries map codes to counts; iGunnyBags is read only through keys containing
    /// 001, 002 or 003.
    /// </summary>
    public static CommonDGPopupCtrl createInstance (
        GameObject iResPopup,
        GameObject iResResultPanel,
        Dictionary<string, int> iGunnyBags,
        Dictionary<string, int> iIngredients,
        UnityAction<CommonDGPopupCtrl> iOnOKEvent,
        UnityAction<CommonDGPopupCtrl> iOnClosedEvent
    )
    {
        var popupController = SceneCtrl.GetInstance()._sharedUI._popupCtrl;

        var popup = Instantiate ( iResPopup ).transform;
        var commonPopup = popup.GetComponent<CommonDGPopupCtrl>();
        popupController.setParent ( popup );

        commonPopup.setPrefab ( iResResultPanel );
        var panel = commonPopup.getPrefab().transform;
        panel.SetParent ( commonPopup.m_message, false );
        var resultPanelCtrl = panel.GetComponent<ResultPanelCtrl>();

        resultPanelCtrl.initialzie
        (
            commonPopup,
            iGunnyBags,
            iIngredients,
            iOnOKEvent,
            iOnClosedEvent
        );

        return commonPopup;
    }

    private void initialzie (
        CommonDGPopupCtrl iPopup,
        Dictionary<string, int> iGunnyBags,
        Dictionary<string, int> iIngredients,
        UnityAction<CommonDGPopupCtrl> iOnOKEvent,
        UnityAction<CommonDGPopupCtrl> iOnClosedEvent
    )
    {
        iPopup._panelSize = new Vector2 ( -120.0f, 1000.0f );
        iPopup.setTitle ( "食材獲得" );
        iPopup.setMessage ( string.Empty );
        iPopup.setButtonType ( CommonDGPopupCtrl.ButtonType.Single );
        iPopup.setOKButtonText( "OK", false );
        iPopup.setOnOKEvent ( () => iOnOKEvent ( iPopup ) );
        iPopup.setOnClosedEvent ( () => iOnClosedEvent ( iPopup ) );

        // OKボタンは食材表示が終わるまでは押せなくしておく
        iPopup._btnOK.interactable = false;

        // 食材袋
        var gunnyBags = iGunnyBags.ToList();
        // Slot index follows the code: a key containing 001 goes to slot 0, 002 to slot 1 and 003
        // to slot 2. Other keys are ignored, and a later key for the same slot overwrites the
        // earlier count.
        var gunnyBagsCounts = new[] { 0, 0, 0 };
        foreach ( var gunnyBag in gunnyBags )
        {
            if ( gunnyBag.Key.Contains ( "001" ) )
            {
                gunnyBagsCounts[0] = gunnyBag.Value;
            }
            else if ( gunnyBag.Key.Contains ( "002" ) )
            {
                gunnyBagsCounts[1] = gunnyBag.Value;
            }
            else if ( gunnyBag.Key.Contains ( "003" ) )
            {
                gunnyBagsCounts[2] = gunnyBag.Value;
            }
        }

        // The loop reads gunnyBagsCounts, which has only three entries, so m_GunnyBagCounts can
        // hold at most three items and m_GunnyBags must have at least as many.
        for ( int i = 0; i < m_GunnyBagCounts.Length; i++ )
        {
            m_GunnyBags[i].SetActive ( gunnyBagsCounts[i] > 0 );
            // Counts are shown with two digits, so 5 becomes x05; bags with a count of zero are
            // hidden.
            m_GunnyBagCounts[i].text = string.Format ( "x{0:00}", gunnyBagsCounts[i] );
        }

        // 食材
        var ingredients = iIngredients.ToList();
        // Ingredients beyond the number of slots are dropped, and their order is the dictionary's
        // enumeration order.
        m_IngredientCount = ingredients.Count;
        for ( int i = 0; i < m_Ingredients.Length; i++ )
        {
            if ( i < ingredients.Count )
            {
                m_Ingredients[i].initialize ( ingredients[i].Key, ingredients[i].Value );
            }
            // Every slot is hidden, filled ones included, so that the coroutine can reveal them in
            // turn once they have loaded.
            m_Ingredients[i].disable();
        }
        
        // ポップアップが表示されたら食材などのロード、表示をする
        iPopup.setOnOpenedEvent
        (
            () => StartCoroutine ( showIngredientsAsync ( iPopup ) )
        );
    }

    private IEnumerator showIngredientsAsync ( CommonDGPopupCtrl iPopup )
    {
        // 食材表示
        for ( int i = 0; i < m_Ingredients.Length; i++ )
        {
            // Unused slots and slots with no sprite are skipped so they do not block the wait.
            if ( i >= m_IngredientCount || !m_Ingredients[i]._hasImage )
            {
                continue;
            }

            // Waits one frame at a time until the slot's load callback sets _wasLoaded.
            while ( !m_Ingredients[i]._wasLoaded )
            {
                yield return 0;
            }

            m_Ingredients[i].enable();
            yield return new WaitForSeconds ( 0.2f );
        }
        // OK is enabled after the last revealed slot, or immediately if no slot qualifies.
        iPopup._btnOK.interactable = true;
    }
}
