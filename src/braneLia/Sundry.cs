/*
 * Helper classes used with a MainMono component: sound playback through two AudioSources, a
 * step-by-step beginner guide kept in PlayerPrefs, camera tweens, and an object-wiping minigame.
 * For wiping, ClearObjHandle copies a starting texture into a render texture and paints into it at
 * the UV of the mesh vertex nearest the brush. It also attaches a CheckClearProgress that samples
 * that same render texture to measure how much has changed. Helpers that hold a MainMono need
 * SetCom before their Init or Ready calls, since those read its fields. Progress flows from
 * CheckClearProgress into UIManager and a text field on MainMono.
 */
namespace braneLia
{
    using System;
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
    using Newtonsoft.Json;
    using DG.Tweening;

    #region	音效处理
    public class AudioHandle
    {
		/// <summary>
		/// Source of both AudioSources; it must be set through SetCom before Init.
		/// </summary>
		private MainMono 	Com;
		private AudioSource audioBg;
		private AudioSource audioFr;
		/// <summary>
		/// -1 means no background track chosen yet. A request for the index already chosen returns
		/// early, even if playback was stopped through SwitchBgAudio.
		/// </summary>
		private int CurBgIndex;
		/// <summary>
		/// Effect index last started on audioFr, or -1 after Init or after StopIndex for that
		/// index.
		/// </summary>
		private int CurIndex;
		/*
		 *	0	游戏中
		 *	1	大厅
		 *
		 *
		 */
		public void PlayBGIndex(int index) {
			__PlayBGIndex (index);
		}

		public void PlayIndex(int index,bool loop) {
			
			__PlayIndex (index, loop);
		}

		public void StopIndex(int index) {
			
			__StopIndex (index);
		}

		public void SetCom(MainMono com) {
			Com = com;
		}

        /// <summary>
        /// 初始化
        /// </summary>
		public void Init() {
			
			__Init ();
		}		

		public void RemoveAtAll() {
			
			__RemoveAtAll ();
		}		
        /// <summary>
        /// 背景音乐开关
        /// </summary>
		public void SwitchBgAudio(bool bo) {

            __SwitchBgAudio(bo);
        }		
        /// <summary>
        /// 声效开关
        /// </summary>
		public void SwitchAudio(bool bo) {
			
			__SwitchAudio (bo);
		}		

		/// <summary>
		/// The sources are read once here, so Com must already be set, and later changes to Com's
		/// fields are not picked up.
		/// </summary>
		private void __Init() {
			audioBg = Com.m_auBG;
			audioFr = Com.m_auFront;
			CurIndex = -1;
			CurBgIndex = -1;
		}

		private void __PlayBGIndex(int index) {
			if(CurBgIndex == index)
				return;
			// A stored BackSwitch value of "false" blocks new tracks without updating CurBgIndex,
			// so a later call with the same index is tried again.
			if(PlayerPrefs.GetString("BackSwitch") == "false")
				return;
			CurBgIndex = index;
			audioBg.Stop ();
			audioBg.loop = true;
			// Indices other than 0 and 1 give a null clip, so Play produces no sound while
			// CurBgIndex still records that index.
			audioBg.clip = __GetBGAudio (index);
			audioBg.Play ();
		}
		private void __PlayIndex(int index,bool loop = false) {
			// An effect is restarted only if it has finished; calling PlayIndex(8) twice while the
			// first is still playing leaves the first one running.
			if(CurIndex == index && audioFr.isPlaying)
				return;
			// Effects are gated on the same BackSwitch key as background music.
			if(PlayerPrefs.GetString("BackSwitch") == "false")
				return;
			CurIndex = index;
			// audioFr holds one clip at a time, so starting an effect cuts off whichever effect
			// was playing.
			audioFr.Stop ();
			audioFr.loop = loop;
			audioFr.clip = __GetAudio (index);
			audioFr.Play ();
		}

		private void __StopIndex(int index) {	
			// Only the effect currently recorded is stopped; StopIndex(3) while index 5 plays does
			// nothing.
			if(CurIndex == index){
				audioFr.Stop ();
				CurIndex = -1;
			}
		}

