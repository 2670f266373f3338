/*
 * Paints a target texture onto a wall mesh where the brush touches it. ReadyTrimBursh stores the
 * model, materials and textures, then __Init copies the original texture into a 512x512 render
 * texture bound as the main material's _MainTex. It also caches every vertex with its UV, attaches
 * a fresh CheckClearProgress and spawns a tool under the model. Each BrushHandle picks the nearest
 * unused vertex within range of Com.m_brushPos, stamps the brush at its UV into the render texture
 * and updates the progress text. RemoveAtAll resets state, so ReadyTrimBursh must run again before
 * brushing works.
 */
using System.Collections.Generic;
using UnityEngine;


namespace braneLia
{
    /// <summary>
    /// 刷墙纸模型处理
    /// </summary>
    public class RepairWallTrim
    {
        private MainMono Com;
        /// <summary>
        /// 是否准备完成
        /// </summary>
        private bool m_ready=false;
        /// <summary>
        /// 目标修复模型
        /// </summary>
        private Transform m_tanTarget;
        /// <summary>
        /// 原始纹理
        /// </summary>
        private Texture m_texOriginal;
        /// <summary>
        /// 目标纹理
        /// </summary>
        private Texture m_texTarget;
        /// <summary>
        /// 模型原始材质
        /// </summary>
        private Material m_matMain;
        /// <summary>
        /// 针对修复的笔刷
        /// </summary>
        private Material m_matBrush;
        /// <summary>
        /// 渲染纹理
        /// </summary>
        private RenderTexture m_renderTex;
        /// <summary>
        /// 网格模型
        /// </summary>
        private MeshFilter m_TargetMf;
        /// <summary>
        /// 网格模型顶点数据
        /// </summary>
        private Vector3[] m_TargetMfVectors;
        /// <summary>
        /// 网格模型uv数据
        /// </summary>
        private Vector2[] m_TargetMfUVs;
        /// <summary>
        /// 顶点键值
        /// </summary>
        private struct stuPoint
        {
            public int index;
            public Vector3 vec;
            public Vector2 uv;
        }
        /// <summary>
        /// Keys are vertex indexes 0 to n-1, so the brush loop can index it directly by count.
        /// </summary>
        private Dictionary<int, stuPoint> m_dicVectorsIndex;
        /// <summary>
        /// Brush reach in world units. It stays 0 until __Init sets 0.3, and with 0 no vertex can
        /// qualify.
        /// </summary>
        private float m_flCheckMinDic = 0.0f;

        private CheckClearProgress m_ccp;
        private GameObject m_goTools;

