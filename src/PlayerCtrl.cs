/*
 * Runs the player unit that circles a tower of dials. It loads the equipped avatar and vehicle
 * models from asset bundles, moves and jumps the unit with coroutines, and routes body and foot
 * collider hits to handlers that raise callbacks supplied through the set...Event methods. Several
 * flags (m_IsJumping, m_IsHighJumping, m_HasTread, m_IsDamaged and the boost flags) are shared by
 * these coroutines, and each flag blocks or enables the others. Every timed coroutine waits
 * without advancing its timer while p_PlayState() is not Play. setupAvatarAsync must finish before
 * jumping or moving, because m_Avatar, the animators and the material arrays are created there.
 */
using UnityEngine;
using System.Collections;
using BR.Easing;
using VALVINOR.SoundManagement;
using AssetBundles;
using System.IO;
using System.Collections.Generic;
using UnityEngine.Events;

public class PlayerCtrl : UnitBase
{
	/// <summary>
	/// Set in onHitObstacle. Cleared on body exit, by reverseMove, or in rotateAround when a jump
	/// starts while pushing.
	/// </summary>
	private ObstacleCtrl m_PushingObstacle;
	[SerializeField] private Transform m_AvatarParent;
	[SerializeField] private Transform m_VehicleParent;
	/// <summary>
	/// Share of the stage jump power that is added back when the player lands on a head collider
	/// during a jump.
	/// </summary>
	[SerializeField] private float m_TreadPower = 0.55f;
	[SerializeField] private Animator m_Animator;
	[SerializeField] private Renderer[] m_Renderers;
	[SerializeField] private DamagedEffectCtrl m_DamagedEffect;
	[SerializeField] private ParticleSystem m_OnTread;
	[SerializeField] private ParticleSystem m_VehicleEffect;
	[SerializeField] [Header("Boost Effects")] private SpriteRenderer m_ScoreUpEffect;
	[SerializeField] private SpriteRenderer m_SpeedUpEffect;
	[SerializeField] private SpriteRenderer m_BarrierEffect;
	[SerializeField] private SpriteRenderer m_MagnetEffect;

	/// <summary>
	/// Each boost start takes the next value, so the newest boost sprite draws above older ones.
	/// </summary>
	private int m_BoostEffectSortingOrder;

	private Animator m_AvatarAnimator;
	private TUserAvatarListVEntity m_Avatar;

	private UnityAction m_OnGoal;
	private OnDamaged m_OnDamaged;
	private OnGetStageItem m_OnGetStageItem;
	private OnHitPortal m_OnHitPortal;
	private OnHitPitfalls m_OnHitPitfalls;
	private OnHitSpring m_OnHitSpring;
	private UnityAction m_OnJump;

	private bool m_WasGoaled;
	private bool m_IsBarrier;
	private bool m_IsJumping;
	private bool m_IsHighJumping;
	private bool m_IsMagnet;
	private bool m_IsIncreaseScore;
	private bool m_IsSpeedUp;

	/// <summary>
	/// Current height above the jump's start point. It is read by _basePosition and _jumpDistance,
	/// and it is zero on the ground.
	/// </summary>
	private float m_JumpDist;
	/// <summary>
	/// Set by footEnterEvent and used once by jumpAsync on its next step. While it is true,
	/// bodyEnterEvent ignores obstacles.
	/// </summary>
	private bool m_HasTread;
	private float m_JumpTime;
	private float m_JumpMaxTime;

	private List<UnitFollowerCtrl> m_Followers;
	/// <summary>
	/// Portal waiting to be handled; rotateAround uses it and then clears it.
	/// </summary>
	private PortalCtrl m_Portarl;
	/// <summary>
	/// Multiplier passed to score items when they are collected. increaseScoreAsync swaps it for a
	/// while and then restores it.
	/// </summary>
	private float m_ScoreRate = 1f;

	private Material[] m_AvatarMats;
	private Material[] m_VehicleMats;

	private bool m_IsDamaged;

	public bool _isJumping
	{
		get
		{
			// Includes the high jump, so every check that uses _isJumping also blocks during a
			// high jump.
			return m_IsJumping || m_IsHighJumping;
		}
	}

	public bool _isHighJumping
	{
		get
		{
			return m_IsHighJumping;
		}
	}

