/*
 * Builds one tier of a cylindrical stage from a text description of its steps and places every
 * stage object on a ring around the tier's centre. initializeAsync drives the whole flow: it
 * parses the tier data, loads a prefix-to-asset table, requests one asset bundle per distinct
 * object code, keeps an inactive template for each, and loads the enemy prefab. It then walks each
 * step slot by slot and sends each code, by its prefix, to a create method. Each create method
 * clones a template through createInstance or createLadder, which share setAngularPosition for
 * ring placement, and records the controller in a public list. Tiers are linked through
 * setHeadDial and setBottomDial, and _topDial follows the head links upward.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using AssetBundles;

/// <summary>
/// 
/// はしごと、ステップを生成し、ゲームにインタラクティブな仕組みを持たせるスクリプト
/// 
/// </summary>
[ExecuteInEditMode()]
public class DialCtrl : MonoBehaviour {

	/// <summary>
	/// インデックス
	/// </summary>
	public int _index { get; private set; }

	/// <summary>
	/// Follows _headDial links upward and returns the last tier reached, or this tier when it has
	/// no head. The loop assumes the head links form a chain without a cycle.
	/// </summary>
	public DialCtrl _topDial {
		get {
			if(_headDial == null) {
				return this;
			}
			DialCtrl dial = _headDial;
			while(dial._headDial != null) {
				dial = dial._headDial;
			}
			return dial;
		}
	}

	/// <summary>
	/// 自身より上の段
	/// </summary>
	public DialCtrl _headDial { get; private set; }
	/// <summary>
	/// Set only through setBottomDial and never read in this class.
	/// </summary>
	public DialCtrl _bottomDial { get; private set; }
	/// <summary>
	/// Each of these lists stays null until the first object of its kind is created, so a tier
	/// without that kind of object exposes null rather than an empty list.
	/// </summary>
	public List<EnemyCtrl> _enemies { get; private set; }
	public List<SpawnPointCtrl> _spawnPoints { get; private set; }
	public List<LadderCtrl> _ladders { get; private set; }
	public List<LadderSwitchCtrl> _ladderSwitches { get; private set; }
	public List<LadderToggleCtrl> _ladderToggles { get; private set; }
	public List<EnemySwitchCtrl> _enemySwitches { get; private set; }
	public List<ObstacleButtonCtrl> _obstacleButtons { get; private set; }
	public List<LadderButtonCtrl> _ladderButtons { get; private set; }
	public List<GoalGimmickTriggerCtrl> _goalTriggers { get; private set; }
	public List<GoalCtrl> _goals { get; private set; }
	public List<PortalCtrl> _portals { get; private set; }
	public List<DropItemCtrl> _dropItems { get; private set; }
	public List<ScoreItemCtrl> _scoreItems { get; private set; }
	/// <summary>
	/// Clear keys use ScoreItemCtrl as score items do, but they are kept in their own list and
	/// never appear in _scoreItems.
	/// </summary>
	public List<ScoreItemCtrl> _clearKeys { get; private set; }
	public Transform _tower { get; private set; }

	private List<MItemVEntity> m_ItemsValue;
	/// <summary>
	/// Fetched from a new ItemDataCtrl on first access and cached, so each list is loaded at most
	/// once per component.
	/// </summary>
	private List<MItemVEntity> m_Items {
		get {
			if(m_ItemsValue == null) {
				m_ItemsValue = new ItemDataCtrl().getItemList();
			}
			return m_ItemsValue;
		}
	}

	private List<MItemPointVEntity> m_ItemPointsValue;
	private List<MItemPointVEntity> m_ItemPoints {
		get {
			if(m_ItemPointsValue == null) {
				m_ItemPointsValue = new ItemDataCtrl().getItemPointList();
			}
			return m_ItemPointsValue;
		}
	}

	/// <summary>
	/// Maps each object code to an inactive template instance; every placed object is a clone of
	/// one of these, so the templates themselves stay hidden.
	/// </summary>
	private Dictionary<string, GameObject> m_AssetBundleInstances;

	/// <summary>
	/// Filled at the start of initializeAsync and read by requestAssetBundles, so it must be loaded
	/// before any bundle request is built.
	/// </summary>
	private StageInstancePairs m_InstancePairs;
	private readonly string m_InstancePairPath = "Sc11Stage/Instances/StageInstancePairs";
	
	/// <summary>
	/// Coroutine that the caller must run to completion; the public lists are only complete once
	/// the last slot of the last step has been handled.
	/// </summary>
	public System.Collections.IEnumerator initializeAsync(StageData iStageData, int iIndex, Transform iTower, DialCtrl iHeadDial, string iData) {
		// インデックス
		_index = iIndex;
		_tower = iTower;
		// dialInfo._steps holds one string per step, and that string's index becomes the step
		// number that sets height.
		DialInfo dialInfo = StageDataSplitter.convertToDialInfo(iData);
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<StageInstancePairs>(m_InstancePairPath);
		// Yields once per frame until the table asset has loaded.
		while (!request.IsDone()) {
			yield return request.Current;
		}
		m_InstancePairs = request.GetAsset<StageInstancePairs>();

		// アセットバンドルをロードする
		MultiAssetBundleRequest requests = new MultiAssetBundleRequest();
		// Drives the nested coroutine inline, so this coroutine pauses until every requested
		// bundle has finished loading.
		IEnumerator requestLoadEnumerator = requestAssetBundles(requests, dialInfo._steps);
		while(requestLoadEnumerator.MoveNext()) {
			yield return requestLoadEnumerator.Current;
		}

		m_AssetBundleInstances = new Dictionary<string, GameObject>();
		// A template is kept only for requests that produced a GameObject; codes whose load failed
		// stay in requests but not in the template map, which the slot loop checks for.
		foreach(string key in requests.Keys) {
			if(requests[key] != null && requests[key].GetAsset<GameObject>() != null) {
				GameObject instance = Instantiate(requests[key].GetAsset<GameObject>());
				// Passing false keeps the prefab's own local pose relative to this tier.
				instance.transform.SetParent(this.transform, false);
				instance.SetActive(false);
				m_AssetBundleInstances.Add(key, instance);
			}
		}

		// The enemy prefab must be loaded before any enemy code reaches createEnemy.
		IEnumerator ladderInitializeEnumerator = loadResourcesAsync();
		while(ladderInitializeEnumerator.MoveNext()) {
			yield return ladderInitializeEnumerator.Current;
		}
		// ゲームデータからステップを作成する
		for(int numStep = 0; numStep < dialInfo._steps.Length; numStep++) {
			string[] objectCodes = StageDataSplitter.splitToObjectCodes(dialInfo._steps[numStep]);
			// The slot count sets the angular spacing: with 8 codes the slots are 45 degrees
			// apart, and slot 3 sits at 135 degrees.
			int division = objectCodes.Length;
			
			for(int index = 0; index < objectCodes.Length; index++) {
				
				string objCode = objectCodes[index];
				// An asterisk marks an empty slot.
				if(objCode.Equals("*")) {
					continue;
				}
				// Skips codes whose bundle was requested but did not load, so the dictionary
				// lookups below never miss for them.
				if(requests.ContainsKey(objCode) && !m_AssetBundleInstances.ContainsKey(objCode)) {
					Debug.LogWarning(string.Format("Asset for [{0:G}] was not loaded.", objCode));
					continue;
				}
				// checkPrefix also requires the code to be exactly three characters longer than
				// the prefix. So "E012" matches only "E", and "ES012" fails "E" and reaches "ES".
				// Likewise "G012" matches "G", while "GS012" and "GB012" do not. The ContainsKey
				// test sends codes that were never requested to the warning at the end.
				if(checkPrefix(objCode, "E") && requests.ContainsKey(objCode)) {
					createEnemy(index, numStep, objCode, division, m_AssetBundleInstances[objCode], iStageData._enemies);
				}
				else if(checkPrefix(objCode, "O") && requests.ContainsKey(objCode)) {
					// Obstacles are initialized but kept in no list.
					createObstacle(index, numStep, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "PS") && requests.ContainsKey(objCode)) {
					// D, TB and GB codes all go to createDropItem; PS codes go to createScoreItem.
					createScoreItem(index, numStep, objCode, division, m_AssetBundleInstances[objCode]); 
				}
				else if(checkPrefix(objCode, "D") && requests.ContainsKey(objCode)) {
					createDropItem(index, numStep, objCode, division, m_AssetBundleInstances[objCode]); 
				}
				else if(checkPrefix(objCode, "TB") && requests.ContainsKey(objCode)) {
					// ドロップ・アイテムの生成
					createDropItem(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "LS") && requests.ContainsKey(objCode)) {
					// Ladder switches and ladder toggles both look up their entity in the stage's
					// switch list.
					createLadderSwitch(index, numStep, objCode, division, m_AssetBundleInstances[objCode], iStageData._switches);
				}
				else if(checkPrefix(objCode, "GS") && requests.ContainsKey(objCode)) {
					// ゴール・トリガー・ギミックの生成
					createGoalGimmickTrigger(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "GT") && requests.ContainsKey(objCode)) {
					// ゴール・ギミック・トリガーの生成
					createGoalGimmickTrigger(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "LT") && requests.ContainsKey(objCode)) {
					// Toggles are matched in the same switch list as ladder switches.
					createLadderToggle(index, numStep, objCode, division, m_AssetBundleInstances[objCode], iStageData._switches);
				}
				else if(checkPrefix(objCode, "G") && requests.ContainsKey(objCode)) {
					// ゴールの生成
					createGoal(index, numStep, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "LC") && requests.ContainsKey(objCode)) {
					// 梯子の生成
					createLadder(index, objCode, division, 0,  m_AssetBundleInstances[objCode], iHeadDial);
				}
				else if(checkPrefix(objCode, "LR") && requests.ContainsKey(objCode)) {
					// 梯子の生成
					createLadder(index, objCode, division, -1,  m_AssetBundleInstances[objCode], iHeadDial);
				}
				else if(checkPrefix(objCode, "LL") && requests.ContainsKey(objCode)) {
					// 梯子の生成
					createLadder(index, objCode, division, 1,  m_AssetBundleInstances[objCode], iHeadDial);
				}
				else if(checkPrefix(objCode, "PT") && requests.ContainsKey(objCode)) {
					// Portals are handed this tier so they know which tier they belong to.
					createPortal(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "GB") && requests.ContainsKey(objCode)) {
					// 角砂糖の生成
					createDropItem(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "AF") && requests.ContainsKey(objCode)) {
					// あり
					createFollower(index, numStep, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "PF") && requests.ContainsKey(objCode)) {
					// 落とし穴
					createPitfalls(index, numStep, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "SR") && requests.ContainsKey(objCode)) {
					// Followers, pitfalls and springs are only placed; no controller is stored for
					// them.
					createSpring(index, numStep, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "SP") && requests.ContainsKey(objCode)) {

					// スポーン・ポイントの生成
					createSpawnPoint(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(checkPrefix(objCode, "ES") && requests.ContainsKey(objCode)) {

					// Enemy switches and obstacle buttons are coroutines because they may have to
					// load one more bundle, and they are driven inline so later slots wait for
					// them.
					IEnumerator createEnumerator = createEnemySwitchAsync(index, numStep, objCode, division, m_AssetBundleInstances[objCode], iStageData._enemySwitches, iStageData._enemies);
					while(createEnumerator.MoveNext()) {
						yield return createEnumerator.Current;
					}


				}
				else if(checkPrefix(objCode, "OB") && requests.ContainsKey(objCode)) {
					IEnumerator createEnumerator = createObstacleButtonAsync(index, numStep, objCode, division, m_AssetBundleInstances[objCode], iStageData._obstacleButtons);
					while(createEnumerator.MoveNext()) {
						yield return createEnumerator.Current;
					}
				}
				else if(checkPrefix(objCode, "LB") && requests.ContainsKey(objCode)) {
					// Ladder buttons take their entity from the stage's ladder-button list.
					createLadderButton(index, numStep, objCode, division, m_AssetBundleInstances[objCode], iStageData._ladderButtons);
				}
				else if(checkPrefix(objCode, "CK") && requests.ContainsKey(objCode)) {
					// クリア・キーを生成する
					createClearKey(index, numStep, objCode, division, m_AssetBundleInstances[objCode]);
				}
				else if(!string.IsNullOrEmpty(objCode)) {
					// Reached by codes that matched no prefix branch or were never requested; null
					// and empty codes are passed over silently.
					Debug.LogWarning(string.Format("Has not key [{0:G}].", objCode));
				}
			}
		}
	}
	
	/// <summary>
	/// 上の段を更新します
	/// </summary>
	/// <param name="iDial">I dial.</param>
	public void setHeadDial(DialCtrl iDial) {
		// _headDial is set only here, so _topDial depends on callers linking the tiers through
		// this method.
		_headDial = iDial;
	}
	
	/// <summary>
	/// 下の段を更新します
	/// </summary>
	/// <param name="iDial">I dial.</param>
	public void setBottomDial(DialCtrl iDial) {
		_bottomDial = iDial;
	}

	/// <summary>
	/// Ring radius in local units. Each step rises m_Height / 4 (0.4375), and m_StepBottom lifts
	/// ordinary objects above the step, while ladders use 0.
	/// </summary>
	private const float m_Radius = 2.6f;
	private const float m_Height = 1.75f;
	private const float m_StepBottom = 0.14f;

	private GameObject m_ResEnemy = null;

	/// <summary>
	/// 敵キャラクターのプレハブ（アバター）をロードする
	/// </summary>
	private IEnumerator loadResourcesAsync() {

		// Loads the enemy wrapper prefab from Resources and yields its progress each frame until
		// done.
		ResourceRequest request = Resources.LoadAsync<GameObject>(ResourcePath.stage._enemy);
		while(!request.isDone) {

			yield return request.progress;
		}
		// Stays null if the loaded asset is not a GameObject.
		m_ResEnemy = request.asset as GameObject;
	}
	
	/// <summary>
	/// Loads the template for a code that the first pass did not request, or does nothing if it
	/// already exists. It uses the code itself as the asset name, with no prefix mapping, and,
	/// unlike the first-pass templates, the template is not parented to this tier.
	/// </summary>
	private IEnumerator reRequestAssetBundle(string iObjectCd) {
		if(m_AssetBundleInstances.ContainsKey(iObjectCd)) {
			yield break;
		}

		AssetBundleLoadAssetOperation load = AssetBundleManager.LoadAssetAsync(Path.Combine(ResourcePath.stage._stageObjectsRoot, iObjectCd), typeof(GameObject));
		while(load.MoveNext()) {
			yield return load.Current;
		}
		GameObject instance = Instantiate(load.GetAsset<GameObject>());
		instance.SetActive(false);
		m_AssetBundleInstances.Add(iObjectCd, instance);
	}


	/// <summary>
	/// Collects one bundle request per distinct object code across all steps, then waits for all of
	/// them together.
	/// </summary>
	private IEnumerator requestAssetBundles(MultiAssetBundleRequest iRequest, string[] iStepsData) {

		StageInstancePairs.InstancePair[] instancePairs = m_InstancePairs._instancePairs;
		for(int steps = 0; steps < iStepsData.Length; steps++) {
			// Splits on both ':' and ','; the loop starts at 1, so the token before the first
			// separator is never treated as a code.
			string[] objectCodes = iStepsData[steps].Split(new char[]{':', ','});
			for(int index = 1; index < objectCodes.Length; index++) {

				// ContainsKey makes a code repeated across slots or steps produce one request
				// only.
				if(!iRequest.ContainsKey(objectCodes[index]) && !string.IsNullOrEmpty(objectCodes[index])) {
					string key = objectCodes[index];
					if(key.Equals("*")) {
						continue;
					}
					string prefix = string.Empty;
					int num = 0;
					// The prefix ends at the first digit found in position 1 or 2: "E012" gives
					// "E", and "LS003" gives "LS". A code without a digit in either position is
					// skipped and so is never loaded.
					if(int.TryParse(key[1].ToString(), out num)) {
						prefix = key.Substring(0, 1);
					}
					else if(int.TryParse(key[2].ToString(), out num)) {
						prefix = key.Substring(0, 2);
					}
					else {
						continue;
					}
					string asset = key;
					// The loop does not break, so when several pairs share a prefix the last one
					// wins; with no match the code itself is used as the asset name.
					for(int i = 0; i < instancePairs.Length; i++) {
						if(instancePairs[i]._prefix.Equals(prefix)) {
							asset = instancePairs[i]._instanceName;
						}
					}
					// Keyed by code, so codes sharing one mapped asset each get their own entry
					// and their own template.
					iRequest.Add(objectCodes[index], Path.Combine(ResourcePath.stage._stageObjectsRoot, asset));
				}
			}
		}

		IEnumerator requestEnumerator = iRequest.waitLoadAsync();
		while(requestEnumerator.MoveNext()) {
			yield return requestEnumerator.Current;
		}
	}
	
	/// <summary>
	/// 文字列の接頭語をチェックする
	/// </summary>
	/// <returns><c>true</c>, if prefix was checked, <c>false</c> otherwise.</returns>
	/// <param name="iStr">文字列.</param>
	/// <param name="iPrefix">接頭語.</param>
	private bool checkPrefix(string iStr, string iPrefix) {
		// 接頭語＋０～９９９
		if(iStr.Length != iPrefix.Length + 3) {
			return false;
		}
		// Only the length and the leading characters are compared; the three trailing characters
		// are not checked to be digits.
		return iStr.Substring(0, iPrefix.Length).Equals(iPrefix);
	}
	
	/// <summary>
	/// 角砂糖を生成する
	/// 
	/// 
	/// </summary>
	/// <param name="iIndex">I index.</param>
	/// <param name="iStepNum">I step number.</param>
	private void createDropItem(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource) {
		
		// Serves D, TB and GB codes alike, looking up the item master by code.
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		DropItemCtrl dropItemCtrl = instance.GetComponent<DropItemCtrl>();
		MItemVEntity entity = m_Items.Where((arg) => iKey.Equals(arg.item_cd)).FirstOrDefault();
		// An unknown code gets a placeholder entity that carries only item_cd, so setEntity always
		// receives an entity.
		if(entity == null) {
			Debug.LogWarning(string.Format("Warning!:Entity '{0:G}' was not found.", iKey));
			entity = ScriptableObject.CreateInstance<MItemVEntity>();
			entity.item_cd = iKey;
		}

		if(_dropItems == null) {
			_dropItems = new List<DropItemCtrl>();
		}
		_dropItems.Add(dropItemCtrl);
		dropItemCtrl.setEntity(entity);
	}
	
	private void createScoreItem(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		ScoreItemCtrl scoreItemCtrl = instance.GetComponent<ScoreItemCtrl>();
		// Same lookup and placeholder fallback as drop items, but in the item point list.
		MItemPointVEntity entity = m_ItemPoints.Where((arg) => iKey.Equals(arg.item_cd)).FirstOrDefault();
		if(entity == null) {
			Debug.LogWarning(string.Format("Warning!:Entity '{0:G}' was not found.", iKey));
			entity = ScriptableObject.CreateInstance<MItemPointVEntity>();
			entity.item_cd = iKey;
		}
		
		if(_scoreItems == null) {
			_scoreItems = new List<ScoreItemCtrl>();
		}
		_scoreItems.Add(scoreItemCtrl);
		scoreItemCtrl.setEntity(entity);
	}

	private void createFollower(int iIndex, int iStepNum, int iDivision, GameObject iResource) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
	}

	private void createPitfalls(int iIndex, int iStepNum, int iDivision, GameObject iResource) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
	}

	private void createSpawnPoint(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource) {
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		SpawnPointCtrl spawnPoint = instance.GetComponent<SpawnPointCtrl>();
		// The slot coordinates stored here are later read back by enemy switches and obstacle
		// buttons through _spawnPoint to place what they spawn.
		spawnPoint.setSpawnCd(iKey);
		spawnPoint.setPositionInfo(iIndex, iStepNum, iDivision);
		if(_spawnPoints == null) {
			_spawnPoints = new List<SpawnPointCtrl>();
		}
		_spawnPoints.Add(spawnPoint);
	}

	private void createSpring(int iIndex, int iStepNum, int iDivision, GameObject iResource) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
	}

	private void createClearKey(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource) {
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		ScoreItemCtrl scoreItemCtrl = instance.GetComponent<ScoreItemCtrl>();
		// Unlike createScoreItem, a missing entity gets a placeholder without logging a warning.
		MItemPointVEntity entity = m_ItemPoints.Where((arg) => iKey.Equals(arg.item_cd)).FirstOrDefault();
		if(entity == null) {
			entity = ScriptableObject.CreateInstance<MItemPointVEntity>();
			entity.item_cd = iKey;
		}
		scoreItemCtrl.setEntity(entity);
		if(_clearKeys == null) {
			_clearKeys = new List<ScoreItemCtrl>();
		}
		_clearKeys.Add(scoreItemCtrl);
	}
	
	private void createObstacle(int iIndex, int iStepNum, int iDivision, GameObject iResource) {
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		ObstacleCtrl obstcle = instance.GetComponent<ObstacleCtrl>();
		// Also called later by obstacle-button handlers, which place obstacles at a spawn point
		// after start-up.
		obstcle.initialize();
	}

	private void createGoalGimmickTrigger(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource) {
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		GoalGimmickTriggerCtrl switchCtrl = instance.GetComponent<GoalGimmickTriggerCtrl>();
		// Both GS and GT codes arrive here; only the key tells them apart.
		switchCtrl.setSwitchKey(iKey);

		if(_goalTriggers == null) {
			_goalTriggers = new List<GoalGimmickTriggerCtrl>();
		}
		_goalTriggers.Add(switchCtrl);
	}
	
	private void createLadderSwitch(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource, List<MStageLadderSwitchVEntity> iSwitches) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		LadderSwitchCtrl switchCtrl = instance.GetComponent<LadderSwitchCtrl>();
		// FirstOrDefault gives null when no switch_cd matches, and that null is passed to
		// setEntity as it is.
		MStageLadderSwitchVEntity entity = iSwitches.Where((MStageLadderSwitchVEntity arg) => {
				return arg.switch_cd.Equals(iKey);
			}).FirstOrDefault();
		switchCtrl.setEntity(entity);
		
		if(_ladderSwitches == null) {
			_ladderSwitches = new List<LadderSwitchCtrl>();
		}
		_ladderSwitches.Add(switchCtrl);
	}
	
	private void createLadderToggle(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource, List<MStageLadderSwitchVEntity> iSwitches) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		LadderToggleCtrl switchCtrl = instance.GetComponent<LadderToggleCtrl>();
		MStageLadderSwitchVEntity entity = iSwitches.Where((MStageLadderSwitchVEntity arg) => {
			return arg.switch_cd.Equals(iKey);
		}).FirstOrDefault();
		switchCtrl.setEntity(entity);
		
		if(_ladderToggles == null) {
			_ladderToggles = new List<LadderToggleCtrl>();
		}
		_ladderToggles.Add(switchCtrl);
	}
	
	private IEnumerator createEnemySwitchAsync(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource, List<MEnemySwitchVEntity> iSwitches, List<MEnemyVEntity> iEnemies) {

		// Needs a matching entity, because entity.enemy_cd is read below without a null check.
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		EnemySwitchCtrl enemySwitch = instance.GetComponent<EnemySwitchCtrl>();
		MEnemySwitchVEntity entity = iSwitches.Where((MEnemySwitchVEntity arg) => {
			return arg.trigger_cd.Equals(iKey);
		}).FirstOrDefault();

		// Makes sure the enemy's avatar template exists, because the stage data may reference an
		// enemy that no slot placed directly.
		IEnumerator reRequest = reRequestAssetBundle(entity.enemy_cd);
		while(reRequest.MoveNext()) {
			yield return reRequest.Current;
		}

		GameObject resource = m_AssetBundleInstances[entity.enemy_cd];
		enemySwitch.setEntity(entity);
		enemySwitch.setSpawnResource(resource);
		// Each time the switch reports enabled, a new enemy is built at the switch's spawn point;
		// this handler itself does not turn the switch off, unlike the obstacle button's.
		enemySwitch.setOnEnabledEvent((switchCtrl, isEnabled) => {
			
			if(isEnabled) {
				EnemyCtrl enemy = createEnemy(enemySwitch._spawnPoint._index, enemySwitch._spawnPoint._stepNum, entity.enemy_cd, enemySwitch._spawnPoint._division, enemySwitch._spawnResource, iEnemies);
				// The enemy is started with the switch's first tier and its tier at _firstIdx,
				// along with the switch's centre, play state and speed.
				enemy.initialize(enemySwitch._dials[0], enemySwitch._dials[enemySwitch._firstIdx], enemySwitch._center, enemySwitch._playState, enemySwitch._speed);
			}

		});

		if(_enemySwitches == null) {
			_enemySwitches = new List<EnemySwitchCtrl>();
		}
		_enemySwitches.Add(enemySwitch);
	}

	private IEnumerator createObstacleButtonAsync(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource, List<MObstacleButtonVEntity> iButtons) {

		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		ObstacleButtonCtrl obstacleButton = instance.GetComponent<ObstacleButtonCtrl>();
		MObstacleButtonVEntity entity = iButtons.Where((MObstacleButtonVEntity arg) => {
			return arg.trigger_cd.Equals(iKey);
		}).FirstOrDefault();

		// Without an entity no extra bundle is loaded, and the button is given a null spawn
		// resource.
		GameObject resource = null;
		if(entity != null) {

			IEnumerator reRequest = reRequestAssetBundle(entity.obstacle_cd);
			while(reRequest.MoveNext()) {
				yield return reRequest.Current;
			}
			resource = m_AssetBundleInstances[entity.obstacle_cd];
		}
		else {
			Debug.LogWarning("Entity not found.");
		}
		obstacleButton.setEntity(entity);
		obstacleButton.setSpawnResource(resource);
		obstacleButton.setOnEnabledEvent((switchCtrl, isEnabled) => {
			if(isEnabled) {

				// Nothing is spawned until a spawn point has been assigned to the button.
				if(obstacleButton._spawnPoint == null) {
					Debug.LogWarning("Spawn point is null.");
					return;
				}

				createObstacle(obstacleButton._spawnPoint._index, obstacleButton._spawnPoint._stepNum, obstacleButton._spawnPoint._division, 
				               obstacleButton._spawnResource);

				// Turning the component off after one obstacle is made keeps a single activation
				// from spawning repeatedly.
				switchCtrl.enabled = false;
			}
		});
		
		if(_obstacleButtons == null) {
			_obstacleButtons = new List<ObstacleButtonCtrl>();
		}
		_obstacleButtons.Add(obstacleButton);
	}
	
	private void createLadderButton(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource, List<MRandLadderButtonVEntity> iButtons) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		LadderButtonCtrl ladderButton = instance.GetComponent<LadderButtonCtrl>();
		// Ladder buttons are matched on trigger_cd in the ladder-button list, and may receive
		// null.
		MRandLadderButtonVEntity entity = iButtons.Where((MRandLadderButtonVEntity arg) => {
			return arg.trigger_cd.Equals(iKey);
		}).FirstOrDefault();
		ladderButton.setEntity(entity);
		
		if(_ladderButtons == null) {
			_ladderButtons = new List<LadderButtonCtrl>();
		}
		_ladderButtons.Add(ladderButton);
	}
	
	private void createGoal(int iIndex, int iStepNum, int iDivision, GameObject iResource) {
		
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		GoalCtrl goal = instance.GetComponent<GoalCtrl>();

		if(_goals == null) {
			_goals = new List<GoalCtrl>();
		}
		_goals.Add(goal);
	}
	
	private void createPortal(int iIndex, int iStepNum, string iPortalCd, int iDivision, GameObject iResource) {
		GameObject instance = createInstance(iIndex, iStepNum, iDivision, iResource);
		PortalCtrl portal = instance.GetComponent<PortalCtrl>();
		portal.setDial(this);
		portal.setPortalKey(iPortalCd);
		if(_portals == null) {
			_portals = new List<PortalCtrl>();
		}
		_portals.Add(portal);
	}

	private EnemyCtrl createEnemy(int iIndex, int iStepNum, string iKey, int iDivision, GameObject iResource, List<MEnemyVEntity> iEnemies) {

		// The enemy wrapper prefab loaded by loadResourcesAsync holds the EnemyCtrl, and the
		// avatar comes from the bundle template.
		GameObject enemyInstance = GameObject.Instantiate(m_ResEnemy);
		// iResource　＝　アセットバンドル上のアバター
		GameObject avatarInstance = createInstance(iIndex, iStepNum, iDivision, iResource);
		EnemyCtrl enemy = enemyInstance.GetComponent<EnemyCtrl>();
		enemyInstance.transform.SetParent(avatarInstance.transform.parent, true);
		// The root takes the avatar's ring x and z, but its local height is scaled to 0, so it
		// sits at the tier's base.
		enemyInstance.transform.localPosition = Vector3.Scale(avatarInstance.transform.localPosition, new Vector3(1.0f, 0.0f, 1.0f));
		enemyInstance.transform.localEulerAngles = avatarInstance.transform.localEulerAngles;
		// The avatar then becomes a child at the root's origin with no rotation, so it loses the
		// step height it was given.
		avatarInstance.transform.SetParent(enemyInstance.transform, false);
		enemy.setAvatar(avatarInstance.transform);
		avatarInstance.transform.localPosition = Vector3.zero;
		avatarInstance.transform.localEulerAngles = Vector3.zero;
		// A code with no matching enemy entry gives null to setEntity.
		MEnemyVEntity entity = iEnemies.Where((arg) => arg.enemy_cd.Equals(iKey)).FirstOrDefault();
		
		// エンティティのセットアップ
		enemy.setEntity(entity);
		if(_enemies == null) {
			_enemies = new List<EnemyCtrl>();
		}
		_enemies.Add(enemy);

		return enemy;
	}
	
	/// <summary>
	/// オブジェクトのインスタンスを生成する
	/// </summary>
	/// <param name="iIndex">I index.</param>
	/// <param name="iStepNum">I step number.</param>
	/// <param name="iDivision">I division.</param>
	/// <param name="iResource">I resource.</param>
	private GameObject createInstance(int iIndex, int iStepNum, int iDivision, GameObject iResource) {
		// The template is inactive, so the clone must be activated. Its local position is then
		// overwritten, so the worldPositionStays choice only affects rotation and scale until
		// LookAt sets the rotation.
		GameObject instance = Instantiate(iResource);
		instance.SetActive(true);
		instance.transform.SetParent(this.transform, true);
		setAngularPosition(instance.transform, iIndex, iStepNum, iDivision, m_StepBottom);
		// Aims the object at the tier's vertical axis at the object's own height, so it faces
		// inward without tilting.
		instance.transform.LookAt(new Vector3(this.transform.position.x, instance.transform.position.y, this.transform.position.z));
		return instance;
	}
	
	/// <summary>
	/// 梯子を生成する
	/// 
	/// 
	/// </summary>
	/// <param name="iIndex">I index.</param>
	private void createLadder(int iIndex, string iKey, int iDivision, int iSlope, GameObject iResource, DialCtrl iHeadDial) {

		// Ladders bypass createInstance: they sit at step 0 with no bottom offset and are turned
		// by angle instead of LookAt.
		LadderCtrl instance = Instantiate(iResource).GetComponent<LadderCtrl>();
		instance.gameObject.name = iKey;
		instance.gameObject.SetActive(true);
		instance.transform.SetParent(this.transform, false);
		float angular = iIndex * (360f / iDivision);
		setAngularPosition(instance.transform, iIndex, 0, iDivision, 0.0f);
		Vector3 angle = instance.transform.localEulerAngles;
		// Example: with 4 slots, index 1 gives 90 degrees and a local y rotation of -90.
		angle.y = -angular;
		instance.transform.localEulerAngles = angle;
		instance.initialize(this, iHeadDial);
		instance.setLadderCd(iKey);
		if(_ladders == null) {
			_ladders = new List<LadderCtrl>();
		}
		_ladders.Add(instance);

	}
	
	/// <summary>
	/// 位置情報を更新する
	/// </summary>
	/// <param name="iTr">I tr.</param>
	/// <param name="iIndex">I index.</param>
	/// <param name="iStepNum">I step number.</param>
	/// <param name="iDivision">I division.</param>
	private void setAngularPosition(Transform iTr, int iIndex, int iStepNum, int iDivision, float iPosY) {
		// Example: index 0 gives 0 degrees, so x = -2.6*cos 90 = 0 and z = -2.6*sin 90 = -2.6.
		// With 4 slots, index 1 gives 90 degrees, so x = 2.6 and z = 0. Step 2 with a bottom of
		// 0.14 gives y = 0.875 + 0.14 = 1.015.
		float angular = iIndex * (360f / iDivision);
		iTr.localPosition = new Vector3(
			-m_Radius * Mathf.Cos((angular + 90) * Mathf.PI / 180), 
			(m_Height / 4 * iStepNum) + iPosY, -m_Radius * Mathf.Sin((angular + 90) * Mathf.PI / 180));
	}
}
