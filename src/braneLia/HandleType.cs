using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using welvabex;

namespace braneLia
{
    public enum HandleType
    {
        Nont = 0,//默认不清扫
        ClearGround =1,//地面清扫
        ClearGround2 = 2,//地面清扫(地面放器具)
        ClearObj=3,//清扫障碍
        Window=4,//第一次开窗户
        /// <summary>
        /// Values continue from Window = 4, so Window2 is 5 and PlaceObj is 9.
        /// </summary>
        Window2,//第二次开窗户
        RepairStep1,//維修打掃自黑回到亮
        RepairStep2,//維修放機器
        RepairStep3,//打孔
        PlaceObj,//摆装饰
    }
}
