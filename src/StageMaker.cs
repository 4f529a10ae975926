/*
 * Builds a stage layout in the scene from the debug stage string. make clears the parent's
 * children, then splits the data into towers, dials, steps and object codes, creating one plate
 * per dial and one prefab per code. Codes with ladder prefixes go to createLadder, which raises
 * them by half a board height; other non-empty codes except "*" go to createInstance. Both load a
 * prefab named by the code from the stage objects folder and place it with setInstancePosition.
 */
using UnityEngine;
using System.IO;
using System.Linq;

/// <summary>
/// ステージ作成クラス
/// </summary>
public class StageMaker : MonoBehaviour {

	[SerializeField]
	private GameObject _plateRes;

	[SerializeField]
	private Transform _parent;

	[Button("make", "Make")]
	public bool _execMake;

	/// <summary>ボードの横幅</summary>
	private readonly float Width = 14.76548f;
	/// <summary>ボードの縦幅</summary>
	private readonly float Height = 1.75f;

	/// <summary>デバッグ用ステージデータ保持クラス</summary>
	private DebugStage debugStage {
		get { return DebugStage.instance; }
	}

	/// <summary>データ保持クラス</summary>
	private StageDataCtrl dataCtrl {
		// Each read creates a new StageDataCtrl; nothing is cached.
		get { return new StageDataCtrl(); }
	}

	/// <summary>
	/// ステージを作成する
	/// </summary>
	[ContextMenu("Exec")]
	void make () {

		// Clears first, so running make again rebuilds instead of stacking copies.
		deleteAllObjects ();

		//タワー単位の文字列
		string[] towers = StageDataSplitter.splitToTowers (debugStage._stageData);

		for (int h = 0; h < towers.Length; h++) {

			string towerPrefix = string.Empty;
			string[] dialStrs = StageDataSplitter.splitToDials (towers [h], out towerPrefix);

			for (int i = 0; i < dialStrs.Length; i++) {

				//ダイアル生成
				Transform plate = Instantiate(_plateRes).transform;
				plate.gameObject.SetActive (true);
				plate.SetParent (_parent, false);
				// Towers step 16 units right and dials step 2 units down, e.g. tower 1, dial 2
				// sits at (16, -4, 0).
				plate.localPosition = Vector3.right * (float)h * 16.0f + Vector3.up * (float)i * -2;

				//指定ダイアル情報
				DialInfo info = StageDataSplitter.convertToDialInfo (dialStrs [i]);

				//ステップ単位の文字列
				for (int j = 0; j < info._steps.Length; j++) {

					//オブジェクト、はしご単位の文字列
					string[] objs = StageDataSplitter.splitToObjectCodes (info._steps [j]);

					// Each step's code count sets its own horizontal division, so steps in one
					// dial can have different cell widths.
					var divNum = objs.Length;

					for (int k = 0; k < objs.Length; k++) {
						
						if (objs [k].Equals ("*"))
							continue;

						// LD, LU and LS only need more than two characters, while LC, LR and LL
						// must be exactly five. A bare two-letter code fails every ladder test and
						// goes to createInstance.
						if (objs [k].Length > 2 && objs [k].Substring (0, 2).Equals ("LD"))
							createLadder (k, j, objs [k], divNum, plate);
						else if (objs [k].Length > 2 && objs [k].Substring (0, 2).Equals ("LU"))
							createLadder (k, j, objs [k], divNum, plate);
						else if (objs [k].Length > 2 && objs [k].Substring (0, 2).Equals ("LS"))
							createLadder (k, j, objs [k], divNum, plate);
						else if (checkPrefix(objs [k], "LC"))
							createLadder (k, j, objs [k], divNum, plate);
						else if (checkPrefix(objs [k], "LR"))
							createLadder (k, j, objs [k], divNum, plate);
						else if (checkPrefix(objs [k], "LL"))
							createLadder (k, j, objs [k], divNum, plate);
						else if (!string.IsNullOrEmpty (objs [k])) {
							Debug.Log ( objs [k]);
							createInstance (k, j, objs [k], divNum, plate);

						}
					}
				}
			}
		}
	}

