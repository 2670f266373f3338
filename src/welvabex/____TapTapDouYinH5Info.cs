/*
 * Fixed-layout structs that carry user and ranking entries across the managed-to-unmanaged
 * boundary.
 */
using System.Runtime.InteropServices;

namespace welvabex
{
    /// <summary>
    /// Sequential layout keeps fields in declaration order, so this order must match the unmanaged
    /// struct.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct UserInfo_c
    {
        /// <summary>
        /// ByValTStr stores the string inline as a buffer of SizeConst characters; longer values
        /// are cut off, and the last slot holds the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userName;
        public int sex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string headImgUrl;
        /// <summary>
        /// Scores pass as fixed-size strings, not numbers.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string score_week;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string score_all;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct RankItem_c
    {
        public int rankId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string userName;
        public int sex;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
        public string headImgUrl;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string score;
    }
}
