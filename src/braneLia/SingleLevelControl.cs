/*
 * Drives the start and finish of each mini-game in a level, plus the level's win sequence, on top
 * of MainManager's current handle type. BeginGame accepts a new mode only while the type is Nont;
 * it then sets the type, loads that mode's materials and textures, swaps the select panel for the
 * progress panel and moves the camera through the owned CameraHandle. CompleteGame dispatches on
 * the current type and ends in __GameComplete, which restores camera and panels and resets the
 * type to Nont so the next start is accepted. SetCom must run before a RepairStep1 start, which
 * reads textures from the stored MainMono.
 */
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

namespace braneLia
{
    //单个关卡控制
    public class SingleLevelControl
    {
        /// <summary>
        /// Created in the constructor and owned here. SetCom forwards the MainMono to it.
        /// </summary>
        private CameraHandle m_camHandle;

        //临时
        private MainMono Com;

        public void SetCom(MainMono com)
        {
            Com = com;
            m_camHandle.SetCom(com);
        }

        public void GreateGamePoint(List<GamePointType> list)
        {
            __ShowGamePoint(list);
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void BeginGame(BeginGame bg)
        {
            __BeginGame(bg);
        }

        public void CompleteGame()
        {
            __CompleteGame();
        }

        public SingleLevelControl()
        {
            m_camHandle = new CameraHandle();
        }

        public void WinHandle()
        {
            __WinHandle();
        }

        public void SaveSaleStatic()
        {
            __SaveSaleStatic();
        }

        public void SetCameraBgColor(int guan)
        {
            m_camHandle.SetCameraBgColor(guan);
        }
        // ------------------------------------------------------------
        public void __ShowGamePoint(List<GamePointType> list)
        {
            UIManager.Instance.CreateGamePoint(list);
        }

        private void __RemoveAtAll()
        {
        }

        private void __BeginGame(BeginGame data)
        {
            // A new game starts only from Nont, and data.handleType values outside the five cases
            // are ignored. While RepairStep3 is active, a call only moves the camera.
            if (MainManager.Instance.GetCurHandleType() == HandleType.Nont)
            {
                switch (data.handleType)
                {
                    case HandleType.ClearObj:
                        __ReadyClearObj(data);
                        break;
                    case HandleType.ClearGround:
                        __ReadyClearGround(data);
                        break;
                    case HandleType.PlaceObj:
                        __ReadyPlaceObj(data);
                        break;
                    case HandleType.RepairStep1:
                        __ReadyRepairStep1(data);
                        break;
                    case HandleType.Window:
                        __ReadyWindow(data);
                        break;
                }
            }
            else if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep3)
            {
                __ReadyRepairStep3(data);
            }
            else
            {
                Debug.Log("LevelManagement GameType not Nont");
            }
        }

        private void __CompleteGame()
        {
            // Integer draw of 0..99, so about half of completions open an ad, and never for
            // beginners.
            if (Random.Range(0, 100) < 50 && !MainManager.Instance.GetIsBeginner())
            {
                welvabex.LyAds.openAd(Const.Instance.AdList[3]);
            }

            // Audio 4 plays once progress has reached 0.9, except for PlaceObj.
            if (UIManager.Instance.GameProgress >= 0.9f && MainManager.Instance.GetCurHandleType() != HandleType.PlaceObj)
            {
                MainManager.Instance.PlayAudio(4, false);
            }

            // Only ClearObj, PlaceObj, RepairStep3 and the second-phase types ClearGround2 and
            // Window2 complete here. ClearGround, Window, RepairStep1 and RepairStep2 fall through
            // with nothing done.
            switch (MainManager.Instance.GetCurHandleType())
            {
                case HandleType.ClearObj:
                    __CompleteClearObj();
                    break;
                case HandleType.ClearGround2:
                    __CompleteClearGround();
                    break;
                case HandleType.PlaceObj:
                    __CompletePlaceObj();
                    break;
                case HandleType.RepairStep3:
                    __CompleteRepairStep3();
                    break;
                case HandleType.Window2:
                    __CompleteWindow();
                    break;
            }
        }