		private void __RemoveAtAll() {

		}
		private void __SwitchBgAudio(bool bo){
			// Play restarts whatever clip is assigned; CurBgIndex and PlayerPrefs are left as they
			// are.
			if(bo){
				audioBg.Play ();
			}else{
				audioBg.Stop ();
			}
		}

		private void __SwitchAudio(bool bo){
			if(bo){
				audioFr.Play ();
			}else{
				audioFr.Stop ();
			}
		}

		private AudioClip __GetBGAudio(int index){
			
			string str = "";
			// Unlisted indices leave str empty, so null is returned without calling
			// Resources.Load.
			switch(index)
			{
			case 0:
				str = "Audio/BGM_game";
				break;
			case 1:
				str = "Audio/BGM_lobby";
				break;
			}
			if (!string.IsNullOrEmpty (str)) {
				// Resources.Load returns null when no asset exists at the path, and the as-cast
				// gives null for an asset that is not an AudioClip.
				return Resources.Load (str) as AudioClip;
			}
			return null;
		}

		private AudioClip __GetAudio(int index){
			
			string str = "";
			// Clip table used by PlayIndex; AudioType's constants are keys into it.
			switch(index)
			{
				case 0:
					str = "Audio/wipe_floor";
					break;
				case 1:
					str = "Audio/wipe_goods";
					break;
				case 2:
					str = "Audio/spray_window";
					break;
				case 3:
					str = "Audio/put_furniture";
					break;
				case 4:
					str = "Audio/encourage";
					break;
				case 5:
					str = "Audio/settlement";
					break;
				case 6:
					str = "Audio/next_offer";
					break;
				case 7:
					str = "Audio/collect_cash";
					break;
				case 8:
					str = "Audio/button";
					break;
				case 9:
					str = "Audio/pickhouse";
					break;
				case 10:
					str = "Audio/redPacketComing";
					break;
				case 11:
					str = "Audio/rewardRedPacket";
					break;
			}
			if(!string.IsNullOrEmpty(str)) {
				return Resources.Load (str) as AudioClip;
			}
			return null;
		}
    }
    /// <summary>
    /// 音效序号,对应AudioHandle的音效表
    /// </summary>
    public class AudioType
    {
		/// <summary>
		/// Keys into __GetAudio's switch: 0 loads Audio/wipe_floor and 2 loads Audio/spray_window.
		/// </summary>
		public const int ClearFlower = 0;
		public const int Shuihua = 2;
		public const int Music_game = 9;
    }
    #endregion

    #region 存储音效
    public class SaveAudio : MonoBehaviour
    {

    }
    #endregion

    #region 新手引导
    public class BeginnerHandle
    {
		/// <summary>
		/// Set once the last guide step is closed and saved under the Beginner key; while true, no
		/// guide panel is shown.
		/// </summary>
		private bool Complete;
		/// <summary>
		/// Next guide step allowed to show, so steps appear strictly in order.
		/// </summary>
		private int CurStep;

		public void RemoveAtAll() {
			__RemoveAtAll ();
		}
		public void CheckBeginner(int index) {
			
			__CheckBeginner (index);
		}		
		public void CheckCloseBeginner(int index) {
			
			__CheckCloseBeginner (index);
		}

        /// <summary>
        /// 初始化
        /// </summary>
		public void Init() {

			__Init ();
		}

        public bool GetIsBeginner()
        {
            return __GetIsBeginner();
        }

		private void __Init() {
			// Only the exact string "true" counts as finished; any other stored value, or no key
			// at all, starts the guide.
			string bo = PlayerPrefs.GetString ("Beginner");
			if (bo == "true") {
				Complete = true;
			} else {
				Complete = false;
			}
			// Progress inside the guide is not saved, so an unfinished guide starts again from
			// step 0 after each Init.
			CurStep = 0;
		}

		private void __CheckBeginner(int index) {
			if (Complete)
				return;
			// Valid steps are 0 through 8.
			if (index < 0 || index >= 9) {
				return;
			}
			// With CurStep 2, CheckBeginner(3) does nothing, while CheckBeginner(2) shows panel 2
			// and moves CurStep to 3; a second call with 2 then does nothing.
			if (CurStep == index) {
				CurStep++;
				UIManager.Instance.ShowBeginnerPanel (index);
			}
		}
		private void __RemoveAtAll() {

		}

