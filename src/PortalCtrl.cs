/*
 * Stores a portal's key, its paired portal and its dial; outside code assigns them through the
 * setters and reads them through the public getters.
 */
using UnityEngine;

public class PortalCtrl : CollisionableObject
{
 

	public string _portalKey {get; private set;}
	public PortalCtrl _pair {get; private set;}
	public DialCtrl _dial {get; private set;}

	public void setDial(DialCtrl iDial)
	{
		this._dial = iDial;
	}


	public void setPortalKey(string iPortalKey)
	{
		this._portalKey = iPortalKey;
	}


	public void setPairPortal(PortalCtrl iPortal)
	{
		this._pair = iPortal;
	}
}
