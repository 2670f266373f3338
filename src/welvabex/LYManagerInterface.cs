using System;
using AOT;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace welvabex
{
    /// <summary>
    /// 分享平台.
    /// </summary>
    public enum SharePlatform
    {
        /// <summary>
        /// 微信.
        /// </summary>
        WeChat = 1,
        
        /// <summary>
        /// 微信朋友圈.
        /// </summary>
        WeChat_Circle = 2,
        
        /// <summary>
        /// 微信收藏.
        /// </summary>
        WeChat_Favorite = 3,
        
        /// <summary>
        /// 手机QQ.
        /// </summary>
        QQ = 4,

        /// <summary>
        /// QQ空间.
        /// </summary>
        QZONE = 5
    }

    /// <summary>
    /// 分享结果.
    /// </summary>
    public enum ShareResult
    {
        /// <summary>
        /// 分享成功.
        /// </summary>
        Success = 0,

        /// <summary>
        /// 分享失败.
        /// </summary>
        Fail = 1,

        /// <summary>
        /// 分享取消.
        /// </summary>
        Cancel = 2,
    }

    /// <summary>
    /// Each value follows declaration order, so inserting or reordering members changes what every
    /// later number means to anything that stores or forwards the level as an int.
    /// </summary>
    public enum LogPriority
    {
        /// <summary>
        /// Only Log has an explicit value; each later member is the previous one plus one, so Debug
        /// is 1, Info 2, Warn 3, Assert 4, Error 5 and Exception 6.
        /// </summary>
        Log = 0,
        Debug, 
        Info, 
        Warn, 
        /// <summary>
        /// Assert sits between Warn and Error, so a check such as priority &gt;= Warn includes it.
        /// </summary>
        Assert, 
        Error,
        /// <summary>
        /// Highest value, 6; a level appended after it gets 7 without shifting the others.
        /// </summary>
        Exception
    }

    /// <summary>
    /// 闪屏结束事件监听回调.
    /// </summary>
    public delegate void OnSplashScreenFinishListener();
    
    /// <summary>
    /// 激励总动员事件监听回调.
    /// </summary>
    public delegate void AdReadyChangedCallback(bool isReady);
    
    /// <summary>
    /// 唤醒监听回调.
    /// </summary>
    public delegate void OnAwakenListener();
    
    /// <summary>
    /// 退出时通知游戏准备好了事件监听回调.
    /// </summary>
    public delegate void OnJumpReturnCallback();
    
    /// <summary>
    /// 广告关闭回调.
    /// </summary>
    public delegate void OnAdCloseCallback(bool isReward);
    
    /// <summary>
    /// 游戏恢复到了前台可见状态事件监听回调.
    /// </summary>
    public delegate void OnBecameForegroundListener();
    
    /// <summary>
    /// 游戏已切换至后台事件监听回调.
    /// </summary>
    public delegate void OnBecameBackgroundListener();
    
    /// <summary>
    /// 屏蔽音乐回调.
    /// </summary>
    public delegate void OnPauseMusicFunc();
    
    /// <summary>
    /// 恢复显示音乐回调.
    /// </summary>
    public delegate void OnResumeMusicFunc();
    
    /// <summary>
    /// 开屏广告结果回调.
    /// </summary>
    public delegate void OpenAdResultCallback(bool isSuccess);
    
    /// <summary>
    /// 退出时询问是否退出最终回调.
    /// </summary>
    public delegate void OpenExitGameCallback(bool isConfirmExit);
    
    /// <summary>
    /// 游戏内分享的回调.
    /// </summary>
    public delegate void ShareResponseCallback(ShareResponse shareResponse);
    /// <summary>
    /// Internal form of the share callback with only an int and a string instead of the
    /// ShareResponse struct, which keeps the signature simple to marshal from native code;
    /// ShareResponseCallback is the shape handed to game code.
    /// </summary>
    internal delegate void CShareResponseCallback(int result, string reason);
    
    /// <summary>
    /// 分享返回.
    /// </summary>
    public struct ShareResponse
    {
        /// <summary>
        /// 分享结果.
        /// </summary>
        public ShareResult shareResult;

        /// <summary>
        /// 分享失败时，失败原因.
        /// </summary>
        public string reason;
    }

    /// <summary>
    /// 防沉迷实名制接口的回调.
    /// </summary>
    /// <param name="resultCode">回调结果code,其值见ANTIADDICTIONRESULTCODE.</param>
    /// <param name="realName">若用户选择自录入，则返回用户自行输入的名字，否则返回null.</param>
    /// <param name="age">若用户选择自录入，则返回用户自行输入的年龄，否则返回-1.</param>
    public delegate void OnGetAntiAddictionInfoCallback(int resultCode, string realName, int age);
    
    /// <summary>
    /// 推荐应用数据信息接口.
    /// </summary>
    public interface IPromoteAppData
    {
        /// <summary>
        /// 获取应用名称，字段可能为空.
        /// </summary>
        /// <returns>应用名称.</returns>
        string getTitle();
        
        /// <summary>
        /// 获取应用描述，字段可能为空.
        /// </summary>
        /// <returns>应用描述.</returns>
        string getDesc();
        
        /// <summary>
        /// 获取推荐应用生命周期状态信息.
        /// </summary>
        /// <returns>在线key.</returns>
        string getPosition();
        
        /// <summary>
        /// 获取图标url.
        /// </summary>
        /// <returns>图标的URL.</returns>
        string getIconUrl();
        
        /// <summary>
        /// 获取图标本地保存路径.
        /// </summary>
        /// <returns>图标本地保存路径.</returns>
        string getIconPath();
        
        /// <summary>
        /// 点击应用，跳转应用详情页.
        /// </summary>
        /// <returns>true成功,false失败.</returns>
        bool open();
    }

    /// <summary>
    /// 原生广告.
    /// </summary>
    public interface NativeAdData
    {
        /// <summary>
        /// 获取广告标题.
        /// </summary>
        /// <returns>广告标题.</returns>
        string getTitle();
        
        /// <summary>
        /// 获取广告描述.
        /// </summary>
        /// <returns>广告描述.</returns>
        string getDesc();
        
        /// <summary>
        /// 获取广告图标url.
        /// </summary>
        /// <returns>广告图标URL.</returns>
        string getIconUrl();
        
        /// <summary>
        /// 获取广告大图url.
        /// </summary>
        /// <returns>广告图片URL.</returns>
        string getImgUrl();
        
        /// <summary>
        /// 获取广告商标url.
        /// </summary>
        /// <returns>广告商标URL.</returns>
        string getLogoUrl();
        
        /// <summary>
        /// 广告曝光.
        /// </summary>
        void onExposured();
        
        /// <summary>
        /// 广告点击.
        /// </summary>
        void onClicked();
        
        /// <summary>
        /// 销毁广告.
        /// </summary>
        void destroy();
    }
}