		private void __CheckCloseBeginner(int index){
			// The panel is hidden for any index, but only closing step 8 or higher ends the guide
			// and stores that in PlayerPrefs.
			UIManager.Instance.HidePanel<PanelBeginner> ();
			if (index >= 8) {
				PlayerPrefs.SetString ("Beginner", "true");
				Complete = true;
			}
		}

        private bool __GetIsBeginner(){
            return !Complete;
        }
    }
    #endregion

    #region 相机处理
    public class CameraHandle
    {
		
		private Camera m_camMain;
		/// <summary>
		/// True while a move tween runs; DoTweenMove turns requests away until it clears.
		/// </summary>
		private bool m_isMoveing;
		private MainMono	Com;
		public CameraHandle() {
			// Camera.main is captured once here and the tweens act on this camera, while
			// __SetDefault looks up Camera.main at call time.
			m_camMain = Camera.main;
		}
		public void SetCamera(BeginGame data) {
			__SetCamera (data);
		}

        public void SetDefault()
        {
            __SetDefault();
        }

        public void AnimSetDefault(Action callback = null)
        {
            __AnimSetDefault(callback);
        }

		public void SetCameraBgColor(int guan) {
			__SetCameraBgColor (guan);
		}

		public void SetCom(MainMono com) {
			Com = com;
		}

		private void __SetCamera(BeginGame data) {
			// The pose depends on MainManager's current handle type and, for wall and window
			// types, on data.wallParent being 1 or 2. Any other wallParent tweens back to the
			// default pose over one second.
			HandleType type = MainManager.Instance.GetCurHandleType ();
			switch (type)
			{
			case HandleType.ClearObj:
				DoTweenMove(new Vector3(-0.45f,13f,-35.4f),Vector3.zero,1f);
                    break;
                case HandleType.ClearGround:
                case HandleType.ClearGround2:
                    DoTweenMove(new Vector3(-18f, 20.2f, -16.6f), new Vector3(45f, 45f, 0), 1f);
                    break;
                case HandleType.RepairStep1:
                case HandleType.RepairStep2:
				if (data.wallParent == 1)
					DoTweenMove(new Vector3 (1.35f, -0.05f, -2.8f), new Vector3 (0f, -45f, 0f), 1f);
				else if (data.wallParent == 2)
						DoTweenMove(new Vector3 (-3.94f, -0.05f, -2.98f), new Vector3 (0f, 45f, 0f), 1f);
                    else {
                        Debug.Log("CameraHandle __SetCamera is not wall index");
                        DoTweenMove(new Vector3(-1.94f, 13.39f, -38.25f), new Vector3(21.203f, 1.596f, 0.154f), 1f);
                    }
                break;
                case HandleType.RepairStep3:
				if (data.wallParent == 1)
					DoTweenMove(new Vector3 (13.01f, -0.05f, -13.8f), new Vector3(0,-45f,0),1f);
				else if (data.wallParent == 2)
						DoTweenMove(new Vector3 (-14f, -0.05f, -13f), new Vector3(0,45f,0),1f);
                    else {
                        Debug.Log("CameraHandle __SetCamera is not wall index");
                        DoTweenMove(new Vector3(-1.94f, 13.39f, -38.25f), new Vector3(21.203f, 1.596f, 0.154f), 1f);
                    }
                break;
                case HandleType.Window:
                case HandleType.Window2:
                    Vector3 pos = Vector3.zero;
                    if (data.wallParent == 1)
                    {
                        // Window positions come from MainManager, while the rotation is fixed per
                        // wall.
                        pos = MainManager.Instance.GetWinCameraPos();
                        DoTweenMove(pos, new Vector3(0, -45f, 0), 1f);
                    }
                    else if (data.wallParent == 2) {
                        pos = MainManager.Instance.GetWinCameraPos();
                        DoTweenMove(pos, new Vector3(0, 45f, 0), 1f);
                    }
				    else
                    {
                        Debug.Log("CameraHandle __SetCamera is not wall index");
                        DoTweenMove(new Vector3(-1.94f, 13.39f, -38.25f), new Vector3(21.203f, 1.596f, 0.154f), 1f);
                    }
                break;
                default:
				    // Types without a case snap straight to the default pose instead of tweening.
				    __SetDefault();
                break;
			}
		}

