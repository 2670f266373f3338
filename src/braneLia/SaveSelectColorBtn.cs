/*
 * Backs one toggle in a colour list. Switching it on applies texRealGround or texRealWall through
 * MainManager, depending on the current handle type. MyIndex sets the price rule: 5 and 6 cost
 * gold once, 7 and 8 need a rewarded ad outside beginner mode, and every other index is free.
 * Start wires the toggle, subscribes to money changes and shows the preview texture for the
 * current handle type.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace braneLia
{
    /// <summary>
    /// 辅助选色管理
    /// </summary>
    public class SaveSelectColorBtn : MonoBehaviour
    {

        public RawImage m_raw;//显示的图片

        public Texture texRealGround;//实际使用的图片
        public Texture texRealWall;//实际使用的图片

        public int MyIndex;

        /// <summary>
        /// 前端显示的图片
        /// </summary>
        public Texture texUIGround;
        public Texture texUIWall;

        Text m_txt;

        Toggle m_tog;

        /// <summary>
        /// Set on the first switch-on of entries 5 and 6, so later switch-ons are not charged
        /// again.
        /// </summary>
        bool m_visited = false;//是否已经到过这个颜色

        int m_exp;

        Button m_btn;



        GameObject m_free;



        public void SetData()
        {
            __SetData();
        }


        void Start()
        {
            transform.GetComponent<Toggle>().onValueChanged.AddListener(__MyColor);

            // Only entries 5 and 6 look up the price text, Free marker and toggle, so
            // __MoneyChange and __CheckBtn touch them only for these indices.
            if (MyIndex == 5 || MyIndex == 6)
            {
                m_txt = transform.Find("Button/Text").GetComponent<Text>();

                m_tog = transform.GetComponent<Toggle>();

                m_btn = transform.Find("Button").GetComponent<Button>();

                m_free = transform.Find("Button/Free").gameObject;

                __CheckBtn();
            }
            else if (MyIndex == 7 || MyIndex == 8)
            {
                m_btn = transform.Find("Button").GetComponent<Button>();

                // Beginners see no ad button, and __MyColor treats a hidden button as unlocked.
                if (MainManager.Instance.GetIsBeginner())
                {
                    m_btn.gameObject.SetActive(false);
                }
            }


            UIManager.Instance.RegisterMoneyChange(__MoneyChange);

            m_raw = transform.Find("Mask/Image").GetComponent<RawImage>();
            __ShowColorImage();
        }

        /// <summary>
        /// Shows the Free marker and hides the price while gold is below the level's tile price,
        /// and reverses this once gold is enough. The toggle's interactable state is set only in
        /// __CheckBtn.
        /// </summary>
        void __MoneyChange(string obj)
        {
            if (MyIndex == 5 || MyIndex == 6)
            {
                if (m_free)
                {
                    bool bo = UIManager.Instance.GetGold() < NumericalValue.Instance.GetTileNum(MainManager.Instance.GetCurLevel());
                    if (m_free.activeSelf != bo)
                    {
                        m_free.SetActive(bo);
                    }

                    if (m_txt.gameObject.activeSelf == bo)
                    {
                        m_txt.gameObject.SetActive(!bo);
                    }
                }
            }
        }

        void __CheckBtn()
        {
            m_exp = NumericalValue.Instance.GetTileNum(MainManager.Instance.GetCurLevel());
            m_txt.text = m_exp.ToString();

            // For example, gold 80 against a price of 100 locks the toggle.
            m_tog.interactable = UIManager.Instance.GetGold() >= m_exp;
        }


        /// <summary>
        /// Reacts only to switching on. Gold entries charge once, guarded by m_visited; if
        /// IncomeExpenses reports failure, the ad is offered instead. ToggleIsOn runs after either
        /// path.
        /// </summary>
        void __MyColor(bool bo)
        {
            if (bo)
            {
                if (MyIndex == 5 || MyIndex == 6)
                {
                    if (!m_visited)
                    {
                        // The price is passed negated, as a charge of m_exp gold.
                        if (!UIManager.Instance.IncomeExpenses(-m_exp))
                        {
                            ToAdvertising();
                        }
                    }

                    m_btn.gameObject.SetActive(false);
                    m_visited = true;

                    ToggleIsOn();
                }
                else if (MyIndex == 7 || MyIndex == 8)
                {
                    // For 7 and 8, the button's active state serves as the unlock flag: once an ad
                    // reward or beginner mode hides it, later switch-ons apply the colour
                    // directly.
                    if (MainManager.Instance.GetIsBeginner() || !m_btn.gameObject.activeSelf)
                    {
                        m_btn.gameObject.SetActive(false);
                        ToggleIsOn();
                    }
                    else
                    {
                        ToAdvertising();
                    }
                }
                else
                {
                    ToggleIsOn();
                }
            }
        }

        /// <summary>
        /// Handle types other than ClearGround2 and RepairStep3 apply nothing.
        /// </summary>
        void ToggleIsOn()
        {
            if (MainManager.Instance.GetCurHandleType() == HandleType.ClearGround2)
            {
                MainManager.Instance.SetClearGroundTargetTex(texRealGround,false);

            }
            else if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep3)
            {
                MainManager.Instance.SetBrushWallTargetTex(texRealWall);
            }
        }

        /// <summary>
        /// Lets code outside the toggle apply this entry as if it had been switched on.
        /// </summary>
        void __SetData()
        {
            __MyColor(true);
        }


        /// <summary>
        /// Falls back to a direct Image child when m_raw is unset; the preview follows the same two
        /// handle types as ToggleIsOn.
        /// </summary>
        void __ShowColorImage()
        {
            if (m_raw == null)
            {
                m_raw = transform.Find("Image").GetComponent<RawImage>();
            }

            if (MainManager.Instance.GetCurHandleType() == HandleType.ClearGround2)
            {
                m_raw.texture = texUIGround;
            }
            else if (MainManager.Instance.GetCurHandleType() == HandleType.RepairStep3)
            {
                m_raw.texture = texUIWall;
            }
        }

        void ToAdvertising()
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
                    // A reward adds one to UIManager.TileSeeVedio, which PanelWin.__OnSeal resets
                    // to zero, then unlocks and applies the colour.
                    UIManager.Instance.TileSeeVedio++;

                    m_btn.gameObject.SetActive(false);
                    ToggleIsOn();
                }
            };

            welvabex.LyAds.openAd(Const.Instance.AdList[4], callback, closeCallback);
        }

    }
}
