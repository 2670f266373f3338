/*
 * A lazily created singleton that builds one of each gameplay handler in Init and forwards nearly
 * every public call to one of them, so callers deal only with MainManager. SetComponent must come
 * before Init, because Init passes the current Com to the handlers through SetCom; MainMono.Start
 * calls them in that order. It also runs two callback buses keyed by the caller's delegate.
 * Per-frame callbacks fire through InvokeUpdate, which MainMono.Update calls. Bool callbacks fire
 * through InvokeEFSwitch. Completion methods finish a task handler and then call Slc.CompleteGame,
 * and RemoveAtAll tears all handlers down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace braneLia {

    public class MainManager {

        #region 单例、初始化、基础方法

        /// <summary>
        /// Created on the first read of Instance; the private constructor stops other code from
        /// making a second one.
        /// </summary>
        private static MainManager instance = null;
        private MainManager() {}
        public static MainManager Instance {
            get {
                if (instance == null) {
                    instance = new MainManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Creating the dictionaries here is what turns on registration: any RegisterUpdate or
        /// RegisterEFSwitch call made before Init is silently ignored. Some handlers also get Init
        /// right after SetCom, while Poh, LC and DH are only constructed.
        /// </summary>
        public void Init() {
            m_dicUpdate = new Dictionary<Action, UpdateEvent>();
            m_dicEFSwitchEvent = new Dictionary<Action<bool>, EFSwitchEvent>();
            Mph = new MousePosHandle();
            Mph.Init();
            Mph.SetCom(Com);
            Cgh = new ClearGroundHandle();
            Cgh.SetCom(Com);
            Coh = new ClearObjHandle();
            Coh.SetCom(Com);
            Rwh = new RepairWallHandle();
            Rwh.SetCom(Com);
            Rwh.Init();
            Cwh = new ClearWindowHandle();
            Cwh.SetCom(Com);
            Slc = new SingleLevelControl();
            Slc.SetCom(Com);
            Mgi = new MainGameInitialize();
            Mgi.SetCom(Com);
            Poh = new PlaceObjHandle();
            LC = new LevelControl();
            PH = new PictureHandle();
            PH.SetCom(Com);
            DH = new DelayHandle();
            AH = new AudioHandle();
            AH.SetCom(Com);
            AH.Init();
            EH = new EffectHandle();
            EH.SetCom(Com);
            EH.Init();
            BH = new BeginnerHandle();
            BH.Init();
        }
        /// <summary>
        /// Calls RemoveAtAll on each handler in the order Init made them. It then frees Resources
        /// assets that nothing references and forces a garbage collection. The two callback
        /// dictionaries and events are left as they are.
        /// </summary>
        private void __RemoveAtAll() {
            Mph.RemoveAtAll();
            Cgh.RemoveAtAll();
            Coh.RemoveAtAll();
            Rwh.RemoveAtAll();
            Cwh.RemoveAtAll();
            Slc.RemoveAtAll();
            Mgi.RemoveAtAll();
            Poh.RemoveAtAll();
            LC.RemoveAtAll();
            PH.RemoveAtAll();
            DH.RemoveAtAll();
            AH.RemoveAtAll();
            EH.RemoveAtAll();
            BH.RemoveAtAll();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        #endregion


        #region 状态、数据记录函数

        /// <summary>
        /// Only stored and returned by SetCurHandleType and GetCurHandleType; nothing in this class
        /// branches on it.
        /// </summary>
        HandleType curHandleType;
        MousePosHandle Mph;
        ClearGroundHandle Cgh;
        ClearObjHandle Coh;
        RepairWallHandle Rwh;
        ClearWindowHandle Cwh;
        SingleLevelControl Slc;
        MainGameInitialize Mgi;
        PlaceObjHandle Poh;
        public LevelControl LC;
        public PictureHandle PH;
        public DelayHandle DH;
        public AudioHandle AH;
        public EffectHandle EH;
        public BeginnerHandle BH;
        public MainMono Com;
        private delegate void UpdateEvent();
        private delegate void EFSwitchEvent(bool bo);
        /// <summary>
        /// Holds the wrapper made for each registered Action, so unregistering removes that wrapper
        /// from m_UpdateEvent. The same Action registered twice is caught by ContainsKey and added
        /// only once.
        /// </summary>
        private Dictionary<System.Action, UpdateEvent> m_dicUpdate;
        /// <summary>
        /// Same scheme as m_dicUpdate, for the bool callbacks behind m_EFSwitchEvent.
        /// </summary>
        private Dictionary<System.Action<bool>, EFSwitchEvent> m_dicEFSwitchEvent;
        private event UpdateEvent m_UpdateEvent;
        private event EFSwitchEvent m_EFSwitchEvent;

        public void SetCurHandleType(HandleType type) {
            curHandleType = type;
        }
        public HandleType GetCurHandleType() {
            return curHandleType;
        }
        /// <summary>
        /// 初始化游戏
        /// </summary>
        /// <param name="house">串用的game</param>
        public void InitGame(Transform house) {
            Mgi.SetHouseTarget(house);
        }
        public void CountHouseData() {
            Mgi.SetHouseData();
        }
        /// <summary>
        /// 注册Update
        /// </summary>
        /// <param name="callback">执行函数</param>
        public void RegisterUpdate(System.Action callback) {
            __RegisterUpdate(callback);
        }
        /// <summary>
        /// 反注册Update
        /// </summary>
        /// <param name="callback">执行函数</param>
        public void UnregisterUpdate(System.Action callback) {
            __UnregisterUpdate(callback);
        }
        /// <summary>
        /// Called once per frame from MainMono.Update. Callbacks run in the order they were
        /// registered. The null check covers the event when nothing is registered.
        /// </summary>
        public void InvokeUpdate() {
            if (m_UpdateEvent != null) {
                m_UpdateEvent();
            }
        }
        /// <summary>
        /// 注册父节点开关
        /// </summary>
        /// <param name="callback">回调函数</param>
        public void RegisterEFSwitch(System.Action<bool> callback) {
            __RegisterEFSwitch(callback);
        }
        /// <summary>
        /// 反注册父节点开关
        /// </summary>
        /// <param name="callback">执行函数</param>
        public void UnregisterEFSwitch(System.Action<bool> callback) {
            __UnregisterEFSwitch(callback);
        }
        /// <summary>
        /// 执行函数
        /// </summary>
        /// <param name="bo">开/关</param>
        public void InvokeEFSwitch(bool bo) {
            // Passes the same bool to every registered switch callback in registration order; does
            // nothing when none are registered.
            if (m_EFSwitchEvent != null) {
                m_EFSwitchEvent(bo);
            }
        }
        /// <summary>
        /// 设置组件节点
        /// </summary>
        /// <param name="com"></param>
        public void SetComponent(MainMono com) {
            // Must run before Init, because Init hands this value to the handlers once through
            // SetCom.
            Com = com;
        }
        public void RemoveAtAll() {
            __RemoveAtAll();
        }
        #endregion


        #region 清扫馆内地面

        /// <summary>
        /// The Ready methods only pass materials and textures to the handler that owns the task;
        /// the per-input Brush and Clear methods further down then act on that prepared state.
        /// </summary>
        public void ReadyClearGround(Transform target, Material _matBursh, Material _matMiddle, Material _matGround, Texture _orig, Texture _mid, Texture _target) {
            Cgh.ReadyClearGround(target, _matBursh, _matMiddle, _matGround, _orig, _mid, _target);
        }

        #endregion


        #region 清扫室外物品

        public void ReadyClearObj(Transform _model, Material _matBrush, Material _matMain, Texture _texOriginal, Texture _texTarget, Vector3 pos, Vector3 rota) {
            Coh.ReadyClearObj(_model, _matBrush, _matMain, _texOriginal, _texTarget, pos, rota);
        }

        #endregion


        #region 修墙 补墙皮

        public void ReadyFillBursh(Transform _model, Material _matBrush, Material _matMain, Texture _texOriginal, Texture _texTarget) {
            Rwh.ReadyFillBursh(_model, _matBrush, _matMain, _texOriginal, _texTarget);
        }

        public void ReadyTrimBursh(Transform _model, Material _matBrush, Material _matMain, Texture _texOriginal, Texture _texTarget) {
            Rwh.ReadyTrimBursh(_model, _matBrush, _matMain, _texOriginal, _texTarget);
        }

        #endregion 


        #region 刷墙

        public void ReadyBrushWall(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Material _matDefault) {
            Rwh.ReadyBrushWall(target, _matBursh, _matGround, _orig, _target, _matDefault);
        }

        #endregion


        #region 修窗户

        public void ReadyBrushWin(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Texture _next) {
            Cwh.ReadyBrushWin(target, _matBursh, _matGround, _orig, _target, _next);
        }

        #endregion

        #region 完成合成函数

        /// <summary>
        /// Every Complete method here follows the same order: the task handler finishes first, then
        /// Slc.CompleteGame runs. ClearWinNextStep and NextWallStep only move the handler forward
        /// and do not complete the game.
        /// </summary>
        public void ClearObjComplete() {
            Coh.ClearObjComplete();
            Slc.CompleteGame();
        }
        public void ClearWinNextStep() {
            Cwh.WinNextStep();
        }
        public void ClearWinComplete() {
            Cwh.ClearWinComplete();
            Slc.CompleteGame();
        }
        public void ClearGroundComplete() {
            Cgh.ClearGroundComplete();
            Slc.CompleteGame();
        }
        public void SetWallHandleData(BeginGame data) {
            Rwh.SetCurBeginDate(data);
        }
        public BeginGame GetWallHandleData() {
            return Rwh.GetCurBeginDate();
        }
        public void NextWallStep() {
            Rwh.NextWallStep();
        }
        public void RepairComplete() {
            Rwh.ClearWallComplete();
            Slc.CompleteGame();
        }
        public void PlaceComplete() {
            // Completes placement by calling Poh's ClearWallComplete, then Slc.CompleteGame, like
            // the other tasks.
            Poh.ClearWallComplete();
            Slc.CompleteGame();
        }

        #endregion


        #region 关卡系统

        public void EnterGame(int guan, int index) {
            LC.EnterGame(guan, index);
        }

        #endregion


        #region 清扫馆内地面

        /// <summary>
        /// 获得擦除鼠标位置
        /// </summary>
        /// <returns></returns>
        public Vector2 GetClearGroundPos() {
            return Mph.GetClearGroundPos();
        }
        /// <summary>
        /// 擦除函数入口
        /// </summary>
        public void ClearGround() {
            Cgh.ClearGround();
        }
        /// <summary>
        /// 设置目标贴图
        /// </summary>
        /// <param name="tex">目标贴图</param>
        /// <param name="restartProgress">是否重置进度</param>
        public void SetClearGroundTargetTex(Texture tex, bool restartProgress) {
            Cgh.SetTargetTex(tex, restartProgress);
        }

        #endregion


        #region 清扫室外

        public void BrushObjHandle() {
            Coh.BrushHandle();
        }

        #endregion


        #region 补墙皮

        public void TakeFill() {
            Rwh.TakeFill();
        }
        /// <summary>
        /// 补墙涂色入口
        /// </summary>
        public void BrushFillHandle() {
            Rwh.FillBrush();
        }

        #endregion


        #region 刷墙

        /// <summary>
        /// 刷墙修剪入口
        /// </summary>
        public void BrushTirmHandle() {
            Rwh.TirmBrush();
        }
        /// <summary>
        /// 刷墙涂色入口
        /// </summary>
        public void BrushBrushHandle() {
            Rwh.BrushBrush();
        }

        #endregion


        #region 修窗户

        public void BrushWindow() {
            Cwh.BrushHandle();
        }
        public void SetWindowTargetTex(Texture tex) {
            Cwh.SetTargetTex(tex);
        }

        #endregion


        #region 游戏基本设定

        /// <summary>
        /// 统计游戏分数
        /// </summary>
        public void CountGamePoint() {
            Mgi.CountGamePoint();
        }
        /// <summary>
        /// 显示游戏完成分数
        /// </summary>
        /// <param name="list">分数列表</param>
        public void SetGamePointToLevel(List<GamePointType> list) {
            // Calls Slc.__ShowGamePoint directly with the caller's list.
            Slc.__ShowGamePoint(list);
        }
        /// <summary>
        /// 游戏开始
        /// </summary>
        public void BeginGame(BeginGame bg) {
            Slc.BeginGame(bg);
        }
        public void SetBrushWallTargetTex(Texture tex) {
            Rwh.SetBrushWallTargetTex(tex);
        }

        #endregion


        #region 放置物品逻辑处理

        /// <summary>
        /// transparent defaults to false; go and index are passed to Poh.PlaceObj unchanged.
        /// </summary>
        public void PlaceObjHandle(SvaePlaceObjInfo go, int index, bool transparent = false) {
            Poh.PlaceObj(go, index, transparent);
        }
        /// <summary>
        /// 读取加载物体
        /// </summary>
        /// <param name="str"></param>
        /// <param name="pos"></param>
        /// <param name="rota"></param>
        /// <param name="tran"></param>
        /// <returns></returns>
        public GameObject ResourcesLoad(string str, Vector3 pos, Quaternion rota, Transform tran) {
            // Loads by Resources path and spawns the object at the given pose under tran; see
            // __ResourcesLoad for the failure cases.
            return __ResourcesLoad(str, pos, rota, tran);
        }
        /// <summary>
        /// 销毁物体
        /// </summary>
        /// <param name="obj"></param>
        public void DestroyObj(GameObject obj) {
            __DestroyObj(obj);
        }

        #endregion


        #region 修窗户调用改变位置

        public void SetRepairToolsLocalPos(Vector3 v3) {
            Rwh.SetRepairToosLocalPos(v3);
        }

        #endregion


        #region 执行组件开关

        public void ClearObjSwitch(bool bo) {
            Mgi.ClearObjSwitch(bo);
        }
        public void PlaceObjSwitch(bool bo) {
            Mgi.PlaceObjSwitch(bo);
        }
        public void WinSwitch(bool bo) {
            Mgi.WinSwitch(bo);
        }

        #endregion


        #region 获得house组件

        public Transform GetHouse() {
            return Mgi.GetHouse();
        }

        #endregion


        #region 图片保存到本地

        public Texture SavePictrue(int index) {
            return PH.SavePictrue(index);
        } 
        public Texture SaveWinPictrue() {
            return PH.SaveWinPictrue();
        }
        /// <summary>
        /// Goes straight to Com instead of PH, because loading uses a MainMono coroutine. The
        /// RawImage may receive its texture one or more frames after this returns.
        /// </summary>
        public void GetPictrue(int index, RawImage raw) {
            Com.ReadPictrue(index, raw);
        }
        /// <summary>
        /// Reads Win.jpg from the persistent data folder through a Com coroutine, so the texture
        /// can arrive frames later.
        /// </summary>
        public void GetWinPictrue(RawImage raw) {
            Com.ReadWinPictrue(raw);
        }

        #endregion


        #region 延时管理器

        /// <summary>
        /// All timed calls go through DH; MainMono.Start uses this for its 1.5 second panel check.
        /// </summary>
        public void DelayCall(float time, Action callback) {
            DH.DelayCall(time, callback);
        }

        #endregion


        #region 界面操作接口

        public void WinHandle() {
            Slc.WinHandle();
        }
        public void SaveSaleStatic() {
            Slc.SaveSaleStatic();
        }

        #endregion


        #region 获得关卡数据

        /// <summary>
        /// 获得安排到第几个大关卡
        /// </summary>
        /// <returns></returns>
        public int GetCurLevel() {
            return LC.GetCurLevel();
        }
        /// <summary>
        /// 获得当前第几个关卡
        /// </summary>
        /// <returns></returns>
        public int GetCurHouseIndex() {
            return LC.GetCurHouseIndex();
        }
        #endregion


        #region 音频功能

        public void PlayBGAudio(int index) {
            AH.PlayBGIndex(index);
        }
        public void PlayAudio(int index, bool loop = false) {
            AH.PlayIndex(index, loop);
        }
        public void StopAudio(int index) {
            AH.StopIndex(index);
        }
        public void SwitchBgAudio(bool bo) {
            AH.SwitchBgAudio(bo);
        }
        public void SwitchAudio(bool bo) {
            AH.SwitchAudio(bo);
        }

        #endregion


        #region 修窗户功能调用接口

        public Vector3 GetRepairToolsPos() {
            return Rwh.GetRepairToolsPos();
        }
        public Vector3 GetWinCameraPos() {
            return Cwh.GetWinCameraPos();
        }

        #endregion


        #region 播放特效

        public void ShowEffect(string str, Vector3 pos, Vector3 rota, Transform tran = null) {
            EH.ShowEffect(str, pos, rota, tran);
        }
        /// <summary>
        /// Places the effect in front of the main camera with zero rotation and no parent; see
        /// __ShowEffect.
        /// </summary>
        public void ShowEffect(string str) {
            __ShowEffect(str);
        }

        #endregion


        #region 场景背景替换

        public void SetCameraBgColor(int guan) {
            Slc.SetCameraBgColor(guan);
        }

        #endregion


        #region 新手相关
        /// <summary>
        /// 开启对应新手
        /// </summary>
        /// <param name="index">关数</param>
        public void CheckBeginner(int index) {
            BH.CheckBeginner(index);
        }
        /// <summary>
        /// 关闭对应新手
        /// </summary>
        /// <param name="index">关数</param>
        public void CheckCloseBeginner(int index) {
            BH.CheckCloseBeginner(index);
        }
        public bool GetIsBeginner() {
            return BH.GetIsBeginner();
        }
        #endregion


        #region 保存渲染贴图

        public void SaveTexture(RenderTexture tex) {
            Mgi.SaveRenderTexture(tex);
        }
        public void RemoveAllTexture() {
            Mgi.RemvoeRenderTexture();
        }

        #endregion


        #region SDK 功能

        public void StartSDKCoroutine(Button promoBtn, string promoIconPath) {
            Com.StartSDKCoroutine(promoBtn, promoIconPath);
        }

        #endregion


        #region 内部处理
        /// <summary>
        /// Builds an UpdateEvent from callback.Invoke, records it against the Action, and adds it
        /// to the event. This is skipped before Init, when the dictionary is null, and when the
        /// Action is already registered.
        /// </summary>
        private void __RegisterUpdate(System.Action callback) {
            if (m_dicUpdate != null) {
                if (!m_dicUpdate.ContainsKey(callback)) {
                    UpdateEvent ue = callback.Invoke;
                    m_dicUpdate.Add(callback, ue);
                    m_UpdateEvent += ue;
                }
            }
        }
        /// <summary>
        /// Removes the wrapper stored for this Action. An Action that was never registered, or any
        /// call made before Init, does nothing.
        /// </summary>
        private void __UnregisterUpdate(System.Action callback) {
            if (m_dicUpdate != null) {
                if (m_dicUpdate.ContainsKey(callback)) {
                    UpdateEvent ue = m_dicUpdate[callback];
                    m_UpdateEvent -= ue;
                    m_dicUpdate.Remove(callback);
                }
            }
        }
        /// <summary>
        /// Same rules as __RegisterUpdate: ignored before Init and for an Action that is already
        /// registered.
        /// </summary>
        private void __RegisterEFSwitch(System.Action<bool> callback) {
            if (m_dicEFSwitchEvent != null) {
                if (!m_dicEFSwitchEvent.ContainsKey(callback)) {
                    EFSwitchEvent ue = callback.Invoke;
                    m_dicEFSwitchEvent.Add(callback, ue);
                    m_EFSwitchEvent += ue;
                }
            }
        }
        /// <summary>
        /// Same rules as __UnregisterUpdate: an unknown Action leaves the event unchanged.
        /// </summary>
        private void __UnregisterEFSwitch(System.Action<bool> callback) {
            if (m_dicEFSwitchEvent != null) {
                if (m_dicEFSwitchEvent.ContainsKey(callback)) {
                    EFSwitchEvent ue = m_dicEFSwitchEvent[callback];
                    m_EFSwitchEvent -= ue;
                    m_dicEFSwitchEvent.Remove(callback);
                }
            }
        }

        /// <summary>
        /// 读取加载物体
        /// </summary>
        GameObject __ResourcesLoad(string str, Vector3 pos, Quaternion rota, Transform tran) {
            // The path is relative to a Resources folder. If nothing loads there, Instantiate
            // receives null and Unity throws. If the asset is not a GameObject, the as cast
            // returns null.
            return UnityEngine.Object.Instantiate(Resources.Load(str), pos, rota, tran) as GameObject;
        }
        /// <summary>
        /// 销毁物体
        /// </summary>
        void __DestroyObj(GameObject obj) {
            // Null input is ignored; Unity carries out Destroy at the end of the current frame,
            // not right away.
            if (obj != null) {
                GameObject.Destroy(obj);
                obj = null;
            }
        }
        /// <summary>
        /// 在镜头前方播放特效
        /// </summary>
        void __ShowEffect(string str) {
            Camera cam = Camera.main;
            // Puts the effect 12 units along the camera's forward direction. For example, a camera
            // at (0, 1, -10) facing +z gives (0, 1, 2).
            Vector3 pos = cam.transform.position + cam.transform.forward * 12;
            EH.ShowEffect(str, pos, Vector3.zero);
        } 
        #endregion
    }
}