		private void __SetDefault() {
			// The same pose that __AnimSetDefault and the fallback branches tween to.
			Camera.main.transform.position = new Vector3(-1.94f, 13.39f, -38.25f);
			Camera.main.transform.rotation = Quaternion.Euler (new Vector3(21.203f,1.596f,0.154f));
		}
        private void __AnimSetDefault(Action callback = null)
        {
            DoTweenMove(new Vector3(-1.94f, 13.39f, -38.25f), new Vector3(21.203f, 1.596f, 0.154f), 0.5f,callback);
        }

        private void DoTweenMove(Vector3 pos, Vector3 rota, float time,Action callback = null) {
			// While a tween runs, a new request and its callback are dropped rather than queued,
			// so a callback passed during a move never runs.
			if (!m_isMoveing) {
				m_isMoveing = true;
				// Only the position tween clears the flag and fires the callback; the rotation
				// tween runs alongside it with the same duration and is not tracked.
				m_camMain.transform.DOMove (pos, time, false).onComplete += delegate{
					m_isMoveing = false;
                    if (callback != null)
                    {
                        callback();
                    }
				};
				m_camMain.transform.DORotate (rota, time,RotateMode.Fast);
			}
		}
		
		private void __SetCameraBgColor(int guan) {
			// guan counts from 1: with three colors, guan 3 reads element 2, and guan 4 fails the
			// Length check. matCameraBg uses Unity's object truth test, so an unassigned reference
			// skips the change.
			if (m_camMain != null && Com != null && Com.defaultHouseBgColor != null && Com.defaultHouseBgColor.Length >= guan && Com.matCameraBg) {
				m_camMain.backgroundColor = Com.defaultHouseBgColor [guan - 1];
			}
		}
    }
    #endregion

    #region 擦除检测
    public class CheckClearProgress: MonoBehaviour
	{
		/// <summary>
		/// First pixel index sampled and the step between samples, both set by FirstGetTexturePoint
		/// and reused by Comparison.
		/// </summary>
		private int	m_minIndex;
		private int	m_intInterval;
		private RenderTexture	m_texCheckTarget;
		/// <summary>
		/// Baseline colors taken before wiping; Comparison reads the same pixel indices to count
		/// changes.
		/// </summary>
		private List<Color> m_CheckColorPoints = new List<Color>();
		private float		m_startScale;
		private int			m_intCheckPoint;
		/// <summary>
		/// Fraction from 0 to 1 of sampled pixels that differ from the baseline, refreshed on each
		/// Comparison pass.
		/// </summary>
		private float		m_flProgress;
		public	MainMono Com;

		public void RemoveAtAll() {
			
			__RemoveAtAll ();
		}

		public void BeginCheck(RenderTexture _targetTex, float _start,int _checkPoint) {
			__BeginCheck (_targetTex, _start, _checkPoint);
		}
		public float GetProgress() {
			return m_flProgress;
		}

		public void SetCom(MainMono com) {
			Com = com;
		}

		private void __BeginCheck(RenderTexture _targetTex, float _start,int _checkPoint){
			m_startScale = _start;
			m_intCheckPoint = _checkPoint;
			m_texCheckTarget = _targetTex;
			// The baseline is taken after 0.1 seconds and the first comparison after 1 second, so
			// the baseline exists first. Both wait before touching Com, so SetCom may follow
			// BeginCheck.
			StartCoroutine (FirstGetTexturePoint (m_texCheckTarget));
			StartCoroutine (Comparison (m_texCheckTarget));
		}

		public void __RemoveAtAll() {
			m_texCheckTarget = null;
			m_CheckColorPoints = null;
			StopCoroutine (FirstGetTexturePoint (m_texCheckTarget));
			StopCoroutine (Comparison (m_texCheckTarget));
			// Destroying the component also ends the coroutines it started, which stops the
			// self-restarting Comparison loop.
			Destroy (this);
		}

