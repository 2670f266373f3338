/*
 * Base lifecycle for a UI panel object that UIManager holds. The caller sets the resource path and
 * level, passes the MainMono, then calls Create. Create builds the GameObject through
 * UIManager.CreatePanel and runs the __Init and __OnShow hooks that subclasses override.
 * DestroyMyself destroys that GameObject and clears m_myGo, so a later Create builds a new one.
 */
using UnityEngine;

namespace braneLia
{
    /// <summary>
    /// ui面板的基类
    /// </summary>
    public class BasePanel
    {
        public GameObject m_myGo;

        protected MainMono Com;

        /// <summary>
        /// 面板的资源地址
        /// </summary>
        protected string m_path;

        protected panelLevel m_level;

        /// <summary>
        /// 设置面板资源地址
        /// </summary>
        /// <param name="str"></param>
        public void ABpath(string str)
        {
            m_path = str;
        }

        public void SetLevel(panelLevel _level)
        {
            m_level = _level;
        }

        public void Create()
        {
            __CreateMyself(m_path, m_level);
        }

        public void RemoveAtAll()
        {
            __RemoveAtAll();
        }

        public void DestroyMyself()
        {
            __DestroyMyself();
        }

        public void SetCom(MainMono com)
        {
            Com = com;
        }

        public void OnShow()
        {

        }



        /// <summary>
        /// Calling Create again while m_myGo is still set reuses the existing object, but __Init
        /// and __OnShow still run again.
        /// </summary>
        protected virtual void __CreateMyself(string str, panelLevel level)
        {
            if (m_myGo == null)
            {
                m_myGo = UIManager.Instance.CreatePanel(str, level);
            }
            __Init();
            __OnShow();

        }


        protected virtual void __Init()
        {
        }

        protected virtual void __OnShow()
        {
        }

        protected virtual void __RemoveAtAll()
        {
        }

        protected virtual void __DestroyMyself()
        {
            Object.Destroy(m_myGo);
            m_myGo = null;
        }

    }
}
