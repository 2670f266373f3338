/*
 * Keeps the player's gold balance in memory and copies it to PlayerPrefs under "MyMoney". Call
 * Init first so the saved balance is loaded. IncomeExpenses then adds income or takes a cost. Each
 * accepted change saves the balance and sends the new formatted string to UIManager. Spending also
 * adds the spent amount to UIManager.GameExp and saves that under "GameExp". Amounts are shown
 * with K and M suffixes.
 */
using UnityEngine;

namespace braneLia {
    public class GoldHandle {

        private int m_myMoney;

        #region 外部功能

        public int GetGold() {
            return __GetMoney();
        }
        public string GetStrGold() {
            return __GetStrGold();
        }
        public bool IncomeExpenses(int InEx) {
            return __IncomeExpenses(InEx);
        }
        public void Init() {
            __Init();
        }
        public string CountStringGold(int money) {
            return __CountStringGold(money);
        }

        #endregion


        #region 内部处理

        private int __GetMoney() {
            return m_myMoney;
        }
        private string __GetStrGold() {
            return __CountStringGold(m_myMoney);
        }
        /// <summary>
        /// Zero counts as income, so it still saves and notifies. A cost must be strictly smaller
        /// than the balance: with 800 gold, -800 is refused and shows the tip, while -799 leaves 1.
        /// </summary>
        private bool __IncomeExpenses(int InEx) {
            if (InEx >= 0) {
                m_myMoney += InEx;
                __SaveMyMoney();
            } else {
                if (m_myMoney > Mathf.Abs(InEx)) {
                    m_myMoney += InEx;
                    __SaveMyMoney();
                    UIManager.Instance.GameExp += Mathf.Abs(InEx);
                    PlayerPrefs.SetInt("GameExp", UIManager.Instance.GameExp);
                } else {
                    UIManager.Instance.ShowTipsPanel("金币不足");
                    return false;
                }
            }
            return true;     
        }
        private void __Init() {
            __ReadMyMoney();
        }
        private void __SaveMyMoney() {
            UIManager.Instance.InvokeMoneyChange(__GetStrGold());
            PlayerPrefs.SetInt("MyMoney", m_myMoney);
        }
        private void __ReadMyMoney() {
            m_myMoney = PlayerPrefs.GetInt("MyMoney");
            // A missing key also reads as 0, so a new or reset save starts with 5000 gold.
            if (m_myMoney == 0) {
                m_myMoney = 5000;
                PlayerPrefs.SetInt("MyMoney", m_myMoney);
            }
        }

        /// <summary>
        /// Truncates to one decimal instead of rounding. For example, 1299 gives 1299/100 = 12.99,
        /// then 12, then "1.2K", and 2,550,000 gives "2.5M". Values up to 1000 print in full.
        /// </summary>
        public string __CountStringGold(int _money) {
            float money = _money;
            string str = money.ToString();
            if (money > 1000 && money < 500000) {
                str = ((int)(money / 100) * 0.1f).ToString("0.0") + "K";
            } else if (money >= 500000) {
                str = ((int)(money / 100000) * 0.1f).ToString("0.0") + "M";
            }
            return str;
        }
        #endregion
    }
}
