/*
 * Declares P/Invoke bindings for ads in the native welvabex library. They cover readiness checks,
 * a global on/off switch, opening and closing ads by position name (optionally with callbacks and
 * an integer key), and closing all banners. They also read position parameters into a caller-sized
 * StringBuilder and fetch the daily video limit. Native ads follow their own lifecycle by integer
 * id: load a count, query how many are loaded, fetch an id, read values by key, report exposure
 * and clicks, then destroy the id.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// 广告的C#公开接口
    /// </summary>
    class LyAds_c
    {
        // 签名类型的定义
        internal delegate void COpenAdResultCallback(bool isSuccess, Int32 key);
        /// <summary>
        /// Both callback types carry an Int32 key matching the key argument of openAd_with_key,
        /// which lets one handler tell requests apart. A delegate passed to native code is not kept
        /// alive by the native side, so the caller must hold a reference for as long as a callback
        /// can arrive.
        /// </summary>
        internal delegate void COnAdCloseCallback(bool isReward, Int32 key);


        //检查广告是否准备好了
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Ads_isAdReady(string adPositionName);
        //检查广告是否准备好了2
        [DllImport("welvabex")]
        internal static extern bool Welvabex_Ads_isAdReady2(string adPositionName, string type);
        //打开广告
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_switchOnAd();
        //关闭广告
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_switchOffAd();

        //开启指定广告
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_openAd(string adPositionName);
        //开启指定广告
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_openAd_with_key(string adPositionName, COpenAdResultCallback openResultCallback, COnAdCloseCallback onAdCloseCallback, Int32 key);
        //关闭指定广告
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_closeAd(string adPositionName);
        //关闭所有横幅广告
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_closeAllBannerAd();


        //获取到广告的参数信息
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_getAdPositionParam(string adPositionName, string valueName, StringBuilder param, Int32 paramSize);
        //获取到允许的每天最多播放多少次广告
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_Ads_getVideoLimitOpenNum();
        //加载原生广告，native广告！
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_loadNativeAdData(string adPositionName, Int32 count);
        //获取到已经加载的原生广告数量
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_Ads_getLoadedNativeAdDataCount(string adPositionName);
        //获取到已经加载好的广告的ID值
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_Ads_fetchNativeAdData(string adPositionName);
        //获取到具体的广告数据
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_getNativeAdDataValue(Int32 nativeAdDataId, string key, StringBuilder paramBuffer, Int32 paramBufferSize);
        //广告曝光上报
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_nativeAdDataOnExposured(Int32 nativeAdDataId, string from);
        //广告点击上报
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_nativeAdDataOnClicked(Int32 nativeAdDataId, string from);
        //销毁原生广告数据
        [DllImport("welvabex")]
        internal static extern void Welvabex_Ads_destroyNativeAdData(Int32 nativeAdDataId);
    }
}