	public Vector3 _basePosition
	{
		get
		{
			// Removes the current jump height, which gives the ground-level position of the
			// player.
			return transform.position - Vector3.up * m_JumpDist;
		}
	}

	public float _jumpDistance
	{
		get
		{
			return m_JumpDist;
		}
	}

	public float _jumpTime
	{
		get
		{
			if (m_Avatar == null)
			{
				return 0f;
			}
			// Stage base multiplied by the avatar's factor. For example, 1.2 * 0.5 = 0.6. It
			// returns 0 before an avatar is loaded.
			return StageInfo._jumpTime * m_Avatar.jump_time;
		}
	}

	public float _jumpPower
	{
		get
		{
			if (m_Avatar == null)
			{
				return 0f;
			}
			return StageInfo._jumpPower * m_Avatar.jump_power;
		}
	}

	public int _followerCount
	{
		get
		{
			if (m_Followers == null)
			{
				return 0;
			}
			return m_Followers.Count;
		}
	}

	protected override bool p_IsPushingObstacle
	{
		get
		{
			// A disabled obstacle stops counting as pushed even though the field is not cleared.
			return m_PushingObstacle != null && m_PushingObstacle.isActiveAndEnabled;
		}
	}

	public override void initialize(DialCtrl iTopDial, DialCtrl iFirstDial, Transform iCenter, GetPlayState iPlayState, GetMoveSpeed iSpeed)
	{
		// The avatar's move_speed scales the stage speed. m_Avatar must be loaded before this
		// delegate is called.
		base.initialize(iTopDial, iFirstDial, iCenter, iPlayState, delegate
		{
			return m_Avatar.move_speed * iSpeed();
		});
		// Includes inactive children. Only renderers present at this call are blinked by
		// invincibleAsync or re-layered by Update.
		m_Renderers = GetComponentsInChildren<Renderer>(true);
		p_MoveType = UnitMoveType.Default;
	}

	public IEnumerator setupAvatarAsync()
	{
		// GetComponentsInChildren also returns the parent itself, so that one is skipped and only
		// the old models are destroyed.
		foreach (Transform trans in m_AvatarParent.GetComponentsInChildren<Transform>(true))
		{
			if (trans != m_AvatarParent)
			{
				Destroy(trans.gameObject);
			}
		}

		foreach (Transform trans in m_VehicleParent.GetComponentsInChildren<Transform>(true))
		{
			if (trans != m_VehicleParent)
			{
				Destroy(trans.gameObject);
			}
		}

		// The equipped avatar record supplies both model codes and the jump and speed multipliers.
		m_Avatar = new StageDataCtrl().getEquippedAvatar();

		var path = Path.Combine(ResourcePath.avatar._avatarModelsRoot, m_Avatar.avatar_cd);
		AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<GameObject>(path);
		// Yielding the operation suspends until the bundle asset has loaded.
		yield return request;

		GameObject avatarInstance = Instantiate(request.GetAsset<GameObject>()) as GameObject;
		avatarInstance.transform.SetParent(m_AvatarParent, false);

		//Avatar
		m_AvatarAnimator = avatarInstance.GetComponentInChildren<Animator>();
		m_AvatarAnimator.SetBool("IsActive", true);
		m_AvatarAnimator.Play("Idle");

		Renderer[] avatarRenderers = avatarInstance.GetComponentsInChildren<Renderer>();
		// Each renderer gets its own new "Unlit/Avatar" material that keeps the original main
		// texture. This lets increaseScoreAsync tint _Color on these instances only.
		m_AvatarMats = new Material[avatarRenderers.Length];
		for (int i = 0; i < avatarRenderers.Length; ++i)
		{
			Renderer renderer = avatarRenderers[i];
			Texture texture = renderer.material.mainTexture;
			m_AvatarMats[i] = new Material(Shader.Find("Unlit/Avatar"));
			renderer.sharedMaterial = m_AvatarMats[i];
			renderer.sharedMaterial.mainTexture = texture;
		}

		//Vehicle
		string vehicleCd = m_Avatar.vehicle_cd;
		// Falls back to a default vehicle code when the avatar record has none.
		if (string.IsNullOrEmpty(vehicleCd))
		{
			vehicleCd = "VCL001";
			Debug.LogWarning("'vehicle_cd' is not defined.");
		}

		path = Path.Combine(ResourcePath.avatar._vehicles, vehicleCd);
		request = AssetBundleManager.LoadAssetAsync<GameObject>(path);
		yield return request;

		GameObject vehicleInstance = Instantiate(request.GetAsset<GameObject>()) as GameObject;
		vehicleInstance.transform.SetParent(m_VehicleParent, false);
		vehicleInstance.transform.localPosition = Vector3.zero;

		AvatarVehicleCtrl vehicle = vehicleInstance.GetComponent<AvatarVehicleCtrl>();
		Renderer[] vehicleRenderers = vehicleInstance.GetComponentsInChildren<Renderer>();
		m_VehicleMats = new Material[vehicleRenderers.Length];
		for (int i = 0; i < vehicleRenderers.Length; ++i)
		{
			Renderer renderer = vehicleRenderers[i];
			Texture texture = renderer.material.mainTexture;
			m_VehicleMats[i] = new Material(Shader.Find("Unlit/Avatar"));
			renderer.sharedMaterial = m_VehicleMats[i];
			renderer.sharedMaterial.mainTexture = texture;
		}

		// Lifts the avatar by the vehicle's height so it sits on top of the vehicle.
		m_AvatarParent.localPosition = Vector3.up * vehicle._height;
	}

