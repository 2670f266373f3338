/*
 * Drives a three-step wall repair by owning one fill, one trim and one brush handler and
 * forwarding calls to them. SetCom must run before Init, which creates the handlers and hands each
 * the MainMono. SetCurBeginDate stores the wall data that NextWallStep and ClearWallComplete read.
 * NextWallStep advances the handle type from RepairStep1 to RepairStep2 to RepairStep3, each time
 * tearing down the previous step's tool and progress, loading wall-specific materials and
 * activating the next child mesh. ClearWallComplete finishes step three and releases all three
 * handlers.
 */
using UnityEngine;

namespace braneLia
{
    public class RepairWallHandle
    {
        private RepairWallFill Fill;
        private RepairWallTrim Trim;
        private RepairWallBrush Brush;
        private MainMono Com;

        /// <summary>
        /// The current wall: wallParent selects the Wall1 or Wall2 material set, and tranTarget
        /// holds the per-step child meshes.
        /// </summary>
        private BeginGame data;
        public void SetCom(MainMono com)
        {
            this.Com = com;
        }
        public void Init()
        {
            __Init();
        }
        public void TakeFill()
        {
            __TakeFill();
        }
        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }
        public void FillBrush()
        {
            __FillBrush();
        }

        public void TirmBrush()
        {
            __TirmBrush();
        }

        public void BrushBrush()
        {
            __BrushBrush();
        }

        public void ReadyFillBursh(Transform _model, Material _matBrush, Material _matMain, Texture _texOriginal, Texture _texTarget)
        {
            Fill.ReadyFillBursh(_model, _matBrush, _matMain, _texOriginal, _texTarget);
        }
        public void ReadyTrimBursh(Transform _model, Material _matBrush, Material _matMain, Texture _texOriginal, Texture _texTarget)
        {
            Trim.ReadyTrimBursh(_model, _matBrush, _matMain, _texOriginal, _texTarget);
        }

        public void ReadyBrushWall(Transform target, Material _matBursh, Material _matGround, Texture _orig, Texture _target, Material _matDefault)
        {
            Brush.ReadyBrushWall(target, _matBursh, _matGround, _orig, _target, _matDefault);
        }
        public void SetCurBeginDate(BeginGame data)
        {
            __SetCurBeginDate(data);
        }
        public BeginGame GetCurBeginDate()
        {
            return __GetCurBeginDate();
        }

        public void NextWallStep()
        {
            __NextWallStep();
        }

        public void SetBrushWallTargetTex(Texture tex)
        {
            __SetBrushWallTargetTex(tex);
        }

        public void ClearWallComplete()
        {
             __ClearWallComplete();
        }

        public void SetRepairToosLocalPos(Vector3 pos)
        {
            __SetRepairToosLocalPos(pos);
        }

        public Vector3 GetRepairToolsPos()
        {
            return __GetRepairToolsPos();
        }
        /// <summary>
        /// Com is passed in at creation, so calling Init before SetCom leaves the handlers without
        /// a MainMono; calling Init again replaces all three with fresh instances.
        /// </summary>
        private void __Init()
        {
            Fill = new RepairWallFill();
            Fill.SetMono(Com);
            Trim = new RepairWallTrim();
            Trim.SetMono(Com);
            Brush = new RepairWallBrush();
            Brush.SetMono(Com);
        }
        private void __TakeFill()
        {
            // Only the take-fill and per-stroke calls check for a missing handler; the ready,
            // removal, step, tool and completion calls expect Init to have run.
            if (Fill != null)
            {
                Fill.TakeFill();
            }
        }

        private void __RemoveAtAll()
        {
            Fill.RemoveAtAll();
            Trim.RemoveAtAll();
            Brush.RemoveAtAll();
        }

        private void __FillBrush()
        {
            if(Fill!=null)
            {
                Fill.BrushHandle();
            }
        }

        private void __TirmBrush()
        {
            if(Trim!=null)
            {
                Trim.BrushHandle();
            }
        }

        private void __BrushBrush()
        {
            if(Brush!=null)
            {
                Brush.BrushHandle();
            }
        }
        private void __SetCurBeginDate(BeginGame _data)
        {
            this.data = _data;
        }

