/*
 * Holds the game's UI state as a lazily created singleton. Panels are cached in a static
 * dictionary keyed by type name: ShowPanel builds each panel once and later just reactivates it.
 * HidePanel destroys a panel and drops its entry, so the next ShowPanel builds it afresh. Gold
 * calls pass through to a GoldHandle, and money-change listeners are wrapped onto a private event.
 * SetComponent must supply the MainMono before any panel is built, and Init must run before gold
 * calls or listener registration.
 */
using System.Collections.Generic;
using UnityEngine;

namespace braneLia
{
    /// <summary>
    /// UI的管理器
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// Its m_tranCanvas parents every panel that __CreatePanel builds, and it is handed to each
        /// new panel through SetCom.
        /// </summary>
        public MainMono Com;


        /// <summary>
        /// 游戏进度条
        /// </summary>
        public float GameProgress = 0;

        /// <summary>
        /// 游戏中总消费
        /// </summary>
        public int GameExp = 0;

        /// <summary>
        /// 看广告换贴图次数
        /// </summary>
        public int TileSeeVedio = 0;

        /// <summary>
        /// 主菜单第几页
        /// </summary>
        public int MainPage = 0;

        /// <summary>
        /// 出售数据之前的积累
        /// </summary>
        public int[] MainSaleStatic;

        /// <summary>
        /// 游戏使用的 额外装修次数
        /// </summary>
        public int FurnitureAddition = 0;


        /// <summary>
        /// 金钱变化的观察接口
        /// </summary>
        Dictionary<System.Action<string>, MyMoneyChange> m_dicMoneyChange;


        /// <summary>
        /// 提示界面
        /// </summary>
        PanelTips Pt;

        PanelBeginner Pbr;

        GoldHandle GH;

        public void Init()
        {
            // Maps each registered callback to the wrapper built for it, so unregistering removes
            // that same instance and a callback cannot be registered twice.
            m_dicMoneyChange = new Dictionary<System.Action<string>, MyMoneyChange>();
            // GetGold, GetStrGold, CountStringGold and IncomeExpenses all call this object, so
            // before Init they throw NullReferenceException.
            GH = new GoldHandle();
            GH.Init();
        }

        /// <summary>
        /// One entry per panel type, keyed by typeof(T).ToString(), the namespace-qualified name
        /// such as braneLia.PanelWin.
        /// </summary>
        static Dictionary<string, BasePanel> m_dicPanelList = new Dictionary<string, BasePanel>();

        public void RemoveAtAll()
        {

        }

        private UIManager() { }

        static UIManager instance;

        /// <summary>
        /// Created on first access; the private constructor leaves no other way to build one.
        /// </summary>
        public static UIManager Instance
        {
            get 
            {
                if(instance == null)
                {
                    instance = new UIManager();
                }

                return instance;
            }
        }

        public void SetComponent(MainMono com)
        {
            Com = com;
        }

        /// <summary>
        /// Returns the cached or new panel as BasePanel, so callers cast it, as PanelWin does for
        /// PanelMain.
        /// </summary>
        public BasePanel ShowPanel<T>() where T : BasePanel ,new ()
        {
            return __ShowPanel<T>();
        }

        public void HidePanel<T>() where T : BasePanel ,new()
        {
            __HidePanel<T>();
        }

        public T GetPanel<T>()where T : BasePanel ,new()
        {
            return __GetPanel<T>();
        }

        /// <summary>
        /// Builds under the Normal layer unless a level is given.
        /// </summary>
        public GameObject CreatePanel(string str, panelLevel level =  panelLevel.Normal)
        {
            return __CreatePanel(str, level);
        }

        public GameObject CreateObj(string str, Transform tran)
        {
            return __CreateObj(str, tran);
        }

        public void CreateGamePoint(List<GamePointType> list)
        {
            __CreateGamePoint(list);
        }

        /// <summary>
        /// 设置进度条显示
        /// </summary>
        /// <param name="fl"></param>
        public void SetProgressShow(float fl)
        {
            __SetProgressShow(fl);
        }

        /// <summary>
        /// gamepoint 对应的点击响应
        /// </summary>
        /// <param name="obj"></param>
        public void ShowSelectBottom(SvaePlaceObjInfo data)
        {
            PanelGameSelect panel = __GetPanel<PanelGameSelect>();

            if(panel != null)
            {
                panel.ShowBottom(data);
            }
        }

        //gamepoint 清除
        public void PanelSelelctRemoveGamePoint()
        {
            PanelGameSelect panel = __GetPanel<PanelGameSelect>();

            if (panel != null)
            {
                panel.RemoveGamePoint();
            }
        }

