/*
 * Drives the brushing of one window. ReadyBrushWin stores the materials and textures. On first
 * setup it copies the original texture into a 512x512 render texture that the window material
 * shows, spawns the cleaning tool under the window, and starts a CheckClearProgress component on
 * that render texture. Each BrushHandle call stamps the brush shader at the current ground
 * position into the render texture and moves the tool to match. SetTargetTex and WinNextStep swap
 * the brush's target texture and restart progress, and ClearWinComplete tags the window and tears
 * everything down through RemoveAtAll. SetCom must be called first, since setup reads the brush
 * textures from Com.
 */
using UnityEngine;

namespace braneLia
{
    //窗户
    public class ClearWindowHandle
    {
        private MainMono Com = null;

        /// <summary>
        /// Set by ReadyBrushWin and cleared by RemoveAtAll; while it is false, BrushHandle only
        /// logs a message.
        /// </summary>
        public bool ready = false;    //当前处理对象不再是窗户完成窗户功能

        public Material matBursh = null;  //粒子笔刷材质
        public Material matWin = null;    //窗户材质   

        public Texture texOriginal;      //初始贴图
        public Texture texTarget;        //过程贴图
        public Texture texNext;          //绑点换贴图

        private Transform m_tranTarget = null;     //窗户物体

        private RenderTexture m_renderTex = null;        //渲染模板对应贴图
        private int m_texWidth;
        private int m_texHeight;

        private CheckClearProgress m_ccp;       //检测进度

        private GameObject m_goTools;     //清洁工具
        private GameObject m_goEffectWater;       //水流效果

        /// <summary>
        /// Holds the BrushTarget mesh's half-extents (z as width, y as height), not a screen area;
        /// they map the brush position to the tool position and size the camera offset.
        /// </summary>
        private Rect m_rect;     //渲染image的区域
        /// <summary>
        /// Computed once in __Init and returned unchanged by GetWinCameraPos.
        /// </summary>
        private Vector3 m_v3Camera;

        public void SetCom(MainMono com)
        {
            this.Com = com;
        }

        public void ReadyBrushWin(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Texture _next)
        {
            this.__ReadyBrushWin(target, _matBursh, _matGround, _orig, _target, _next);
        }

        public void BrushHandle()
        {
            this.__BrushHandle();
        }

        public void RemoveAtAll()
        {
            this.__RemoveAtAll();
        }

        public float GetProgress()
        {
            return this.__GetProgress();
        }

        public void SetTargetTex(Texture tex)
        {
            this.__SetTargetTex(tex);
        }

        public void ClearWinComplete()
        {
            this.__ClearWinComplete();
        }

        public void WinNextStep()
        {
            this.__WinNextStep();
        }

        public Vector3 GetWinCameraPos()
        {
            return this.__GetWinCameraPos();
        }

        private void __ReadyBrushWin(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Texture _next)
        {
            ready = true;
            this.m_tranTarget = target;

            this.matBursh = _matBursh;
            this.matWin = _matGround;
            this.texOriginal = _orig;
            this.texTarget = _target;
            this.texNext = _next;

            __Init();
        }

        private void __Init()
        {
            // Setup runs only when no render texture exists. A second ReadyBrushWin before
            // RemoveAtAll updates the fields but keeps the earlier render texture, tool and
            // progress checker.
            if (this.m_renderTex == null)
            {
                //适配贴图走这步，取值尽量小点，不需要太大，512可以了
                m_texWidth = 512;
                m_texHeight = 512;

                this.m_renderTex = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
                //缓存一个
                MainManager.Instance.SaveTexture(m_renderTex);

                //基本一直处理到一个最小的渲染图上
                Graphics.Blit(this.texOriginal, this.m_renderTex);  //原始贴图放到rt上

                //给参数
                matWin.SetTexture("_MainTex", m_renderTex);
                matBursh.SetTexture("_AATex", texTarget);
                matBursh.SetTexture("_BrushTex", this.Com.m_circle);
                
                m_goTools = MainManager.Instance.ResourcesLoad("Tools/PenWu", Vector3.zero, new Quaternion(), m_tranTarget);
                m_goEffectWater = m_goTools.transform.Find("shuihua_LOOP").gameObject;

                m_goTools.transform.localPosition = new Vector3(-1.5f,0,0);   //清洁工具
                m_rect = new Rect();

                MeshFilter mf = m_tranTarget.Find("BrushTarget").GetComponent<MeshFilter>();
                m_rect.width = mf.mesh.bounds.extents.z;
                m_rect.height = mf.mesh.bounds.extents.y;

                // Puts the camera point beyond the larger half-extent plus 10 along the tool's
                // negative local x. For example, width 2 and height 1 give x = -12.
                float x = -Mathf.Max(m_rect.width, m_rect.height) - 10f;
                m_v3Camera = m_goTools.transform.TransformPoint(new Vector3(x, 0, 0));

                this.__InitProgress();

                //水的开关
                MainManager.Instance.RegisterEFSwitch(__EFSwitch);
            }
            
        }

