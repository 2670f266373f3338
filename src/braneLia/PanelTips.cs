/*
 * Short-lived message panel at the Tips level. __Init finds its text and moves it to the last
 * sibling under its parent, and each SetContent call sets the text and schedules self-destruction
 * after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

namespace braneLia
{
    public class PanelTips : BasePanel
    {
        public Text m_txtTips;
        public void SetContent(string str)
        {
            __SetContent(str);
        }

        public PanelTips()
        {
            ABpath("Panel/PanelTips");
            SetLevel(panelLevel.Tips);
        }

        //对面板子物体上的脚本 进行引用赋值
        //子类如果需要，就自己重写该方法
        protected override void __Init()
        {
            m_txtTips = m_myGo.transform.Find("Group/Text").GetComponent<Text>();

            //重新赋值 层级
            Transform zhiZhenParent = m_myGo.transform.parent;
            if (zhiZhenParent != null)
            {
                int childCount = zhiZhenParent.childCount;
                // Moving the panel to the last sibling makes Unity UI draw it above its siblings
                // under the same parent.
                m_myGo.transform.SetSiblingIndex(childCount - 1);
            }
        }



        //面板被移除时的 逻辑处理
        protected override void __RemoveAtAll()
        {
        }

        /// <summary>
        /// 设置显示内容
        /// </summary>
        /// <param name="str"></param>
        private void __SetContent(string str)
        {
            // If the text was not found, the message is skipped but destruction is still
            // scheduled.
            if (m_txtTips != null)
            {
                m_txtTips.text = str;
            }

            // Every call schedules its own 3-second destroy, so a second message does not extend
            // the first one's time.
            MainManager.Instance.DelayCall(3f, __DestroyMyself);
        }


    }
}
