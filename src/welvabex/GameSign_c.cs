/*
 * Declares P/Invoke entry points into the native welvabex library for daily sign-in: reading the
 * last sign date and the sign count, resetting the local count, checking whether a sign is due,
 * signing over the network, and computing day intervals. Dates travel as Int32 values. Every call
 * except getCurrentDate and getIntervalDay is keyed by a mode_id string.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// Holds only static extern methods with default marshaling, so a bool return is read as a
    /// 4-byte Win32 BOOL.
    /// </summary>
    class GameSign_c
    {
        //获取到上次的签到日期
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameSign_getLastSignDate(string mode_id);
        //获取到签到的次数
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameSign_getSignNum(string mode_id);
        //重置本地签到次数
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameSign_resetSignNum(string mode_id);

        //获取当前的日期
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameSign_getCurrentDate();
        //判断是否需要进行签到
        [DllImport("welvabex")]
        internal static extern bool Welvabex_GameSign_isNeedSign(string mode_id);
        //对网络进行签到操作
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameSign_signSync(string mode_id);
        //获取两个日期的相隔天数
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameSign_getIntervalDay(Int32 date1, Int32 date2);
        //获取从上一次签到到现在的天数
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameSign_getLastAndCurrentIntervalSignDay(string mode_id);
    }
}