		public IEnumerator FirstGetTexturePoint(RenderTexture renderT)
		{
			yield return new WaitForSeconds (0.1f);
			yield return new WaitForEndOfFrame ();
			if (renderT != null) {
				m_CheckColorPoints = new List<Color> ();
				int width = renderT.width;
				int height = renderT.height;
				var texture = new Texture2D (width, height, TextureFormat.ARGB32, false);
				// ReadPixels copies from the active render texture, so it is made active first.
				// The region read here is fixed at 512 by 512, the size ClearObjHandle creates.
				RenderTexture.active = renderT;
				texture.ReadPixels (new Rect (0f, 0f, 512f, 512f), 0, 0);
				Color[] t = texture.GetPixels (0);
				Destroy (texture);
				// For 512x512, start 0.3 and 10000 points: 262144 pixels, m_minIndex = 78643,
				// interval = 183501 / 10000 = 18 by integer division, giving 10195 samples.
				m_minIndex = Mathf.FloorToInt(t.Length*m_startScale);
				m_intInterval = Mathf.FloorToInt ((t.Length - m_minIndex) / m_intCheckPoint);
				for (int i = m_minIndex; i < t.Length; i += m_intInterval) {
					m_CheckColorPoints.Add (t [i]);
				}
			}
		}
		// 检测该RenderTexture总体擦除完成度
		public IEnumerator Comparison(RenderTexture renderT)
		{
			yield return new WaitForSeconds (1f);
			yield return new WaitForEndOfFrame ();
			if (renderT != null) {
				int width = renderT.width;
				int height = renderT.height;
				var texture = new Texture2D (width, height, TextureFormat.ARGB32, false);
				RenderTexture.active = renderT;
				texture.ReadPixels (new Rect (0f, 0f, width, height), 0, 0);
				Color[] t = texture.GetPixels ();
				Destroy (texture);
				int indexColor = m_minIndex;
				float count = 0;
				// Walks the same index sequence as the baseline, so sample i is compared with
				// pixel m_minIndex + i * m_intInterval.
				for(int i = 0; i < m_CheckColorPoints.Count; i++) {
					if(t [indexColor] != m_CheckColorPoints [i]) {
						count += 1;
					}
					indexColor += m_intInterval;
				}
				// Schedules the next pass before updating the results, so checking repeats about
				// once a second until the component is destroyed.
				StartCoroutine (Comparison (renderT));
				// For example, 2039 changed samples out of 10195 gives 0.2.
				m_flProgress = count / (m_CheckColorPoints.Count);
				if(Com != null && Com.tex1 != null)
					Com.tex1.text = m_flProgress*100 + "%";
                UIManager.Instance.SetProgressShow(m_flProgress);
			}
		}
	}
    #endregion

    #region 擦拭物品类
    public class ClearObjHandle
	{
        /// <summary>
        /// Pairs a vertex's local position with its index into the mesh UV array.
        /// </summary>
        struct stuPoint
        {
            public int index;
            public Vector3 vec;
        };
		/// <summary>
		/// True between __Init and __RemoveAtAll; BrushHandle does nothing otherwise.
		/// </summary>
		private bool 		m_ready;
		private Transform	m_tranTarget;
		private Texture m_texOriginal;
		private Texture m_texTarget;
		private Material 	m_matMain;
		private Material	m_matBrush;

		/// <summary>
		/// Pose given to ReadyClearObj, restored on the target by ClearObjComplete.
		/// </summary>
		private Vector3	m_v3Original;
		private Vector3	m_RotaOriginal;

