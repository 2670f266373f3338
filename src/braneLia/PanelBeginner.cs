/*
 * Manages the beginner tutorial panel. __Init collects nine child steps named "Beginner1" to
 * "Beginner9", and ShowIndex hides all of them before showing one by zero-based index. Steps 1 and
 * 4 move a marker image onto the first game point from UIManager, and step 3 moves the complete
 * button to a fixed spot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace braneLia
{
    /// <summary>
    /// 新手教程面板管理
    /// </summary>
    public class PanelBeginner:BasePanel
    {
        private List<Transform> listTran;
      
        //新手点击点图标
        private Transform groundPoint;

        private Transform completebtn;

        public void ShowIndex(int index)
        {
            __ShowIndex(index);
        }

        

        public  PanelBeginner():base()
        {
            ABpath("Panel/PanelBeginner");
        }
        protected override void __Init()
        {
            listTran = new List<Transform>();
            // Child names are one-based but the list is zero-based, so ShowIndex(1) shows
            // "Beginner2".
            for (int i = 1; i <= 9; i++)
            {
                listTran.Add(m_myGo.transform.Find("Beginner" + i).transform);
            }
        }
        protected override void __RemoveAtAll()
        {
        }
        private void __ShowIndex(int index)
        {
            // __Init must have run first, and an index outside 0 to 8 throws.
            for (int i = 0; i < 9; i++)
            {
                if (listTran[i].gameObject.activeSelf)
                {
                    listTran[i].gameObject.SetActive(false);
                }
            }
            listTran[index].gameObject.SetActive(true);

            if (index == 1)
            {
                List<GameObject> _list = UIManager.Instance.GetGamePointList();
                // If the game point list is null or empty, the marker keeps its previous position.
                if (_list != null)
                {
                    if (_list.Count >= 1)
                    {
                        groundPoint = listTran[1].Find("Ground/Image").transform;
                        // Only localPosition is copied, so the marker lines up with the point only
                        // when their parents share the same space.
                        groundPoint.localPosition = _list[0].transform.localPosition;
                    }
                }
            }
            else if (index==3)
            {
                completebtn= listTran[3].Find("BtnComplete").transform;
                completebtn.localPosition = new Vector3(0, -373, 0);
            }else if (index == 4)
            {
                List<GameObject> _list = UIManager.Instance.GetGamePointList();
                if (_list != null)
                {
                    if (_list.Count >= 1)
                    {
                        groundPoint = listTran[4].Find("Icon/Image").transform;
                        groundPoint.localPosition = _list[0].transform.localPosition;
                    }
                }
            }
        }

    }
}
