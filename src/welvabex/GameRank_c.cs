using System;
using System.Text;
using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// GameRank的公开的部分接口签名，这部分接口primary用于框架内部使用
    /// 	这部分接口完成了c#调用动态库函数需要的接口签名
    /// </summary>
    class GameRank_c
    {
        #region 排行榜

        //更新本地的排行榜信息
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameRank_updateRankInfoLocal(string mode_id, string rank_mode);
        //更新网络端的排行榜信息
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameRank_updateRankInfoNetSync(string mode_id, string rank_mode);
        //上传排行榜得分
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameRank_submitRankScoreSync(string mode_id, string score);
        //获取排行榜排行信息
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_getRankInfo(string mode_id, string rank_mode,
                                                                     ref IntPtr rankItemArr, ref Int32 rankItemArrSize);
        //释放排行榜的内存
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_cleanupRankInfo(ref IntPtr rankItemArr);
        //获取到自己的排名id
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameRank_getSelfRankId(string mode_id, string rank_mode);
        //获取到自己的得分信息
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_getSelfRankScore(string mode_id, string rank_mode, StringBuilder paramBuffer, Int32 paramBufferSize);

        #endregion //排行榜


        #region 用户信息

        //设置默认的用户信息
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_setDefaultUserInfo(string mode_id, IntPtr userParams);
        //获取到自己的信息
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_getSelfInfo(string mode_id, ref IntPtr userInfo_c);
        //手动释放掉用户信息的内存
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_cleanupUserInfo(ref IntPtr userInfo_c);
        //提交玩家信息
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameRank_submitUserInfoSync(string mode_id, IntPtr userParams);

        #endregion //用户信息


        #region 玩家资产

        //设置某个资产默认的数量
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_setDefaultGoodsNum(string mode_id, Int32 goodsId, Int32 goodsNum);
        //获取到自己指定的资产数量，defNum为在没有数据的时候会使用的数字
        [DllImport("welvabex")]
        internal static extern Int32 Welvabex_GameRank_getSelfGoods(string mode_id, Int32 goodsId, Int32 defNum);
        //设置自己指定的资产数量
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_setSelfGoods(string mode_id, Int32 goodsId, Int32 goodsNum);
        //给自己增加指定的资产，defNum是在没有找到指定资产的时候的默认初始值
        [DllImport("welvabex")]
        internal static extern void Welvabex_GameRank_addSelfGoods(string mode_id, Int32 goodsId, Int32 goodsNum, Int32 defNum);
        //消耗自己的指定资产，返回是否成功
        [DllImport("welvabex")]
        internal static extern bool Welvabex_GameRank_useSelfGoods(string mode_id, Int32 goodsId, Int32 goodsNum, Int32 defNum);

        #endregion //玩家资产

    }
}