        private void __ReadyClearObj(BeginGame data)
        {
            // Without a target nothing happens and nothing is logged. Without a
            // SaveClearObjTexMono only a log line is written, and the type stays unchanged.
            if (data.tranTarget != null)
            {
                var com = data.tranTarget.GetComponent<SaveClearObjTexMono>();
                if (com != null)
                {
                    MainManager.Instance.SetCurHandleType(HandleType.ClearObj);
                    // Passes the target's own position and euler rotation together with the
                    // component's brush material, original material and two textures.
                    MainManager.Instance.ReadyClearObj(data.tranTarget, com.m_matBrush, com.m_matOriginal, com.m_texOriginal, com.m_texTarget,
                        data.tranTarget.position, data.tranTarget.rotation.eulerAngles);

                    UIManager.Instance.ShowPanel<PanelProgress>();
                    UIManager.Instance.HidePanel<PanelGameSelect>();
                    m_camHandle.SetCamera(data);
                    // Runs after the camera move. It hides every other child of BrushObj and
                    // slides the walls and ground out of view.
                    __BrushObjHouseAnim(data);
                }
                else
                {
                    Debug.Log("__ReadyClearObj  SaveClearObjTexMono is null");
                }
            }
        }

        private void __ReadyPlaceObj(BeginGame data)
        {
            if (data.tranTarget != null)
            {
                // No camera change or panel swap here, and the type is set before the bottom
                // selector opens. GetComponent yields null when the target lacks SvaePlaceObjInfo,
                // and ShowSelectBottom then receives that null.
                MainManager.Instance.SetCurHandleType(HandleType.PlaceObj);
                var spi = data.tranTarget.GetComponent<SvaePlaceObjInfo>();
                UIManager.Instance.ShowSelectBottom(spi);
                UIManager.Instance.PanelSelelctRemoveGamePoint();
            }
            else
            {
                Debug.Log("__ReadyClearObj  data.tranTarget is null");
            }
        }

        private void __ReadyClearGround(BeginGame data)
        {
            if (data.tranTarget != null)
            {
                var com = data.tranTarget.GetComponent<SaveGroundTexMono>();
                if (com != null)
                {
                    MainManager.Instance.SetCurHandleType(HandleType.ClearGround);
                    // Resources.Load followed by "as Material" gives null when an asset is
                    // missing, and that null is passed on.
                    var mat1 = Resources.Load("Material/Ground/GroundClearBursh") as Material;
                    var mat2 = Resources.Load("Material/Ground/GroundClearBurshMiddle") as Material;
                    var mat3 = Resources.Load("Material/Ground/GroundThickness") as Material;
                    MainManager.Instance.ReadyClearGround(data.tranTarget, mat1, mat2, mat3, com.m_texOriginal, com.m_texMiddle, com.m_texTarget);

                    UIManager.Instance.ShowPanel<PanelProgress>();
                    UIManager.Instance.HidePanel<PanelGameSelect>();
                    m_camHandle.SetCamera(data);
                    // Place and clear object interaction is switched off for the duration of the
                    // game. __GameComplete turns both back on.
                    MainManager.Instance.PlaceObjSwitch(false);
                    MainManager.Instance.ClearObjSwitch(false);
                }
                else
                {
                    Debug.Log("__ReadyClearObj  SaveClearObjTexMono is null");
                }
            }
        }

        private void __ReadyRepairStep1(BeginGame data)
        {
            if (data.tranTarget != null)
            {
                MainManager.Instance.SetWallHandleData(data);
                MainManager.Instance.SetCurHandleType(HandleType.RepairStep1);
                // wallParent 1 picks the Wall1 assets; any other value picks Wall2.
                var path1 = data.wallParent == 1 ? "Material/Wall/Wall1RepairStep1Brush" : "Material/Wall/Wall2RepairStep1Brush";
                var path2 = data.wallParent == 1 ? "Material/Wall/Wall1RepairStep1" : "Material/Wall/Wall2RepairStep1";
                var mat1 = Resources.Load(path1) as Material;
                var mat2 = Resources.Load(path2) as Material;

                //抹平--------
                Transform Part1 = data.tranTarget.Find("BreakWallStep1");
                // The target must have children named BreakWallStep1, BreakWallStep2 and
                // BreakWallStep3. Find returns null otherwise, and the SetActive calls then throw.
                // Steps 2 and 3 stay hidden while step 1 is filled.
                Transform Part2 = data.tranTarget.Find("BreakWallStep2");
                Transform Part3 = data.tranTarget.Find("BreakWallStep3");
                Part2.gameObject.SetActive(false);
                Part3.gameObject.SetActive(false);
                // These textures come from the MainMono given in SetCom, not from the target.
                MainManager.Instance.ReadyFillBursh(Part1, mat1, mat2, Com.m_tex1, Com.m_tex2);

                UIManager.Instance.ShowPanel<PanelProgress>();
                UIManager.Instance.HidePanel<PanelGameSelect>();
                m_camHandle.SetCamera(data);
                MainManager.Instance.PlaceObjSwitch(false);
                MainManager.Instance.ClearObjSwitch(false);
            }
        }

        private void __ReadyRepairStep3(BeginGame data)
        {
            // RepairStep3 is already the current type by the time this runs, so only the camera is
            // moved.
            m_camHandle.SetCamera(data);
        }