        public void ShowTipsPanel(string str)
        {
            __ShowTipsPanel(str);
        }

        public void HideTipsPanel()
        {
            __HideTipsPanel();
        }

        public void ShowBeginnerPanel( int index)
        {
            __ShowBeginnerPanel(index);
        }

        #region 游戏中消费计算

        public int GetGold()
        {
            return GH.GetGold();
        }

        public string GetStrGold()
        {
            return GH.GetStrGold();
        }

        /// <summary>
        /// 换算返回带单位的字符串
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        public string CountStringGold(int money)
        {
            return GH.CountStringGold(money);
        }


        /// <summary>
        /// 计算收入与花费
        /// </summary>
        /// <param name="money"></param>
        /// <returns></returns>
        public bool IncomeExpenses(int money)
        {
            return GH.IncomeExpenses(money);
        }

        #endregion 游戏中消费计算


        /// <summary>
        /// 单张随机买家 主菜单第1页显示
        /// </summary>
        public void GetCurPagePicture()
        {
            // Needs PanelMain to be showing, since the looked-up panel is used directly.
            __GetPanel<PanelMain>().GetCurPagePicture(1);
        }

        #region 游戏界面 金钱变化 广播

        public void RegisterMoneyChange(System.Action<string> callback)
        {
            __RegisterMoneyChange(callback);
        }

        public void UnregisterMoneyChange(System.Action<string> callback)
        {
            __UnregisterMoneyChange(callback);
        }

        /// <summary>
        /// Fired by InvokeMoneyChange; every registered callback receives the same string.
        /// </summary>
        private event MyMoneyChange m_MyMoneyChangeEvent;

        /// <summary>
        /// 单项广播 金钱变化
        /// </summary>
        /// <param name="str"></param>
        public void InvokeMoneyChange(string str)
        {
            // Skips the call when no listener is registered, since the event is then null.
            if (m_MyMoneyChangeEvent != null)
            {
                m_MyMoneyChangeEvent(str);
            }
        }

        private delegate void MyMoneyChange(string str);

        #endregion 游戏界面 金钱变化 广播


        #region 对应特殊动效

        /// <summary>
        /// 显示销售差价
        /// </summary>
        public void ShowPingJia()
        {
            PanelGameSelect panel = __GetPanel<PanelGameSelect>();
            if (panel != null)
            {
                panel.ShowPingJia();
            }
        }

        /// <summary>
        /// 清理装修结束 调用该方法播放音效
        /// </summary>
        public void ShowComPingJia()
        {
            PanelGameSelect panel = __GetPanel<PanelGameSelect>();
            // PanelGameSelect must be showing, because the result of __GetPanel is used directly
            // here.
            panel.ShowComPingJia();

        }


        public List<GameObject> GetGamePointList()
        {
            return __GetPanel<PanelGameSelect>().GetGamePointList();
        }
        #endregion 对应特殊动效



        #region private methods

        private GameObject __CreatePanel(string str , panelLevel level = panelLevel.Normal)
        {
            // Instantiated under the canvas, then moved to its Normal or Tips child; any other
            // level stays directly under the canvas.
            GameObject go = Object.Instantiate(Resources.Load(str), Vector3.zero, new Quaternion(), Com.m_tranCanvas) as GameObject;

            switch(level)
            {
                case panelLevel.Normal:
                    go.transform.SetParent(Com.m_tranCanvas.Find("Normal"));
                    break;

                case panelLevel.Tips:
                    go.transform.SetParent(Com.m_tranCanvas.Find("Tips"));
                    break;
            }

            // SetParent keeps the world position by default, so the anchored position is zeroed
            // after the move. The root must carry a RectTransform.
            go.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

            return go;

        }


        private GameObject __CreateObj(string str , Transform panel )
        {
            // Same instantiation as __CreatePanel, but placed straight under the given transform,
            // with no layer change or position reset.
            return Object.Instantiate(Resources.Load(str), Vector3.zero, new Quaternion(), panel) as GameObject;

        }

        private void __CreateGamePoint(List<GamePointType> list)
        {
            PanelGameSelect panel = __GetPanel<PanelGameSelect>();
            if(panel != null)
            {
                panel.GreateGamePoint(list);
            }
        }