		private MainMono Com;
		/// <summary>
		/// Painted copy of the original texture that the main material displays and the brush
		/// writes into.
		/// </summary>
		private RenderTexture	m_renderTex;
        private MeshFilter m_TargetMf;
		private Vector3[]		m_TargetMfVectors;
		private Vector2[]		m_TargetMfUVs;
        /// <summary>
        /// Keyed by vertex index from 0 to n-1. Used vertices are overwritten rather than removed,
        /// so the keys stay contiguous for the index loop in __BrushHandle.
        /// </summary>
        private Dictionary<int, stuPoint> m_dicVectorsIndex;
		private float	m_flCheckMinDic;
		private CheckClearProgress m_ccp;
		private GameObject m_goBrushModel;
		/*********注入 Com**********/
		public void SetCom(MainMono com)
		{
			Com = com;
		}
		/// <summary>
		/// Needs SetCom first, and _model needs a MeshFilter.
		/// </summary>
		public void ReadyClearObj(Transform _model,Material _matBrush,Material _matMain,Texture _texOriginal,Texture _texTarget,Vector3 pos,Vector3 rota)
		{
			__ReadyClearObj (_model, _matBrush, _matMain, _texOriginal, _texTarget, pos, rota);
		}
		public void RemoveAtAll()
		{
			__RemoveAtAll ();
		}

		public void BrushHandle() {

            __BrushHandle();
		}

		public void ClearObjComplete() {

			__ClearObjComplete ();
		}

		public void __ReadyClearObj(Transform _model,Material _matBrush,Material _matMain,Texture _texOriginal,Texture _texTarget,Vector3 pos,Vector3 rota) {
			m_tranTarget = _model;
			m_texOriginal = _texOriginal;
			m_texTarget	= _texTarget;
			m_matMain = _matMain;
			m_matBrush = _matBrush;
			m_v3Original = pos;
			m_RotaOriginal = rota;

			if (m_tranTarget == null)
				Debug.Log ("__ReadyClearObj m_tanTarget is null");
			if (m_texOriginal == null)
				Debug.Log ("__ReadyClearObj m_texOriginal is null");
			if (m_texTarget == null)
				Debug.Log ("__ReadyClearObj m_texTarget is null");
			if (m_matMain == null)
				Debug.Log ("__ReadyClearObj m_matMain is null");
			if (m_matBrush == null)
				Debug.Log ("__ReadyClearObj m_matBrush is null");
			__Init ();
			// __Update is registered with MainManager so the target spins while it is wiped.
			MainManager.Instance.RegisterUpdate (new Action(__Update));
		}

		public void __RemoveAtAll() {
            m_ready = false;
            m_tranTarget = null;
			m_texOriginal	= null;
			m_texTarget		= null;
            m_matMain = null;
            m_matBrush = null;
			m_renderTex		= null;
            m_TargetMf = null;
			m_TargetMfVectors = null;
			m_TargetMfUVs = null;
			// An empty dictionary rather than null, so the brush loop finds no vertices.
			m_dicVectorsIndex = new Dictionary<int, stuPoint> ();
			if (m_ccp != null) {
				m_ccp.RemoveAtAll ();
			}
			m_ccp = null;
			// A new delegate over the same instance and method compares equal to the registered
			// one, so this removes it.
			MainManager.Instance.UnregisterUpdate (new Action(__Update));
		}

		private void __Init() {
			m_ready = true;
			// A 512x512 temporary texture with a 24-bit depth buffer, the size CheckClearProgress
			// reads; it is also handed to MainManager.SaveTexture.
			m_renderTex = RenderTexture.GetTemporary(512,512, 24);
			MainManager.Instance.SaveTexture(m_renderTex);
			m_flCheckMinDic = 0.5f;
			// Seeds the render texture with the original look, which CheckClearProgress then
			// samples as its baseline.
			Graphics.Blit(m_texOriginal, m_renderTex);
			m_matMain.SetTexture("_MainTex", m_renderTex);
			m_matBrush.SetTexture("_AATex", m_texTarget);
            m_TargetMf = m_tranTarget.GetComponent<MeshFilter>();
			m_dicVectorsIndex = new Dictionary<int, stuPoint> ();
			// mesh.vertices and mesh.uv return copies taken once here; vertex i uses UV i.
			m_TargetMfVectors = m_TargetMf.mesh.vertices;
			m_TargetMfUVs = m_TargetMf.mesh.uv;
			for (int i = 0; i < m_TargetMfVectors.Length; i++) {
				stuPoint b = new stuPoint ();
				b.index = i;
				b.vec = m_TargetMfVectors[i];
				m_dicVectorsIndex.Add (i, b);
			}
            __InitProgress();
            Com.textRaw.texture = m_renderTex;
			// The brush model is loaded under the child named Brush, while distances are measured
			// from m_brushPos itself.
			var brushModel = Com.m_brushPos.Find ("Brush");
            m_goBrushModel = MainManager.Instance.ResourcesLoad("Tools/shuazi", Vector3.zero, new Quaternion(), brushModel);
			m_goBrushModel.transform.localPosition = Vector3.zero;
	
            // Moves the target to the wiping position over one second; ClearObjComplete puts it
            // back at m_v3Original.
            m_tranTarget.DOMove(new Vector3(-0.43f, 10f, -23.8f), 1f);
		}

