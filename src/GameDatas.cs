/*
 * Singleton whose setup instantiates each data prefab as a child and then reports completion;
 * purchase limits are inspector fields.
 */
using UnityEngine;
using VALVINOR;

public class GameDatas : SingletonMonoBehaviour<GameDatas>
{
    public GameObject[] _Datas;
    bool mIsSetUpEnd;

    public int _PurchaseMaxAmountUnder16 = 5000;
    public int _PurchaseMaxAmountUnder19 = 20000;

    public bool isSetUpEnd()
    {
        return mIsSetUpEnd;
    }

    public void setup()
    {
        if (transform.parent == null)
        {
            DontDestroyOnLoad(gameObject);
        }


        foreach( GameObject data in _Datas )
        {
            GameObject g = Instantiate(data);
            g.transform.parent = transform;
        }

        // The prefab list is cleared, so setup must run only once.
        _Datas = null;
        mIsSetUpEnd = true;
    }
}
