/*
 * Manages the feedback panel, which has two buttons. Submit shows a "submitted" toast through
 * LyGames and reads no input, and close hides the panel through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using welvabex;

namespace braneLia
{
    /// <summary>
    /// 反馈面板管理
    /// </summary>
    public class PanelFeedback : BasePanel
    {
        private Button submitBtn, closeBtn;

        public PanelFeedback() : base()
        {
            ABpath("Panel/PanelFeedback");
        }
        protected override void __Init()
        {
            submitBtn = m_myGo.transform.Find("bg/submitBtn").GetComponent<Button>();
            closeBtn = m_myGo.transform.Find("bg/closeBtn").GetComponent<Button>();

            submitBtn.onClick.AddListener(__Submit);
            closeBtn.onClick.AddListener(__OnExit);

        }

        protected override void __RemoveAtAll()
        {

        }
        private void __Submit()
        {
            // The toast is the only effect of submitting.
            LyGames.showToast("提交成功");
        }


        private void __OnExit()
        {
            UIManager.Instance.HidePanel<PanelFeedback>();
        }


        
    }
}