		private void __Update() {
			__RotaTarget ();
		}

		private void __InitProgress() {
            // A checker left from an earlier round is torn down, so only the new one samples this
            // render texture.
            m_ccp = m_tranTarget.gameObject.GetComponent<CheckClearProgress>();
            if (m_ccp != null)
            {
                m_ccp.RemoveAtAll();
                GameObject.Destroy(m_ccp);
            }
            m_ccp = m_tranTarget.gameObject.AddComponent<CheckClearProgress>();
			// Samples start at 30% of the pixels and aim for about 10000 points; the arithmetic is
			// in FirstGetTexturePoint.
			m_ccp.BeginCheck(m_renderTex, 0.3f,10000);
			m_ccp.SetCom (Com);
		}

		private void __BrushHandle() {
			if(!m_ready) return;
            Vector2 lastPointUV = Vector2.zero;
			int CheckIndex = -1;
            // Only vertices within 0.5 world units of the brush count. If none are that close,
            // nothing is painted.
            float minDist = m_flCheckMinDic;
            for (int i = 0; i < m_dicVectorsIndex.Values.Count; i++)
            {
				// World positions are recomputed on each call because the target keeps rotating.
				float Dist = Vector3.Distance(m_tranTarget.TransformPoint(m_dicVectorsIndex[i].vec), Com.m_brushPos.position);
                if (Dist < minDist)
                {
                    minDist = Dist;
					// Keeps the closest vertex in range; a vertex 0.2 away wins over one 0.4 away.
					lastPointUV = m_TargetMfUVs[m_dicVectorsIndex[i].index];
					CheckIndex = i;
                }
            }
			if(CheckIndex == -1)
				return;
			// A used vertex is moved out of reach, so later strokes pass it by.
			m_dicVectorsIndex [CheckIndex] = new stuPoint () { vec = new Vector3 (100, 100, 100) };
			// The brush shader receives the chosen vertex's UV as _UV.
			m_matBrush.SetVector("_UV", lastPointUV);
			// Drawn into a temporary texture and copied back, so each stroke adds to the earlier
			// ones.
			RenderTexture _temp = RenderTexture.GetTemporary(512, 512, 24);
			Graphics.Blit(m_renderTex, _temp, m_matBrush);
			Graphics.Blit(_temp, m_renderTex);
			RenderTexture.ReleaseTemporary(_temp);

			// Shows the checker's last result, which is refreshed about once a second, so it can
			// lag behind the strokes.
			Com.tex1.text = m_ccp.GetProgress()*100 + "%";
		}

		private void __RotaTarget() {
			Vector3 v3 = m_tranTarget.rotation.eulerAngles;
			// Adds 0.4 degrees about the y axis per __Update call; at one call per frame and 60
			// frames per second, that is 24 degrees per second.
			v3 = new Vector3(v3.x,v3.y + 0.4f,v3.z);
			m_tranTarget.rotation = Quaternion.Euler (v3);
		}

		private void __ClearObjComplete() {
			m_tranTarget.tag = "Finish";
			m_tranTarget.position = m_v3Original;
			m_tranTarget.rotation = Quaternion.Euler (m_RotaOriginal);

			// Runs before __RemoveAtAll, which clears m_tranTarget that the effect is given. The
			// brush model is not cleared there, so it is destroyed here.
			MainManager.Instance.ShowEffect ("xx-shafa_2", new Vector3 (0, 2.5f, 0), Vector3.zero, m_tranTarget);
			MainManager.Instance.DestroyObj (m_goBrushModel);
			__RemoveAtAll ();

		}		
	}
    #endregion
}
