/*
 * Holds game-wide settings in a ScriptableObject asset: tuning numbers in the nested Nums class,
 * plus enums for purchase results and the purchase retry limit. Callers reach it through the
 * static instance property. That property loads the asset from Resources on first use and caches
 * it in a static field. The numbers are serialized private fields with getters only, so they are
 * changed by editing the asset, never by code at run time.
 */
using UnityEngine;


public class AppDefine : ScriptableObject
{
    // Fields    ----------------------------------------------------------------
    
    private static AppDefine instanceValue; // Instance

    /// <summary>
    /// Serialized, so the values stored in the asset replace the field initializers in Nums; those
    /// initializers only seed a newly created asset.
    /// </summary>
    [SerializeField]
    public Nums _nums;

    /// <summary> 課金結果の種類（Success はサーバーの return_cd 0） </summary>
    public enum ResaultType { Success, Message, ExcessOf, Failure, Network, InitializationFailure, AccreditedFailed, Confirmation }
    /// <summary> 課金通信の再送上限 </summary>
    public enum ApiCounterType { retryCount = 10 }


    // Properties    ----------------------------------------------------------------

    public static AppDefine instance {
        get {
            // If no asset exists at Data/AppDefine under a Resources folder, Load returns null and
            // nothing is cached, so every later access tries the load again.
            if( instanceValue == null )
                instanceValue = Resources.Load<AppDefine>( "Data/AppDefine" );

            return instanceValue;
        }
    }


    /// <summary>
    /// 数値
    /// </summary>
    [System.Serializable]
    public class Nums
    {
        /// <summary> 連続プレイ可能なステージ数 </summary>
        [SerializeField]
        private int m_ContinueStage = 10;
        /// <summary> 体力５回復するのに必要な能力 </summary>
        [SerializeField]
        private int m_Recover5APs = 10;
        /// <summary> 体力回復に掛かる時間（分） </summary>
        [SerializeField]
        private int m_RestAPMinutes = 30;
        /// <summary> 即時制作で必要な時間（分） </summary>
        [SerializeField]
        private int m_ShortTreasureMinutes = 1;
        /// <summary> 即時制作で必要な素材数 </summary>
        [SerializeField]
        private int m_SellIngredientsOnShort = 3;
        /// <summary> 売却で貰える素材数 </summary>
        [SerializeField]
        private int m_SellIngredients = 1;
        /// <summary> 所持可能な素材数 </summary>
        [SerializeField]
        private int m_IngredientsLimit = 150;
        /// <summary> 所持素材拡張で増える素材の数 </summary>
        [SerializeField]
        private int m_IngredientsLimitExpandAmount = 50;
        /// <summary> GGの素材採集地開放 </summary>
        [SerializeField]
        private int m_UnlockAreaGG = 20;
        /// <summary> FPの素材採集地開放 </summary>
        [SerializeField]
        private int m_UnlockAreaFP = 50;


        /// <summary>
        /// Each getter only returns its serialized field with no clamping, so a zero or negative
        /// value entered in the asset reaches callers unchanged.
        /// </summary>
        public int _continueStage
        {
            get { return m_ContinueStage; }
        }
        public int _recover5APs
        {
            get { return m_Recover5APs; }
        }
        public int _restAPMinutes
        {
            get { return m_RestAPMinutes; }
        }
        public int _shortTreasureMinutes
        {
            get { return m_ShortTreasureMinutes; }
        }
        public int _sellIngredientsOnShort
        {
            get { return m_SellIngredientsOnShort; }
        }
        public int _sellIngredients
        {
            get { return m_SellIngredients; }
        }
        public int _ingredientsLimit
        {
            get { return m_IngredientsLimit; }
        }
        public int _ingredientsLimitExpandAmount
        {
            get { return m_IngredientsLimitExpandAmount; }
        }
        public int _unlockAreaGG
        {
            get { return m_UnlockAreaGG; }
        }
        public int _unlockAreaFP
        {
            get { return m_UnlockAreaFP; }
        }
    }
}
