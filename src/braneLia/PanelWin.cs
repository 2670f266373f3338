/*
 * Runs the sale screen at the end of a round. On init it finds its widgets, wires six buttons,
 * rolls the first of up to three random buyers and totals the round's cost. Before selling, the
 * player can step to the next buyer or upgrade to a perfect offer, through an ad or free for
 * beginners. Selling credits the offer, resets UIManager's per-round counters and shows the
 * profit. After that, the Three, Protected and NoThank buttons settle any bonus and return to
 * PanelMain.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace braneLia
{
    /// <summary>
    /// 展示买家
    /// </summary>
    public class PanelWin : BasePanel
    {
        /// <summary>
        /// Only sets the resource path; the GameObject is built later, when UIManager.__ShowPanel
        /// calls Create, which then runs __Init.
        /// </summary>
        public PanelWin() : base()
        {
            ABpath("Panel/PanelWin");

            Debug.Log("有到这************");
        }

        /// <summary>
        /// 卖按钮
        /// </summary>
        Button m_btnSeal;
        /// <summary>
        /// 下个按钮
        /// </summary>
        Button m_btnNext;
        /// <summary>
        /// 升级按钮
        /// </summary>
        Button m_btnToGreat;
        /// <summary>
        /// 新手提示
        /// </summary>
        Transform m_tranGreatBeginner;
        /// <summary>
        /// 奖励3倍收获按钮
        /// </summary>
        Button m_btnThree;
        /// <summary>
        /// 不用谢按钮
        /// </summary>
        Button m_btnNoThank;
        /// <summary>
        /// 保人按钮
        /// </summary>
        Button m_btnProtected;

        /// <summary>
        /// Offer markers switched by __SwitchJiaZi: index 0 is Perfect, 1 Satisfaction, 2 Normal, 3
        /// Disap and 4 Sale.
        /// </summary>
        Transform m_tranJia0;
        Transform m_tranJia1;
        Transform m_tranJia2;
        Transform m_tranJia3;
        Transform m_tranJia4;
        /// <summary>
        /// 出售款
        /// </summary>
        Text m_txtSale;
        /// <summary>
        /// 游戏所用花费
        /// </summary>
        int m_intGameExp;
        /// <summary>
        /// 游戏所有花费
        /// </summary>
        Text m_txtExpenditure;
        /// <summary>
        /// 买家页数
        /// </summary>
        Text m_txtPageNum;

        /// <summary>
        /// Price of the buyer on screen; every __RandomBuyer and __ToPerfectBuyer replace it, and
        /// __OnSeal credits it.
        /// </summary>
        int m_intResult;

        /// <summary>
        /// 盈利
        /// </summary>
        int m_intEarnings;


        RawImage m_rawMainPicture1;
        RawImage m_rawMainPicture2;

        GameObject m_objMainHouse;

        /// <summary>
        /// Buyers seen so far, starting at 1; __OnNext hides the Next button once this reaches 3.
        /// </summary>
        int m_intCurBuyer;

        /// <summary>
        /// Image number from the last roll, 1 to 4, kept so __ToPerfectBuyer loads the matching
        /// picture.
        /// </summary>
        int m_intCurBuyerIndex;

        protected override void __Init()
        {
            m_btnSeal = m_myGo.transform.Find("SelectBuyer/Bottom/Button1").GetComponent<Button>();
            m_btnNext = m_myGo.transform.Find("SelectBuyer/Bottom/Button2").GetComponent<Button>();
            m_btnToGreat = m_myGo.transform.Find("SelectBuyer/Bottom/Button3").GetComponent<Button>();
            m_tranGreatBeginner = m_myGo.transform.Find("SelectBuyer/Bottom/Button3/Beginner").transform;
            m_btnThree = m_myGo.transform.Find("SelectBuyer/Bottom/Button4").GetComponent<Button>();
            m_btnNoThank = m_myGo.transform.Find("SelectBuyer/Bottom/Button5").GetComponent<Button>();
            m_btnProtected = m_myGo.transform.Find("SelectBuyer/Bottom/Button6").GetComponent<Button>();
            m_tranJia0 = m_myGo.transform.Find("SelectBuyer/Middle/JiaZi/Perfect").transform;
            m_tranJia1 = m_myGo.transform.Find("SelectBuyer/Middle/JiaZi/Satisfaction").transform;
            m_tranJia2 = m_myGo.transform.Find("SelectBuyer/Middle/JiaZi/Normal").transform;
            m_tranJia3 = m_myGo.transform.Find("SelectBuyer/Middle/JiaZi/Disap").transform;
            m_tranJia4 = m_myGo.transform.Find("SelectBuyer/Middle/JiaZi/Sale").transform;
            m_txtSale = m_myGo.transform.Find("SelectBuyer/Bottom/Sale").GetComponent<Text>();
            m_txtExpenditure = m_myGo.transform.Find("SelectBuyer/Bottom/Expenditure").GetComponent<Text>();
            m_txtPageNum = m_myGo.transform.Find("SelectBuyer/Middle/Text").GetComponent<Text>();
            m_rawMainPicture1 = m_myGo.transform.Find("SelectBuyer/Middle/RawImage1").GetComponent<RawImage>();
            m_rawMainPicture2 = m_myGo.transform.Find("SelectBuyer/Middle/MainHouse/Mask/RawImage2").GetComponent<RawImage>();
            m_objMainHouse = m_myGo.transform.Find("SelectBuyer/Middle/MainHouse").gameObject;
            m_btnSeal.onClick.AddListener(__OnSeal);
            m_btnNext.onClick.AddListener(__OnNext);
            m_btnToGreat.onClick.AddListener(__OnToGreat);
            m_btnThree.onClick.AddListener(__OnThree);
            m_btnNoThank.onClick.AddListener(__OnNoThank);
            m_btnProtected.onClick.AddListener(__Protected);
            m_btnThree.gameObject.SetActive(false);
            m_btnNoThank.gameObject.SetActive(false);
            m_btnToGreat.gameObject.SetActive(true);
            m_txtSale.gameObject.SetActive(false);
            m_btnProtected.gameObject.SetActive(false);
            m_rawMainPicture1.gameObject.SetActive(true);

            m_objMainHouse.SetActive(false);

            m_tranGreatBeginner.gameObject.SetActive(MainManager.Instance.GetIsBeginner());

            m_intCurBuyer = 1;
            __RefreshNun();
            __RandomBuyer();

            __CountExp();

            // CheckBeginner(6) here pairs with CheckCloseBeginner(6) in __OnNext. Steps 7 and 8
            // pair the same way, across __OnNext/__OnToGreat and __SwitchProtectedCount/__OnThree.
            MainManager.Instance.CheckBeginner(6);
        }



        /// <summary>
        /// Shows a gold amount in the sale text: the offer before the sale, the profit after it.
        /// The cast drops the fraction toward zero, so 1234.9 is formatted as 1234.
        /// </summary>
        void __SealMoneyShow(float result)
        {
            m_txtSale.gameObject.SetActive(true);
            m_txtSale.text = UIManager.Instance.CountStringGold((int)result);
        }

        /// <summary>
        /// Runs after __OnSeal sets m_intEarnings. Beginners get an enabled Three button. Otherwise
        /// a loss shows Protected, while zero or a profit opens ad slot 2 and enables Three only if
        /// slot 6, which __OnThree opens, is ready.
        /// </summary>
        void __SwitchProtectedCount()
        {
            if (MainManager.Instance.GetIsBeginner())
            {
                MainManager.Instance.CheckBeginner(8);
                m_btnThree.gameObject.SetActive(true);
                m_btnThree.interactable = true;
            }
            else
            {
                if (m_intEarnings < 0)
                {
                    m_btnProtected.gameObject.SetActive(true);
                }
                else
                {
                    m_btnProtected.gameObject.SetActive(false);

                    welvabex.LyAds.openAd(Const.Instance.AdList[2]);

                    if (welvabex.LyAds.isAdReady(Const.Instance.AdList[6]))
                    {
                        m_btnThree.interactable = true;
                    }
                    else
                    {
                        m_btnThree.interactable = false;
                    }
                }
            }
        }

        //下个点击
        void __OnNext()
        {
            MainManager.Instance.CheckCloseBeginner(6);

            // Each click rolls a new buyer and replaces m_intResult; from 1, two clicks reach 3
            // and hide Next, capping the round at three buyers.
            m_intCurBuyer++;

            __RefreshNun();

            __RandomBuyer();

            if (m_intCurBuyer >= 3)
            {
                m_btnNext.gameObject.SetActive(false);
            }



            MainManager.Instance.PlayAudio(6, false);

            MainManager.Instance.CheckBeginner(7);
        }

        void __CountExp()
        {
            // Round cost is UIManager.GameExp plus the level's GetCustoms value, for example 400 +
            // 100 = 500; it is read only once, from __Init.
            m_intGameExp = UIManager.Instance.GameExp + NumericalValue.Instance.GetCustoms(MainManager.Instance.GetCurLevel());

            m_txtExpenditure.text = "花费:" + UIManager.Instance.CountStringGold(m_intGameExp);
        }


        //升级为优秀买家点击
        void __OnToGreat()
        {
            MainManager.Instance.CheckCloseBeginner(7);

            if (MainManager.Instance.GetIsBeginner())
            {
                __ToPerfectBuyer();
            }
            else
            {
                // The toast covers an ad that fails to open; closing without a reward leaves the
                // buyer unchanged, and only a rewarded close upgrades.
                welvabex.OpenAdResultCallback callback = (isSucces) =>
                {
                    if (!isSucces)
                    {
                        welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
                    }
                };
                welvabex.OnAdCloseCallback closeCallback = (isReward) =>
                {
                    if (isReward)
                    {
                        __ToPerfectBuyer();
                    }
                };

                welvabex.LyAds.openAd(Const.Instance.AdList[7], callback, closeCallback);
            }
        }

        //卖
        void __OnSeal()
        {
            m_btnSeal.gameObject.SetActive(false);

            m_btnNext.gameObject.SetActive(false);

            m_btnThree.gameObject.SetActive(true);

            m_btnToGreat.gameObject.SetActive(false);
            m_txtSale.gameObject.SetActive(true);
            m_txtExpenditure.gameObject.SetActive(false);
            m_rawMainPicture1.gameObject.SetActive(false);
            m_objMainHouse.SetActive(true);


            MainManager.Instance.GetWinPictrue(m_rawMainPicture2);

            MainManager.Instance.SaveSaleStatic();

            m_txtPageNum.text = "已出售";



            __SwitchJiaZi(4);

            // Per-round counters on UIManager go back to zero; UIManager.GameExp is left as it is,
            // and only the saved GameExp preference is cleared below.
            UIManager.Instance.GameProgress = 0;

            UIManager.Instance.TileSeeVedio = 0;

            UIManager.Instance.FurnitureAddition = 0;

            // The full offer, not the profit, is passed to IncomeExpenses.
            UIManager.Instance.IncomeExpenses(m_intResult);//计算收入

            PlayerPrefs.SetInt("GameExp", 0);//清除本次花费

            // Profit uses the cost captured by __CountExp, so clearing the preference above does
            // not change it. Offer 1000 with cost 400 gives 600; offer 300 with cost 500 gives
            // -200.
            m_intEarnings = m_intResult - m_intGameExp;//计算利润


            __SealMoneyShow(m_intEarnings);



            MainManager.Instance.DelayCall(2f, () =>
            {
                m_btnNoThank.gameObject.SetActive(true);
            });

            __SwitchProtectedCount();
        }

        //别谢了按钮
        void __OnNoThank()
        {
            // Hiding destroys this panel's GameObject and drops it from UIManager's cache, so a
            // later ShowPanel<PanelWin> builds a fresh one. pm is null if the returned panel is
            // not a PanelMain.
            UIManager.Instance.HidePanel<PanelWin>();
            UIManager.Instance.HidePanel<PanelGameSelect>();
            PanelMain pm = UIManager.Instance.ShowPanel<PanelMain>() as PanelMain;

            MainManager.Instance.RemoveAtAll();
            MainManager.Instance.RemoveAllTexture();

            if (pm != null)
            {

                pm.CheckIsOpenHB();
            }
        }

        /// <summary>
        /// Shown only outside beginner mode after a loss. A rewarded ad credits the size of the
        /// loss (earnings -200 credit 200), sets the sale text to 0 and closes the screen.
        /// </summary>
        void __Protected()
        {
            welvabex.OpenAdResultCallback callback = (isSucces) =>
            {
                if (!isSucces)
                {
                    welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
                }
            };
            welvabex.OnAdCloseCallback closeCallback = (isReward) =>
            {
                if (isReward)
                {
                    UIManager.Instance.IncomeExpenses(Mathf.Abs(m_intEarnings));//计算收入

                    m_txtSale.text = "0";

                    __OnNoThank();
                }
            };

            welvabex.LyAds.openAd(Const.Instance.AdList[8], callback, closeCallback);

        }

        void __OnThree()
        {
            // Beginners get the bonus directly; others must finish ad slot 6. The bonus is twice
            // the profit, on top of the offer __OnSeal already credited, so a profit of 600 adds
            // 1200.
            if (MainManager.Instance.GetIsBeginner())
            {
                UIManager.Instance.IncomeExpenses(m_intEarnings * 2);//计算收入

                __OnNoThank();

                MainManager.Instance.CheckCloseBeginner(8);
            }
            else
            {
                welvabex.OpenAdResultCallback callback = (isSucces) =>
                {
                    if (!isSucces)
                    {
                        welvabex.LyGames.showToast("暂无视频广告，请稍后再试");
                    }
                };
                welvabex.OnAdCloseCallback closeCallback = (isReward) =>
                {
                    if (isReward)
                    {
                        // After a rewarded ad, a profit of zero or less adds nothing, and the
                        // screen stays open.
                        if (m_intEarnings > 0)
                        {

                            UIManager.Instance.IncomeExpenses(m_intEarnings * 2);//计算收入

                            __OnNoThank();
                        }
                    }
                };

                welvabex.LyAds.openAd(Const.Instance.AdList[6], callback, closeCallback);
            }
        }

        void __RefreshNun()
        {
            if (m_txtPageNum != null)
            {
                m_txtPageNum.text = "买家" + m_intCurBuyer + "/" + 3;
            }

        }

        void __RandomBuyer()
        {
            //随机买家
            BuyerDate data = NumericalValue.Instance.GetResult();

            // The integer Random.Range excludes its upper bound, so the image number is 1 to 4.
            int buyerNum = Random.Range(1, 5);

            int curLevel = data.BuyerIndex;

            // BuyerIndex picks both the image variant and the marker. Image 3 with BuyerIndex 2
            // loads Buyer/Buyer3-2 and shows Normal; an index outside 0 to 4 shows no marker.
            Texture tex = Resources.Load("Buyer/Buyer" + buyerNum + "-" + curLevel) as Texture;
            m_rawMainPicture1.texture = tex;

            m_intCurBuyerIndex = buyerNum;
            __SwitchJiaZi(curLevel);//switch 加字样

            m_intResult = data.ResultMoney;
            __SealMoneyShow(m_intResult);
        }

        /// <summary>
        /// Makes the perfect offer final: the upgrade button stays visible but disabled and Next is
        /// hidden. It loads the -1 variant of the last image number and shows marker 0.
        /// </summary>
        void __ToPerfectBuyer()
        {

            m_btnToGreat.interactable = false;

            m_btnNext.gameObject.SetActive(false);

            int result = NumericalValue.Instance.GetPerfectResult();

            m_intResult = result;
            Texture tex = Resources.Load("Buyer/Buyer" + m_intCurBuyerIndex + "-1") as Texture;
            m_rawMainPicture1.texture = tex;

            __SwitchJiaZi(0);

            __SealMoneyShow(m_intResult);
        }

        void __SwitchJiaZi(int index)
        {
            m_tranJia0.gameObject.SetActive(false);
            m_tranJia1.gameObject.SetActive(false);
            m_tranJia2.gameObject.SetActive(false);
            m_tranJia3.gameObject.SetActive(false);
            m_tranJia4.gameObject.SetActive(false);


            m_tranJia0.gameObject.SetActive(index == 0);
            m_tranJia1.gameObject.SetActive(index == 1);
            m_tranJia2.gameObject.SetActive(index == 2);
            m_tranJia3.gameObject.SetActive(index == 3);
            m_tranJia4.gameObject.SetActive(index == 4);
        }

        protected override void __RemoveAtAll()
        {
        }
    }
}