        private BeginGame __GetCurBeginDate()
        {
            return data;
        }

        private void __NextWallStep()
        {
            // Each call advances exactly one step; in any other handle type, RepairStep3 included,
            // nothing happens.
            if(MainManager.Instance.GetCurHandleType()==HandleType.RepairStep1)
            {
                Fill.DestroyTools();
                Fill.RemoveProgress();
               
                MainManager.Instance.SetCurHandleType(HandleType.RepairStep2);
                // wallParent 1 picks the Wall1 set and any other value picks the Wall2 set, e.g. 2
                // gives Material/Wall/Wall2RepairStep2Brush.
                string str_Brush = data.wallParent == 1 ? "Material/Wall/Wall1RepairStep2Brush" : "Material/Wall/Wall2RepairStep2Brush";
                string str_Main = data.wallParent == 1 ? "Material/Wall/Wall1RepairStep2" : "Material/Wall/Wall2RepairStep2";
                Material matBrush = Resources.Load(str_Brush) as Material;
                Material matMain = Resources.Load(str_Main) as Material;
                // The step-two mesh is found by child name under the wall and activated before the
                // trim stage is readied on it.
                Transform tranTarget = data.tranTarget.Find("BreakWallStep2");
                tranTarget.gameObject.SetActive(true);
                MainManager.Instance.ReadyTrimBursh(tranTarget, matBrush, matMain, Com.m_texBleak, Com.m_tex2);

            }
            else if(MainManager.Instance.GetCurHandleType()==HandleType.RepairStep2)
            {
                Trim.DestroyTools();
                Trim.RemoveProgress();
                MainManager.Instance.SetCurHandleType(HandleType.RepairStep3);
                string str_Brush = data.wallParent == 1 ? "Material/Wall/Wall1RepairStep3Brush" : "Material/Wall/Wall2RepairStep3Brush";
                string str_Main = data.wallParent == 1 ? "Material/Wall/Wall1RepairStep3" : "Material/Wall/Wall2RepairStep3";
                Material matBrush = Resources.Load(str_Brush) as Material;
                Material matMain = Resources.Load(str_Main) as Material;
                // Step three also loads the default wall material, which the brush handler puts on
                // the wall when the wall is completed.
                Material matDefault = Resources.Load( data.wallParent == 1 ? "Material/Wall/Wall1Default": "Material/Wall/Wall2Default") as Material;
                Transform tranTarget = data.tranTarget.Find("BreakWallStep3");
                tranTarget.gameObject.SetActive(true);
                MainManager.Instance.ReadyBrushWall(tranTarget, matBrush, matMain, Com.m_texBleak, Com.m_tex2,matDefault);
                // The brush stage is readied before BeginGame is called with the same wall data.
                MainManager.Instance.BeginGame(data);
               
               
            }
        }

        private void __SetBrushWallTargetTex(Texture tex)
        {
            Brush.SetBrushWallTargetTex(tex);
        }

        private void __ClearWallComplete()
        {
            // Does nothing when the wall has no target, but data itself must already have been
            // set.
            if(data.tranTarget!=null)
            {
                data.tranTarget.tag = "Finish";
                Fill.RemoveAtAll();
                Trim.RemoveAtAll();
                // Complete runs before Brush.RemoveAtAll because it copies the painted render
                // texture onto the wall, and RemoveAtAll drops that texture.
                Brush.Complete();
                Brush.RemoveAtAll();
            }
        }

        private void __SetRepairToosLocalPos(Vector3 pos)
        {
            // Only steps one and two have a movable tool; in any other handle type the position is
            // ignored.
            if(MainManager.Instance.GetCurHandleType()==HandleType.RepairStep1)
            {
                Fill.SetToolsLocalPos(pos);
            }
            else if(MainManager.Instance.GetCurHandleType() == HandleType.RepairStep2)
            {
                Trim.SetToolsLocalPos(pos);
            }
        }

        private Vector3 __GetRepairToolsPos()
        {
            // Only the fill tool's position is reported; step two and every other type give
            // Vector3.zero.
            if(MainManager.Instance.GetCurHandleType()==HandleType.RepairStep1)
            {
                return Fill.GetRepairToolsPos();
            }
            else
            {
                return Vector3.zero;
            }
        }
    }
}
