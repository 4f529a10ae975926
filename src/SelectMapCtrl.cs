/*
 * Builds a globe of map markers and turns it so the chosen map faces front. initializeAsync must
 * run first: it loads one prefab per map entity, places each on a sphere around m_Earth, makes the
 * last map current and snaps the globe to it. After that, incrementMap, decrementMap and
 * tryStartRotateEarth start an animated turn. While a turn runs, m_RotateToTargetIterator is
 * non-null and blocks both new turns and taps.
 */
using AssetBundles;
using BR.Easing;
using BR.Inputs;

using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// 地図選択を制御するクラスです.
/// </summary>
public class SelectMapCtrl : MonoBehaviour
{
    /// <summary>
    /// This is the scale of the current map; other maps are set to m_MinScale, and a turn blends
    /// two maps between the two values.
    /// </summary>
    private readonly float m_MaxScale = 1.1f;
    private readonly float m_MinScale;
    private readonly float m_Radius = 10f;
    [SerializeField]
    private Transform m_Earth;

    private Camera m_3DCamera;
    private List<MapObjectCtrl> m_Maps;

    private MapObjectCtrl m_CurrentMap;
    /// <summary>
    /// Set by startRotate and cleared by rotateToTargetAsync when its turn ends, so it is non-null
    /// while a turn is running.
    /// </summary>
    private IEnumerator m_RotateToTargetIterator;

    /// <summary>
    /// マップが変更された時に呼び出されるイベント.
    /// </summary>
    private UnityAction<MMapVEntity> m_OnMapChanged;

    private TouchManager m_TouchManager
    {
        get
        {
            return TouchManager.GetInstance();
        }
    }

    /// <summary>
    /// 初期化処理を行います.
    /// </summary>
    /// <param name="i3DCamera"> ターゲットとなる3D描画向けのカメラ. </param>
    /// <param name="iMapEntities"> 初期化する地図マップエンティティのリスト. </param>
    /// <param name="iOnMapChangedAction"> マップが変更された時に呼ぶイベント. </param>
    public IEnumerator initializeAsync(Camera i3DCamera, List<MMapVEntity> iMapEntities,
                                       UnityAction<MMapVEntity> iOnMapChangedAction)
    {
        this.m_3DCamera = i3DCamera;
        this.m_OnMapChanged = iOnMapChangedAction;

        yield return this.createMapObjectsAsync(iMapEntities);
        // A duration of 0 skips the animation loop, so the globe snaps to the last map at once;
        // the callback still fires with that map.
        yield return this.rotateToTargetAsync(this.m_CurrentMap, 0f);
    }

    /// <summary>
    /// 次の地図を表示する.
    /// </summary>
    public void incrementMap()
    {
        // Maps are compared by reference to find the current index, and the last map wraps to the
        // first: with 3 maps, index 2 moves to 0.
        for (int i = 0; i < this.m_Maps.Count; i++)
        {
            if (this.m_Maps[i] == this.m_CurrentMap)
            {
                if (i == this.m_Maps.Count - 1)
                {
                    this.tryStartRotateEarth(this.m_Maps[0]);
                }
                else
                {
                    this.tryStartRotateEarth(this.m_Maps[i + 1]);
                }

                break;
            }
        }
    }

    /// <summary>
    /// 前の地図を表示する.
    /// </summary>
    public void decrementMap()
    {
        for (int i = 0; i < this.m_Maps.Count; i++)
        {
            if (this.m_Maps[i] == this.m_CurrentMap)
            {
                // Wraps the other way: index 0 moves to the last map.
                if (i == 0)
                {
                    this.tryStartRotateEarth(this.m_Maps[this.m_Maps.Count - 1]);
                }
                else
                {
                    this.tryStartRotateEarth(this.m_Maps[i - 1]);
                }

                break;
            }
        }
    }

    /// <summary>
    /// 現在表示している地図か.
    /// </summary>
    public bool isCurrentMap(string iMapName)
    {
        // Takes the first map with that name; an unknown name gives false rather than an error.
        var t = this.m_Maps.Where(arg => arg._entity.map_name.Equals(iMapName)).FirstOrDefault();

        if (t == null)
        {
            return false;
        }

        return t == this.m_CurrentMap;
    }

