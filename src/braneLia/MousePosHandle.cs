/*
 * Turns the held left mouse button into per-frame brush input for the handle mode MainManager
 * currently reports. Init caches the main camera and screen size and registers __Update with
 * MainManager. SetCom supplies the brush transform. Both must run before the first frame in which
 * the button is held, because the raycast branches read the camera and move the brush. While the
 * button is down, painting modes hand the stroke to MainManager, and other modes turn the mouse
 * position into a ray offset from the camera. On release each mode stops its audio or parks the
 * brush.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace braneLia
{
    public class MousePosHandle
    {
        /// <summary>
        /// Cached by __Init from Camera.main. Rays start at its position plus a mouse-derived
        /// offset and follow its forward axis.
        /// </summary>
        private Transform m_mainCamera;

        //临时
        private MainMono Com;
        private Transform m_tranBrush;

        private Vector2 m_v2Clear;
        /// <summary>
        /// Screen size captured once in __Init. GetClearGroundPos divides by it, so it stays zero
        /// until Init runs and does not follow later resizes.
        /// </summary>
        private Vector2 m_v2Scene;

        /// <summary>
        /// 将要作用的物体
        /// </summary>
        public Transform m_tanTarget;
        /// <summary>
        /// 原始纹理
        /// </summary>
        public Texture m_texOriginal;
        /// <summary>
        /// 目标纹理
        /// </summary>
        public Texture m_texTarget;
        /// <summary>
        /// 主材质
        /// </summary>
        public Material m_matMain;
        
        /// <summary>
        /// 笔刷材质
        /// </summary>
        public Material m_matBrush;

        public void Init()
        {
            __Init();
        }

        public void SetCom(MainMono com)
        {
            __SetCom(com);
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public Vector2 GetClearGroundPos()
        {
            return __ClearGroundMousePos();
        }

        //-------------------------------------------


        public void __Init()
        {
            m_mainCamera = Camera.main.transform;
            MainManager.Instance.RegisterUpdate(__Update);

            m_v2Scene = new Vector2(Screen.width, Screen.height);
        }

        public void __SetCom(MainMono com)
        {
            Com = com;
            m_tranBrush = com.m_brushPos;
        }

        private void __Update()
        {
            __HitHandle();
        }

        private void __HitHandle()
        {
            if (Input.GetMouseButton(0))
            {
                // Runs every frame the left button is held. The two ClearGround types and the two
                // Window types turn the EF switch on before delegating to MainManager.
                if (MainManager.Instance.GetCurHandleType() == HandleType.ClearGround || MainManager.Instance.GetCurHandleType() == HandleType.ClearGround2)
                {
                    //drag_hand模式起效
                    MainManager.Instance.InvokeEFSwitch(true);
                    MainManager.Instance.ClearGround();
                }
                else if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep3)
                {
                    MainManager.Instance.BrushBrushHandle();
                }
                else if (MainManager.Instance.GetCurHandleType() == HandleType.Window || MainManager.Instance.GetCurHandleType() == HandleType.Window2)
                {
                    //drag_hand模式起效
                    MainManager.Instance.InvokeEFSwitch(true);
                    MainManager.Instance.BrushWindow();
                }
                else
                {
                    //射线检测
                    if (MainManager.Instance.GetCurHandleType() == HandleType.ClearObj)
                    {
                        //屏幕坐标转位置坐标
                        var xScaling = Input.mousePosition.x / Screen.width;
                        var yScaling = Input.mousePosition.y / Screen.height;
                        // Maps the normalized mouse position to an offset of -4..4 on x and y from
                        // the camera: the screen centre gives 0 and the right edge gives 4.
                        var xValue = xScaling * 8 - 4;
                        var yValue = yScaling * 8 - 4;

                        Debug.DrawLine(m_mainCamera.position + new Vector3(xValue, yValue, 0), m_mainCamera.forward * 100, Color.red);

                        RaycastHit hit;
                        // Ray of length 100 along the camera's forward axis. On a hit the brush
                        // sits on the surface with its up axis along the normal before
                        // BrushObjHandle runs.
                        if (Physics.Raycast(m_mainCamera.position + new Vector3(xValue, yValue, 0), m_mainCamera.forward, out hit, 100))
                        {
                            m_tranBrush.position = hit.point;
                            m_tranBrush.transform.up = hit.normal;
                            MainManager.Instance.BrushObjHandle();

                            MainManager.Instance.PlayAudio(1, true);
                        }
                        else
                        {
                            // On a miss the brush follows the mouse on a fixed plane at z -26,
                            // with x spanning -3.5..2.5 and y spanning 7.5..18.5. The screen
                            // centre gives (-0.5, 13, -26).
                            m_tranBrush.position = new Vector3(-3.5f + xScaling * (2.5f - -3.5f), 7.5f + (yScaling * (18.5f - 7.5f)), -26);
                            MainManager.Instance.StopAudio(1);
                        }
                    }

                    else
                    {
                        // Every other mode lands here, including Nont and PlaceObj. The offset
                        // range widens to -5..5, and the repair tool is positioned even when
                        // nothing is hit.
                        float x = Input.mousePosition.x / Screen.width;
                        float y = Input.mousePosition.y / Screen.height;
                        float xValue = x * 10 - 5;
                        float yValue = y * 10 - 5;
                        
                        Debug.DrawLine(MainManager.Instance.GetRepairToolsPos(), m_mainCamera.forward * 100, Color.red);
                        // Repair tool local position: x is fixed at -3.5, y runs from -5 at the
                        // bottom to 5 at the top, and z runs from 3 at the left edge to -2.5 at
                        // the right. The centre gives (-3.5, 0, 0.25).
                        MainManager.Instance.SetRepairToolsLocalPos(new Vector3(-3.5f, -5 + (y * 10), 3 + ((x * -5.5f))));

                        RaycastHit hit;
                        if (Physics.Raycast(m_mainCamera.position + new Vector3(xValue, yValue, 0), m_mainCamera.forward, out hit, 100))
                        {
                            m_tranBrush.position = hit.point;
                            // Only colliders tagged BreakWallShape drive the repair steps: step 1
                            // plays Shuihua audio and fills, and step 2 trims. Other tags just
                            // move the brush.
                            if (hit.collider.gameObject.tag == "BreakWallShape")
                            {
                                if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep1)
                                {
                                    MainManager.Instance.PlayAudio(AudioType.Shuihua, true);
                                    MainManager.Instance.TakeFill();
                                    MainManager.Instance.BrushFillHandle();
                                }
                                else if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep2)
                                {
                                    MainManager.Instance.BrushTirmHandle();
                                }
                            }
                        }
                    }
                }
            }

            // On release, ClearObj keeps the brush x and y but pushes it back to the z -26 plane,
            // and RepairStep1 only stops its audio. Every other mode turns the EF switch off and
            // sends the brush to the origin.
            if (Input.GetMouseButtonUp(0))
            {
                if (MainManager.Instance.GetCurHandleType() == HandleType.ClearObj)
                {
                    var pos = m_tranBrush.position;
                    pos.z = -26;
                    m_tranBrush.position = pos;

                    MainManager.Instance.StopAudio(1);
                }
                else if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep1)
                {
                    MainManager.Instance.StopAudio(AudioType.Shuihua);
                }
                else
                {
                    MainManager.Instance.InvokeEFSwitch(false);
                    m_tranBrush.position = Vector3.zero;
                }
            }
        }


        private Vector2 __ClearGroundMousePos()
        {
            // Normalized mouse position scaled to x in -0.4..1.1 and y in -0.6..2.4. The screen
            // centre returns (0.35, 0.9).
            m_v2Clear = new Vector2((Input.mousePosition.x / m_v2Scene.x) * 1.5f - 0.4f, (Input.mousePosition.y / m_v2Scene.y) * 3f - 0.6f);
            return m_v2Clear;
        }

        private void __RemoveAtAll()
        {
        }
    }
}
