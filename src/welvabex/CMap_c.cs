using System;
using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// Map 的C公开接口定义
    /// </summary>
    class CMap_c
    {
        //创建 map 对象，参数类型为(字符串，字符串),map中的key-value类型由导出函数名中的第二个和第三个词决定
        [DllImport("welvabex")]
        internal static extern IntPtr welvabex_cmap_init_str_str();

        //设置指定key的值
        [DllImport("welvabex")]
        internal static extern void welvabex_cmap_setValue_str_str(IntPtr cmap, string key, string value);

        //清除该 map 对象
        [DllImport("welvabex")]
        internal static extern void welvabex_cmap_cleanup(IntPtr cmap);
    }
}