	public override void setCurrentDial(DialCtrl iDial)
	{
		base.setCurrentDial(iDial);

		if (iDial != null)
		{
			// Parenting to the dial makes localPosition dial-relative, which the jump coroutines
			// depend on. A null dial leaves the parent unchanged.
			transform.SetParent(iDial.transform);
		}
	}

	public void callJump()
	{
		// A new jump needs active play, no jump or high jump in progress, and no ladder. The
		// callback fires before the coroutine starts.
		if (p_PlayState() == PlayState.Play && 
			!_isJumping && !_isOnLadder)
		{
			if (m_OnJump != null)
			{
				m_OnJump();
			}
			StartCoroutine(jumpAsync());
		}
	}

	public void callInvincible()
	{
		// Blinks without pausing movement or disabling the animator, unlike the damaged version.
		StartCoroutine(invincibleAsync(false));
	}

	public void addFollowerSelf()
	{
		GameObject instantiateObject = Instantiate(Resources.Load<GameObject>(ResourcePath.stage._follower));
		UnitFollowerCtrl follower = instantiateObject.GetComponent<UnitFollowerCtrl>();
		follower.gameObject.SetActive(true);
		addFollower(follower);
	}

	public void addFollower(UnitFollowerCtrl iFollower)
	{
		if (m_Followers == null)
		{
			m_Followers = new List<UnitFollowerCtrl>();
		}
		// Duplicates are ignored so a follower touched again is not chained a second time.
		if (m_Followers.Contains(iFollower))
		{
			return;
		}

		// Followers share the player's parent and form a chain: the first follows the player, and
		// each later one follows the previous follower.
		iFollower.transform.SetParent(transform.parent, false);
		if (m_Followers.Count == 0)
		{
			iFollower.initialize(this, transform);
		}
		else
		{
			iFollower.initialize(this, m_Followers[m_Followers.Count - 1].transform);
		}
		m_Followers.Add(iFollower);
	}

	private IEnumerator jumpAsync()
	{
		m_IsJumping = true;

		// Captured once; the landing step restores this y value.
		Vector3 startPos = transform.localPosition;
		m_JumpMaxTime = StageInfo._jumpTime * m_Avatar.jump_time;
		float jumpPower = StageInfo._jumpPower * m_Avatar.jump_power;
		bool isDoubleJump = false;

		m_AvatarAnimator.Play("Jump");

		SoundManager.GetInstance().playSE(ResourcePath.audio._se._jump);

		m_JumpTime = 0f;
		while (m_JumpTime < m_JumpMaxTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}

			// Triangle wave over the jump: with m_JumpMaxTime 1, time 0 gives 1, time 0.5 gives 0
			// and time 1 gives 1. The eased y times jumpPower becomes the height.
			float rate = Mathf.Abs((1f / m_JumpMaxTime) * m_JumpTime * 2f - 1f);

			float y = Easing.InQuad(rate, 1f, 0f, 1f);
			// After a tread has rescaled the jump, the next step clears m_HasTread, so one contact
			// rescales only once.
			if (isDoubleJump)
			{
				m_HasTread = false;
				isDoubleJump = false;
			}
			if (m_HasTread)
			{
				// Rescales so that the new power equals y plus the tread bonus. For example, y
				// 0.4, stage power 2 and tread 0.55 give 0.4 + 1.1 = 1.5; with jumpPower 3, r =
				// 0.5 and the power becomes 1.5. Time and max time are scaled by the same r.
				float r = (y + StageInfo._jumpPower * m_TreadPower) / jumpPower;
				jumpPower = jumpPower * r;

				float time = m_JumpTime;
				m_JumpTime = (m_JumpMaxTime - time) * r;
				m_JumpMaxTime = m_JumpMaxTime * r;
				isDoubleJump = true;
			}

			m_JumpDist = y * jumpPower;
			m_Animator.SetFloat("jumpTime", 1f);

			transform.localPosition = new Vector3(transform.localPosition.x, startPos.y + m_JumpDist, transform.localPosition.z);

			yield return null;

			// Time advances only after a drawn frame, and paused frames add nothing.
			m_JumpTime += StageInfo._playerSpeed * p_FixTime;
		}

