/*
 * Wires one level-select button to one level entry. SetButton stores the GamePointType. If the
 * entry has a target, it finds the child "Button", hooks its click and sets its RawImage to an
 * icon chosen by handle type. A click closes beginner steps 1 and 4 and starts the game through
 * MainManager, using the stored target, handle type and wall parent.
 */
using UnityEngine;
using UnityEngine.UI;

namespace braneLia
{
    /// <summary>
    /// 制作选关按钮
    /// </summary>
    public class GameSelectButton
    {
        public RawImage m_img;
        private GamePointType myData;
        private Button m_btn;
        public void SetButton(GameObject btn,GamePointType data)
        {
            __SetButton(btn,data);
        }
        private void __SetButton(GameObject _btn, GamePointType data)
        {
            this.myData = data;
            // With a null target nothing is wired, so the button has no listener and m_img stays
            // unset.
            if (data.target != null)
            {
                m_btn=_btn.transform.Find("Button").GetComponent<Button>();
                m_btn.onClick.AddListener(__OnClick);
                m_img = _btn.transform.Find("Button").GetComponent<RawImage>();
                m_img.texture = __GetTex(data);

            }

        }

        private void __OnClick()
        {
            MainManager.Instance.CheckCloseBeginner(1);
            MainManager.Instance.CheckCloseBeginner(4);

            BeginGame _data = new BeginGame();
            _data.tranTarget = myData.target;
            _data.handleType = myData.Handle;
            _data.wallParent = myData.wallParent;
            MainManager.Instance.BeginGame(_data);

        }
        /// <summary>
        /// Maps the handle type to a Resources path, e.g. ClearObj loads "GamePoint/BrushObj".
        /// Types not listed in the switch get no path from it.
        /// </summary>
        private Texture __GetTex(GamePointType data)
        {
            string strPath = "";
            switch (data.Handle)
            {
                case HandleType.ClearGround:
                    strPath = "GamePoint/Ground";
                    break;
                case HandleType.ClearObj:
                    strPath = "GamePoint/BrushObj";
                    break;
                case HandleType.PlaceObj:
                    strPath = "GamePoint/Place";
                    break;
                case HandleType.RepairStep1:
                    strPath = "GamePoint/Repair";
                    break;
                case HandleType.Window:
                    strPath = "GamePoint/Window";
                    break;
            }
            return Resources.Load(strPath) as Texture;
        }
    }
}