        private void __ReadyWindow(BeginGame data)
        {
            if (data.tranTarget != null)
            {
                var com = data.tranTarget.GetComponent<SaveWinTexMono>();
                if (com != null)
                {
                    // Materials follow wallParent as in the wall repair. A target lacking
                    // SaveWinTexMono is skipped without a log.
                    MainManager.Instance.SetCurHandleType(HandleType.Window);
                    var path1 = data.wallParent == 1 ? "Material/Window/BurshObj1" : "Material/Window/BurshObj2";
                    var path2 = data.wallParent == 1 ? "Material/Window/Window1" : "Material/Window/Window2";
                    var mat1 = Resources.Load(path1) as Material;
                    var mat2 = Resources.Load(path2) as Material;

                    MainManager.Instance.ReadyBrushWin(data.tranTarget, mat1, mat2, com.m_texOriginal, com.m_texPaoPao, com.m_texTarget);

                    UIManager.Instance.ShowPanel<PanelProgress>();
                    UIManager.Instance.HidePanel<PanelGameSelect>();
                    m_camHandle.SetCamera(data);
                    MainManager.Instance.PlaceObjSwitch(false);
                    MainManager.Instance.ClearObjSwitch(false);
                }
            }
        }

        //完成玩法
        private void __CompleteClearObj()
        {
            if (MainManager.Instance.GetCurHandleType() == HandleType.ClearObj)
            {
                // Shows the effect, runs the shared completion, then calls __BrushObjHouseAnim2 to
                // bring back the house pieces that __BrushObjHouseAnim moved away.
                MainManager.Instance.ShowEffect("cdai_xiao");
                __GameComplete();
                __BrushObjHouseAnim2();
            }
            else
            {
                Debug.Log("LevelManagement __CompleteClearObj curType not ClearObj");
            }
        }

        private void __CompletePlaceObj()
        {
            if (MainManager.Instance.GetCurHandleType() == HandleType.PlaceObj)
            {
                __GameComplete();
            }
            else
            {
                Debug.Log("LevelManagement __CompleteClearObj curType not ClearObj");
            }
        }

        private void __CompleteClearGround()
        {
            if (MainManager.Instance.GetCurHandleType() == HandleType.ClearGround2)
            {
                MainManager.Instance.ShowEffect("cdai", new Vector3(0, -4.27f, 0), new Vector3(-90, 0, 0));
                __GameComplete();
            }
            else
            {
                Debug.Log("LevelManagement __CompleteClearObj curType not ClearObj");
            }
        }

        private void __CompleteRepairStep1()
        {
        }

        private void __CompleteRepairStep2()
        {
        }

        private void __CompleteRepairStep3()
        {
            if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep3)
            {
                MainManager.Instance.ShowEffect("cdai", new Vector3(0, -4.27f, 0), new Vector3(-90, 0, 0));
                __GameComplete();
            }
            else
            {
                Debug.Log("LevelManagement __CompleteRepairStep3 curType not RepairStep3");
            }
        }

        private void __CompleteWindow()
        {
            if (MainManager.Instance.GetCurHandleType() == HandleType.Window2)
            {
                MainManager.Instance.ShowEffect("cdai", new Vector3(0, -4.27f, 0), new Vector3(-90, 0, 0));
                __GameComplete();
            }
            else
            {
                Debug.Log("LevelManagement __CompleteWindow curType not Window2");
            }
        }

        private void __GameComplete()
        {
            // Setting the type back to Nont here is what lets __BeginGame accept the next start.
            // CountGamePoint is passed to the camera reset.
            m_camHandle.AnimSetDefault(MainManager.Instance.CountGamePoint);
            UIManager.Instance.HidePanel<PanelProgress>();
            UIManager.Instance.ShowPanel<PanelGameSelect>();
            MainManager.Instance.SetCurHandleType(HandleType.Nont);
            MainManager.Instance.PlaceObjSwitch(true);
            MainManager.Instance.ClearObjSwitch(true);
            UIManager.Instance.ShowPingJia();
        }

