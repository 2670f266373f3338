/*
 * Binds a house hierarchy to gameplay. __SetHouseTarget looks up named child transforms of the
 * house root and loads wall, window and ground materials from Resources onto them. __SetHouseData
 * then reads texture components on the walls, windows, ground and brush objects, pushes their
 * textures into those materials and picks which wall variant shows. __CountGamePoint later scans
 * the same transforms for targets not tagged "Finish" and hands the open tasks to MainManager, or
 * reports a win when none remain. SetHouseTarget must run before the other calls, and SetCom
 * before SetHouseData, because they read the fields those two fill.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace braneLia
{
    /// <summary>
    /// Is not a Unity component itself: it receives a MainMono through SetCom and the house root
    /// through SetHouseTarget, and each public method forwards to a private counterpart.
    /// </summary>
    public class MainGameInitialize {
        
        /// <summary>
        /// Source of the shared textures m_texBleak and m_tex2 that fill the break-wall step and
        /// ground materials; null until SetCom is called.
        /// </summary>
        private MainMono Com;

        /// <summary>
        /// Transforms found under the house root by __GetTran. Each Wall group has a default mesh,
        /// a box, a breakable variant with three repair-step children and a window with a brush
        /// target.
        /// </summary>
        private Transform m_tranHouse;
        private Transform m_tranWall1;
        private Transform m_tranDefaultWall1;
        private Transform m_tranWall1box;
        private Transform m_tranBreakWall1;
        private Transform m_tranBreakWall1Step1;
        private Transform m_tranBreakWall1Step2;
        private Transform m_tranBreakWall1Step3;
        private Transform m_tranWall1Window;
        private Transform m_tranWall1WindowTarget;
        /// <summary>
        /// m_matWall1 and m_matWall2 come from the default wall renderers; the other materials are
        /// the Resources assets assigned in __SetMat, which __SetHouseData later retextures.
        /// </summary>
        private Material m_matWall1;
        private Transform m_tranWall2box;
        private Material m_matBreakWall1;
        private Material m_matBreakWall1Step1;
        private Material m_matBreakWall1Step2;
        private Material m_matBreakWall1Step3;
        private Material m_matWall1WindowTarget;


        private Transform m_tranWall2;
        private Transform m_tranDefaultWall2;
        private Transform m_tranBreakWall2;
        private Transform m_tranBreakWall2Step1;
        private Transform m_tranBreakWall2Step2;
        private Transform m_tranBreakWall2Step3;
        private Transform m_tranWall2Window;
        private Transform m_tranWall2WindowTarget;
        private Material m_matWall2;
        private Material m_matBreakWall2;
        private Material m_matBreakWall2Step1;
        private Material m_matBreakWall2Step2;
        private Material m_matBreakWall2Step3;
        private Material m_matWall2WindowTarget;


        private Transform m_tranGround;
        private Transform m_tranGroundDefault;
        private Material m_matGroundDefault;

        /// <summary>
        /// Parents whose direct children are the brushable and placeable objects; __ClearObj and
        /// __CountGamePoint iterate those children.
        /// </summary>
        private Transform m_tranBrushObj;
        private Transform m_tranPlaceObj;

        /// <summary>
        /// Shown or hidden as a whole by __WinSwitch; __SetHouseData leaves it hidden.
        /// </summary>
        private Transform m_tranWinShowObj;



        /// <summary>
        /// RenderTextures registered by SaveRenderTexture for later release. The list is created in
        /// __SetHouseTarget and set to null by __RemvoeRenderTexture.
        /// </summary>
        private List<RenderTexture> listRenTexture;
        public void SetCom(MainMono com)
        {
            this.Com = com;
        }

        public void SetHouseTarget(Transform _tran)
        {
            this.__SetHouseTarget(_tran);

        }
        public void RemoveAtAll()
        {
            this.__RemoveAtAll();
        }


        public void SetHouseData()
        {
            this.__SetHouseData();
        }

        public void CountGamePoint()
        {
            this.__CountGamePoint();
        }

        public void ClearObjSwitch(bool bo)
        {
            this.__ClearObjSwitch(bo);
        }
        public void PlaceObjSwitch(bool bo)
        {
            this.__PlaceObjSwitch(bo);
        }

        public void WinSwitch(bool bo)
        {
            this.__WinSwitch(bo);
        }

        public Transform GetHouse()
        {
            return this.m_tranHouse;
        }

        /// <summary>
        /// Adds are ignored while the list is null, that is, before SetHouseTarget or after
        /// RemvoeRenderTexture until the next SetHouseTarget.
        /// </summary>
        public void SaveRenderTexture(RenderTexture ren)
        {
            if (this.listRenTexture != null)
            {
                this.listRenTexture.Add(ren);
            }
        }

        public void RemvoeRenderTexture()
        {
            this.__RemvoeRenderTexture();
        }



        /// <summary>
        /// 設置房屋目標
        /// </summary>
        /// <param name="_tran"></param>
        private void __SetHouseTarget(Transform _tran)
        {
            // Replaces any earlier list, so RemvoeRenderTexture releases only the textures saved
            // after this call.
            this.listRenTexture = new List<RenderTexture>();
            this.m_tranHouse = _tran;

            // The lookups must come before __SetMat, which uses the found transforms without
            // checking them.
            this.__GetTran(_tran);
            this.__SetMat();

            if (this.m_tranHouse == null)
            {
                Debug.Log("MainGameInitialize __SetHouseTarget m_trnHouse");
            }

        }


        /// <summary>
        /// Returns each registered texture to Unity's temporary pool with ReleaseTemporary, so only
        /// textures from RenderTexture.GetTemporary belong in the list. Afterwards the list is null
        /// and later SaveRenderTexture calls are ignored; an empty list is left as it is.
        /// </summary>
        private void __RemvoeRenderTexture()
        {

            if (this.listRenTexture != null && this.listRenTexture.Count > 0)
            {
                for (int i = 0; i < listRenTexture.Count; i++)
                {
                    Debug.Log("还有没:" + this.listRenTexture[i]);

                    RenderTexture.ReleaseTemporary(this.listRenTexture[i]);
                    this.listRenTexture[i] = null;
                }
                this.listRenTexture = null;
            }
            
        }


        /// <summary>
        /// 獲取tran
        /// </summary>
        /// <param name="_house"></param>
        private void __GetTran(Transform _house)  {


            // Paths are relative to the house root and use '/' for nested children. Find returns
            // null when a name is missing, and the checks below only log that.
            m_tranHouse = _house;
            
            m_tranWall1 = _house.Find("Wall1");
            m_tranDefaultWall1 = _house.Find("Wall1/WallDefault");
            m_tranWall1box = _house.Find("Wall1/Wallbox");
            m_tranBreakWall1 = _house.Find("Wall1/BreakWall");
            m_tranBreakWall1Step1 = _house.Find("Wall1/BreakWall/BreakWallStep1");
            m_tranBreakWall1Step2 = _house.Find("Wall1/BreakWall/BreakWallStep2");
            m_tranBreakWall1Step3 = _house.Find("Wall1/BreakWall/BreakWallStep3");
            m_tranWall1Window = _house.Find("Wall1/Window");
            m_tranWall1WindowTarget = _house.Find("Wall1/Window/BrushTarget");


            m_tranWall2 = _house.Find("Wall2");
            m_tranDefaultWall2 = _house.Find("Wall2/WallDefault");
            m_tranWall2box = _house.Find("Wall2/Wallbox");
            m_tranBreakWall2 = _house.Find("Wall2/BreakWall");
            m_tranBreakWall2Step1 = _house.Find("Wall2/BreakWall/BreakWallStep1");
            m_tranBreakWall2Step2 = _house.Find("Wall2/BreakWall/BreakWallStep2");
            m_tranBreakWall2Step3 = _house.Find("Wall2/BreakWall/BreakWallStep3");
            m_tranWall2Window = _house.Find("Wall2/Window");
            m_tranWall2WindowTarget = _house.Find("Wall2/Window/BrushTarget");


            m_tranGround = _house.Find("Ground");
            m_tranGroundDefault = _house.Find("Ground/GroundDefault");


            m_tranBrushObj = _house.Find("BrushObj");
            m_tranPlaceObj = _house.Find("PlaceObj");

            m_tranWinShowObj = _house.Find("WinObj");




            // Unity's bool conversion also treats destroyed objects as null. These checks only
            // write to the log and do not stop, so a missing transform throws later, where it is
            // first dereferenced.
            if (!m_tranHouse)
            {
                Debug.Log("m_tranHouse is null");
            }
            if (!m_tranDefaultWall1)
            {
                Debug.Log("is null");
            }
            if (!m_tranBreakWall1)
            {
                Debug.Log("m_tranBreakWall1 is null");
            }
            if (!m_tranBreakWall1Step1)
            {
                Debug.Log("m_tranBreakWall1Step1 is null");
            }
            if (!m_tranBreakWall1Step2)
            {
                Debug.Log(" m_tranBreakWall1Step2is null");
            }
            if (!m_tranBreakWall1Step3)
            {
                Debug.Log(" m_tranBreakWall1Step3 is null");
            }
            if (!m_tranWall1Window)
            {
                Debug.Log("m_tranWall1Window is null");
            }
            if (!m_tranWall1WindowTarget)
            {
                Debug.Log("m_tranWall1WindowTarget is null");
            }

            if (!m_tranDefaultWall2)
            {
                Debug.Log("m_tranWall2 is null");
            }
            if (!m_tranBreakWall2)
            {
                Debug.Log("m_tranBreakWall2 is null");
            }
            if (!m_tranBreakWall2Step1)
            {
                Debug.Log("m_tranBreakWall2Step1 is null");
            }
            if (!m_tranBreakWall2Step2)
            {
                Debug.Log("m_tranBreakWall2Step2 is null");
            }
            if (!m_tranBreakWall2Step3)
            {
                Debug.Log("m_tranBreakWall2Step3 is null");
            }
            if (!m_tranWall2Window)
            {
                Debug.Log("m_tranWall2Window is null");
            }
            if (!m_tranWall2WindowTarget)
            {
                Debug.Log("m_tranWall2WindowTarget is null");
            }

            if (!m_tranGround)
            {
                Debug.Log("m_tranGround is null");
            }
            if (!m_tranGroundDefault)
            {
                Debug.Log("m_tranGroundDefault is null");
            }

            if (!m_tranBrushObj)
            {
                Debug.Log("m_tranBrushObj is null");
            }

            if (!m_tranPlaceObj)
            {
                Debug.Log("m_tranPlaceObjObj is null");
            }
            

            if (!m_tranWinShowObj)
            {
                Debug.Log("m_tranWinShowObj is null");
            }


        }



        /// <summary>
        /// Gives each break-wall renderer and each repair step its own Resources material and keeps
        /// that asset in a field, so __SwitchWall and __WallTexture can retexture it later. Needs
        /// every wall, step, window target and ground transform from __GetTran, since each
        /// GetComponent result is used without a check.
        /// </summary>
        private void __SetMat()
        {

            

            //wall1

            this.m_matWall1 = this.m_tranDefaultWall1.GetComponent<MeshRenderer>().material;

            // Resources.Load returns null for a missing path, and the as-cast gives null for an
            // asset that is not a Material; in either case the later SetTexture calls on the
            // stored field throw.
            Material _wall1Default = Resources.Load("Material/Wall/Wall1Default") as Material;
            this.m_tranBreakWall1.GetComponent<MeshRenderer>().material = _wall1Default;
            this.m_matBreakWall1 = _wall1Default;

            Material _wall1Step1 = Resources.Load("Material/Wall/Wall1RepairStep1") as Material;
            this.m_tranBreakWall1Step1.GetComponent<MeshRenderer>().material = _wall1Step1;
            this.m_matBreakWall1Step1 = _wall1Step1;

            Material _wall1Step2 = Resources.Load("Material/Wall/Wall1RepairStep2") as Material;
            this.m_tranBreakWall1Step2.GetComponent<MeshRenderer>().material = _wall1Step2;
            this.m_matBreakWall1Step2 = _wall1Step2;
            
            Material _wall1Step3 = Resources.Load("Material/Wall/Wall1RepairStep3") as Material;
            this.m_tranBreakWall1Step3.GetComponent<MeshRenderer>().material = _wall1Step3;
            this.m_matBreakWall1Step3 = _wall1Step3;

             // The window materials go on the BrushTarget child, not on the Window node itself;
             // __WinTexture later sets their _MainTex.
             Material _window1 = Resources.Load("Material/Window/Window1") as Material;
             this.m_tranWall1WindowTarget.GetComponent<MeshRenderer>().material = _window1;
             this.m_matWall1WindowTarget = _window1;

            //wall2

            this.m_matWall2 = this.m_tranDefaultWall2.GetComponent<MeshRenderer>().material;

            Material _wall2Default = Resources.Load("Material/Wall/Wall2Default") as Material;
            this.m_tranBreakWall2.GetComponent<MeshRenderer>().material = _wall2Default;
            this.m_matBreakWall2 = _wall2Default;

            Material _wall2Step1 = Resources.Load("Material/Wall/Wall2RepairStep1") as Material;
            this.m_tranBreakWall2Step1.GetComponent<MeshRenderer>().material = _wall2Step1;
            this.m_matBreakWall2Step1 = _wall2Step1;

            Material _wall2Step2 = Resources.Load("Material/Wall/Wall2RepairStep2") as Material;
            this.m_tranBreakWall2Step2.GetComponent<MeshRenderer>().material = _wall2Step2;
            this.m_matBreakWall2Step2 = _wall2Step2;

            Material _wall2Step3 = Resources.Load("Material/Wall/Wall2RepairStep3") as Material;
            this.m_tranBreakWall2Step3.GetComponent<MeshRenderer>().material = _wall2Step3;
            this.m_matBreakWall2Step3 = _wall2Step3;

            Material _window2 = Resources.Load("Material/Window/Window2") as Material;
            this.m_tranWall2WindowTarget.GetComponent<MeshRenderer>().material = _window2;
            this.m_matWall2WindowTarget = _window2;


            //ground


            Material _ground = Resources.Load("Material/Ground/GroundThickness") as Material;
            // Only the GroundDefault child gets the ground material; __GroundTexture fills its
            // three texture slots.
            this.m_tranGroundDefault.GetComponent<MeshRenderer>().material = _ground;
            this.m_matGroundDefault = _ground;


        }



        /// <summary>
        /// The order matters. The walls are switched and steps 2 and 3 textured before
        /// __WallTexture fills the default, break and step-1 slots; then the windows, ground and
        /// brush objects get their textures, and the win object ends hidden. Wall1 and Wall2 must
        /// both carry a SaveWallTex, because its fields are read without a null check.
        /// </summary>
        private void __SetHouseData()
        {

            SaveWallTex _wall1Data=this.m_tranWall1.GetComponent<SaveWallTex>();
            SaveWallTex _wall2Data=this.m_tranWall2.GetComponent<SaveWallTex>();
            this.__SwitchWall(_wall1Data,_wall2Data);
            this.__WallTexture(_wall1Data.m_texOriginal,_wall1Data.m_texDong,_wall2Data.m_texOriginal,_wall2Data.m_texDong);
            this.__WinTexture();
            this.__GroundTexture();
            this.__ClearObj();
            this.__WinSwitch(false);

        }

        /// <summary>
        /// A broken wall shows only its BreakWall branch and hides the default mesh and box; an
        /// intact wall shows the reverse. For a broken wall, steps 2 and 3 both take
        /// Com.m_texBleak, while step 1 is filled by __WallTexture. The windows follow HasWindow
        /// whatever the wall state.
        /// </summary>
        private void __SwitchWall(SaveWallTex data1,SaveWallTex data2)
        {
            //wall1
            
            this.m_tranDefaultWall1.gameObject.SetActive(!data1.IsBreakWall);
            this.m_tranWall1box.gameObject.SetActive(!data1.IsBreakWall);
            this.m_tranBreakWall1.gameObject.SetActive(data1.IsBreakWall);

            if (data1.IsBreakWall)
            {

                this.m_matBreakWall1Step2.SetTexture("_MainTex",this.Com.m_texBleak);
                this.m_matBreakWall1Step3.SetTexture("_MainTex",this.Com.m_texBleak);
            }


            this.m_tranDefaultWall2.gameObject.SetActive(!data2.IsBreakWall);
            this.m_tranWall2box.gameObject.SetActive(!data2.IsBreakWall);
            this.m_tranBreakWall2.gameObject.SetActive(data2.IsBreakWall);

            if (data2.IsBreakWall)
            {

                this.m_matBreakWall2Step2.SetTexture("_MainTex", this.Com.m_texBleak);
                this.m_matBreakWall2Step3.SetTexture("_MainTex", this.Com.m_texBleak);
            }

            

            this.m_tranWall1Window.gameObject.SetActive(data1.HasWindow);
            this.m_tranWall2Window.gameObject.SetActive(data2.HasWindow);



        }

        /// <summary>
        /// Each wall's original texture goes to three places: the default wall's material, the
        /// stored break-wall material, and element 0 of the break-wall renderer's materials array
        /// as read from the renderer now. Step 1 is the only step that gets the wall's m_texDong
        /// texture.
        /// </summary>
        private void __WallTexture(Texture wall1Original,Texture wall1Dong,
            Texture wall2Original,Texture wall2Dong)
        {
            //wall1
            this.m_matWall1.SetTexture("_MainTex", wall1Original);
            this.m_matBreakWall1.SetTexture("_MainTex", wall1Original);
            this.m_tranBreakWall1.GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", wall1Original);

            //wall2
            this.m_matWall2.SetTexture("_MainTex", wall2Original);
            this.m_matBreakWall2.SetTexture("_MainTex", wall2Original);
            this.m_tranBreakWall2.GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", wall2Original);

            //stepWall1
            this.m_matBreakWall1Step1.SetTexture("_MainTex", wall1Dong);
            //stepWall2
            this.m_matBreakWall2Step1.SetTexture("_MainTex", wall2Dong);
        }

        

        /// <summary>
        /// Window textures come from an optional SaveWinTexMono on each Window node. When it is
        /// missing, the window target keeps the texture its material already had, and the case is
        /// logged.
        /// </summary>
        private void __WinTexture()
        {
            //wall1
            SaveWinTexMono _winTex1= m_tranWall1Window.GetComponent<SaveWinTexMono>();
            if (_winTex1 != null)
            {
                this.m_matWall1WindowTarget.SetTexture("_MainTex", _winTex1.m_texOriginal);
            }


            SaveWinTexMono _winTex2 = m_tranWall2Window.GetComponent<SaveWinTexMono>();
            if (_winTex2 != null)
            {
                this.m_matWall2WindowTarget.SetTexture("_MainTex", _winTex2.m_texOriginal);
            }


            if (_winTex1 == null)
            {
                Debug.Log("MainGameInitialize __WinTexture winTex1 is null");
            }


            if (_winTex2 == null)
            {
                Debug.Log("MainGameInitialize __WinTexture winTex2 is null");
            }


        }



        /// <summary>
        /// The slots _MainTex2 and _MainTex3 both get the same Com.m_tex2. If Ground has no
        /// SaveGroundTexMono, no texture is set.
        /// </summary>
        private void __GroundTexture()
        {
            SaveGroundTexMono _groundTex = m_tranGround.GetComponent<SaveGroundTexMono>();
            if (_groundTex != null)
            {
                this.m_matGroundDefault.SetTexture("_MainTex", _groundTex.m_texOriginal);
                this.m_matGroundDefault.SetTexture("_MainTex2", this.Com.m_tex2);
                this.m_matGroundDefault.SetTexture("_MainTex3", this.Com.m_tex2);

            }
        }




        /// <summary>
        /// Pairs each brushable child with two Resources materials chosen by its position: one that
        /// shows the object's original texture on its renderer, and a brush material holding the
        /// target texture. Both materials and the index are stored on the child's
        /// SaveClearObjTexMono, so later code can reach them from the object.
        /// </summary>
        private void __ClearObj()
        {

            int _index = 0;
            // _index counts every direct child, with or without the component, and goes up before
            // it is used, so it is 1-based and follows child order. Example: children A (with the
            // component), B (without) and C (with) give A index 1, which loads BrushTarget1 and
            // BurshObj1, and C index 3, which loads BrushTarget3 and BurshObj3.
            foreach (Transform _tran in this.m_tranBrushObj)
            {
                _index++;
                SaveClearObjTexMono _clearObjTex= _tran.GetComponent<SaveClearObjTexMono>();
                if (_clearObjTex != null)
                {
                    Material _matOriginal = this.__FromIndexGetObjMaerial(_index);
                    // If no BrushTarget asset exists for this index, _matOriginal is null and this
                    // call throws.
                    _matOriginal.SetTexture("_MainTex", _clearObjTex.m_texOriginal);
                    _tran.GetComponent<MeshRenderer>().material= _matOriginal;


                    Material _matBrush = this.__FromIndexGetObjBrushMaerial(_index);
                    _matBrush.SetTexture("_MainTex", _clearObjTex.m_texTarget);


                    _clearObjTex.m_intIndex = _index;
                    _clearObjTex.m_matOriginal = _matOriginal;
                    _clearObjTex.m_matBrush = _matBrush;

                }

            }
            
        }



        /// <summary>
        /// 根據index 從Resourece搜索出該位置 材質 原本
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private Material __FromIndexGetObjMaerial(int index)
        {
            // The index is appended to the name directly, so index 12 loads
            // Material/ClearObj/BrushTarget12.
            return Resources.Load("Material/ClearObj/" + "BrushTarget"+index) as Material;
        }


        private Material __FromIndexGetObjBrushMaerial(int index)
        {
            // Index 2 loads Material/ClearObj/BurshObj2.
            return Resources.Load("Material/ClearObj/"+"BurshObj"+ index) as Material;
        }


        /// <summary>
        /// 全部移除
        /// </summary>
        private void __RemoveAtAll()
        {

            // Drops the cached references but destroys no objects. The switch methods,
            // SetHouseData and CountGamePoint then fail until SetHouseTarget runs again. The
            // render texture list is left as it is, since RemvoeRenderTexture handles it.
            m_tranHouse = null;
            m_tranDefaultWall1 = null;
            m_tranBreakWall1 = null;
            m_tranBreakWall1Step1 = null;
            m_tranBreakWall1Step2 = null;
            m_tranBreakWall1Step3 = null;
            m_tranWall1Window = null;
            m_tranWall1WindowTarget = null;
            m_matWall1 = null;
            m_tranWall2box = null;
            m_matBreakWall1 = null;
            m_matBreakWall1Step1 = null;
            m_matBreakWall1Step2 = null;
            m_matBreakWall1Step3 = null;
            m_matWall1WindowTarget = null;
             m_tranDefaultWall2 = null;
             m_tranBreakWall2 = null;
             m_tranBreakWall2Step1 = null;
             m_tranBreakWall2Step2 = null;
             m_tranBreakWall2Step3 = null;
             m_tranWall2Window = null;
             m_tranWall2WindowTarget = null;
             m_matWall2 = null;
             m_matBreakWall2 = null;
             m_matBreakWall2Step1 = null;
             m_matBreakWall2Step2 = null;
             m_matBreakWall2Step3 = null;
             m_matWall2WindowTarget = null;

             m_tranGround = null;
             m_tranGroundDefault = null;
             m_matGroundDefault = null;


            m_tranBrushObj = null;
            m_tranPlaceObj = null;

             m_tranWinShowObj = null;

        }


        /// <summary>
        /// Builds the list of open tasks, where the tag "Finish" marks a target as done: active
        /// brush children become ClearObj, active windows become Window, shown break walls become
        /// RepairStep1 (wallParent 1 or 2 names the wall), and the ground becomes ClearGround.
        /// Place objects are added only when none of those remain, so placing comes last. A
        /// non-empty list goes to SetGamePointToLevel; an empty one triggers WinHandle.
        /// </summary>
        private void __CountGamePoint()
        {
            List<GamePointType> _listPoint = new List<GamePointType>(); 

            // activeSelf reads each child's own flag, so turning off the BrushObj parent with
            // ClearObjSwitch does not remove its children from the count.
            foreach (Transform _tran in this.m_tranBrushObj)
            {
                string _level = _tran.tag;
                if (_level != "Finish" && _tran.gameObject.activeSelf) {

                    GamePointType _point = default(GamePointType);
                    _point.Handle = HandleType.ClearObj;
                    _point.target = _tran;
                    _listPoint.Add(_point);
                }
            }
            if (m_tranWall1Window.gameObject.activeSelf)
            {
                string _level = m_tranWall1Window.tag;
                if (_level != "Finish" && m_tranWall1Window.gameObject.activeSelf)
                {

                    GamePointType _point = default(GamePointType);
                    _point.Handle = HandleType.Window;
                    _point.target = m_tranWall1Window;
                    _point.wallParent = 1;
                    _listPoint.Add(_point);
                }
            }
            if (m_tranWall2Window.gameObject.activeSelf)
            {
                string _level = m_tranWall2Window.tag;
                if (_level != "Finish" && m_tranWall2Window.gameObject.activeSelf)
                {
                    GamePointType _point = default(GamePointType);
                    _point.Handle = HandleType.Window;
                    _point.target = m_tranWall2Window;
                    _point.wallParent = 2;
                    _listPoint.Add(_point);
                }

            }
            // A pending broken wall always enters as RepairStep1; its step children are not
            // inspected here.
            if (m_tranBreakWall1.gameObject.activeSelf)
            {
                string _level = m_tranBreakWall1.tag;
                if (_level != "Finish")
                {
                    GamePointType _point = default(GamePointType);
                    _point.Handle = HandleType.RepairStep1;
                    _point.target = m_tranBreakWall1;
                    _point.wallParent = 1;
                    _listPoint.Add(_point);
                }
            }
            if (m_tranBreakWall2.gameObject.activeSelf)
            {
                string _level = m_tranBreakWall2.tag;
                if (_level != "Finish" )
                {
                    GamePointType _point = default(GamePointType);
                    _point.Handle = HandleType.RepairStep1;
                    _point.target = m_tranBreakWall2;
                    _point.wallParent = 2;
                    _listPoint.Add(_point);
                }
            }
            // The ground has no active check, so it stays open until it is tagged "Finish".
            if (m_tranGround.tag != "Finish") {
                GamePointType _point = default(GamePointType);
                _point.Handle = HandleType.ClearGround;
                _point.target = m_tranGround;
                _listPoint.Add(_point);
            }


            // Example: brush objects all tagged "Finish", both windows hidden, both walls intact
            // and the ground tagged "Finish" leave the list empty, so active place objects without
            // the tag are listed next. If those are all finished too, the list stays empty and
            // WinHandle runs.
            if (_listPoint != null && _listPoint.Count <= 0)
            {
                foreach (Transform _tran in this.m_tranPlaceObj)
                {
                    string _level = _tran.tag;
                    if (_level != "Finish" && _tran.gameObject.activeSelf)
                    {

                        GamePointType _point = default(GamePointType);
                        _point.Handle = HandleType.PlaceObj;
                        _point.target = _tran;
                        _listPoint.Add(_point);
                    }
                }
            }



            if (_listPoint.Count > 0)
            {
                MainManager.Instance.SetGamePointToLevel(_listPoint);
            }
            else{

                MainManager.Instance.WinHandle();
            }

            
        }


        /// <summary>
        /// Called with false at the end of __SetHouseData, so the win object starts hidden for each
        /// house.
        /// </summary>
        private void __WinSwitch(bool bo)
        {
            m_tranWinShowObj.gameObject.SetActive(bo);
        }

        /// <summary>
        /// Toggles the BrushObj parent, which hides or shows all its children in the scene without
        /// changing their own activeSelf.
        /// </summary>
        private void __ClearObjSwitch(bool bo)
        {
            this.m_tranBrushObj.gameObject.SetActive(bo);
        }


        private void __PlaceObjSwitch(bool bo)
        {
            this.m_tranPlaceObj.gameObject.SetActive(bo);
        }


       
    }
}