    /// <summary>
    /// 指定した地球儀を回転する.
    /// </summary>
    public bool tryStartRotateEarth(string iMapName)
    {
        var t = this.m_Maps.Where(arg => arg._entity.map_name.Equals(iMapName)).FirstOrDefault();

        if (t == null)
        {
            return false;
        }

        return this.tryStartRotateEarth(t);
    }

    /// <summary>
    /// 地球儀を回転可能かを返す.
    /// </summary>
    private bool tryStartRotateEarth(MapObjectCtrl iTarget)
    {
        // Only one turn runs at a time: a request made during a turn, or for the map already
        // shown, is refused with false.
        if (this.m_RotateToTargetIterator != null)
        {
            return false;
        }

        if (this.m_CurrentMap == iTarget)
        {
            return false;
        }

        //回転処理を開始.
        this.startRotate(iTarget);

        return true;
    }

    /// <summary>
    /// 回転処理を開始する.
    /// </summary>
    private void startRotate(MapObjectCtrl iTarget)
    {
        // The iterator is stored before the coroutine starts, so the guards in tryStartRotateEarth
        // and tryTapMapObject see the turn at once.
        this.m_RotateToTargetIterator = this.rotateToTargetAsync(iTarget, .5f);
        this.StartCoroutine(this.m_RotateToTargetIterator);
    }

    /// <summary>
    /// 地図の国旗に当たり判定にタップを行う.
    /// </summary>
    /// <param name="oMapObject"> 地図の国旗のMapObjectCtrl. </param>
    /// <returns> 地図の国旗にタップ可能かどうか. </returns>
    public bool tryTapMapObject(out MapObjectCtrl oMapObject)
    {
        oMapObject = null;

        //回転中かを判定する.
        if (this.m_RotateToTargetIterator != null)
        {
            return false;
        }

        // Taps are ignored while turning, and a null result from TouchManager counts as no map
        // hit.
        var t = this.m_TouchManager.TouchComponent<MapObjectCtrl>(this.m_3DCamera);
        if (t == null)
        {
            return false;
        }

        oMapObject = t;
        return true;
    }

    /// <summary>
    /// 地図を生成する.
    /// </summary>
    private IEnumerator createMapObjectsAsync(List<MMapVEntity> iMapEntities)
    {
        this.m_Maps = new List<MapObjectCtrl>();

        for (int i = 0; i < iMapEntities.Count; i++)
        {
            MMapVEntity mapEntity = iMapEntities[i];

            string path = Path.Combine(ResourcePath.stage._dialTopsRoot,
                                       string.Format("{0:G}StairBG_top001", mapEntity.map_cd));
            AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync<GameObject>(path);
            yield return request;

            Transform instanceTr = Instantiate(request.GetAsset<GameObject>()).transform;

            //自動回転.
            MapObjectCtrl map = instanceTr.gameObject.AddComponent<MapObjectCtrl>();
            map.setEntity(mapEntity);
            var autoRotate = instanceTr.gameObject.AddComponent<AutoRotate>();
            autoRotate._axis = Vector3.up;
            autoRotate._angle = 10f;
            autoRotate._relativeTo = Space.Self;
            autoRotate._deltaTime = true;

            // The stored direction is normalised, so (0, 2, 0) and (0, 1, 0) place a map at the
            // same point, m_Radius units from m_Earth along it.
            var dir = new Vector3(mapEntity.dir_x, mapEntity.dir_y, mapEntity.dir_z).normalized;
            instanceTr.SetParent(this.m_Earth, false);
            // This rotation points the marker's local up axis along the direction, away from the
            // centre.
            instanceTr.eulerAngles = this.getEulerFromDirection(dir);
            instanceTr.position = this.m_Earth.position + (dir * this.m_Radius);
            instanceTr.localScale = Vector3.one * this.m_MinScale;
            var sphereCollider = instanceTr.gameObject.AddComponent<SphereCollider>();
            sphereCollider.center = Vector3.zero;
            sphereCollider.radius = 2.8f;
            sphereCollider.isTrigger = true;
            this.m_Maps.Add(map);
        }

        // The last entity becomes the initial current map; an empty list makes this index -1 and
        // throws ArgumentOutOfRangeException.
        this.m_CurrentMap = this.m_Maps[this.m_Maps.Count - 1];
    }

