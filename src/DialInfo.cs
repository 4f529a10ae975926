/*
 * Holds a random flag and step strings, fixed by the constructor and only readable afterwards;
 * _steps hands out the stored array itself.
 */
using UnityEngine;

/// <summary>
/// 配牌ダイアルの内容.
/// </summary>
public class DialInfo
{
	private bool		m_IsRandom		= true;
	private	string[]	m_StepsData		= null;

	public DialInfo( bool iIsRandom, string[] iStepsData )
	{
		this.m_IsRandom = iIsRandom;
		this.m_StepsData = iStepsData;
	}

	public bool _isRandom
	{
		get{ return this.m_IsRandom; }
	}

	public	string[] _steps
	{
		get{ return this.m_StepsData; }
	}
}
