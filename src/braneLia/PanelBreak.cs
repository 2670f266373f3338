/*
 * Manages the pause panel. __Init finds the page buttons and a hidden confirm page, wires all
 * clicks and opens an ad from the second AdList entry. Break and Restart both open the confirm
 * page and set m_isBreak, which the confirm button reads to choose between quitting and
 * restarting. The cancel button only closes the confirm page, while Continue and Exit just hide
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using welvabex;

namespace braneLia
{
    /// <summary>
    /// 暂停面板管理
    /// </summary>
    public class PanelBreak:BasePanel
    {
        private Button m_btnExit;
        private Button m_btnBreak;
        private Button m_btnRestart;
        private Button m_btnContinue;

        private Transform m_tranComfirm;
        private Button m_btnComBtn1;
        private Button m_btnComBtn2;


        /// <summary>
        /// Set to true by __OnBreak and to false by __OnRestart before the confirm page shows, so
        /// it always reflects the last of those two clicks.
        /// </summary>
        private bool m_isBreak;

        public PanelBreak() : base()
        {
            ABpath("Panel/PanelBreak");
        }
        protected override void __Init()
        {
            m_btnExit = m_myGo.transform.Find("Page/Exit").GetComponent<Button>();
            m_btnBreak = m_myGo.transform.Find("Page/Button1").GetComponent<Button>();
            m_btnRestart = m_myGo.transform.Find("Page/Button2").GetComponent<Button>();
            m_btnContinue = m_myGo.transform.Find("Page/Button3").GetComponent<Button>();


            m_tranComfirm = m_myGo.transform.Find("Comfirm").transform;
            m_btnComBtn1 = m_myGo.transform.Find("Comfirm/Button1").GetComponent<Button>();
            m_btnComBtn2 = m_myGo.transform.Find("Comfirm/Button2").GetComponent<Button>();



            m_btnExit.onClick.AddListener(__OnExit);
            m_btnBreak.onClick.AddListener(__OnBreak);
            m_btnRestart.onClick.AddListener(__OnRestart);
            m_btnContinue.onClick.AddListener(__OnContinue);

            m_btnComBtn1.onClick.AddListener(__OnCom1);
            m_btnComBtn2.onClick.AddListener(__OnCom2);
            m_tranComfirm.gameObject.SetActive(false);
            // The ad is opened each time __Init runs, not each time the pause panel is shown.
            LyAds.openAd(Const.Instance.AdList[1]);
        }

        private void __OnBreak()
        {
            m_isBreak = true;
            m_tranComfirm.gameObject.SetActive(true);

        }
        /// <summary>
        /// The level-select panel is hidden and shown again at once, before the player answers the
        /// confirm page.
        /// </summary>
        private void __OnRestart()
        {
            m_isBreak = false;
            m_tranComfirm.gameObject.SetActive(true);
            UIManager.Instance.HidePanel<PanelGameSelect>();
            UIManager.Instance.ShowPanel<PanelGameSelect>();
        }




        /// <summary>
        /// Confirm. Quit hides the win, select and pause panels, shows the main panel, clears game
        /// state and resets the task type to Nont. Restart clears game state, resets the task type
        /// and re-enters the current level and house.
        /// </summary>
        private void __OnCom1()
        {
            if (m_isBreak)
            {
                UIManager.Instance.HidePanel<PanelWin>();
                UIManager.Instance.HidePanel<PanelGameSelect>();
                UIManager.Instance.HidePanel<PanelBreak>();
                // The cast gives null if ShowPanel returns something other than a PanelMain, and
                // then CheckIsOpenHB is skipped.
                PanelMain cc = UIManager.Instance.ShowPanel<PanelMain>() as PanelMain;
                MainManager.Instance.RemoveAtAll();
                MainManager.Instance.SetCurHandleType(HandleType.Nont);
                if (cc!=null)
                {
                    cc.CheckIsOpenHB();
                }
            }
            else
            {
                UIManager.Instance.HidePanel<PanelBreak>();
                // Game state is cleared before re-entering, so EnterGame starts from a reset
                // handle type of Nont.
                MainManager.Instance.RemoveAtAll();
                MainManager.Instance.SetCurHandleType(HandleType.Nont);
                // The level and house indexes are read from MainManager after RemoveAtAll, so the
                // re-entry relies on that clear keeping them.
                MainManager.Instance.EnterGame(MainManager.Instance.GetCurLevel(), MainManager.Instance.GetCurHouseIndex());
            }
        }
        private void __OnCom2()
        {
            // Cancel only hides the confirm page, and m_isBreak keeps its value until Break or
            // Restart is pressed again.
            m_tranComfirm.gameObject.SetActive(false);
        }


        private void __OnContinue()
        {
            UIManager.Instance.HidePanel<PanelBreak>();
        }
        private void __OnExit()
        {
            UIManager.Instance.HidePanel<PanelBreak>();
        }


        protected override void __RemoveAtAll()
        {

        }
    }
}
