/*
 * Drives the main level-select screen: six level slots per page, paging, buying entry into a slot,
 * unlocking the next page, and side buttons for settings, time gold, feedback, promo apps and the
 * tixian and shuoming panels. The current page and the six-entry slot-state array live on
 * UIManager, so they outlast this panel. Each page's slot states are also saved to PlayerPrefs
 * under "SaleLevel" plus the page number. __Init looks up the UI objects, fills one CustomsDate
 * per slot, loads the last unlocked page and jumps to it. Every later page change goes through
 * __PageUpdate, which reloads slot states and refreshes texts, pictures and buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using welvabex;
using UnityEngine.Networking;

namespace braneLia
{
    public class PanelMain : BasePanel
    {
        /// <summary>
        /// Created and initialised in __Init; it supplies the house index for each level number and
        /// is told about page switches and unlocks.
        /// </summary>
        public InfiniteLevel inLevel;
        /// <summary>
        /// One entry per slot, index 0–5 matching the Middle/Customs1..6 children; refilled for the
        /// current page by __InitCurPage.
        /// </summary>
        private List<CustomsDate> m_listCustomsDate;
        /// <summary>
        /// Maps each slot button back to its 0-based slot index so the shared click handler knows
        /// which slot was pressed.
        /// </summary>
        Dictionary<Button, int> m_dicBtn;
        Button m_btnLast;
        Button m_btnNext;
        Button m_btnUnlockCustoms;
        Text m_txtUnlockCustoms;
        /// <summary>
        /// Unlock price for the next page, set by __CheckBtn only while the unlock button is
        /// visible and charged by __OnNextCustoms.
        /// </summary>
        int m_intUnlockMoney = 0;
        Button m_btnGoSetting;
        Button m_btnGetTimeMoney;
        Text m_txtLevelNum;
        Text m_txtMoney;
        Text m_txtNextMoney;

        /// <summary>
        /// Loaded from PlayerPrefs "LastCustoms" by __CheckCustoms; it decides where the Next and
        /// unlock buttons appear and where __JumpLatePage lands.
        /// </summary>
        int m_lastCustoms;//最后玩的关卡
        /// <summary>
        /// Kept on UIManager rather than here so the page survives closing and reopening this
        /// panel; 0-based, so page 0 holds levels 1–6.
        /// </summary>
        public int CurPage
        {
            get { return UIManager.Instance.MainPage; }
            set { UIManager.Instance.MainPage = value; }
        }
        /// <summary>
        /// Per-slot state for the current page, also held on UIManager: 0 lets the slot be bought,
        /// 1 shows the Sale object and disables the button, 2 means already bought and enters
        /// without charge.
        /// </summary>
        private int[] m_intsSale
        {
            get { return UIManager.Instance.MainSaleStatic; }
            set { UIManager.Instance.MainSaleStatic = value; }
        }

        /// <summary>
        /// Loading overlay, hidden by __GetCurPagePictureCount only when no pictures need
        /// rendering.
        /// </summary>
        GameObject m_tranLoading;
        public void GetCurPagePicture(int index)
        {
            __GetCurPagePicture(index);
        }

        public PanelMain()
        {
            ABpath("Panel/PanelMain");
        }

        /// <summary>
        /// Promo data for slots "1" and "2", fetched again by CheckSDKButtonStatus on init and
        /// after every promo click; a null value hides the matching button.
        /// </summary>
        IPromoteAppData iPromoteAppData_1;
        IPromoteAppData iPromoteAppData_2;
        Button promoBtn1;
        Button promoBtn2;
        Button feedBackBtn;

        protected override void __Init()
        {
            inLevel = new InfiniteLevel();
            inLevel.Init();
            // Loads slot states for whatever page UIManager already holds, so __InitCurPage and
            // __SwtchSale have data before any page jump.
            this.m_intsSale = __GetLevelSale();
            m_btnLast = m_myGo.transform.Find("Top/Page/Last").GetComponent<Button>();
            m_btnNext = m_myGo.transform.Find("Top/Page/Next").GetComponent<Button>();
            m_txtMoney = m_myGo.transform.Find("Top/Money/Text").GetComponent<Text>();
            m_txtLevelNum = m_myGo.transform.Find("Top/Page/Level").GetComponent<Text>();
            m_btnUnlockCustoms = m_myGo.transform.Find("Bottom/Next").GetComponent<Button>();
            m_txtUnlockCustoms = m_myGo.transform.Find("Bottom/Next/Text").GetComponent<Text>();
            m_txtNextMoney = m_myGo.transform.Find("Bottom/Next/Text").GetComponent<Text>();
            m_btnGoSetting = m_myGo.transform.Find("Top/GoSetting").GetComponent<Button>();
            m_btnGetTimeMoney = m_myGo.transform.Find("Bottom/GetTimeMoney").GetComponent<Button>();
            m_tranLoading = m_myGo.transform.Find("Loading").gameObject;
            promoBtn1 = m_myGo.transform.Find("promoBtn1").GetComponent<Button>();
            promoBtn2 = m_myGo.transform.Find("promoBtn2").GetComponent<Button>();
            feedBackBtn = m_myGo.transform.Find("Bottom/feedBackBtn").GetComponent<Button>();
            tixianBtn = m_myGo.transform.Find("tixianBtn").GetComponent<Button>();
            shuomingBtn = m_myGo.transform.Find("shuomingBtn").GetComponent<Button>();
            btn1 = m_myGo.transform.Find("Button1").GetComponent<Button>();
            btn2 = m_myGo.transform.Find("Button2").GetComponent<Button>();
            btn3 = m_myGo.transform.Find("Button3").GetComponent<Button>();
            btn1.onClick.AddListener(__Onbtn1);
            btn2.onClick.AddListener(__onbtn2);
            btn3.onClick.AddListener(__onbtn3);
            m_btnLast.onClick.AddListener(__OnLast);
            m_btnNext.onClick.AddListener(__OnNext);
            m_btnUnlockCustoms.onClick.AddListener(__OnNextCustoms);
            m_btnGoSetting.onClick.AddListener(__OnGoSetting);
            m_btnGetTimeMoney.onClick.AddListener(__GetTimeMoney);
            feedBackBtn.onClick.AddListener(__OpenPanelFeedBack);

            m_dicBtn = new Dictionary<Button, int>();
            m_listCustomsDate = new List<CustomsDate>();
            // Six slots per page; the transform names Customs1..6 are 1-based while the list and
            // map indexes are 0-based.
            for (int i = 0; i < 6; i++)
            {
                Transform m_tranCurPage = m_myGo.transform.Find("Middle/Customs" + (i + 1));
                Button btn = m_tranCurPage.transform.Find("Button").GetComponent<Button>();
                RawImage raw = m_tranCurPage.transform.Find("Button/RawImage").GetComponent<RawImage>();
                GameObject objSale = m_tranCurPage.Find("Sale").gameObject;
                Text txt = m_tranCurPage.Find("Button/Text").GetComponent<Text>();
                // btn is declared inside the loop, so each lambda captures its own button rather
                // than the last one.
                btn.onClick.AddListener(() =>
                {
                    __OnClickNum(btn);
                });
                CustomsDate date = new CustomsDate();
                date.money = 0;
                date.txtMoney = txt;
                date.raw = raw;
                date.btn = btn;
                date.objSale = objSale;
                m_listCustomsDate.Add(date);
                m_dicBtn.Add(btn, i);
            }
            // __CheckCustoms has to run before __JumpLatePage because the jump reads
            // m_lastCustoms, which stays 0 until loaded.
            __InitCurPage();
            __ShowLevel();
            __ShowMoney();
            __SwtchSale();
            __GetCurPagePictureCount();
            __CheckTimeMoney();
            __CheckCustoms();
            __CheckCustomsGameBtn();
            __JumpLatePage();

            // Paired with the unregister in __RemoveAtAll; the callback refreshes the money text.
            UIManager.Instance.RegisterMoneyChange(__MoneyChange);
            MainManager.Instance.PlayBGAudio(1);
            MainManager.Instance.CheckBeginner(0);
            __ReturnGameExp();

            // The opening ad is skipped while the beginner flow is active.
            if (!MainManager.Instance.GetIsBeginner())
            {
                LyAds.openAd(Const.Instance.AdList[0]);
            }
            CheckSDKButtonStatus();
            // After open() the promo data is fetched again so the button's visibility and icon
            // follow the new state.
            promoBtn1.onClick.AddListener(() =>
            {
                Dictionary<string, string> eventProperty = new Dictionary<string, string>();
                if (iPromoteAppData_1.open())
                {
                    eventProperty.Add("success", "1");
                }
                else
                {
                    eventProperty.Add("success", "0");
                }
                CheckSDKButtonStatus();
            });
            promoBtn2.onClick.AddListener(() =>
            {
                Dictionary<string, string> eventProperty = new Dictionary<string, string>();
                if (iPromoteAppData_2.open())
                {
                    eventProperty.Add("success", "1");
                }
                else
                {
                    eventProperty.Add("success", "0");
                }
                CheckSDKButtonStatus();
            });

            #region 自开红包
            tixianBtn.onClick.AddListener(() => {
                UIManager.Instance.ShowPanel<PanelTiXian>();
            });
            shuomingBtn.onClick.AddListener(() => {
                UIManager.Instance.ShowPanel<PanelShuoMing>();
            });
            #endregion
        }

        /// <summary>
        /// 初始化关卡界面
        /// </summary>
        void __InitCurPage()
        {
            // Level numbers run across pages: with CurPage 2, slot i gets level i + 1 + 12, so the
            // page shows levels 13–18.
            for (int i = 0; i < 6; i++)
            {
                int guan = i + 1 + CurPage * 6;
                m_listCustomsDate[i].money = NumericalValue.Instance.GetCustoms(guan);
                m_listCustomsDate[i].txtMoney.text = UIManager.Instance.CountStringGold(m_listCustomsDate[i].money) + "";
                m_listCustomsDate[i].houseIndex = this.inLevel.GetHouse(guan);
                MainManager.Instance.GetPictrue(m_listCustomsDate[i].houseIndex, m_listCustomsDate[i].raw);
                // A bought slot shows a fixed label in place of its price.
                if (m_intsSale[i] == 2) m_listCustomsDate[i].txtMoney.text = "已购买";
            }
        }

        /// <summary>
        /// 点击关卡图标
        /// </summary>
        /// <param name="btn"></param>
        void __OnClickNum(Button btn)
        {
            // Prices are stored positive and passed negated, so IncomeExpenses is asked to take
            // money away; a bought slot (state 2) short-circuits and enters without charging.
            int index = m_dicBtn[btn];
            int money = -m_listCustomsDate[index].money;
            if (m_intsSale[index] == 2 || UIManager.Instance.IncomeExpenses(money))
            {
                // The state is set to 2 before entering, and __WriteLevelSale then saves it under
                // the current page key.
                m_intsSale[index] = 2;
                int houseIndex = m_listCustomsDate[index].houseIndex;
                // Same level formula as __InitCurPage: slot index 2 on page 1 is level 2 + 1 + 6 =
                // 9.
                int guan = m_dicBtn[btn] + 1 + CurPage * 6;
                MainManager.Instance.CheckCloseBeginner(0);
                MainManager.Instance.EnterGame(guan, houseIndex);
                __WriteLevelSale();
            }
            else
            {
                __GetTimeMoney();//钱不够给他获取时间金币的界面
            }
        }

        protected override void __RemoveAtAll()
        {
            UIManager.Instance.UnregisterMoneyChange(__MoneyChange);
        }

        void __OnLast()
        {
            // Page 0 is the floor; __CheckBtn also hides the Last button there.
            if (CurPage > 0)
            {
                CurPage--;
                __PageUpdate();
            }
        }

        void __OnNext()
        {
            // No upper bound here; the Next button is shown only while CurPage is below
            // m_lastCustoms.
            CurPage++;
            __PageUpdate();
        }

        /// <summary>
        /// 跳转到没解锁的关卡
        /// </summary>
        void __JumpLatePage()
        {
            // Only jumps when the page is still 0, so a page kept on UIManager from an earlier
            // visit is not overridden; the page is refreshed either way.
            if (CurPage == 0)
                CurPage = m_lastCustoms;
            __PageUpdate();
        }

        /// <summary>
        /// Slot states are reloaded first because every later step reads m_intsSale for the new
        /// page; inLevel is switched before __InitCurPage asks it for house indexes.
        /// </summary>
        void __PageUpdate()
        {
            m_intsSale = __GetLevelSale();
            __ShowLevel();
            this.inLevel.SwitchCustoms(CurPage);
            __InitCurPage();
            __SwtchSale();
            __CheckBtn();
            __CheckCustomsGameBtn();
            // Frees assets no longer referenced after the six slot pictures are swapped.
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// 开关等售罄物体显示
        /// </summary>
        void __SwtchSale()
        {
            // Only state 1 shows the Sale object and disables the button, so such a slot cannot
            // reach __OnClickNum; states 0 and 2 stay clickable.
            for (int i = 0; i < m_intsSale.Length; i++)
            {
                m_listCustomsDate[i].objSale.SetActive(m_intsSale[i] == 1);
                m_listCustomsDate[i].btn.enabled = m_intsSale[i] == 2 || m_intsSale[i] == 0;
            }
        }

        /// <summary>
        /// 显示关卡
        /// </summary>
        void __ShowLevel()
        {
            // Two-digit display of the 1-based page: CurPage 0 shows "01", 8 shows "09", 9 shows
            // "10".
            m_txtLevelNum.text = CurPage < 9 ? "0" + (CurPage + 1).ToString() : (CurPage + 1).ToString();
        }

        void __ShowMoney()
        {
            m_txtMoney.text = UIManager.Instance.GetStrGold();
        }

        /// <summary>
        /// Each saved character is one slot's state: "020100" becomes {0,2,0,1,0,0}; a non-digit
        /// parses to 0, and any string not exactly six long, a missing key included, gives six
        /// zeros.
        /// </summary>
        int[] __GetLevelSale()
        {
            string m_strLevelSale = PlayerPrefs.GetString("SaleLevel" + CurPage);
            if (m_strLevelSale.Length == 6)
            {
                return new int[] { StrToInt(m_strLevelSale[0].ToString()), StrToInt(m_strLevelSale[1].ToString()), StrToInt(m_strLevelSale[2].ToString()), StrToInt(m_strLevelSale[3].ToString()),
                                   StrToInt(m_strLevelSale[4].ToString()), StrToInt(m_strLevelSale[5].ToString()) };
            }
            else
            {
                return new int[6];
            }
        }

        void __WriteLevelSale()
        {
            // Plain concatenation, so states must stay single digits to read back; a value of 10
            // or more makes the string longer than six and __GetLevelSale then returns all zeros.
            string str = m_intsSale[0] + "" + m_intsSale[1] + "" + m_intsSale[2] + "" + m_intsSale[3] + "" + m_intsSale[4] + "" + m_intsSale[5];
            PlayerPrefs.SetString("SaleLevel" + CurPage, str);
        }

        int StrToInt(string str)
        {
            int number = 0;
            // TryParse leaves 0 on failure, so bad input reads as state 0.
            int.TryParse(str, out number);
            return number;
        }

        void __OnGoSetting()
        {
            UIManager.Instance.ShowPanel<PanelSetting>();
        }

        /// <summary>
        /// Renders the house pictures from slot index up to slot 6 by recursion, one instantiate,
        /// save and destroy per slot; the saved number is 0-based across pages, so on page 1
        /// indexes 1..6 save 6..11.
        /// </summary>
        public void __GetCurPagePicture(int index)
        {
            int guan = CurPage * 6 + index - 1;
            Transform tran = __CreateHouse(index);
            MainManager.Instance.SavePictrue(guan);
            MainManager.Instance.DestroyObj(tran.gameObject);
            if (index < 6)
                __GetCurPagePicture(index + 1);
        }

        Transform __CreateHouse(int index)
        {
            // Loads House/House plus the slot index from Resources and places it at the origin,
            // turned 135 degrees about Y, before the picture is saved.
            return (UnityEngine.Object.Instantiate(Resources.Load("House/House" + index), Vector3.zero, Quaternion.Euler(new Vector3(0, 135, 0))) as GameObject).transform;
        }

        /// <summary>
        /// Pictures are rendered from slot 1 when no states are loaded, or on page 0 when no slot
        /// is in state 1; those cases return before the loading overlay is touched, otherwise the
        /// overlay is hidden.
        /// </summary>
        void __GetCurPagePictureCount()
        {
            if (m_intsSale == null || m_intsSale.Length == 0)
            {
                __GetCurPagePicture(1);
                return;
            }
            else
            {
                bool isCan = false;
                for (int i = 0; i < m_intsSale.Length; i++)
                {
                    if (m_intsSale[i] == 1)
                    {
                        isCan = true;
                    }
                }

                if (!isCan && CurPage == 0)
                {
                    __GetCurPagePicture(1);
                    return;
                }
            }

            if (m_tranLoading.activeSelf)
                m_tranLoading.SetActive(false);
        }

        void __OnNextCustoms()
        {
            // Reachable only while the unlock button is visible, that is when CurPage equals
            // m_lastCustoms; on success it moves to the next page and stores it as "LastCustoms".
            if (UIManager.Instance.IncomeExpenses(-m_intUnlockMoney))
            {
                // The price is no game spending, so the next start does not pay it back.
                UIManager.Instance.GameExp = 0;
                PlayerPrefs.SetInt("GameExp", 0);
                // Unlocks the page that __OnNext moves to next.
                inLevel.UnlockCustoms(CurPage + 1);
                __OnNext();
                // Renders pictures for the new page, since __OnNext has already changed CurPage.
                __GetCurPagePicture(1);
                PlayerPrefs.SetInt("LastCustoms", CurPage);
                // __PageUpdate inside __OnNext checked buttons against the old m_lastCustoms;
                // reloading it here shows the unlock button on the new page and hides Next.
                __CheckCustoms();
            }
            else
            {
                // Not enough gold opens the time-gold panel, as in __OnClickNum.
                __GetTimeMoney();
            }
        }

        void __CheckTimeMoney()
        {
            // Written once: the current time is stored only when the key is empty, in invariant
            // culture so it reads back the same under any locale.
            if (string.IsNullOrEmpty(PlayerPrefs.GetString("GetTimeMoney")))
            {
                PlayerPrefs.SetString("GetTimeMoney", DateTime.Now.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        void __GetTimeMoney()
        {
            UIManager.Instance.ShowPanel<PanelTimeGold>();
        }

        void __MoneyChange(string str)
        {
            // Receives the gold string already formatted by UIManager.
            m_txtMoney.text = str;
            __CheckCustomsGameBtn();
            __CheckBtnInvoke();
        }

        void __CheckCustoms()
        {
            m_lastCustoms = PlayerPrefs.GetInt("LastCustoms");
            __CheckBtn();
        }

        void __CheckBtnInvoke()
        {
        }

        void __CheckBtn()
        {
            // The unlock button appears only on the page equal to m_lastCustoms, Next only below
            // it and Last on every page but 0; e.g. with m_lastCustoms 3, page 3 shows Last and
            // unlock, page 1 shows Last and Next.
            m_btnUnlockCustoms.gameObject.SetActive(CurPage == m_lastCustoms);
            if (m_btnUnlockCustoms.gameObject.activeSelf)
            {
                // Price is looked up by the current page and kept in m_intUnlockMoney for
                // __OnNextCustoms.
                m_intUnlockMoney = NumericalValue.Instance.GetUnlockCustoms(CurPage);
                m_txtUnlockCustoms.text = UIManager.Instance.CountStringGold(m_intUnlockMoney) + "";
            }
            m_btnNext.gameObject.SetActive(CurPage < m_lastCustoms);
            m_btnLast.gameObject.SetActive(CurPage != 0);
        }

        void __CheckCustomsGameBtn()
        {
        }
        Button btn1;
        Button btn2;
        Button btn3;
        #region test2
        /// <summary>
        /// Debug reset: writes empty slot states for pages 0–6, zeroes the last page and money, and
        /// sets the beginner flag in PlayerPrefs; the open panel is not refreshed.
        /// </summary>
        private void __Onbtn1()
        {
            PlayerPrefs.SetString("SaleLevel0", "000000");
            PlayerPrefs.SetString("SaleLevel1", "000000");
            PlayerPrefs.SetString("SaleLevel2", "000000");
            PlayerPrefs.SetString("SaleLevel3", "000000");
            PlayerPrefs.SetString("SaleLevel4", "000000");
            PlayerPrefs.SetString("SaleLevel5", "000000");
            PlayerPrefs.SetString("SaleLevel6", "000000");
            PlayerPrefs.SetString("FristPage", "");
            PlayerPrefs.SetInt("LastCustoms", 0);
            PlayerPrefs.SetInt("MyMoney", 0);
            PlayerPrefs.SetString("Beginner", "true");
        }

        void __onbtn2()
        {
            // Adds 1000 gold for testing; __onbtn3 asks to take 1000 away.
            UIManager.Instance.IncomeExpenses(1000);
        }

        void __onbtn3()
        {
            UIManager.Instance.IncomeExpenses(-1000);
        }
        #endregion

        //返还多余游戏金
        private void __ReturnGameExp()
        {
            // The key is zeroed before crediting, so a later call finds 0 and credits nothing
            // again.
            int gameExp = PlayerPrefs.GetInt("GameExp");
            PlayerPrefs.SetInt("GameExp", 0);
            UIManager.Instance.IncomeExpenses(gameExp);
        }
        /// <summary>
        /// A promo button is shown, and its icon loaded by a coroutine, only when its fetched data
        /// is non-null.
        /// </summary>
        private void CheckSDKButtonStatus()
        {
            iPromoteAppData_1 = LyGames.fetchPromoteAppData("1");
            iPromoteAppData_2 = LyGames.fetchPromoteAppData("2");
            if (iPromoteAppData_1 != null)
            {
                promoBtn1.gameObject.SetActive(true);
                string icon1 = iPromoteAppData_1.getIconPath();
                MainManager.Instance.StartSDKCoroutine(promoBtn1, icon1);
            }
            else
            {
                promoBtn1.gameObject.SetActive(false);
            }

            if (iPromoteAppData_2 != null)
            {
                promoBtn2.gameObject.SetActive(true);
                string icon2 = iPromoteAppData_2.getIconPath();
                MainManager.Instance.StartSDKCoroutine(promoBtn2, icon2);
            }
            else
            {
                promoBtn2.gameObject.SetActive(false);
            }
        }

        // 意见反馈按钮回调
        private void __OpenPanelFeedBack()
        {
            UIManager.Instance.ShowPanel<PanelFeedback>();
        }
        /// <summary>
        /// Per-slot UI references plus the price and house index of the level currently in that
        /// slot.
        /// </summary>
        private class CustomsDate
        {
            public Button btn;
            public RawImage raw;
            public int money;
            public Text txtMoney;
            public GameObject objSale;
            public int houseIndex;
        }

        #region 自开红包
        Button tixianBtn;//体现入口按钮
        Button shuomingBtn;//说明副本按钮

        //检测是否开启了红包
        public void CheckIsOpenHB()
        {
            _CheckIsOpenHB();
        }
        private void _CheckIsOpenHB()
        {

            Debug.Log(1111111);

            // Nothing happens if either button is not yet assigned by __Init.
            if (tixianBtn != null && shuomingBtn != null)
            {
                // A missing "HongBao_isOpen" key reads as 0 and hides both buttons.
                if (PlayerPrefs.GetInt("HongBao_isOpen") == 0)
                {
                    tixianBtn.gameObject.SetActive(false);
                    shuomingBtn.gameObject.SetActive(false);
                }
                else
                {
                    tixianBtn.gameObject.SetActive(true);
                    shuomingBtn.gameObject.SetActive(true);
                    // PanelRedEnvelope opens only when "HongBao_currentMoney" is below 17,
                    // "HongBao_isXinRen" is 1 and the ad at AdList[9] is ready; "HongBao_isGame"
                    // is set to 0 first.
                    if (PlayerPrefs.GetFloat("HongBao_currentMoney") < 17)
                    {
                        if (PlayerPrefs.GetInt("HongBao_isXinRen") == 1)
                        {
                            //判断是否有广告
                            if (LyAds.isAdReady(Const.Instance.AdList[9]))
                            {
                                PlayerPrefs.SetInt("HongBao_isGame", 0);
                                UIManager.Instance.ShowPanel<PanelRedEnvelope>();
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
