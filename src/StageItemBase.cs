/*
 * Item base that holds its entity; when disabled during play with m_UseOnGetEffect on, it spawns
 * the m_Instance effect under its parent, turned 180 degrees about Y, and plays it.
 */
using UnityEngine;

public class StageItemBase : CollisionableObject
{
	[SerializeField]
	private GameObject m_Instance = null;
	

	[SerializeField]
	private bool m_UseOnGetEffect = false;
	

	public MItemVEntity _entity { get; private set; }
	

	public void setEntity(MItemVEntity iEntity)
	{
		this._entity = iEntity;
	}
	

	public virtual void OnDisable()
	{
		if(m_UseOnGetEffect && Application.isPlaying)
		{
			GetItemEffectCtrl effect = GetItemEffectCtrl.createInstance(m_Instance, this.transform.parent, this.transform.eulerAngles + Vector3.up * 180f);
			effect.playEffect();
		}
	}
}