		m_AvatarAnimator.Play("Idle");
		m_HasTread = false;
		m_Animator.SetFloat("jumpTime", 0f);
		transform.localPosition = new Vector3(transform.localPosition.x, startPos.y, transform.localPosition.z);
		m_JumpDist = 0f;
		m_IsJumping = false;
	}

	public bool tryExecUnitBoost(BoostType iBoostType, float iActivateTime, float iActivateValue)
	{
		// A false return means nothing was started, so the caller can keep the boost.
		if (_isPausing || _isOnLadder || _isJumping)
		{
			return false;
		}
		// ハイジャンプの禁止条件
		// ①最下層(_currentDialにnullが入る)でハイジャンプが選ばれたときに、下向きでブーストされたなら禁止
		if (_currentDial == null && iBoostType == BoostType.HighJump && iActivateValue < 0)
		{
			return false;
		}
		// ②最上層でハイジャンプだが上向きの力が掛かった場合
		if (_currentDial != null && _currentDial._bottomDial == null && iBoostType == BoostType.HighJump && iActivateValue > 0)
		{
			return false;
		}
		// スピードアップの禁止条件
		// 現在効果が出ているなら、ブーストを禁止しする
		if (iBoostType == BoostType.SpeedUp && m_IsSpeedUp)
		{
			return false;
		}
		// スコアUpの禁止条件
		// 現在効果が出ているなら、ブーストを禁止しする
		if (iBoostType == BoostType.UpScoreRate && m_IsIncreaseScore)
		{
			return false;
		}
		// バリアの禁止条件
		// 現在効果が出ているなら、ブーストを禁止しする
		if (iBoostType == BoostType.Barrier && m_IsBarrier)
		{
			return false;
		}
		// マグネットアイテムの禁止条件
		// 現在効果が出ているなら、ブーストを禁止しする
		if (iBoostType == BoostType.MagnetItems && m_IsMagnet)
		{
			return false;
		}

		execUnitBoost(iBoostType, iActivateTime, iActivateValue);

		return true;
	}

	private void execUnitBoost(BoostType iBoostType, float iActivateTime, float iActivateValue)
	{
		switch (iBoostType)
		{
			// ハイジャンプ
			case BoostType.HighJump:
				// The value is rounded to a whole count of dials, and its sign sets the direction.
				// A value of 0 is ignored by startHighJump.
				startHighJump(Mathf.RoundToInt(iActivateValue));
				break;
			// バリア効果
			case BoostType.Barrier:
				startBarrier(iActivateTime);
				break;
			// マグネットアイテム
			case BoostType.MagnetItems:
				magnet(iActivateTime);
				break;
			// 獲得スコアUP
			case BoostType.UpScoreRate:
				increaseScore(iActivateTime, iActivateValue);
				break;
			// スピードUP
			case BoostType.SpeedUp:
				startSpeedUp(iActivateTime, iActivateValue);
				break;
			// 時間停止
			case BoostType.StopTime:
				break;
			// 時間加算
			case BoostType.AddTime:
				break;
			// 体力補充
			case BoostType.RecoverLife:
				break;
			// ボタン操作を逆転
			case BoostType.ReverseMove:
				reverseMove();
				break;

		}
	}

	private void reverseMove()
	{
		if (p_IsPushingObstacle)
		{
			// Reversing drops the pushed obstacle so the player moves away from it.
			m_PushingObstacle = null;
		}
		setMoveDir(-_moveDir);
	}

	private void magnet(float iSeconds)
	{
		StartCoroutine(magnetAsync(iSeconds));
	}

	private IEnumerator magnetAsync(float iSeconds)
	{
		m_IsMagnet = true;
		m_MagnetEffect.gameObject.SetActive(true);
		m_MagnetEffect.sortingOrder = ++m_BoostEffectSortingOrder;

		// t grows by one frame's deltaTime per outer loop, so frames spent waiting out a pause do
		// not count toward the duration.
		for (float t = 0f; t < iSeconds; t += Time.deltaTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}

			yield return null;
		}

		m_MagnetEffect.gameObject.SetActive(false);
		m_IsMagnet = false;
	}

	private void increaseScore(float iSeconds, float iRate)
	{
		StartCoroutine(increaseScoreAsync(iSeconds, iRate));
	}

	private IEnumerator increaseScoreAsync(float iSeconds, float iRate)
	{
		m_IsIncreaseScore = true;

		// Keeps the previous rate so it can be restored when the boost ends.
		float scoreRate = m_ScoreRate;
		m_ScoreRate = iRate;

		m_ScoreUpEffect.gameObject.SetActive(true);
		m_ScoreUpEffect.sortingOrder = ++m_BoostEffectSortingOrder;

		for (float t = 0f; t < iSeconds; t += Time.deltaTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}

			// The tint oscillates between 0 and 0.25 gray at 8 radians per second (about 0.79 s
			// per cycle). It is reset to black afterwards.
			float sin = (1f + Mathf.Sin(Time.time * 8f)) * 0.125f;
			Color color = new Color(sin, sin, sin, 1f);
			foreach (Material mat in m_AvatarMats)
			{
				mat.SetColor("_Color", color);
			}
			foreach (Material mat in m_VehicleMats)
			{
				mat.SetColor("_Color", color);
			}

			yield return null;
		}

		foreach (Material mat in m_AvatarMats)
		{
			mat.SetColor("_Color", Color.black);
		}
		foreach (Material mat in m_VehicleMats)
		{
			mat.SetColor("_Color", Color.black);
		}

		m_ScoreUpEffect.gameObject.SetActive(false);

		m_ScoreRate = scoreRate;

		m_IsIncreaseScore = false;
	}

	private void startSpeedUp(float iSeconds, float iRate)
	{
		StartCoroutine(speedUpAsync(iSeconds, iRate));
	}

	private IEnumerator speedUpAsync(float iSeconds, float iRate)
	{
		m_IsSpeedUp = true;

		// Wraps the current speed delegate so the boost multiplies whatever speed was in effect.
		// The saved delegate is put back at the end.
		GetMoveSpeed getSpeed = p_MoveSpeed;
		p_MoveSpeed = delegate { return getSpeed() * iRate; };
		m_SpeedUpEffect.gameObject.SetActive(true);
		m_SpeedUpEffect.sortingOrder = ++m_BoostEffectSortingOrder;

		for (float t = 0f; t < iSeconds; t += Time.deltaTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}

			yield return null;
		}

		m_SpeedUpEffect.gameObject.SetActive(false);
		p_MoveSpeed = getSpeed;

		m_IsSpeedUp = false;
	}

	private void startBarrier(float iMillisec)
	{
		StartCoroutine(barrierAsync(iMillisec));
	}

	private IEnumerator barrierAsync(float iSeconds)
	{
		m_IsBarrier = true;

		m_BarrierEffect.gameObject.SetActive(true);
		m_BarrierEffect.sortingOrder = ++m_BoostEffectSortingOrder;

		for (float t = 0f; t < iSeconds; t += Time.deltaTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}

			yield return null;
		}

		m_BarrierEffect.gameObject.SetActive(false);
		m_IsBarrier = false;
	}

	public void startHighJump(int iDistance)
	{
		// A distance of zero, or any jump already in progress, is ignored.
		if (iDistance == 0 || _isJumping)
		{
			return;
		}

		if (m_OnJump != null)
		{
			m_OnJump();
		}

		StartCoroutine(highJumpAsync(iDistance));
	}

	private IEnumerator highJumpAsync(int iDistance)
	{
		m_IsHighJumping = true;
		// Movement around the tower stops for the whole high jump and restarts after the player is
		// snapped onto the new dial.
		pauseMove();

		Vector3 fromPoint = transform.localPosition;
		// Target offset is the dial spacing times the distance. For example, +1 rises one spacing
		// and -1 drops one.
		Vector3 toPoint = Vector3.up * StageInfo._dialsSpace * iDistance;
		float maxTime = 3f;

		SoundManager.GetInstance().playSE(ResourcePath.audio._se._jump);

		// The timer runs to 3 in steps of 0.1 * p_FixTime, which is 30 steps when p_FixTime is 1.
		for (float time = 0f; time < maxTime; time += 0.1f * p_FixTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}

			if (iDistance < 0)
			{
				float y = Easing.InBack(maxTime - time, maxTime, 0f, toPoint.y, 1.8f);
				transform.localPosition = fromPoint + Vector3.up * y;
				m_JumpDist = y;
			}
			else
			{
				float y = Easing.OutBounce(time, maxTime, toPoint.y, 0f);
				transform.localPosition = fromPoint + Vector3.up * y;
				m_JumpDist = y;
			}

			yield return null;
		}

		m_JumpDist = 0f;
		// Snaps to the exact target, whatever the easing's last value was.
		transform.localPosition = fromPoint + toPoint;
		// With no current dial the player goes to p_TopDial. A positive distance moves to
		// _bottomDial, and a negative one to _headDial.
		if (_currentDial == null)
		{
			setCurrentDial(p_TopDial);
		}
		else if (iDistance > 0)
		{
			setCurrentDial(_currentDial._bottomDial);
		}
		else
		{
			setCurrentDial(_currentDial._headDial);
		}
		startMove();

		m_IsHighJumping = false;
	}

	public void setOnJumpEvent(UnityAction iAction)
	{
		m_OnJump = iAction;
	}

	public void setOnGoalEvent(UnityAction iAction)
	{
		m_OnGoal = iAction;
	}

	public void setOnDamagedEvent(OnDamaged iAction)
	{
		m_OnDamaged = iAction;
	}

	public void setOnGetStageItemEvent(OnGetStageItem iAction)
	{
		m_OnGetStageItem = iAction;
	}

	public void setOnHitPortalEvent(OnHitPortal iAction)
	{
		m_OnHitPortal = iAction;
	}

	public void setOnHitPitfallsEvent(OnHitPitfalls iAction)
	{
		m_OnHitPitfalls = iAction;
	}

	public void setOnHitSpring(OnHitSpring iAction)
	{
		m_OnHitSpring = iAction;
	}

	private void onDamaged(float iDamage)
	{
		if (m_OnDamaged != null)
		{
			m_OnDamaged(iDamage);
		}

		// The effect receives the damage truncated to an int.
		m_DamagedEffect.play((int)iDamage);
		SoundManager.GetInstance().playSE(ResourcePath.audio._se._damaged);

		// Damaged invincibility pauses movement and disables m_Animator until it ends.
		StartCoroutine(damagedAsync());
	}

	private void onGetScoreItem(ScoreItemCtrl iScoreItem)
	{
		if (m_OnGetStageItem != null)
		{
			m_OnGetStageItem(iScoreItem);
		}
		SoundManager.GetInstance().playSE(ResourcePath.audio._se._getPointStar);
		iScoreItem.gameObject.SetActive(false);
	}

	private void onGetDropItem(DropItemCtrl iDropItem)
	{
		if (m_OnGetStageItem != null)
		{
			m_OnGetStageItem(iDropItem);
		}
		SoundManager.GetInstance().playSE(ResourcePath.audio._se._getStageItem);
		iDropItem.gameObject.SetActive(false);
	}

	private void onHitPortal(PortalCtrl iPortal)
	{
		if (m_OnHitPortal != null)
		{
			// The vehicle effect is restarted around the portal callback, and only when a callback
			// is set.
			m_VehicleEffect.Stop();
			m_OnHitPortal(iPortal);
			m_VehicleEffect.Play();
		}
	}

	private void onHitObstacle(ObstacleCtrl iObstacle)
	{
		// A pushable obstacle is latched only when the player is on the ground. Any other obstacle
		// sends the player back the other way, and a breakable one also takes damage.
		if (iObstacle._isPushable)
		{
			if (!_isJumping && !_isOnLadder)
			{
				m_PushingObstacle = iObstacle;
			}
		}
		else
		{
			if (iObstacle._isBreakable)
			{
				iObstacle.receiveDamage();
			}
			setMoveDir(-_moveDir);
		}
	}

	private void onExitObstacle(ObstacleCtrl iObstacle)
	{
		if (p_IsPushingObstacle && iObstacle == m_PushingObstacle)
		{
			m_PushingObstacle = null;
		}
	}

	private void onHitPitfalls(PitfallsCtrl iPitfalls)
	{
		if (_isOnLadder || _isJumping)
		{
			return;
		}

		if (m_OnHitPitfalls != null)
		{
			m_OnHitPitfalls(iPitfalls);
		}
		iPitfalls.playAnimation();
		// A pitfall launches a high jump of +1 and a spring one of -1; both are skipped on a
		// ladder or mid-jump.
		startHighJump(1);
	}

	private void onHitSpring(SpringCtrl iSpring)
	{
		if (_isOnLadder || _isJumping || p_IsPushingObstacle)
		{
			return;
		}

		if (m_OnHitSpring != null)
		{
			m_OnHitSpring(iSpring);
		}
		iSpring.playAnimation();
		startHighJump(-1);
	}

	private void onHitFollower(UnitFollowerCtrl iFollower)
	{
		addFollower(iFollower);
	}

	private void onHitGoal(GoalCtrl iGoal)
	{
		if (!iGoal.canGaol())
		{
			return;
		}

		pauseMove();
		// Speed is forced to zero, and m_WasGoaled makes all later body events return early.
		p_MoveSpeed = delegate { return 0f; };
		if (m_OnGoal != null)
		{
			m_OnGoal();
		}
		m_WasGoaled = true;
	}

	private void onHitBodyToBody(BodyColliderCtrl iBody)
	{
		// 体当たり
		if (!_isOnLadder && iBody._owner is EnemyCtrl)
		{
			EnemyCtrl enemy = (EnemyCtrl)iBody._owner;
			// m_Animator is disabled during damaged invincibility, so this check also stops
			// repeated hits until that blink ends. A barrier or a high jump also prevents damage.
			if (m_Animator.enabled && enemy != null && !enemy._isOnLadder &&
				!m_IsBarrier && !m_IsHighJumping)
			{
				onDamaged(Mathf.Abs(enemy._entity.damage_num));
				enemy.playAnimationOnCollide();
			}
		}
	}

	private void Update()
	{
		// Every frame, the player's layer is matched to StageInfo._enablePlayer. A value of 1
		// means Default, and anything else means layer 31. The layer is written only when it does
		// not match.
		string defaultLayerName = LayerMask.LayerToName(gameObject.layer);
		bool isEnablePlayer = StageInfo._enablePlayer == 1;

		if ((!isEnablePlayer && defaultLayerName.Equals("Default")) ||
			(isEnablePlayer && !defaultLayerName.Equals("Default")))
		{
			int layer = LayerMask.NameToLayer("Default");
			if (!isEnablePlayer)
			{
				layer = 31;
			}
			gameObject.layer = layer;
			foreach (Renderer renderer in m_Renderers)
			{
				renderer.gameObject.layer = layer;
			}
		}
	}

	private IEnumerator damagedAsync()
	{
		yield return invincibleAsync(true);
	}

	private IEnumerator invincibleAsync(bool iIsDamaged)
	{
		if (iIsDamaged)
		{
			pauseMove();
			m_IsDamaged = true;
			m_Animator.enabled = false;
		}

		// Lasts targetFrameRate units of p_FixTime. With 60, the period is 20, and renderers are
		// hidden while i % 20 <= 10, so they are visible for the other half. A max of 0 or less
		// skips the loop.
		int max = Application.targetFrameRate;
		for (float i = 0f; i < max; i += p_FixTime)
		{
			while (p_PlayState() != PlayState.Play)
			{
				yield return null;
			}
			foreach (Renderer renderer in m_Renderers)
			{
				renderer.enabled = (i % (max / 3f)) > (max / 6f);
			}
			yield return null;
		}

		// Renderers are always left visible at the end, even if the loop ended on a hidden phase.
		foreach (Renderer renderer in m_Renderers)
		{
			renderer.enabled = true;
		}

		if (iIsDamaged)
		{
			m_Animator.enabled = true;
			m_IsDamaged = false;
			startMove();
		}
	}

	public void setPortalPosition(PortalCtrl iPortal)
	{
		m_Portarl = iPortal;
	}

	protected override void rotateAround()
	{
		// ジャンプ中慣性移動で押し続けることを防ぐ
		if (_isJumping && p_IsPushingObstacle)
		{
			m_PushingObstacle = null;
		}

		if (m_Portarl != null)
		{
			// Keeps the vertical offset from the portal, then moves to the paired portal and takes
			// over its dial, top dial and tower center. No rotation happens on that frame.
			float distanceFromPortal = m_Portarl.transform.position.y - transform.position.y;
			transform.position = m_Portarl._pair.transform.position - Vector3.up * distanceFromPortal;
			setCurrentDial(m_Portarl._pair._dial);
			p_TopDial = m_Portarl._pair._dial._topDial;
			setCenter(m_Portarl._pair._dial._tower);
			m_Portarl = null;
		}
		else if (!p_IsPushingObstacle)
		{
			transform.RotateAround(p_Center.position, p_Center.up, p_MoveSpeed() * (float)_moveDir * p_FixTime);
		}
		else
		{
			// Pushing halves the speed and moves the obstacle by the same angle, while also
			// spinning it against the movement direction.
			transform.RotateAround(p_Center.position, p_Center.up, p_MoveSpeed() * 0.5f * (float)_moveDir * p_FixTime);
			m_PushingObstacle.transform.RotateAround(p_Center.position, p_Center.up, p_MoveSpeed() * 0.5f * (float)_moveDir * p_FixTime);
			m_PushingObstacle.rotate(-5f * (float)_moveDir * p_FixTime);
		}
	}

	protected override void bodyEnterEvent(Collider iCollider)
	{
		base.bodyEnterEvent(iCollider);

		if (m_WasGoaled)
		{
			return;
		}

		// The type checks are independent, so an object matching several types runs each matching
		// handler.
		CollisionableObject collisionable = iCollider.GetComponent<CollisionableObject>();
		if (collisionable != null)
		{
			if (collisionable is ScoreItemCtrl)
			{
				((ScoreItemCtrl)collisionable).setScoreRate(m_ScoreRate);
				onGetScoreItem((ScoreItemCtrl)collisionable);
			}
			if (collisionable is DropItemCtrl)
			{
				onGetDropItem((DropItemCtrl)collisionable);
			}
			if (collisionable is BodyColliderCtrl)
			{
				onHitBodyToBody((BodyColliderCtrl)collisionable);
			}
			if (collisionable is ObstacleCtrl && !m_HasTread)
			{
				onHitObstacle((ObstacleCtrl)collisionable);
			}
			if (collisionable is PortalCtrl)
			{
				onHitPortal((PortalCtrl)collisionable);
			}
			if (collisionable is PitfallsCtrl)
			{
				onHitPitfalls((PitfallsCtrl)collisionable);
			}
			if (collisionable is SpringCtrl)
			{
				onHitSpring((SpringCtrl)collisionable);
			}
			if (collisionable is GoalCtrl)
			{
				onHitGoal((GoalCtrl)collisionable);
			}
			if (collisionable is UnitFollowerCtrl)
			{
				onHitFollower((UnitFollowerCtrl)collisionable);
			}
		}
	}

	protected override void bodyExitEvent(Collider iCollider)
	{
		base.bodyExitEvent(iCollider);

		if (m_WasGoaled)
		{
			return;
		}

		CollisionableObject collisionable = iCollider.GetComponent<CollisionableObject>();
		if (collisionable != null)
		{
			if (collisionable is ObstacleCtrl)
			{
				onExitObstacle((ObstacleCtrl)collisionable);
			}
		}
	}

	protected override void footEnterEvent(Collider iCollider)
	{
		base.footEnterEvent(iCollider);

		HeadColliderCtrl headCollider = iCollider.GetComponent<HeadColliderCtrl>();
		if (headCollider != null)
		{
			// A tread counts only during a normal jump, not while damaged, and only once half the
			// jump time has passed. jumpAsync then rescales the jump on its next step.
			if (!m_IsDamaged && !m_IsHighJumping && _isJumping &&
				m_JumpTime >= m_JumpMaxTime / 2)
			{
				m_HasTread = true;
				if (headCollider._owner is EnemyCtrl)
				{
					EnemyCtrl owner = (EnemyCtrl)headCollider._owner;
					owner.tread();
				}
				m_OnTread.gameObject.SetActive(true);
				m_OnTread.Play();
			}
		}
	}
}