    /// <summary>
    /// 方向ベクトルから、オイラー角を返却します.
    /// </summary>
    /// <param name="iDirection"> 取得したい方向ベクトル. </param>
    /// <returns> 指定した方向を向くオイラー角. </returns>
    private Vector3 getEulerFromDirection(Vector3 iDirection)
    {
        // Gives the rotation that turns world up onto the direction; for (1, 0, 0) this is (0, 0,
        // 270).
        return Quaternion.FromToRotation(Vector3.up, iDirection).eulerAngles;
    }

    /// <summary>
    /// 回転処理.
    /// </summary>
    /// <param name="iTarget">対象の地図.</param>
    /// <param name="iTime">回転時間.</param>
    private IEnumerator rotateToTargetAsync(MapObjectCtrl iTarget, float iTime)
    {
        // The callback runs before any animation, so listeners see the new map as soon as a turn
        // begins.
        if (this.m_OnMapChanged != null)
        {
            this.m_OnMapChanged(iTarget._entity);
        }

        // EarthからTargetへの回転処理コルーチン.
        Vector3 fromEuler = this.m_Earth.eulerAngles;
        MMapVEntity targetEntity = iTarget._entity;
        // The target angles negate the direction's rotation and add 180 to Y: for (1, 0, 0) they
        // are (0, 180, -270).
        var targetDir = new Vector3(targetEntity.dir_x, targetEntity.dir_y, targetEntity.dir_z);

        //ターゲットの向いている方向の逆方向を向くオイラー角を生成する.
        //それにより正面に対象の惑星が向く.
        Vector3 targetEuler = -this.getEulerFromDirection(targetDir) + Vector3.up * 180f;

        // f advances by each frame's Time.deltaTime, so a 0.5-second turn at 60 frames per second
        // runs about 30 frames.
        for (float f = 0f; f < iTime; f += Time.deltaTime)
        {
            float progress = Easing.OutQuad(f, iTime, 1f, 0f);
            // progress is the blend weight: as it rises, the old map shrinks toward m_MinScale and
            // the target grows toward m_MaxScale.
            this.m_CurrentMap.transform.localScale = Vector3.one * (this.m_MinScale + (this.m_MaxScale - this.m_MinScale) * (1f - progress));
            iTarget.transform.localScale = Vector3.one * (this.m_MinScale + (this.m_MaxScale - this.m_MinScale) * progress);

            // LerpAngle takes the shorter way round on each axis, so 350 to 10 passes through 0
            // instead of sweeping back through 180.
            float eulerX = Mathf.LerpAngle(fromEuler.x, targetEuler.x, progress);
            float eulerY = Mathf.LerpAngle(fromEuler.y, targetEuler.y, progress);
            float eulerZ = Mathf.LerpAngle(fromEuler.z, targetEuler.z, progress);

            var euler = new Vector3(eulerX, eulerY, eulerZ);

            this.m_Earth.eulerAngles = euler;

            yield return 0;
        }

        // The loop can stop short of the end, so the final scales and angles are set exactly here.
        // When the target is already current, as during initialisation, the second assignment wins
        // and leaves it at m_MaxScale.
        this.m_CurrentMap.transform.localScale = Vector3.one * this.m_MinScale;
        iTarget.transform.localScale = Vector3.one * (this.m_MaxScale);

        this.m_Earth.eulerAngles = targetEuler;
        this.m_CurrentMap = iTarget;

        this.m_RotateToTargetIterator = null;
    }

    /// <summary>
    /// 地図の有効、無効を切り替えます.
    /// </summary>
    /// <param name="iIsEnable"> 有効、無効. </param>
    public void setEnableMapObjects(bool iIsEnable)
    {
        for (int i = 0; i < this.m_Maps.Count; i++)
        {
            this.m_Maps[i].gameObject.SetActive(iIsEnable);
        }
    }
}
