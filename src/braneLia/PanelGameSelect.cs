/*
 * Drives a UI panel in two phases: first it places one clickable marker per GamePointType over the
 * screen position of its target, then, once ShowBottom receives a placed-object record, it shows a
 * three-tier bottom bar whose prices come from NumericalValue's furniture figure. Tier 1 costs
 * that figure and tier 2 twice it. Each of those is paid from gold, or unlocked by a rewarded ad
 * when gold is short and its Free badge is up. Tier 3 needs an ad except in beginner mode. Every
 * successful choice calls PlaceObjHandle, hides the bar, calls PlaceComplete and may add a bonus
 * to FurnitureAddition. The panel must be built through __CreateMyself before other calls, since
 * __Init looks up every child the rest uses.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using welvabex;
using System;
//开始游戏界面
namespace braneLia{
public class PanelGameSelect:BasePanel
{
    private Transform m_goGroup;
    /// <summary>
    /// m_list and m_btnDataList are filled together by __CreateGamePoint, so index i in both refers
    /// to the same marker; both are created anew by __ShowGamePoint and are null before it.
    /// </summary>
    private List<GameObject> m_list;
    private List<GameSelectButton> m_btnDataList;//转换操作类
    private Transform m_tranBottom;//底部栏
    /// <summary>
    /// Three entries built in __Init from Bottom/Button1..3, index 0 being Button1; RefreshBtnShow,
    /// RefreshRawShow and the click handlers address them by fixed index.
    /// </summary>
    private List<BottomBtn> listBtn;
    private Button m_btnComplete;
    private Text m_txtPanelGold;
    private List<int> m_listInit;
    private Button m_btnBreak;
    /// <summary>
    /// Set only by __ShowBottom with non-null data; the click handlers and the ad callbacks read
    /// this field when they run, so they act on the record from the latest ShowBottom.
    /// </summary>
    private SvaePlaceObjInfo m_PlaceObjInfo;
    //评价回话框
    private GameObject m_goPingJia1;
    private GameObject m_goPingJia2;
    private GameObject m_goPingJia3;
    private GameObject m_goPingJia4;
    private GameObject m_goPingJia5;
    //构造函数
    public PanelGameSelect()
    {
        ABpath("Panel/PanelGameSelect");
    }
    //创建游戏选择许愿池
    public void GreateGamePoint(List<GamePointType> list)
    {
        __ShowGamePoint(list);
    }
    public void ShowBottom(SvaePlaceObjInfo data)
    {
        __ShowBottom(data);
    }
    public void HideBottom()
    {
        __HideBottom();
    }
    public void RemoveGamePoint()
    {
        __RemoveGamePoint();
    }
    public void ShowPingJia()
    {
        __ShowPingJia();
    }
    public void ShowComPingJia()
    {
        __ShowComPingJia();
    }
    public List<GameObject> GetGamePointList()
    {
        return __GetGamePointList();
    }
    //关闭当前界面，但不删除
    protected override void __RemoveAtAll()
    {
        __RemoveGamePoint();
        // Pairs with RegisterMoneyChange in __Init, so the panel stops updating its gold text
        // after removal.
        UIManager.Instance.UnregisterMoneyChange(__MoneyChange);
    }
    //删除GamePoint
    private void __RemoveGamePoint()
    {
        if(null != m_list)
        {
            for(int i = 0 ; i < m_list.Count ; i ++)
            {
                GameObject.Destroy(m_list[i]);
                // Entries are nulled rather than removed, so m_list keeps its count with null
                // slots and GetGamePointList returns that list until __ShowGamePoint replaces it.
                m_list[i] = null;
            }
        }
        if(null != m_btnDataList && m_btnDataList.Count > 0)
        {
            for(int i = 0 ; i < m_btnDataList.Count ; i ++)
            {
                m_btnDataList[i].m_img = null;
            }
        }
        // With this null, __CreateGamePoint cannot run again until __ShowGamePoint makes new
        // lists.
        m_btnDataList = null;
    }
    //在当前类中加载自己，与其他界面交互,Set the name of the panel
    protected override void __CreateMyself(string str,panelLevel level)
    {
        // The panel object is built once; later calls reuse m_myGo and skip __Init, so listeners
        // are not added a second time.
        if(m_myGo == null)
        {
            m_myGo = UIManager.Instance.CreatePanel(str,level);
            __Init();
        }
    }
    //初始化
    protected override void __Init()
    {
        m_goGroup = m_myGo.transform.Find("GameGround");
        m_tranBottom = m_myGo.transform.Find("Bottom");
        // The bar starts hidden; only __ShowBottom with non-null data turns it on.
        m_tranBottom.gameObject.SetActive(false);
        listBtn = new List<BottomBtn>();
        // Each i in 1..3 maps to the pair ButtonN (paid or free choice, with price text and Free
        // badge) and ButtonNR (pre handler, whose RawImage shows the record's texture and whose
        // Addition text shows the bonus).
        for(int i = 1 ; i <= 3 ; i ++)
        {
            BottomBtn btn = new BottomBtn();
            btn.btn = m_myGo.transform.Find("Bottom/Button"+i).GetComponent<Button>();
            btn.btnPre = m_myGo.transform.Find("Bottom/Button"+i+"R").GetComponent<Button>();
            btn.raw = m_myGo.transform.Find("Bottom/Button"+i+"R/Mask/RawImage").GetComponent<RawImage>();
            btn.money = m_myGo.transform.Find("Bottom/Button"+i+"/Text").GetComponent<Text>();
            btn.addition = m_myGo.transform.Find("Bottom/Button"+i+"R/Addition").GetComponent<Text>();
            btn.free = m_myGo.transform.Find("Bottom/Button"+i+"/Free").gameObject;
            listBtn.Add(btn);
        }
        listBtn[0].btn.onClick.AddListener(__OnButton1);
        listBtn[1].btn.onClick.AddListener(__OnButton2);
        listBtn[2].btn.onClick.AddListener(__OnButton3);
        listBtn[0].btnPre.onClick.AddListener(__OnButtonPre1);
        listBtn[1].btnPre.onClick.AddListener(__OnButtonPre2);
        listBtn[2].btnPre.onClick.AddListener(__OnButtonPre3);
        m_btnBreak = m_myGo.transform.Find("Break").GetComponent<Button>();
        m_btnBreak.onClick.AddListener(__OnBreak);
        m_btnComplete = m_myGo.transform.Find("Bottom/BtnComplete").GetComponent<Button>();
        m_btnComplete.onClick.AddListener(__OnComplete);
        m_txtPanelGold = m_myGo.transform.Find("Gold/Text").GetComponent<Text>();
        //评价
        m_goPingJia1 = m_myGo.transform.Find("Pingjia/Image1").gameObject;
        m_goPingJia2 = m_myGo.transform.Find("Pingjia/Image2").gameObject;
        m_goPingJia3 = m_myGo.transform.Find("Pingjia/Image3").gameObject;
        m_goPingJia4 = m_myGo.transform.Find("Pingjia/Image4").gameObject;
        m_goPingJia5 = m_myGo.transform.Find("Pingjia/Image5").gameObject;
        MainManager.Instance.PlayBGAudio(0);
        // Registered here and removed in __RemoveAtAll; because __MoneyChange also reruns
        // RefreshBtnShow, the Free badges follow gold changes while the panel lives.
        UIManager.Instance.RegisterMoneyChange(__MoneyChange);
        m_txtPanelGold.text = UIManager.Instance.GetStrGold();
        __ClosePingJia();
        if(!MainManager.Instance.GetIsBeginner())
        {
            LyAds.openAd(Const.Instance.AdList[0]);
        }
    }
    //money业务变更
    private void __MoneyChange(string money)
    {
        m_txtPanelGold.text = money;
        // RefreshBtnShow reads listBtn, so this handler depends on __Init having run before the
        // first money change arrives.
        RefreshBtnShow();
    }
    //创建一个游戏入口
    private void __CreateGamePoint(GamePointType target)
    {
        GameObject obj = UIManager.Instance.CreateObj("Panel/GameSelectPoint",m_goGroup);
        Vector3 pos = Camera.main.WorldToViewportPoint(target.target.position);
        // Viewport coordinates run 0..1 from the bottom-left; subtracting 0.5 and scaling by the
        // screen size gives a pixel offset from the centre, e.g. viewport (0.75, 0.5) on a
        // 1920x1080 screen gives (480, 0), which becomes the marker's local position under
        // GameGround.
        obj.transform.localPosition = new Vector2((pos.x-0.5f)*Screen.width,(pos.y-0.5f)*Screen.height);
        GameSelectButton btn = new GameSelectButton();
        btn.SetButton(obj,target);
        m_btnDataList.Add(btn);
        m_list.Add(obj);
    }
    //展示游戏入口
    private void __ShowGamePoint(List<GamePointType> list)
    {
        // Fresh lists are made even when list is null, so a null or empty input leaves empty lists
        // rather than null ones.
        m_list = new List<GameObject>();
        m_btnDataList = new List<GameSelectButton>();
        if(list != null)
        {   
            for(int i = 0 ; i < list.Count ; i ++)
            {
                __CreateGamePoint(list[i]);
            }
        }
        MainManager.Instance.CheckBeginner(1);
        // The extra beginner check runs only when the first entry's Handle is PlaceObj; later
        // entries are not examined.
        if(list != null && list.Count > 0 && list[0].Handle == HandleType.PlaceObj)
        {
            MainManager.Instance.CheckBeginner(4);
        }
    }
    //展示底部操作条
    private void __ShowBottom(SvaePlaceObjInfo data)
    {
        // A null record leaves the bar and m_PlaceObjInfo unchanged.
        if(data != null)
        {
            m_PlaceObjInfo = data;
            m_tranBottom.gameObject.SetActive(true);
            RefreshBtnShow();
            RefreshRawShow(data);
            RefreshRawShow();
            LyAds.closeAllBannerAd();
            MainManager.Instance.CheckBeginner(5);
        }
    }
    //刷新增加价格 +1.2f +3f +6f
    private void RefreshRawShow()
    {
        // The labels show the bonus each tier adds to FurnitureAddition: with a furniture value of
        // 1000 they read +1200, +3000 and +6000, matching 1000*1.2 in __OnButton1, (1000*2)*1.5 in
        // __OnButton2 and (1000*2)*3 in __OnButton3; the int cast truncates, e.g. 7*1.2=8.4 gives
        // 8.
        int NUM = NumericalValue.Instance.GetFurniture();
        //增加倍数
        listBtn[0].addition.text = "+"+UIManager.Instance.CountStringGold((int)(NUM * 1.2f));
        listBtn[1].addition.text = "+"+UIManager.Instance.CountStringGold((int)(NUM * 3f));
        listBtn[2].addition.text = "+"+UIManager.Instance.CountStringGold((int)(NUM * 6f));
    }
    //刷新物品图片
    private void RefreshRawShow(SvaePlaceObjInfo data)
    {
        listBtn[0].raw.texture = data.tex1;
        listBtn[1].raw.texture = data.tex2;
        listBtn[2].raw.texture = data.tex3;
    }
    //刷新按钮显示逻辑
    private void RefreshBtnShow()
    {
        int NUM = NumericalValue.Instance.GetFurniture();
        // Tier 1 costs NUM and tier 2 twice NUM; tier 3 gets no price label here.
        int price = NUM * 2;
        listBtn[0].money.text = UIManager.Instance.CountStringGold(NUM);
        listBtn[1].money.text = UIManager.Instance.CountStringGold(price);
        //按钮1
        bool b_btn0IsFree = UIManager.Instance.GetGold() < NUM;
        listBtn[0].money.gameObject.SetActive(!b_btn0IsFree);
        listBtn[0].free.SetActive(b_btn0IsFree);
        m_btnComplete.gameObject.SetActive(b_btn0IsFree);
        //按钮2
        bool b_btn1IsFree = UIManager.Instance.GetGold() < price;
        listBtn[1].money.gameObject.SetActive(!b_btn1IsFree);
        listBtn[1].free.SetActive(b_btn1IsFree);
    }
    //关闭底部栏
    private void __HideBottom()
    {
        if(m_tranBottom != null)
        {
            
            m_tranBottom.gameObject.SetActive(false);
        }
    }
    //1
    private void __OnButton1()
    {
        int Glod = NumericalValue.Instance.GetFurniture();
        //判断金币
        if(UIManager.Instance.IncomeExpenses(-Glod))
        {
            MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,1);
            HideBottom();
            MainManager.Instance.PlaceComplete();
            UIManager.Instance.FurnitureAddition += (int)(Glod * 1.2f);
        }
        else
        {
            //自动免费
            if(listBtn[0].free.activeSelf)
            {
                //没有广告时
                OpenAdResultCallback adCallResult = new OpenAdResultCallback((isSucces)=>{
                    if(!isSucces)
                    {
                        LyGames.showToast("暂无视频广告，请稍后再试");
                    }
                });
                //广告回调
                OnAdCloseCallback closeCallback = new OnAdCloseCallback((isReward)=>
                {
                    if(isReward)
                    {
                        MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,1);
                        HideBottom();
                        MainManager.Instance.PlaceComplete();
                        UIManager.Instance.FurnitureAddition += (int)(Glod * 1.2f);
                    }
                });
                LyAds.openAd(Const.Instance.AdList[4],adCallResult, closeCallback);
            }
            else
            {  
                MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,0);
                HideBottom();
                MainManager.Instance.PlaceComplete();
            }          
        }

    }
    private void __OnButton2()
    {
        // Same flow as __OnButton1 with twice the price and a 1.5x bonus on that doubled price.
        int Glod = NumericalValue.Instance.GetFurniture() * 2;
        //判断金币
        if(UIManager.Instance.IncomeExpenses(-Glod))
        {
            MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,2);
            HideBottom();
            MainManager.Instance.PlaceComplete();
            UIManager.Instance.FurnitureAddition += (int)(Glod * 1.5f);
        }
        else
        {
            //自动免费
            if(listBtn[1].free.activeSelf)
            {
                //没有广告时
                OpenAdResultCallback adCallResult = new OpenAdResultCallback((isSucces)=>{
                    if(!isSucces)
                    {
                        LyGames.showToast("暂无视频广告，请稍后再试");
                    }
                });
                //广告回调
                OnAdCloseCallback closeCallback = new OnAdCloseCallback((isReward)=>
                {
                    if(isReward)
                    {
                        MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,2);
                        HideBottom();
                        MainManager.Instance.PlaceComplete();
                        UIManager.Instance.FurnitureAddition += (int)(Glod * 1.5f);
                    }
                });
                LyAds.openAd(Const.Instance.AdList[4],adCallResult, closeCallback);
            }
            else
            {  
                MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,0);
                HideBottom();
                MainManager.Instance.PlaceComplete();
            }          
        }
    }
    private void __OnButton3()
    {
        MainManager.Instance.CheckCloseBeginner(5);
        //广告
        if(MainManager.Instance.GetIsBeginner())
        {
            MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,3);
            HideBottom();
            MainManager.Instance.PlaceComplete();
            int Glod = NumericalValue.Instance.GetFurniture() * 2;
            UIManager.Instance.FurnitureAddition += (int)(Glod * 3f);
            return;
        }
        //没有广告时
        OpenAdResultCallback adCallResult = new OpenAdResultCallback((isSucces)=>{
            if(!isSucces)
            {
                LyGames.showToast("暂无视频广告，请稍后再试");
            }
        });
        //广告回调
        OnAdCloseCallback closeCallback = new OnAdCloseCallback((isReward)=>
        {
            if(isReward)
            {
                MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,3);
                HideBottom();
                MainManager.Instance.PlaceComplete();
                int Glod = NumericalValue.Instance.GetFurniture() * 2;
                UIManager.Instance.FurnitureAddition += (int)(Glod * 3f);
            }
        });
        LyAds.openAd(Const.Instance.AdList[4],adCallResult, closeCallback);
    }
    //自行摆放装饰品
    private void __OnComplete()
    {
        // Tier 0 placement: no charge and no FurnitureAddition bonus.
        MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,0);
        HideBottom();
        MainManager.Instance.PlaceComplete();
    }
    private void __OnButtonPre1()
    {
        // The pre buttons pass an extra true argument and do not charge, hide the bar or call
        // PlaceComplete, so the bar stays open afterwards.
        MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,1,true);
    }
    private void __OnButtonPre2()
    {
        MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,2,true);
    }
    private void __OnButtonPre3()
    {
        MainManager.Instance.PlaceObjHandle(m_PlaceObjInfo,3,true);
    }
    private void __OnBreak()
    {
        UIManager.Instance.ShowPanel<PanelBreak>();
    }
    //评价
    private void __ClosePingJia()
    {
        // Null checks let this run before the images are found; both show methods call it first so
        // that only one image is visible at a time.
        if(null != m_goPingJia1 && m_goPingJia1.activeSelf)
            m_goPingJia1.SetActive(false);
        if(null != m_goPingJia2 && m_goPingJia2.activeSelf)
            m_goPingJia2.SetActive(false);
        if(null != m_goPingJia3 && m_goPingJia3.activeSelf)
            m_goPingJia3.SetActive(false);
        if(null != m_goPingJia4 && m_goPingJia4.activeSelf)
            m_goPingJia4.SetActive(false);
        if(null != m_goPingJia5 && m_goPingJia5.activeSelf)
            m_goPingJia5.SetActive(false);
    }
    private void __ShowComPingJia()
    {
        __ClosePingJia();
        // Picks image 4 or image 5 with roughly even odds.
        float probability = UnityEngine.Random.Range(0f,1f);
        if(probability >= 0 && probability < 0.5f)
        {
            if(m_goPingJia4 != null)
                m_goPingJia4.SetActive(true);
        }
        else if(probability >= 0.5f && probability < 1f)
        {
            if(m_goPingJia5 != null)
                m_goPingJia5.SetActive(true);
        }
        // The delayed close hides whatever is visible at that moment, so a second call within the
        // delay can have its image cleared early by the first call's timer.
        MainManager.Instance.DelayCall(2f,()=>{
            __ClosePingJia();
        });
    }
    private void __ShowPingJia()
    {
        __ClosePingJia();
        // Splits the range into thirds across images 1 to 3.
        float probability = UnityEngine.Random.Range(0f,1f);
        if(probability >= 0 && probability < 0.33f)
        {
            if(m_goPingJia1 != null)
                m_goPingJia1.SetActive(true);
        }
        else if(probability >= 0.33f && probability < 0.66f)
        {
            if(m_goPingJia2 != null)
                m_goPingJia2.SetActive(true);
        }
        else if(probability >= 0.66f && probability < 1f)
        {
            if(m_goPingJia3 != null)
                m_goPingJia3.SetActive(true);
        }
        MainManager.Instance.DelayCall(2f,()=>{
            __ClosePingJia();
        });
    }
    //返回场景道具列表
    private List<GameObject> __GetGamePointList()
    {
        // Returns the live list itself, so callers also see the null slots left by
        // __RemoveGamePoint.
        return m_list;
    }
}
}