        public void SetMono(MainMono com)
        {
            Com = com;
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        public void BrushHandle()
        {
            __BrushHandle();
        }
        public void ReadyTrimBursh(Transform _model,Material _matBrush,Material _matMain, Texture _texOriginal, Texture _texTarget)
        {
            __ReadyTrimBursh(_model, _matBrush, _matMain, _texOriginal,_texTarget);
        }
        public void RemoveProgress()
        {
            __RemoveProgress();
        }
        /// <summary>
        /// m_goTools is only assigned in __Init, so this needs ReadyTrimBursh to have run.
        /// </summary>
        public void DestroyTools()
        {
            MainManager.Instance.DestroyObj(m_goTools);
        }
        public void SetToolsLocalPos(Vector3 pos)
        {
            __SetToolsLocalPos(pos);
        }
        private void __ReadyTrimBursh(Transform _model, Material _matBrush, Material _matMain, Texture _texOriginal, Texture _texTarget)
        {
            m_tanTarget =_model;
            m_texOriginal = _texOriginal;
            m_texTarget = _texTarget;
            m_matMain = _matMain;
            m_matBrush = _matBrush;
            __Init();
        }
        private void __RemoveAtAll()
        {
            m_ready = false;
            m_tanTarget = null;
            m_texOriginal = null;
            m_texTarget = null;
            m_matMain = null;
            m_matBrush = null;
            m_renderTex = null;
            m_TargetMf = null;
            m_TargetMfVectors = null;
            m_TargetMfUVs = null;
            // The dictionary is reset to empty rather than null, and BrushHandle is blocked anyway
            // by m_ready being false.
            m_dicVectorsIndex = new Dictionary<int, stuPoint>() ;
            if (m_ccp != null){
                m_ccp.RemoveAtAll();
            }
            m_ccp = null;
        }
        private void __BrushHandle()
        {
            // Brushing before ReadyTrimBursh, or after RemoveAtAll, only logs a message.
            if (!m_ready){ Debug.Log("RepairWallTrim __BrushHandle is unready");  return; }
            Vector3 posHit = Com.m_brushPos.position;
            List<Vector2> listUv = new List<Vector2>();
            Vector2 v2Min = Vector2.zero;
            int intMin = 0;
            bool ready = false;
            // The search starts at the reach, so only closer vertices count and the closest wins.
            // For example, with distances 0.25 and 0.1, the vertex at 0.1 is chosen.
            float flMaxDic = m_flCheckMinDic;
            for (int i = 0; i < m_dicVectorsIndex.Values.Count; i++)
            {
                // Each local vertex is turned into world space on every call, so the cost grows
                // with vertex count.
                float flDicTemp = Vector3.Distance(m_tanTarget.TransformPoint(m_dicVectorsIndex[i].vec), Com.m_brushPos.position);
                if (flDicTemp < flMaxDic)
                {
                    flMaxDic = flDicTemp;
                    v2Min = m_dicVectorsIndex[i].uv;
                    intMin = i;
                    ready = true;
                }
            }
            if (ready)
            {
                // The used vertex is moved far out to (100,100,100) in local space, so it normally
                // falls out of reach and each vertex paints about once.
                stuPoint _temp = new stuPoint();
                _temp.vec = new Vector3(100, 100, 100);
                m_dicVectorsIndex[intMin] = _temp;
            }
            if (ready)
            {
                // The chosen vertex's UV goes to the brush material as _UV.
                m_matBrush.SetVector("_UV", v2Min);
                // Drawn into a temporary texture and copied back, so strokes build up on it.
                RenderTexture _temp = RenderTexture.GetTemporary(512, 512, 24);
                Graphics.Blit(m_renderTex, _temp, m_matBrush);
                Graphics.Blit(_temp, m_renderTex);
                RenderTexture.ReleaseTemporary(_temp);

                // The progress value is scaled by 100 for the text, so 0.42 shows "42%". This
                // needs m_ccp, which __Init creates.
                Com.tex1.text = (m_ccp.GetProgress() * 100) + "%";

                __ToolsPos();
            }
        }
        private void __Init()
        {
            m_ready = true;
            // The render texture comes from the temporary pool and is handed to
            // MainManager.SaveTexture. __RemoveAtAll only drops this reference to it.
            m_renderTex = RenderTexture.GetTemporary(512, 512, 24);
            //保存临时参数
            MainManager.Instance.SaveTexture(m_renderTex);
            m_flCheckMinDic = 0.3f;
            // Painting starts from the original texture, and brush stamps build up on top of it.
            Graphics.Blit(m_texOriginal, m_renderTex);
            m_matMain.SetTexture("_MainTex", m_renderTex);
            m_matBrush.SetTexture("_AATex", m_texTarget);

            m_TargetMf = m_tanTarget.GetComponent<MeshFilter>();

            m_dicVectorsIndex = new Dictionary<int, stuPoint>();
            m_TargetMfVectors = m_TargetMf.mesh.vertices;
            // The UV array must be at least as long as the vertex array, or the caching loop below
            // throws.
            m_TargetMfUVs = m_TargetMf.mesh.uv;
            
            for (int i = 0; i < m_TargetMfVectors.Length; i++)
            {
                stuPoint _temp = new stuPoint();
                _temp.index = i;
                _temp.vec = m_TargetMfVectors[i];
                _temp.uv = m_TargetMfUVs[i];
                m_dicVectorsIndex.Add(i, _temp);
            }
            __InitProgress();
            Com.textRaw.texture = m_renderTex;

            m_goTools=MainManager.Instance.ResourcesLoad("Tools/chanzi", Vector3.up*2, new Quaternion(), m_tanTarget);
            // This overrides the spawn position with a local offset from the model.
            m_goTools.transform.localPosition = new Vector3(-2, 2f, 0);

        }
        private void __InitProgress()
        {
            // Any earlier CheckClearProgress is cleared and destroyed before a new one is added,
            // so this path leaves one tracker per model.
            m_ccp = m_tanTarget.gameObject.GetComponent<CheckClearProgress>();
            if (m_ccp !=null)
            {
                m_ccp.RemoveAtAll();
                GameObject.Destroy(m_ccp);
            }
            m_ccp = m_tanTarget.gameObject.AddComponent<CheckClearProgress>();
            m_ccp.BeginCheck(m_renderTex, 0.0f, 5000);
            m_ccp.SetCom(Com);
        }
        private void __RemoveProgress()
        {
            // Unlike __RemoveAtAll, this assumes m_ccp is set and throws if ReadyTrimBursh has not
            // run.
            m_ccp.RemoveAtAll();
            m_ccp = null;
        }
        private void __ToolsPos()
        {
        }
        /// <summary>
        /// 设置工具坐标
        /// 踩屏用
        /// </summary>
        private void __SetToolsLocalPos(Vector3 pos)
        {
            // The tool sits 2 units along local x from the given position, e.g. (0,1,0) becomes
            // (2,1,0).
            m_goTools.transform.localPosition = pos+new Vector3(2, 0, 0);
        }
    }
}
