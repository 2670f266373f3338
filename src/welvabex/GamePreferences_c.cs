using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// C#部分的GamePreferences部分的公开接口
    /// </summary>
    class GamePreferences_c
    {
        #region int
        // 获取int数据
        [DllImport("welvabex")]
        internal static extern int Welvabex_GamePreferences_getInt(string key, int defaultValue);
        // 保存int数据
        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_setInt(string key, int value, bool flush);
        #endregion


        #region float
        // 获取float数据
        [DllImport("welvabex")]
        internal static extern float Welvabex_GamePreferences_getFloat(string key, float defaultValue);
        // 保存float数据
        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_setFloat(string key, float value, bool flush);
        #endregion


        #region string
        // 获取string数据
        [DllImport("welvabex")]
        internal static extern string Welvabex_GamePreferences_getString(string key, string defaultValue, LyUtils.CreateStringDelegate stringDelegate);
        // 保存string数据
        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_setString(string key, string value, bool flush);
        #endregion
        //保存键值对文件操作
        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_flush();


        //检查是否存有某key的数据
        [DllImport("welvabex")]
        internal static extern bool Welvabex_GamePreferences_hasKey(string key);
        //删除指定的key的数据
        [DllImport("welvabex")]
        internal static extern void Welvabex_GamePreferences_deleteKey(string key, bool flush);
    }
}