        private void __BrushObjHouseAnim(BeginGame data)
        {
            Transform mHouse = MainManager.Instance.GetHouse();
            Transform mWallType1 = mHouse.Find("Wall1");
            Transform mWallType2 = mHouse.Find("Wall2");
            Transform mBrushObject = mHouse.Find("BrushObj");
            Transform mGround = mHouse.Find("Ground");
            Transform mPlaceObj = mHouse.Find("PlaceObj");
            // Iterating a Transform visits its direct children only, and the target itself stays
            // active.
            foreach (Transform t in mBrushObject)
            {
                if (t != data.tranTarget)
                {
                    t.gameObject.SetActive(false);
                }
            }
            
            // Each piece moves 20 units over 0.5: the walls move apart on x, and the ground and
            // placed objects move down on y. Destinations are computed from the current position,
            // so the return move in __BrushObjHouseAnim2 lands back in place only if this tween
            // has finished.
            mWallType1.DOMove(mWallType1.position + new Vector3(-20, 0, 0), 0.5f);
            mWallType2.DOMove(mWallType2.position + new Vector3(20, 0, 0), 0.5f);
            mGround.DOMove(mGround.position + new Vector3(0, -20, 0), 0.5f);
            mPlaceObj.DOMove(mPlaceObj.position + new Vector3(0, -20, 0), 0.5f);
        }

        private void __BrushObjHouseAnim2()
        {
            Transform mHouse = MainManager.Instance.GetHouse();
            Transform mWallType1 = mHouse.Find("Wall1");
            Transform mWallType2 = mHouse.Find("Wall2");
            Transform mBrushObject = mHouse.Find("BrushObj");
            Transform mGround = mHouse.Find("Ground");
            Transform mPlaceObj = mHouse.Find("PlaceObj");
            foreach (Transform t in mBrushObject)
            {
                // Reactivates all BrushObj children, including any that were inactive before this
                // game began.
                t.gameObject.SetActive(true);
            }
            
            mWallType1.DOMove(mWallType1.position + new Vector3(20, 0, 0), 0.5f);
            mWallType2.DOMove(mWallType2.position + new Vector3(-20, 0, 0), 0.5f);
            mGround.DOMove(mGround.position + new Vector3(0, 20, 0), 0.5f);
            mPlaceObj.DOMove(mPlaceObj.position + new Vector3(0, 20, 0), 0.5f);
        }

        //胜利处理
        private void __WinHandle()
        {
            // Three delayed steps. First WinObj under the house is shown. Then the picture is
            // saved and the rating, effect and audio 5 play. Last, the follow-up panel is chosen.
            MainManager.Instance.DelayCall(1, () => { MainManager.Instance.GetHouse().Find("WinObj").gameObject.SetActive(true); });
            MainManager.Instance.DelayCall(2, () =>
            {
                MainManager.Instance.SaveWinPictrue();
                UIManager.Instance.ShowComPingJia();
                MainManager.Instance.ShowEffect("cdai", new Vector3(0, -4.27f, 0), new Vector3(-90, 0, 0));

                MainManager.Instance.PlayAudio(5, false);
            });
            MainManager.Instance.DelayCall(5, () =>
            {
                // The red envelope panel needs stored HongBao_currentMoney below 19.5,
                // HongBao_isOpen equal to 1 and a ready ad. At 18 or less it always shows; above
                // 18 it shows on a 1..100 draw of 50 or less, so half the time. HongBao_isGame is
                // set to 1 before it opens. Every other case shows PanelWin.
                if (PlayerPrefs.GetFloat("HongBao_currentMoney") < 19.5f && PlayerPrefs.GetInt("HongBao_isOpen") == 1 && welvabex.LyAds.isAdReady(Const.Instance.AdList[9]))
                {
                    if (PlayerPrefs.GetFloat("HongBao_currentMoney") <= 18f)
                    {
                        PlayerPrefs.SetInt("HongBao_isGame", 1);
                        UIManager.Instance.ShowPanel<PanelRedEnvelope>();
                    }
                    else
                    {
                        if (Random.Range(1, 101) <= 50)
                        {
                            PlayerPrefs.SetInt("HongBao_isGame", 1);
                            UIManager.Instance.ShowPanel<PanelRedEnvelope>();
                        }
                        else
                        {
                            UIManager.Instance.ShowPanel<PanelWin>();
                        }
                    }
                }
                else
                {
                    UIManager.Instance.ShowPanel<PanelWin>();
                }
            });
        }

        private void __SaveSaleStatic()
        {
            // Level 1 and level 7 both map to slot 0, and level 8 maps to slot 1.
            var curIdx = (MainManager.Instance.GetCurLevel() - 1) % 6;
            var arr = UIManager.Instance.MainSaleStatic;
            if (arr.Length == 6)
            {
                UIManager.Instance.MainSaleStatic[curIdx] = 1;
                // Saved only when the array has exactly six entries, joined in order under a key
                // ending in MainPage. For example, 1,0,1,0,0,0 becomes "101000".
                string newSaveStr = arr[0].ToString() + arr[1] + arr[2] + arr[3] + arr[4] + arr[5];
                PlayerPrefs.SetString("SaleLevel" + UIManager.Instance.MainPage, newSaveStr);
            }
        }
    }
}