        /// <summary>
        /// A cached panel is reactivated only if its GameObject is inactive, and then its public
        /// OnShow runs. A cached entry is returned as is, even if its GameObject is gone. A new
        /// panel is given the MainMono and created, and only then cached, so a Create that throws
        /// leaves nothing cached.
        /// </summary>
        private BasePanel __ShowPanel<T>() where T : BasePanel, new()
        {
            System.Type type = typeof(T);

            if (m_dicPanelList.ContainsKey(type.ToString()))
            {
                BasePanel panel = m_dicPanelList[type.ToString()];
                if (panel != null && panel.m_myGo != null)
                {
                    if (panel.m_myGo.activeSelf == false)
                    {
                        panel.m_myGo.SetActive(true);
                        panel.OnShow();
                    }
                }

                return panel;
            }

            T temp = new T();

            temp.SetCom(Com);

            temp.Create();

            m_dicPanelList.Add(type.ToString(), temp);

            return temp;
        }

        /// <summary>
        /// An unknown type is ignored. Otherwise the panel destroys its GameObject, runs its
        /// RemoveAtAll hook and leaves the cache, after which unused assets are unloaded.
        /// </summary>
        private void __HidePanel<T>() where T : BasePanel, new()
        {
            string str = typeof(T).ToString();

            if (m_dicPanelList.ContainsKey(str))
            {
                m_dicPanelList[str].DestroyMyself();
                m_dicPanelList[str].RemoveAtAll();
                m_dicPanelList[str] = null;
                m_dicPanelList.Remove(str);

                Resources.UnloadUnusedAssets();
            }
        }

        /// <summary>
        /// Returns null when no panel of that type is cached.
        /// </summary>
        public T __GetPanel<T>(T t = null) where T : BasePanel, new()
        {
            System.Type type = typeof(T);

            if (m_dicPanelList.ContainsKey(type.ToString()))
            {
                return m_dicPanelList[type.ToString()] as T;
            }
            return null;
        }

        #region 提示界面

        /// <summary>
        /// Pt is kept between calls, so each call runs Create on the same PanelTips, reusing its
        /// GameObject while one exists, and then sets the text.
        /// </summary>
        private void __ShowTipsPanel(string str)
        {
            if (Pt == null)
            {
                Pt = new PanelTips();
                Pt.SetCom(Com);
            }

            Pt.Create();
            Pt.SetContent(str);

        }

        /// <summary>
        /// Reuses a showing PanelBeginner or builds one, then passes the index to ShowIndex.
        /// </summary>
        private void __ShowBeginnerPanel(int index)
        {
            PanelBeginner panel = __GetPanel<PanelBeginner>();

            if (panel == null)
            {
                panel = __ShowPanel<PanelBeginner>() as PanelBeginner;
            }

            panel.ShowIndex(index);

        }

        /// <summary>
        /// Clearing Pt makes the next ShowTipsPanel build a new PanelTips; with none showing, this
        /// does nothing.
        /// </summary>
        private void __HideTipsPanel()
        {
            if (Pt != null)
            {
                Pt.DestroyMyself();
                Pt.RemoveAtAll();
                Pt = null;
            }
        }

        #endregion 提示界面

        #region 游戏界面 金钱变化 广播

        /// <summary>
        /// 设置游戏界面 进度条 变化
        /// </summary>
        /// <param name="fl"></param>
        private void __SetProgressShow(float fl)
        {
            // Does nothing when no PanelProgress is showing.
            PanelProgress panel = __GetPanel<PanelProgress>();
            if (panel != null)
            {
                panel.SetProgress(fl);
            }
        }

        private void __RegisterMoneyChange(System.Action<string> callback)
        {
            // A null dictionary (Init not yet run) or a callback already registered is only
            // logged. Otherwise the callback is wrapped, remembered and added to the event.
            if(m_dicMoneyChange != null &&! m_dicMoneyChange.ContainsKey(callback))
            {
                MyMoneyChange _changeEvent = new MyMoneyChange(callback);
                m_dicMoneyChange.Add(callback, _changeEvent);


                m_MyMoneyChangeEvent += _changeEvent;
            }
            else
            {
                Debug.Log("UIManager __RegisterMoneyChange m_dicMoneyChange is null or has Key" );
            }
        }

        private void __UnregisterMoneyChange(System.Action<string> callback)
        {
            // A callback that was never registered is only logged; otherwise its stored wrapper
            // leaves both the event and the dictionary.
            if (m_dicMoneyChange != null && m_dicMoneyChange.ContainsKey(callback))
            {
                MyMoneyChange _changeEvent = m_dicMoneyChange[callback];

                m_MyMoneyChangeEvent -= _changeEvent;

                m_dicMoneyChange.Remove(callback);
            }
            else
            {
                Debug.Log("UIManager __UnregisterMoneyChange m_dicMoneyChange is null or has Key");
            }
        }



        #endregion 游戏界面 金钱变化 广播

        #endregion private methods



    }
}
