/*
 * Shows progress for the current step of a house job: other code feeds a raw value through
 * SetProgress, and once the scaled value passes 0.8 a complete button appears. Pressing it folds
 * the slider into UIManager.GameProgress and advances MainManager's handle type: Window goes to
 * Window2, ClearGround to ClearGround2, and RepairStep1 and RepairStep2 move on through
 * NextWallStep, while the last step of each job calls the matching complete method. The slider
 * icon follows the handle type, and a random rating image briefly replaces the slider after each
 * intermediate step. Money and per-frame callbacks are registered in __Init and removed in
 * __RemoveAtAll.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using welvabex;

namespace braneLia
{
    public class PanelProgress : BasePanel
    {
        Slider m_sliProgress;
        Button m_btnComplete;
        Transform m_tranBottom;
        Text m_txtMoney;
        RawImage m_raw;

        private GameObject m_goPingJia1;
        private GameObject m_goPingJia2;
        private GameObject m_goPingJia3;
        private GameObject m_objProgressTips;
        /// <summary>
        /// The eight toggles under Bottom/Group; held so their raw image references can be cleared
        /// on removal.
        /// </summary>
        List<SaveSelectColorBtn> listBtn;
        public PanelProgress()
        {
            ABpath("Panel/PanelProgress");
        }

        public void SetProgress(float fl)
        {
            __SetProgress(fl);
        }

        protected override void __Init()
        {
            m_sliProgress = m_myGo.transform.Find("Slider").GetComponent<Slider>();
            m_btnComplete = m_myGo.transform.Find("BtnComplete").GetComponent<Button>();
            // The complete button and the bottom group both start hidden; __SetProgress and
            // __ShowBottom reveal them.
            m_btnComplete.gameObject.SetActive(false);
            m_tranBottom = m_myGo.transform.Find("Bottom");
            m_tranBottom.gameObject.SetActive(false);
            m_txtMoney = m_myGo.transform.Find("Gold/Text").GetComponent<Text>();
            m_raw = m_myGo.transform.Find("Slider/Icon").GetComponent<RawImage>();
            m_objProgressTips = m_myGo.transform.Find("Slider/Tips").gameObject;
            m_goPingJia1 = m_myGo.transform.Find("Pingjia/Image1").gameObject;
            m_goPingJia2 = m_myGo.transform.Find("Pingjia/Image2").gameObject;
            m_goPingJia3 = m_myGo.transform.Find("Pingjia/Image3").gameObject;
            listBtn = new List<SaveSelectColorBtn>();
            for (int i = 1; i <= 8; i++)
            {
                SaveSelectColorBtn toggle = m_tranBottom.Find("Group/Toggle" + i).GetComponent<SaveSelectColorBtn>();
                listBtn.Add(toggle);
            }
            m_btnComplete.onClick.AddListener(__InvokeComplete);
            UIManager.Instance.RegisterMoneyChange(__MoneyChange);
            MainManager.Instance.RegisterUpdate(__Update);
            m_txtMoney.text = UIManager.Instance.GetStrGold();
            __CountIconType();
            __ClosePingJia();
            m_objProgressTips.SetActive(true);
            MainManager.Instance.DelayCall(5f, () =>
            {
                // The Unity object check is also false once __RemoveAtAll has nulled the field, so
                // removal before the 5 seconds pass is covered.
                if (m_objProgressTips)
                {
                    m_objProgressTips.SetActive(false);
                }
            });
            // Beginner step 2 is shown here and closed by the first click seen in __Update.
            MainManager.Instance.CheckBeginner(2);
        }

        void __Update()
        {
            // Runs every frame through MainManager; any left mouse press closes beginner step 2.
            if (Input.GetMouseButtonDown(0))
            {
                MainManager.Instance.CheckCloseBeginner(2);
            }
        }

        /// <summary>
        /// 按下确认按钮
        /// </summary>
        void __InvokeComplete()
        {
            // Progress is recorded before the handle type changes, so each press adds the slider
            // value of the step just finished.
            __CheckProgress();
            MainManager.Instance.CheckCloseBeginner(3);

            switch (MainManager.Instance.GetCurHandleType())
            {
                case HandleType.ClearObj:
                    MainManager.Instance.ClearObjComplete();
                    break;
                // Intermediate steps reset the slider, advance, play the effect and show a rating;
                // the terminal steps (ClearObj, Window2, ClearGround2, RepairStep3) hand over to
                // MainManager without resetting the panel.
                case HandleType.Window:
                    __ResetMe();
                    MainManager.Instance.ClearWinNextStep();
                    MainManager.Instance.SetCurHandleType(HandleType.Window2);
                    MainManager.Instance.ShowEffect("cdai_xiao");
                    __ShowPingJia();
                    break;
                case HandleType.Window2:
                    MainManager.Instance.ClearWinComplete();
                    break;
                case HandleType.ClearGround:
                    __ResetMe();
                    MainManager.Instance.SetClearGroundTargetTex(Com.m_tex1, true);
                    MainManager.Instance.SetCurHandleType(HandleType.ClearGround2);
                    MainManager.Instance.ShowEffect("cdai_xiao");
                    // ClearGround2 opens the colour group, as RepairStep2 does below.
                    __ShowBottom();
                    __ShowPingJia();
                    break;
                case HandleType.ClearGround2:
                    MainManager.Instance.ClearGroundComplete();
                    break;
                case HandleType.RepairStep1:
                    __ResetMe();
                    // Unlike the Window and ClearGround cases, the handle type is not set here, so
                    // the next step comes from NextWallStep.
                    MainManager.Instance.NextWallStep();
                    MainManager.Instance.ShowEffect("cdai_xiao");
                    __ShowPingJia();
                    break;
                case HandleType.RepairStep2:
                    __ResetMe();
                    MainManager.Instance.NextWallStep();
                    MainManager.Instance.ShowEffect("cdai_xiao");
                    __ShowBottom();
                    __ShowPingJia();
                    break;
                case HandleType.RepairStep3:
                    MainManager.Instance.RepairComplete();
                    break;
            }
            // Runs after the switch so the icon matches the new handle type; the call inside
            // __ResetMe ran before SetCurHandleType.
            __CountIconType();
        }

        void __CheckProgress()
        {
            // 0 means no step recorded yet, so the first value is taken as is; after that each
            // value is averaged with the running result, e.g. 0.9 then 0.8 gives 0.85, and a third
            // 1.0 gives 0.925, so later steps weigh more.
            if (UIManager.Instance.GameProgress == 0)
            {
                UIManager.Instance.GameProgress = m_sliProgress.value;
            }
            else
            {
                UIManager.Instance.GameProgress = (UIManager.Instance.GameProgress + m_sliProgress.value) / 2f;
            }
        }

        void __SetProgress(float fl)
        {
            // Raw values are scaled up first: repair steps 1 and 2 by 1.42, others by 1.02, so the
            // button appears once raw progress passes about 0.563 or 0.784 respectively.
            if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep1 || MainManager.Instance.GetCurHandleType() == HandleType.RepairStep2)
            {
                fl *= 1.42f;
            }
            else
            {
                fl *= 1.02f;
            }

            if (m_sliProgress != null)
                m_sliProgress.value = fl;

            // The test uses the scaled value, which can exceed 1 while the slider stays at its
            // maximum; every call above 0.8 shows the button and repeats CheckBeginner(3).
            if (fl > 0.8f)
            {
                m_btnComplete.gameObject.SetActive(true);
                MainManager.Instance.CheckBeginner(3);
                if (MainManager.Instance.GetCurHandleType() == HandleType.ClearObj)
                {
                    // ClearObj places the button lower than the other handle types.
                    m_btnComplete.transform.localPosition = new Vector3(0, -650, 0);
                }
                else
                {
                    m_btnComplete.transform.localPosition = new Vector3(0, -373, 0);
                }
            }
        }

        void __ResetMe()
        {
            // Prepares for the next step: icon refreshed, button hidden and slider zeroed, so
            // __SetProgress has to pass 0.8 again.
            __CountIconType();
            m_btnComplete.gameObject.SetActive(false);
            m_sliProgress.value = 0;
        }

        void __ShowBottom()
        {
            m_tranBottom.gameObject.SetActive(true);
            // Toggle1 is forced on and its SetData applied so a choice is selected as soon as the
            // group appears.
            Toggle ToggleTop = m_tranBottom.Find("Group/Toggle1").GetComponent<Toggle>();
            ToggleTop.isOn = true;
            ToggleTop.gameObject.GetComponent<SaveSelectColorBtn>().SetData();
            LyAds.closeAllBannerAd();//盖墙面后去除banner广告
        }

        void __MoneyChange(string money)
        {
            m_txtMoney.text = money;
        }

        protected override void __RemoveAtAll()
        {
            // Drops every reference and both callbacks; the texture is released before m_raw is
            // dropped, and each toggle's m_raw is cleared too.
            m_sliProgress = null;
            m_btnComplete = null;
            m_tranBottom = null;
            m_txtMoney = null;
            m_raw.texture = null;
            m_raw = null;
            m_goPingJia1 = null;
            m_goPingJia2 = null;
            m_goPingJia3 = null;
            m_objProgressTips = null;
            if (listBtn != null && listBtn.Count > 0)
            {
                for (int i = 0; i < listBtn.Count; i++)
                {
                    listBtn[i].m_raw = null;
                }
            }
            listBtn = null;
            UIManager.Instance.UnregisterMoneyChange(__MoneyChange);
            MainManager.Instance.UnregisterUpdate(__Update);
        }

        void __CountIconType()
        {
            // Icon names map to textures under ProgressIcon/ in Resources; a handle type not
            // listed keeps the current icon.
            switch (MainManager.Instance.GetCurHandleType())
            {
                default: break;
                case HandleType.ClearGround:
                    __ResourceImg("Ground1");
                    break;
                case HandleType.ClearGround2:
                    __ResourceImg("Ground2");
                    break;
                case HandleType.ClearObj:
                    __ResourceImg("Obj");
                    break;
                case HandleType.Window:
                    __ResourceImg("Win1");
                    break;
                case HandleType.Window2:
                    __ResourceImg("Win2");
                    break;
                case HandleType.RepairStep1:
                    __ResourceImg("Wall1");
                    break;
                case HandleType.RepairStep2:
                    __ResourceImg("Wall2");
                    break;
                case HandleType.RepairStep3:
                    __ResourceImg("Wall3");
                    break;
            }
        }

        void __ResourceImg(string str)
        {
            if (m_raw != null)
                m_raw.texture = Resources.Load("ProgressIcon/" + str) as Texture;
        }

        private void __ClosePingJia()
        {
            if (m_goPingJia1 != null && m_goPingJia1.activeSelf)
            {
                m_goPingJia1.SetActive(false);
            }
            if (m_goPingJia2 != null && m_goPingJia2.activeSelf)
            {
                m_goPingJia2.SetActive(false);
            }
            if (m_goPingJia3 != null && m_goPingJia3.activeSelf)
            {
                m_goPingJia3.SetActive(false);
            }
        }

        private void __ShowPingJia()
        {
            __ClosePingJia();
            // Roughly equal thirds pick one of three rating images; the float Range can return
            // exactly 1, which matches no branch, so no image shows then.
            float number = UnityEngine.Random.Range(0f, 1f);
            if (number >= 0 && number < 0.33f)
            {
                if (m_goPingJia1 != null)
                {
                    m_goPingJia1.SetActive(true);
                }
            }
            else if (number >= 0.33f && number < 0.66f)
            {
                if (m_goPingJia2 != null)
                {
                    m_goPingJia2.SetActive(true);
                }
            }
            else if (number >= 0.66f && number < 1f)
            {
                if (m_goPingJia3 != null)
                {
                    m_goPingJia3.SetActive(true);
                }
            }
            // The slider is hidden for 2 seconds while the rating shows; the delayed call checks
            // for null because __RemoveAtAll may have run in the meantime.
            if (m_sliProgress != null)
            {
                m_sliProgress.gameObject.SetActive(false);
            }
            MainManager.Instance.DelayCall(2f, () =>
            {
                __ClosePingJia();
                if (m_sliProgress != null)
                {
                    m_sliProgress.gameObject.SetActive(true);
                }
            });
        }
    }
}
