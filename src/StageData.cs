/*
 * Bundles one stage's master data behind read-only properties: the stage entity, whose stage_data
 * text DialsCtrl splits into towers, plus lists of conditions, ladder switches, enemies, enemy
 * switches, obstacle buttons and ladder buttons. Setting the struct up takes a single constructor
 * call with every part.
 */
using System.Collections.Generic;

public struct StageData
{
    //=============================================
    // コンストラクタ.
    //=============================================
    public StageData(MStageVEntity iStageEntity,  List<MStageConditionVEntity> iConditions,
                        List<MStageLadderSwitchVEntity> iLadders,
                        List<MEnemyVEntity> iEnemies, List<MEnemySwitchVEntity> iEnemySwitches,
                        List<MObstacleButtonVEntity> iObstacleButtons, List<MRandLadderButtonVEntity> iLadderButtons)
    {
        // The struct holds references, so copies of it share the same entity and the same lists.
        m_StageEntity = iStageEntity;

        m_Conditions = iConditions;

        // The iLadders argument becomes the ladder switch list exposed as _switches, which
        // DialsCtrl.setupLadders matches against ladder codes.
        m_Switches = iLadders;

        m_Enemies = iEnemies;
        m_EnemySwitches = iEnemySwitches;

        m_ObstacleButtons = iObstacleButtons;

        m_LadderButtons = iLadderButtons;
    }

    //=============================================
    // メンバ変数＆プロパティ.
    //=============================================
    private MStageVEntity   m_StageEntity;
    public MStageVEntity _stageEntity { get { return m_StageEntity; }}

    private List<MStageConditionVEntity>    m_Conditions;
    public List<MStageConditionVEntity> _conditions { get { return m_Conditions; }}

    private List<MStageLadderSwitchVEntity> m_Switches;
    public List<MStageLadderSwitchVEntity> _switches { get { return m_Switches; }}

    private List<MEnemyVEntity>             m_Enemies;
    public List<MEnemyVEntity> _enemies { get { return m_Enemies; }}

    private List<MEnemySwitchVEntity>       m_EnemySwitches;
    public List<MEnemySwitchVEntity> _enemySwitches { get { return m_EnemySwitches; }}

    private List<MObstacleButtonVEntity>    m_ObstacleButtons;
    public List<MObstacleButtonVEntity> _obstacleButtons { get { return m_ObstacleButtons; }}

    private List<MRandLadderButtonVEntity>  m_LadderButtons;
    public List<MRandLadderButtonVEntity> _ladderButtons { get { return m_LadderButtons; }}
}
