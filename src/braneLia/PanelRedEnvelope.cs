/*
 * Shows a reward envelope whose money is granted only after a rewarded video ad finishes. __Init
 * finds the widgets, picks a tip from the HongBao_isGame preference and loads the saved balance
 * into currentMoney. _OpenRedEnvelope opens the ad, and its close callback adds the reward and
 * writes the balance back to PlayerPrefs. The close button hides the panel and, in game mode,
 * opens PanelWin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace braneLia
{
    public class PanelRedEnvelope : BasePanel
    {
        Transform openPanel;
        Transform tips1;
        Transform tips2;
        Button openBtn;
        Button closeBtn;

        Text countTxt;
        /// <summary>
        /// Cached copy of the HongBao_currentMoney preference, read in __Init; each reward adds to
        /// it and then saves it back.
        /// </summary>
        float currentMoney;                

        public PanelRedEnvelope()
        {
            ABpath("Panel/PanelRedEnvelope");
            Debug.Log("有到这************");
        }

        protected override void __Init()
        {
            MainManager.Instance.PlayAudio(10, false);
            openBtn = m_myGo.transform.Find("bg/openBtn").GetComponent<Button>();
            closeBtn = m_myGo.transform.Find("bg/closeBtn").GetComponent<Button>();
            openPanel = m_myGo.transform.Find("bg/openUI").GetComponent<Transform>();
            countTxt = m_myGo.transform.Find("bg/openUI/count").GetComponent<Text>();
            tips1 = m_myGo.transform.Find("bg/tips/tip1").GetComponent<Transform>();
            tips2 = m_myGo.transform.Find("bg/tips/tip2").GetComponent<Transform>();
            openBtn.onClick.AddListener(_OpenRedEnvelope);
            closeBtn.onClick.AddListener(() =>
            {
                // The opened-envelope view is hidden before hiding the panel, so it starts closed
                // the next time the panel is shown.
                openPanel.gameObject.SetActive(false);
                UIManager.Instance.HidePanel<PanelRedEnvelope>();
                // A missing key reads as 0, so PanelWin follows only when HongBao_isGame was set
                // to 1.
                if (PlayerPrefs.GetInt("HongBao_isGame") == 1)
                {
                    UIManager.Instance.ShowPanel<PanelWin>();                    
                }
            });
            // The close button starts hidden and shows after 2 seconds, so the envelope is seen
            // before the player may leave it.
            closeBtn.gameObject.SetActive(false);
            MainManager.Instance.DelayCall(2f, () =>
            {
                closeBtn.gameObject.SetActive(true);
            });
            // HongBao_isGame selects one of the two tips. It also selects the reward rule in
            // _OpenRedEnvelope, so the tip shown matches the payout branch.
            if (PlayerPrefs.GetInt("HongBao_isGame") == 0)
            {
                tips1.gameObject.SetActive(true);
                tips2.gameObject.SetActive(false);
            }
            else
            {
                tips2.gameObject.SetActive(true);
                tips1.gameObject.SetActive(false);
            }
            currentMoney = PlayerPrefs.GetFloat("HongBao_currentMoney");
        }

        protected override void __RemoveAtAll()
        {
        }

        /// <summary>
        /// In-game payout for each opening, indexed by the saved HongBao_indexByGame counter: the
        /// first opening pays 1, the next 0.65, and so on.
        /// </summary>
        List<float> hongBaoList = new List<float>
        {
            1f, //第一关的红包            
            0.65f,0.43f,0.55f,0.31f,0.08f,0.36f,0.23f,0.46f,0.48f,0.18f,
            0.2f,0.27f,0.15f,0.17f,0.18f,0.09f,0.1f,0.11f,0.08f,0.32f,
            0.06f,0.08f,0.11f,0.05f,0.09f,0.31f,0.08f,0.36f,0.23f,0.32f,
            0.33f,0.16f,0.2f,0.26f,0.14f,0.16f,0.17f,0.09f,0.1f,0.11f,
            0.08f,0.22f,0.06f,0.08f,0.11f,0.05f,0.09f,0.25f,0.08f,0.26f,
            0.23f,0.18f,0.05f,0.28f,0.08f,0.13f,0.05f,0.16f,0.03f,0.15f,
            0.08f,0.18f,0.03f,0.17f,0.05f,0.07f,0.12f,0.06f,0.11f,0.03f,
            0.08f,0.15f,0.02f,0.07f,0.12f,0.07f,0.15f,0.05f,0.13f,0.06f,
            0.08f,0.12f,0.08f,0.07f,0.15f,0.07f,0.15f,0.05f,0.09f,0.06f,
            0.12f,0.06f,0.07f,0.03f,0.12f,0.02f,0.06f,0.1f,0.05f,0.08f,
            0.1f,0.08f,0.03f,0.06f,0.15f,0.05f,0.03f,0.08f,0.05f,0.03f,
            0.06f,0.05f,0.02f,0.03f,0.02f,0.05f,0.03f,0.05f,0.02f,0.05f,
            0.03f
        };

        /// <summary>
        ///打开红包
        /// </summary>
        void _OpenRedEnvelope()
        {
            // Called with the ad's load result. On failure only a toast is shown, no money changes
            // and the opened view stays hidden.
            welvabex.OpenAdResultCallback adResultCallback = (bool isSucces) =>
            {
                if (!isSucces)
                {
                    welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };

            // Runs when the ad closes. Nothing happens unless isReward is true, so skipping the
            // video grants nothing.
            welvabex.OnAdCloseCallback closeCallback = (bool isReward) =>
            {
                if (isReward)
                {
                    MainManager.Instance.PlayAudio(11, false);
                    // With HongBao_isGame at 0 (also when unset) the payout is a fixed 3.08 and
                    // HongBao_isXinRen is cleared.
                    if (PlayerPrefs.GetInt("HongBao_isGame") == 0)
                    {
                        currentMoney += 3.08f;
                        countTxt.text = "3.08";
                        PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                        PlayerPrefs.SetInt("HongBao_isXinRen", 0);
                    }
                    else
                    {
                        // Below 18 the payout comes from hongBaoList. From 18 up every opening
                        // pays 0.01. For example, a balance of 17.99 still takes a table value and
                        // may pass 18.
                        if (currentMoney < 18)
                        {

                            // The index is re-read from PlayerPrefs on each use and advanced by
                            // one after paying. Index 0 pays 1 and stores 1, and the next opening
                            // pays 0.65. Once the index reaches the list's end, each opening pays
                            // a flat 0.05 and the index stops moving.
                            if (PlayerPrefs.GetInt("HongBao_indexByGame") < hongBaoList.Count)
                            {
                                currentMoney += hongBaoList[PlayerPrefs.GetInt("HongBao_indexByGame")];
                                countTxt.text = hongBaoList[PlayerPrefs.GetInt("HongBao_indexByGame")].ToString();
                                PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                                PlayerPrefs.SetInt("HongBao_indexByGame", PlayerPrefs.GetInt("HongBao_indexByGame") + 1);
                            }
                            else
                            {
                                currentMoney += 0.05f;
                                countTxt.text = "0.05";
                                PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                            }
                        }
                        else if (currentMoney >= 18)
                        {
                            currentMoney += 0.01f;
                            countTxt.text = "0.01";
                            PlayerPrefs.SetFloat("HongBao_currentMoney", currentMoney);
                        }
                    }                        
                    // The amount label is set before this view is shown, so it appears already
                    // filled in.
                    openPanel.gameObject.SetActive(true);
                }
            };
            welvabex.LyAds.openAd(Const.Instance.AdList[9], adResultCallback, closeCallback);// 播放视频            
        }
    }
}
