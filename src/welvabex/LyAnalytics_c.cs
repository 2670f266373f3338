using System;
using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// 统计功能的C#部分的接口
    /// </summary>
    class LyAnalytics_c
    {

        #region 玩家信息

        //玩家登陆
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_profileSignIn(string uid);
        //玩家登陆2
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_profileSignIn2(string provider, string uid);
        //玩家登出
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_profileSignOff();
        //设置玩家等级
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_setPlayerLevel(Int32 level);

        #endregion //玩家信息



        #region 金币统计

        //支付
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_pay(Int32 money, Double coin, string payType);
        //支付2
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_pay2(Int32 money, string item, Int32 number, Double price, string payType);
        //购买
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_buy(string item, Int32 number, Double price);
        //使用物品
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_use(string item, Int32 number, Double price);
        //获取货币
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_bonus(Double coin, Int32 trigger);
        //获取货币2
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_bonus2(string item, Int32 number, Double price, Int32 trigger);

        #endregion // 金币统计


        #region 关卡信息（关卡时间统计）

        //关卡开始
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_startLevel(string level);
        //关卡完成
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_finishLevel(string level, string score);
        //关卡失败
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_failLevel(string level, string score);

        #endregion //关卡信息

        #region 统计事件

        //简单的事件统计
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event(string eventId);
        //带描述信息的事件统计接口
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event2(string eventId, string label);
        //带描述信息的事件统计接口
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event3(string eventId, IntPtr attributes);
        //带描述信息的时间统计接口
        [DllImport("welvabex")]
        internal static extern void Welvabex_Analytics_event4(string eventId, IntPtr attributes, Int32 duration);

        #endregion //统计事件
    }
}
