/*
 * Offline reward panel. Coins are computed from the time since the GetTimeMoney timestamp, and
 * that timestamp is saved again when the reward is taken. __Init wires the buttons, computes the
 * amount with __TexCheckMoney and shows the triple button only if ad 6 is ready. Taking normally,
 * or after a rewarded video for triple, credits coins through UIManager, resets the timestamp and
 * closes the panel. With no saved timestamp, __CheckTimeMoney starts one and no amount is
 * computed.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.Events;

namespace braneLia
{
    public class PanelTimeGold : BasePanel
    {
        Button m_btnExit;
        Button m_btnThree;
        Button m_btnTake;
        Text m_txtMoney;

        /// <summary>
        /// Computed once in __Init. The take handlers pay this cached value rather than recomputing
        /// it when clicked.
        /// </summary>
        int m_intMoney; // 离线金币总数
        int m_lastCustoms;

        public PanelTimeGold()
        {
            ABpath("Panel/PanelTimeGold");
        }

        protected override void __Init()
        {
            m_btnExit = m_myGo.transform.Find("Page/Exit").GetComponent<Button>();
            m_btnThree = m_myGo.transform.Find("Page/Button1").GetComponent<Button>();
            m_btnTake = m_myGo.transform.Find("Page/Button2").GetComponent<Button>();
            m_txtMoney = m_myGo.transform.Find("Page/Money").GetComponent<Text>();

            //点击事件侦听
            m_btnExit.onClick.AddListener(__OnExit);
            m_btnThree.onClick.AddListener(__OnThree);
            m_btnTake.onClick.AddListener(__OnTake);

            __TexCheckMoney();
            if (welvabex.LyAds.isAdReady(Const.Instance.AdList[6]))
            {
                m_btnThree.gameObject.SetActive(true);
            }
            else
            {
                m_btnThree.gameObject.SetActive(false);
            }
        }
        private void __TexCheckMoney()
        {
            //离线金币
            string strSaveTime = PlayerPrefs.GetString("GetTimeMoney");
            if (!string.IsNullOrEmpty(strSaveTime))
            {
                // The timestamp is written and parsed with the invariant culture, so the stored
                // text round-trips whatever the device's culture is.
                System.DateTime oldTime = System.DateTime.Parse(strSaveTime, System.Globalization.CultureInfo.InvariantCulture);
                System.DateTime nowTime = System.DateTime.Now;
                // Duration() makes the span positive, so a saved time later than now still counts
                // as elapsed time.
                System.TimeSpan ts2 = oldTime.Subtract(nowTime).Duration();

                Debug.Log("时差秒数:" + ts2.TotalSeconds);

                int iSec = (int)(ts2.TotalSeconds);
                // Elapsed time is capped at one hour. For example, 600 s with LastCustoms 2 gives
                // 600 * 10 * (1 + 2 * 0.5) = 12000 coins. At the cap with LastCustoms 0 it gives
                // 36000.
                iSec = Mathf.Min(iSec, 3600);
                m_intMoney = (int)(iSec * 10 * (1f + GetLastCustoms() * 0.5f));
                m_txtMoney.text = UIManager.Instance.CountStringGold(m_intMoney);
            }
            else
            {
                Debug.Log("未读取到写入时间");
                __CheckTimeMoney();
            }
        }
        /// <summary>
        /// Reads LastCustoms from PlayerPrefs on each call and also stores it in m_lastCustoms. An
        /// unset key gives 0, so the multiplier is 1.
        /// </summary>
        public int GetLastCustoms()
        {
            m_lastCustoms = PlayerPrefs.GetInt("LastCustoms");
            return m_lastCustoms;
        }
        /// <summary>
        /// 领取离线
        /// </summary>
        private void __OnTake()
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("GetTimeMoney")))
            {
                UIManager.Instance.IncomeExpenses(m_intMoney);
                // Saving the current time restarts the offline clock, so the next open counts from
                // this take.
                PlayerPrefs.SetString("GetTimeMoney", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                Debug.Log("未读取到写入时间");
                __CheckTimeMoney();
            }
            __OnExit();
        }
        /// <summary>
        /// 领取离线三倍
        /// </summary>
        private void __OnTakeThree()
        {
            if (!string.IsNullOrEmpty(PlayerPrefs.GetString("GetTimeMoney")))
            {
                // Pays three times the cached amount, for example 12000 becomes 36000, and
                // restarts the clock just as a normal take does.
                UIManager.Instance.IncomeExpenses(m_intMoney * 3);
                PlayerPrefs.SetString("GetTimeMoney", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else
            {
                Debug.Log("未读取到写入时间");
                __CheckTimeMoney();
            }
            __OnExit();
        }
        /// <summary>
        /// 看视频离线三倍
        /// </summary>
        private void __OnThree()
        {
            welvabex.OpenAdResultCallback adResultCallback = (bool isSucces) =>
            {
                if (!isSucces)
                {
                    welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };

            welvabex.OnAdCloseCallback closeCallback = (bool isReward) =>
            {
                if (isReward)
                {
                    // Triple is paid only when the ad reports a reward. A failed or skipped ad
                    // leaves the panel open and the timestamp unchanged.
                    __OnTakeThree();
                }
            };
            welvabex.LyAds.openAd(Const.Instance.AdList[6], adResultCallback, closeCallback);// 播放视频
        }
        private void __OnExit()
        {
            UIManager.Instance.HidePanel<PanelTimeGold>();
        }
        /// <summary>
        /// Writes the current time only when no timestamp exists, so an existing offline period is
        /// never overwritten here.
        /// </summary>
        private void __CheckTimeMoney()
        {
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("GetTimeMoney")))
            {
                PlayerPrefs.SetString("GetTimeMoney", System.DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }
    }
}
