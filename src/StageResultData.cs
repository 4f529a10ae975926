/*
 * Bundles what a finished stage yields (stage and user data, scores, reward codes and collected
 * items) into one object. The constructor stores each argument as given, and the read-only
 * properties return those same values. The dictionary and lists are held by reference, so changes
 * the caller makes to them after construction show through here.
 */
using System.Collections.Generic;

public class StageResultData
{
    private MStageVEntity m_Stage;
    
    private int m_StageStarNum;
    
    private int m_StageCoin;

    private int m_BonusScore;

    private string m_TreasureCd;

    private TUserVEntity m_User;
    
    private string m_ReleaseType;
    
    /// <summary>
    /// Maps bag codes to counts, matching the type that ResultPanelCtrl.createInstance takes for
    /// its gunny-bag argument.
    /// </summary>
    private Dictionary<string, int> m_GunnyBags;
    
    private List<TUserIngredientsVEntity> m_Ingredients;
    
    private List<TUserIncentiveVEntity> m_Incentives;

    /// <summary>
    /// No argument is checked or copied, so a null collection stays null.
    /// </summary>
    public StageResultData (
        MStageVEntity iStage,
        int iStageStarNum,
        int iStageCoin,
        int iBonusScore,
        string iTreasureCd,
        TUserVEntity iUser,
        string iReleaseType,
        Dictionary<string, int> iGunnyBags,
        List<TUserIngredientsVEntity> iIngredients,
        List<TUserIncentiveVEntity> iIncentives
    )
    {
        m_Stage = iStage;
        m_StageStarNum = iStageStarNum;
        m_StageCoin = iStageCoin;
        m_BonusScore = iBonusScore;
        m_TreasureCd = iTreasureCd;
        m_User = iUser;
        m_ReleaseType = iReleaseType;
        m_GunnyBags = iGunnyBags;
        m_Ingredients = iIngredients;
        m_Incentives = iIncentives;
    }

    public MStageVEntity _stage
    {
        get { return m_Stage; }
    }

    public int _stageStarNum
    {
        get { return m_StageStarNum; }
    }

    public int _stageCoin
    {
        get { return m_StageCoin; }
    }

    public int _bonusScore
    {
        get { return m_BonusScore; }
    }

    public TUserVEntity _user
    {
        get { return m_User; }
    }

    public string _releaseType
    {
        get { return m_ReleaseType; }
    }

    /// <summary>
    /// Returns the stored dictionary itself, so edits made through it change this result's data.
    /// </summary>
    public Dictionary<string, int> _gunnyBags
    {
        get { return m_GunnyBags; }
    }

    public List<TUserIngredientsVEntity> _ingredients
    {
        get { return m_Ingredients; }
    }

    public List<TUserIncentiveVEntity> _incentives
    {
        get { return m_Incentives; }
    }

    public string _treasureCd
    {
        get { return m_TreasureCd; }
    }
}
