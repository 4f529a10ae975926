/*
 * Unity asset that holds a list of prefix and instance-name string pairs, edited in the Inspector.
 */
using UnityEngine;

public class StageInstancePairs : ScriptableObject {
    //=============================================
    // Inspector公開用メンバ.
    //=============================================
    public InstancePair[]    _instancePairs;

    //=============================================
    // 構造体.
    //=============================================
    [System.Serializable]
    public struct InstancePair
    {
        /// <summary>
        /// The struct is Serializable, so Unity stores and shows each pair in the asset.
        /// </summary>
        public string    _prefix;
        public string    _instanceName;
    }
}