	/// <summary>
	/// 指定の接頭辞を持っているか
	/// </summary>
	/// <returns><c>true</c>, if prefix was checked, <c>false</c> otherwise.</returns>
	/// <param name="iStr">読み込む文字列</param>
	/// <param name="iPrefix">指定の接頭辞.</param>
	private static bool checkPrefix(string iStr, string iPrefix) {

		// Requires exactly three characters after the prefix, e.g. "LC001" passes while "LC01" and
		// "LC0001" fail.
		return iStr.Length == iPrefix.Length + 3 && iStr.Substring (0, iPrefix.Length).Equals (iPrefix);
	}

	/// <summary>
	/// シーン上すべてのインスタンスを削除する
	/// </summary>
	private void deleteAllObjects () {

		// The array is taken before anything is destroyed and includes _parent itself, which is
		// skipped. Destroying a child also destroys its descendants, so later entries may already
		// be destroyed; Unity's == treats those as null, and the check skips them.
		var transArray = _parent.GetComponentsInChildren<Transform> ().ToArray ();

		foreach (var t in transArray) {
			if (t != _parent && t != null) {

				DestroyImmediate (t.gameObject);
			}
		}
	}

	/// <summary>
	/// インスタンスを生成する
	/// </summary>
	/// <param name="iX">x座標.</param>
	/// <param name="iY">y座標.</param>
	/// <param name="iCode">読み込み文字列.</param>
	/// <param name="iDivision">横方向の分割数.</param>
	/// <param name="iParent">親トランスフォーム.</param>
	private void createInstance (int iX, int iY, string iCode,  int iDivision , Transform iParent) {

		string path = Path.Combine (ResourcePath.stage._stageObjectsRoot, iCode);
		GameObject res = Resources.Load<GameObject> (path);

		if (res == null) {

			Debug.LogError (iCode + " was not found!");
			return;
		}

		GameObject inst = Instantiate (res);
		// The parent keeps the world position, but setInstancePosition then overwrites the local
		// position.
		inst.transform.SetParent (iParent);

		this.setInstancePosition (inst.transform, iX, iY, iDivision);
	}

	/// <summary>
	/// はしごインスタンスを生成する
	/// </summary>
	/// <param name="iX">インスタンスの横座標.</param>
	/// <param name="iY">インスタンスの縦座標.</param>
	/// <param name="iDivision">横方向の分割数.</param>
	/// <param name="iParent">親トランスフォーム.</param>
	private void createLadder (int iX, int iY, string iCode, int iDivision, Transform iParent) {

		string code = iCode;
		// A two-character code gets "001" appended, e.g. "LD" becomes "LD001".
		if (code.Length <= 2)
			code += "001";
		string path = Path.Combine (ResourcePath.stage._stageObjectsRoot, code);

		GameObject res = Resources.Load<GameObject> (path);

		if (res == null) {

			Debug.LogError (iCode + " was not found!");
			return;
		}

		GameObject inst = Instantiate (res);
		inst.transform.SetParent (iParent);

		// Ladders are raised by half a board height, 0.875.
		this.setInstancePosition (inst.transform, iX, iY, iDivision, Height / 2.0f);
	}

	private void setInstancePosition (Transform iTr, int iX, int iY, int iDivision, float iPosY = 0.0f) {

		// x is the centre of cell iX when Width is split into iDivision cells centred on zero; y
		// is a quarter of Height per step. Example: iDivision 3, iX 0, iY 2 gives x ≈ -4.922 and y
		// = 0.875.
		Vector3 myPos = new Vector3 (Width / iDivision * iX - Width / 2.0f + Width / iDivision / 2.0f, Height / 4.0f * iY + iPosY, 0.0f);
		iTr.transform.localPosition = myPos;
	}
}
