/*
 * One end of a ladder, holding its owning ladder, its index and the element it pairs with, all set
 * together by initialize. _dial is read through the ladder.
 */
using UnityEngine;

public class LadderElement : CollisionableObject
{
    public int _index
    {
        get;
        private set;
    }

    public LadderElement _pair
    {
        get;
        private set;
    }

    public LadderCtrl _ladder
    {
        get;
        private set;
    }

    public DialCtrl _dial
    {
        get
        {
            // Null-checked, so it returns null instead of throwing when asked before initialize
            // has run.
            if (_ladder != null)
            {
                return _ladder._dial;
            }

            return null;
        }
    }

    public void initialize(LadderCtrl iLadder, int iIndex, LadderElement iPair)
    {
        _ladder = iLadder;
        _index = iIndex;
        _pair = iPair;
    }
}