        private void __BrushHandle()
        {
            if (ready)
            {
                // The same position feeds the shader's _UV vector and the tool placement below.
                // For x and y in 0..1, y maps to -height..+height and x to +width..-width on local
                // z. For example, (0.25, 0.75) with width 2 and height 1 gives z = 1 and y = 0.5.
                Vector2 curPos = MainManager.Instance.GetClearGroundPos();

                matBursh.SetVector("_UV", curPos);
                // The brush is drawn into a temporary texture and copied back, so each call stamps
                // it on top of everything brushed before.
                RenderTexture _temp = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
                Graphics.Blit(this.m_renderTex, _temp, matBursh);  //通过滤镜材质吧源图象画在现在这张图
                Graphics.Blit(_temp, m_renderTex);
                RenderTexture.ReleaseTemporary(_temp);

                //清洁工具跟踪光标
                m_goTools.transform.localPosition = new Vector3(-2, curPos.y * m_rect.height * 2 - m_rect.height, (-curPos.x) * m_rect.width * 2 + m_rect.width);

            }
            else
            {
                Debug.Log("ClearWindowHandle __BrushHandle is not ready");
            }
        }

        private void __RemoveAtAll()
        {
            // Clearing ready makes later BrushHandle calls log instead of draw. Nulling
            // m_renderTex lets the next ReadyBrushWin run the full setup again.
            ready = false;
            matBursh = null;
            matWin = null;
            texOriginal = null;
            texTarget = null;
            m_renderTex = null;

            if(m_ccp != null)
            {
                m_ccp.RemoveAtAll();
            }
            m_ccp = null;

            MainManager.Instance.DestroyObj(m_goTools);
            m_goTools = null;

            // Removes the same method group that __Init registered, so the water switch no longer
            // reaches this instance.
            MainManager.Instance.UnregisterEFSwitch(__EFSwitch);
        }

        private void __InitProgress()
        {
            // Any checker already on the window is stopped and destroyed before a new one is
            // added. This makes progress restart from zero whenever the target texture changes.
            this.m_ccp = this.m_tranTarget.gameObject.GetComponent<CheckClearProgress>();
            if (this.m_ccp != null)
            {
                this.m_ccp.RemoveAtAll();
                GameObject.Destroy(this.m_ccp);
            }
            this.m_ccp = this.m_tranTarget.gameObject.AddComponent<CheckClearProgress>();  //添加检测脚本
            this.m_ccp.BeginCheck(m_renderTex, 0, 5000);
            this.m_ccp.SetCom(Com);
        }

        private float __GetProgress()
        {
            if (this.m_ccp != null)
            {
                return this.m_ccp.GetProgress();
            }
            // Returns zero when no checker exists, such as before ReadyBrushWin or after
            // RemoveAtAll.
            return 0;
        }

        private void __SetTargetTex(Texture tex)
        {
            matBursh.SetTexture("_AATex", tex);

            //图发生变化后进度清0，重新检测
            this.__InitProgress();
        }

        private void __ClearWinComplete()
        {
            MainManager.Instance.ShowEffect("xx", Vector3.zero, Vector3.zero, this.m_tranTarget);
            // The tag is set before teardown; RemoveAtAll leaves m_tranTarget assigned.
            this.m_tranTarget.tag = "Finish";
            __RemoveAtAll();
        }

        private void __WinNextStep()
        {
            // Switches the brush target to texNext, which also restarts progress. It then replaces
            // the tool with a different prefab and swaps the circle brush for the tetragonum
            // brush.
            __SetTargetTex(texNext);
            MainManager.Instance.DestroyObj(m_goTools);
            m_goTools = MainManager.Instance.ResourcesLoad("Tools/boliqingjieqi", Vector3.zero, new Quaternion(), this.m_tranTarget);

            this.matBursh.SetTexture("_BrushTex", this.Com.m_tetragonum);
        }

        private Vector3 __GetWinCameraPos()
        {
            return m_v3Camera;
        }

        private void __EFSwitch(bool bo)
        {
            // Unity's object truth test is false for a null or destroyed object, so the toggle is
            // skipped in those cases.
            if (m_goEffectWater)
            {
                m_goEffectWater.SetActive(bo);
            }

            // The water sound loops only when switching on while the current handle type is
            // Window; every other case stops it.
            if (bo == true && MainManager.Instance.GetCurHandleType() == HandleType.Window)
            {
                MainManager.Instance.PlayAudio(AudioType.Shuihua, true);
            }
            else
            {
                MainManager.Instance.StopAudio(AudioType.Shuihua);
            }
        }

    }
}
