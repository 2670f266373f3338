/*
 * Small data types for panels and gameplay: a panel level, a handle type tied to a target and wall
 * parent, buyer money and bottom-button UI references.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace braneLia
{
    public enum panelLevel
    {

        Normal,//通用
        Tips,//提示

    }


    /// <summary>
    /// BeginGame and GamePointType hold the same three kinds of data under different field names.
    /// </summary>
    public struct BeginGame
    {
        public Transform tranTarget;
        public HandleType handleType;
        public int wallParent;//在墙壁上放置物体父物体
    }

    public struct GamePointType
    {
        public HandleType Handle;
        public Transform target;
        public int wallParent;
    }

    public struct BuyerDate
    {
        public int BuyerIndex;
        public int ResultMoney;
    }
    public struct BottomBtn
    {
        public Button btn;
        public Button btnPre;
        public Text money;
        public RawImage raw;
        public Text addition;
        public GameObject free;

    }
}
