/*
 * Fills a fixed row of boost slots from the boosts selected for a stage and decides which of them
 * can be used. initialize gets a dictionary mapping each boost to its amount, assigns the entries
 * to the slots in order, and clears and disables the slots left over. isInteractiveBoost rejects
 * boosts with no amount left and boosts whose type conflicts with the stage's limit type.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.Events;

public class UIBoostSlotsCtrl : MonoBehaviour {
	[SerializeField]
	private UIBoostSlotCtrl[] m_BoostSlots = null;

	public void initialize(StageData iStageData, UnityEngine.Events.UnityAction<UIBoostSlotCtrl> iOnClickBoostSlot) {
		Dictionary<TUserItemBoostVEntity, int> dic = new Dictionary<TUserItemBoostVEntity, int>();

		// For area 1, stage 9, the player's selection is replaced by a single generated BST002
		// entity with amount 1.
		if (iStageData._stageEntity.area_id == 1 && iStageData._stageEntity.stage_no == 9) {
			dic.Add (createDummyBoostData ("BST002"), 1);
		} else {
			dic = new StageDataCtrl ().getSelectedBoostList ();
		}
		for (int i = 0; i < m_BoostSlots.Length; i++) {
			// Entries follow the dictionary's enumeration order. With three slots and two entries,
			// slots 0 and 1 are filled and slot 2 is cleared and disabled; a null dictionary
			// disables every slot.
			if (dic != null && i < dic.Count) {
				m_BoostSlots [i].setEntity (dic.ToArray () [i].Key, dic.ToArray () [i].Value);
				m_BoostSlots [i].setOnClickedEvent (iOnClickBoostSlot);
				m_BoostSlots [i].setInteractive (isInteractiveBoost (iStageData, m_BoostSlots [i]));
			} else {
				m_BoostSlots [i].setEntity (null, 0);
				m_BoostSlots [i].setEnable (false);
			}
		}
	}
	public bool isInteractiveBoost(StageData iStageData, UIBoostSlotCtrl iBoost) {
		if (iBoost._amount <= 0) {
			return false;
		}
		string stageLimit = iStageData._stageEntity.stage_limit_type;
		// boost_type holds a number as text, which is parsed and cast to BoostType; a non-numeric
		// value makes int.Parse throw.
		BoostType boostType = (BoostType)int.Parse (iBoost._entity.boost_type);
		// Limit type 1 rules out RecoverLife boosts and limit type 2 rules out AddTime boosts; any
		// other combination is allowed once the amount is positive.
		if (stageLimit.Equals ("1") && boostType == BoostType.RecoverLife) {
			return false;
		}
		if (stageLimit.Equals ("2") && boostType == BoostType.AddTime) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Creates an in-memory entity with one item, an activate value of 1, and both selected type
	/// and boost type set to 1.
	/// </summary>
	private TUserItemBoostVEntity createDummyBoostData(string iBoostCd) {
		TUserItemBoostVEntity entity = ScriptableObject.CreateInstance<TUserItemBoostVEntity>();
		entity.item_cd = iBoostCd;
		entity.item_num = 1;
		entity.boost_activate_value = 1f;
		entity.boost_selected_type = "1";
		entity.boost_type = "1";
		return entity;
	}

}
