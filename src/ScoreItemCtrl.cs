/*
 * The item's score is the entity's point, or 50 when no entity is set, times the rate from
 * setScoreRate (default 1).
 */
using UnityEngine;

public class ScoreItemCtrl : StageItemBase
{
	private float m_ScoreRate = 1f;


	public void setScoreRate(float iRate)
	{
		this.m_ScoreRate = iRate;
	}


	public MItemPointVEntity _entity { get; private set; }
	

	public void setEntity(MItemPointVEntity iEntity)
	{
		this._entity = iEntity;
	}


	public int _score
	{
		get
		{
			if(this._entity == null)
			{
				// The cast truncates, so a rate of 1.25 gives 62.
				return (int)(50f * this.m_ScoreRate);
			}
			else
			{
				return (int)(this._entity.point * this.m_ScoreRate);
			}
		}
	}
}
