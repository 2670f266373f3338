/*
 * Withdrawal panel showing the saved HongBao_currentMoney balance and four fixed amount choices.
 * __Init finds moneyBtn1 to moneyBtn4, labels them from moneys and selects the first. Each amount
 * button sets money and calls ChooseMoney, which redraws the selection. The withdraw button checks
 * the stored balance against money.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace braneLia
{
    public class PanelTiXian : BasePanel
    {
        Button backBtn;
        Button jiluBtn;
        Button tixianBtn;

        Button closeBtn;
        Text nowCount;
        Text nowCountTip;

        Transform jiluTip;

        public PanelTiXian()
        {
            ABpath("Panel/PanelTiXian");
            Debug.Log("有到这************");
        }

        /// <summary>
        /// Parallel lists filled in __Init: moneyBtns[i] and moneyTxts[i] belong to the same
        /// moneyBtn(i+1) object.
        /// </summary>
        List<Button> moneyBtns = new List<Button>();
        List<Text> moneyTxts = new List<Text>();
        /// <summary>
        /// Amount currently selected. It must match the label at the same index in moneys, for
        /// example index 2 is 50 and "50元".
        /// </summary>
        int money;

        protected override void __Init()
        {
            // Matches ChooseMoney(0) below, so the first button is both shown as selected and used
            // for the check.
            money = 20;
            backBtn = m_myGo.transform.Find("bg/backBtn").GetComponent<Button>();
            jiluBtn = m_myGo.transform.Find("bg/tip2/jiluBtn").GetComponent<Button>();
            tixianBtn = m_myGo.transform.Find("bg/tixianBtn").GetComponent<Button>();
            closeBtn = m_myGo.transform.Find("bg/tipUI/closeBtn").GetComponent<Button>();
            nowCount = m_myGo.transform.Find("bg/tip2/countTxt").GetComponent<Text>();
            nowCountTip = m_myGo.transform.Find("bg/tip2/countTxtTip").GetComponent<Text>();
            jiluTip = m_myGo.transform.Find("bg/tipUI").GetComponent<Transform>();

            for (int i = 1; i < 5; i++)
            {
                Debug.Log("bg/btns/moneyBtn" + i);
                Button moneyBtn = m_myGo.transform.Find("bg/btns/moneyBtn" + i).GetComponent<Button>();
                moneyBtns.Add(moneyBtn);
                Text moneyTxt = m_myGo.transform.Find("bg/btns/moneyBtn" + i + "/count").GetComponent<Text>();
                moneyTxts.Add(moneyTxt);
            }
            // "{0:F}" formats the float as fixed-point with the culture's default decimals. An
            // unset balance reads as 0.
            nowCount.text = string.Format("{0:F}",PlayerPrefs.GetFloat("HongBao_currentMoney")) + "元";
            nowCountTip.text = string.Format("{0:F}", PlayerPrefs.GetFloat("HongBao_currentMoney")) + "元";
            for (int i = 0; i < moneyTxts.Count; i++)
            {
                // Uses the loop's count of found labels to index moneys, so moneys needs at least
                // that many entries.
                moneyTxts[i].text = moneys[i];
            }
            ChooseMoney(0);
            backBtn.onClick.AddListener(() =>
            {
                UIManager.Instance.HidePanel<PanelTiXian>();
            });
            jiluBtn.onClick.AddListener(() =>
            {
                jiluTip.gameObject.SetActive(true);
            });
            closeBtn.onClick.AddListener(() =>
            {
                jiluTip.gameObject.SetActive(false);
            });
            tixianBtn.onClick.AddListener(TiXianTip);
            // Each button stores its amount and its index together. Changing an amount means
            // changing both this value and the matching moneys label.
            moneyBtns[0].onClick.AddListener(() => { money = 20; ChooseMoney(0); });
            moneyBtns[1].onClick.AddListener(() => { money = 30; ChooseMoney(1); });
            moneyBtns[2].onClick.AddListener(() => { money = 50; ChooseMoney(2); });
            moneyBtns[3].onClick.AddListener(() => { money = 80; ChooseMoney(3); });
        }        

        List<string> moneys  = new List<string>
        {
            "20元",
            "30元",
            "50元",
            "80元",
            
        };

        Color txtColor;

        protected override void __RemoveAtAll()
        {
        }

        /// <summary>
        /// Marks one index as selected: white text and the button's first child shown. Every other
        /// index gets the blue-grey text and a hidden first child.
        /// </summary>
        private void ChooseMoney(int index)
        {
            for (int i = 0; i < moneyBtns.Count; i++)
            {
                if (i == index)
                {
                    moneyTxts[i].color = Color.white;
                    moneyBtns[i].transform.GetChild(0).gameObject.SetActive(true);
                }
                else
                {
                    moneyTxts[i].color = new Color(0.34f, 0.42f, 0.67f);
                    moneyBtns[i].transform.GetChild(0).gameObject.SetActive(false);
                }
            }
        }

        private void TiXianTip()
        {           
            // Reads the balance fresh from PlayerPrefs rather than from the label. For example, a
            // balance of 18.5 with 20 selected shows the shortage toast.
            if (PlayerPrefs.GetFloat("HongBao_currentMoney") < money) 
            {
                welvabex.LyGames.showToast("当前可提现金额不足");
            }                    
        }
    }
}
