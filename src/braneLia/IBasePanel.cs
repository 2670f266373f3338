/*
 * Defines the lifecycle contract for UI panels: init, event add and remove, show, hide, per-frame
 * update and destroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using welvabex;

namespace braneLia
{
    /// <summary>
    /// With no access modifier, this interface is internal to its assembly.
    /// </summary>
    interface IBasePanel
    {
        //初始化
        void OnInit();
        //添加事件
        void AddEvent();
        //移除事件
        void RemoveEvent();
        //显示
        void OnShow();
        //隐藏
        void OnHide();
        //销毁
        void OnDestroy();
        //每帧调用方法
        void OnUpdate();
        //隐藏面板
        void HidePanel();
        //显示面板
        void ShowPanel();
        //销毁面板节点
        void DestroyPanel();
    }
}
