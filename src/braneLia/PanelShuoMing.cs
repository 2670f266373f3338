/*
 * Shows an explanation panel with two exits: one hides it, and the other opens PanelTiXian and
 * then hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;

namespace braneLia
{
    public class PanelShuoMing : BasePanel
    {
        Button closeBtn;
        Button tixianBtn;
        public PanelShuoMing()
        {
            ABpath("Panel/PanelShuoMing");
            Debug.Log("有到这************");
        }

        protected override void __Init()
        {
            closeBtn = m_myGo.transform.Find("bg/closeBtn").GetComponent<Button>();
            tixianBtn = m_myGo.transform.Find("bg/tixianBtn").GetComponent<Button>();
            closeBtn.onClick.AddListener(() =>
            {
                UIManager.Instance.HidePanel<PanelShuoMing>();
            });
            tixianBtn.onClick.AddListener(() =>
            {
                // The next panel is shown before this one is hidden, so there is no frame without
                // a panel.
                UIManager.Instance.ShowPanel<PanelTiXian>();
                UIManager.Instance.HidePanel<PanelShuoMing>();
            });
        }

        protected override void __RemoveAtAll()
        {
        }
    }
}
