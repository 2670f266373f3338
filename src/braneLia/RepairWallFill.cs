/*
 * Fills a broken wall mesh by painting at mesh vertices the brush comes near, using each vertex
 * once, and spawns filler balls on demand. ReadyFillBursh stores the inputs. __Init then copies
 * the main material's texture into a 512×512 render texture, indexes every mesh vertex with its
 * UV, attaches a fresh CheckClearProgress and spawns the tool. Each BrushHandle finds the nearest
 * unused vertex within 0.5 world units of Com.m_brushPos, stamps the brush at that vertex's UV and
 * shows progress as a percentage. RemoveAtAll clears the state and destroys the balls;
 * ReadyFillBursh must come first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace braneLia
{
    public class RepairWallFill
    {
        /// <summary>
        /// Set by ReadyFillBursh and cleared by RemoveAtAll; while false, ball spawning and
        /// brushing only log.
        /// </summary>
        private bool m_ready;
        private MainMono Com;


        /// <summary>
        /// Balls spawned by TakeFill; created by ReadyFillBursh and set to null once the balls are
        /// destroyed.
        /// </summary>
        private List<GameObject> m_listObj;
        private Transform m_tanTarget;
        private Texture m_texOriginal;
        private Texture m_texTarget;
        private Material m_matMain;
        private Material m_matBrush;

        private RenderTexture m_renderTex;
        private MeshFilter m_TargetMf;
        private Vector3[] m_TargetMfVectors;
        private Vector2[] m_TargetMfUVs;
        /// <summary>
        /// Keyed by vertex index; each value pairs that index with its model-space position, and
        /// the position is overwritten once the vertex has been painted.
        /// </summary>
        private Dictionary<int,stuPoint> m_dicVectorsIndex;
        /// <summary>
        /// Largest world-space distance at which a vertex can be painted; set to 0.5 in __Init.
        /// </summary>
        private float m_flCheckMinDic;

        private CheckClearProgress m_ccp;

        /// <summary>
        /// The repair tool object; DestroyTools destroys it but keeps this reference.
        /// </summary>
        private GameObject m_goTools;
        public void SetMono(MainMono com)
        {
            this.Com = com;
        }

        public void TakeFill()
        {
            __TakeFill();
        }

        public void BrushHandle()
        {
            __BrushHandle();
        }
        public void ReadyFillBursh(Transform _model,Material _matBrush,Material _matMain,Texture _texOriginal,Texture _texTarget)
        {
            __ReadyFillBursh(_model, _matBrush, _matMain, _texOriginal, _texTarget);
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void RemoveProgress()
        {
            __RemoveProgress();
        }

        public void DestroyTools()
        {
            MainManager.Instance.DestroyObj(m_goTools);
        }

        public void SetToolsLocalPos(Vector3 pos)
        {
            __SetToolsLocalPos(pos);
        }
        public Vector3 GetRepairToolsPos()
        {
            return __GetRepairToolsPos();
        }
        /// <summary>
        /// Holds an index into m_TargetMfUVs plus the matching vertex position in model space.
        /// </summary>
        struct stuPoint
        {
            public int index;
            public Vector3 vec;
        }
        private void __TakeFill()
        {
            __CreateFillBall();
            __ToolsPos();
        }
        private void __CreateFillBall()
        {
            if(m_ready)
            {
                // Spawned at the brush's world position with no parent; it is tracked only when
                // the list exists, which ReadyFillBursh ensures.
                GameObject go = GameObject.Instantiate(Resources.Load("FillWallBall"), Com.m_brushPos.position, new Quaternion()) as GameObject;
                if (m_listObj != null)
                {
                    m_listObj.Add(go);
                }
            }
            else
            {
                Debug.Log("RepairWallFill __CreateFillBall is unready");
            }
        }

        private void __ReadyFillBursh(Transform _model,Material _matBrush,Material _matMain,Texture _texOriginal,Texture _texTarget)
        {
            m_ready = true;
            m_tanTarget = _model;
            m_texOriginal = _texOriginal;
            m_texTarget = _texTarget;
            m_matMain = _matMain;
            m_matBrush = _matBrush;
            m_listObj = new List<GameObject>();
            __Init();
        }
        private void __RemoveAtAll()
        {
            m_ready = false;
            this.m_tanTarget = null;
            this.m_texOriginal = null;
            this.m_texTarget = null;
            this.m_matMain = null;
            this.m_matBrush = null;
            this.m_renderTex = null;
            this.m_TargetMf = null;
            this.m_TargetMfVectors = null;
            this.m_TargetMfUVs = null;
            // The vertex map is replaced with an empty one rather than nulled, so a loop over it
            // finds nothing.
            this.m_dicVectorsIndex = new Dictionary<int, stuPoint>();
            if (m_ccp != null)
            {
                m_ccp.RemoveAtAll();
            }
            m_ccp = null;
            __RemoveAllBall();
        }
        private void __RemoveAllBall()
        {
            if(m_listObj!=null)
            {
                for (int i = 0; i < m_listObj.Count; i++)
                {
                    GameObject.Destroy(m_listObj[i]);
                    m_listObj[i] = null;
                }
            }
            m_listObj = null;
        }
        private void __BrushHandle()
        {
            if(!m_ready)
            {
                Debug.Log("RepairWallFill __BrushHandle is unready");
                return;
            }
            Vector3 _brushPos = Com.m_brushPos.position;
            Vector2 _uv = Vector2.zero;
            int _nearest = -1;
            float _minDis = m_flCheckMinDic;
            // Checks every vertex, and the strict < keeps the earlier of two equal distances.
            // Example: vertices 2 and 7 at 0.4 and 0.3 units give vertex 7; at 0.6 and 0.7 neither
            // is within 0.5, so nothing is drawn.
            for (int i = 0; i < m_dicVectorsIndex.Values.Count; i++)
            {
                // Positions are stored in model space, so TransformPoint brings each one into
                // world space using the target's current transform.
                float _dis = Vector3.Distance(m_tanTarget.TransformPoint(m_dicVectorsIndex[i].vec), _brushPos);
                if (_dis < _minDis)
                {
                    _minDis = _dis;
                    _uv = m_TargetMfUVs[m_dicVectorsIndex[i].index];
                    _nearest = i;
                }
            }
            // When no vertex is within range nothing is painted; a used vertex is moved to
            // (100,100,100) in model space so later strokes pass it by.
            if (_nearest == -1)
            {
                return;
            }
            m_dicVectorsIndex[_nearest] = new stuPoint() { vec = new Vector3(100, 100, 100) };
            m_matBrush.SetVector("_UV", _uv);
            // Uses the same 512×512 size as m_renderTex; the temporary exists so that one Blit
            // does not read and write the same texture.
            RenderTexture _temp = RenderTexture.GetTemporary(512, 512, 24);
            Graphics.Blit(m_renderTex, _temp, m_matBrush);
            Graphics.Blit(_temp, m_renderTex);
            RenderTexture.ReleaseTemporary(_temp);
            // The progress fraction is scaled to a percentage, e.g. 0.25 is shown as 25%; this
            // relies on m_ccp, which RemoveProgress sets to null.
            Com.tex1.text = (m_ccp.GetProgress() * 100) + "%";
        }
        private void __Init()
        {
            m_renderTex = RenderTexture.GetTemporary(512, 512, 24);
            MainManager.Instance.SaveTexture(m_renderTex);
            m_flCheckMinDic = 0.5f;
            // The paint surface starts as whatever texture the main material currently shows, not
            // m_texOriginal.
            Graphics.Blit(m_matMain.GetTexture("_MainTex"), m_renderTex);
            m_matBrush.SetTexture("_AATex", m_texTarget);
            m_TargetMf = m_tanTarget.GetComponent<MeshFilter>();
            m_dicVectorsIndex = new Dictionary<int, stuPoint>();
            // Reading MeshFilter.mesh gives the filter its own mesh instance; BrushHandle relies
            // on the vertices and uv arrays sharing indices.
            m_TargetMfVectors =m_TargetMf.mesh.vertices;
            m_TargetMfUVs =m_TargetMf.mesh.uv;
            // Keys run 0..n-1 in order, which lets BrushHandle index the map by its loop counter.
            for (int i = 0; i < m_TargetMfVectors.Length; i++)
            {
                stuPoint temp=new stuPoint();
                temp.index = i;
                temp.vec = m_TargetMfVectors[i];
                m_dicVectorsIndex.Add(i, temp);
            }
            __InitProgress();
            Com.textRaw.texture = m_renderTex;
            // The spawn position passed here is replaced right after by local (-3.5, 2, 0).
            m_goTools=MainManager.Instance.ResourcesLoad("Tools/yajiaoqiang", Vector3.up * 2, new Quaternion(), m_tanTarget);
            m_goTools.transform.localPosition = new Vector3(-3.5f,2,0);
        }
        private void __InitProgress()
        {
            // Any checker already on the target is stopped and destroyed, so only the new one
            // watches this render texture.
            m_ccp = m_tanTarget.gameObject.GetComponent<CheckClearProgress>();
            if (m_ccp != null)
            {
                m_ccp.RemoveAtAll();
                GameObject.Destroy(m_ccp);
            }
            m_ccp = m_tanTarget.gameObject.AddComponent<CheckClearProgress>();
            m_ccp.BeginCheck(m_renderTex, 0, 5000);
            m_ccp.SetCom(Com);
        }
        private void __RemoveProgress()
        {
            m_ccp.RemoveAtAll();
            m_ccp = null;
        }

        private void __ToolsPos()
        {

        }

        private void __SetToolsLocalPos(Vector3 pos)
        {
            m_goTools.transform.localPosition = pos;
        }

        private Vector3 __GetRepairToolsPos()
        {
            // Unity compares a destroyed object equal to null, so once DestroyTools has taken
            // effect this returns Vector3.zero.
            if(m_goTools!=null)
            {
            return m_goTools.transform.position;
            }
            return Vector3.zero;
        }
    }
}
