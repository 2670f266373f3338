/*
 * Binds the native welvabex crash-reporting calls: printing a log line at a numeric priority,
 * tagging the user scene, and reporting exceptions with a category, type, message and traceback.
 */
using System;
using System.Runtime.InteropServices;

namespace welvabex
{
    class LyCrash_c
    {
        /*日志
        @param priority
        LyCrash.VERB = 2;	//！IOS中也没有，不过可以直接忽略
        LyCrash.DEBUG = 3;
        LyCrash.INFO = 4;
        LyCrash.WARN = 5;
        LyCrash.ERROR = 6;
        */
        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_printLog(Int32 priority, string text);
        //设置用户场景信息
        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_setUserSceneTag(string userSceneTag);
        //异常上报
        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_reportException(Int32 category, string type, string msg, string traceback);
        /// <summary>
        /// Sends the same report as the four-argument call, plus a quitProgram flag passed straight
        /// to native code.
        /// </summary>
        [DllImport("welvabex")]
        internal static extern void Welvabex_LyCrash_reportException2(Int32 category,string type, string msg, string traceback, bool quitProgram);
    }
}
