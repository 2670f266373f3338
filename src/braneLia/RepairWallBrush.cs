/*
 * Paints a wall surface stroke by stroke into a 512×512 render texture and, once finished, puts
 * the painted result on the wall's default material. ReadyBrushWall stores the materials and
 * textures. __Init then copies the original texture into the render texture, wires it into the
 * ground and brush materials, spawns the brush tool and attaches a fresh CheckClearProgress that
 * reads that texture. Each BrushHandle stamps the brush at a UV taken from MainManager and moves
 * the tool to match. Complete swaps the default material in, RemoveAtAll drops the state, and
 * ReadyBrushWall must come first for BrushHandle to paint.
 */
using UnityEngine;

namespace braneLia
{
    public class RepairWallBrush
    {
        private MainMono Com;
        public Material matBursh;
        public Material matGround;
        public Texture texOriginal;
        public Texture texTarget;

        /// <summary>
        /// Set by ReadyBrushWall and cleared by RemoveAtAll; while false, BrushHandle only logs.
        /// </summary>
        private bool m_ready;
        private Transform m_tranTarget;
        /// <summary>
        /// The painted surface, shared by the ground material, the progress checker and, after
        /// completion, the default wall material.
        /// </summary>
        private RenderTexture m_renderTex;
        private int m_texWidth;
        private int m_texHeight;
        private CheckClearProgress m_ccp;
        private GameObject m_goBurshObj;
        public Material matDefaultWall;
        public void SetMono(MainMono com)
        {
            this.Com = com;
        }

        public void ReadyBrushWall(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Material _matDefault)
        {
            __ReadyBrushWall(target, _matBursh, _matGround, _orig, _target,_matDefault);
        }
        public void BrushHandle()
        {
            __BrushHandle();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void SetBrushWallTargetTex(Texture tex)
        {
            __SetBrushWallTargetTex(tex);
        }

        public void PickToDefaultWall()
        {
            __PickToDefaultWall();
        }

        public void Complete()
        {
            __Complete();
        }
        private void __ReadyBrushWall(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Material _matDefault)
        {
            m_ready = true;
            this.m_tranTarget = target;
            this.matBursh = _matBursh;
            this.matGround = _matGround;
            this.texOriginal = _orig;
            this.texTarget = _target;
            this.matDefaultWall = _matDefault;
            __Init();
        }
        private void __Init()
        {
            // Setup runs only while no render texture exists. RemoveAtAll nulls it, so each ready
            // after a removal rebuilds everything, while a second ready without a removal only
            // replaces the stored fields.
            if (m_renderTex == null)
            {
                m_texWidth = 512;
                m_texHeight = 512;
                m_renderTex = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
                MainManager.Instance.SaveTexture(m_renderTex);
                // The paint surface starts as a copy of the original texture; _OriginTex and
                // _AATex both receive the target texture.
                Graphics.Blit(texOriginal, m_renderTex);
                matGround.SetTexture("_MainTex", m_renderTex);
                matGround.SetTexture("_OriginTex", texTarget);
                matBursh.SetTexture("_AATex", texTarget);
                // The tool is spawned under the target, lifted two units and narrowed on x;
                // BrushHandle repositions it on every stroke.
                m_goBurshObj=MainManager.Instance.ResourcesLoad("Tools/fenshua", Vector3.zero, new Quaternion(), m_tranTarget);
                m_goBurshObj.transform.localPosition = Vector3.up * 2;
                m_goBurshObj.transform.localScale = new Vector3(0.6f, 1f, 1);
                __InitProgress();
            }
        }
        private void __BrushHandle()
        {
            if (m_ready)
            {
                Vector2 _pos = MainManager.Instance.GetClearGroundPos();
                // The brush material reads the stroke position from _UV.
                matBursh.SetVector("_UV", _pos);
                // The stroke is drawn into a temporary texture and copied back, so each stroke
                // accumulates into the same texture.
                RenderTexture _temp = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
                Graphics.Blit(m_renderTex, _temp, matBursh);
                Graphics.Blit(_temp, m_renderTex);
                RenderTexture.ReleaseTemporary(_temp);
                // The UV is clamped to 0..1 and mapped onto a 10-unit span reversed on each axis:
                // u 0 gives x 5, u 0.5 gives 0 and u 1 gives -5, and the height stays at 2.
                Vector2 _progress = new Vector2(Mathf.Clamp(_pos.x,0,1),Mathf.Clamp(_pos.y,0,1));
                m_goBurshObj.transform.localPosition = new Vector3(-_progress.x * 10+5,2, -_progress.y * 10+5);
            }
            else
            {
                Debug.Log("RepairWallBrush __BrushHandle is Unready");
            }
        }
        private void __RemoveAtAll()
        {
            // Dropping the render texture reference lets the next ready run __Init again;
            // m_tranTarget and matDefaultWall are kept.
            m_ready = false;
            matBursh = null;
            matGround = null;
            texOriginal = null;
            texTarget = null;
            m_renderTex = null;
            if (m_ccp != null)
            {
                m_ccp.RemoveAtAll();
            }
            m_ccp = null;
            MainManager.Instance.DestroyObj(m_goBurshObj);
            m_goBurshObj = null;
        }
        private void __InitProgress()
        {
            // Any checker already on the target is stopped and destroyed first, so only the new
            // one tracks this render texture.
            m_ccp = m_tranTarget.gameObject.GetComponent<CheckClearProgress>();
            if (m_ccp != null)
            {
                m_ccp.RemoveAtAll();
                GameObject.Destroy(m_ccp);
            }
            m_ccp = m_tranTarget.gameObject.AddComponent<CheckClearProgress>();
            m_ccp.BeginCheck(m_renderTex, 0, 5000);
            m_ccp.SetCom(Com);
        }
        private void __SetBrushWallTargetTex(Texture tex)
        {
            matBursh.SetTexture("_AATex", tex);
            matGround.SetTexture("_OriginTex", tex);
        }

        private void __PickToDefaultWall()
        {
            if(m_tranTarget!=null)
            {
                // The finished paint becomes the default material's main texture. The material
                // array is copied, slot 0 is changed and the array is assigned back, since editing
                // the copy alone would not reach the renderer. Requires the target's parent to
                // carry a MeshRenderer with at least one material.
                matDefaultWall.SetTexture("_MainTex", m_renderTex);
                MeshRenderer mr = m_tranTarget.parent.GetComponent<MeshRenderer>();
                Material[] mats = mr.materials;
                mats[0] = matDefaultWall;
                mr.materials = mats;
            }
        }

       private void __Complete()
        {
            // Needs m_renderTex to be set, so it has to run before RemoveAtAll. The effect is
            // parented to the target, half a unit up and turned 90° about y.
            __PickToDefaultWall();
            MainManager.Instance.ShowEffect("xx-dimian", new Vector3(0, 0.5f, 0), new Vector3(0, 90, 0), m_tranTarget);
        }
    }
}
