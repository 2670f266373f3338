/*
 * Maps level numbers to house numbers. Levels up to 36 use their own number. For later levels,
 * UnlockCustoms stores six random house numbers per page in PlayerPrefs, and SwitchCustoms loads
 * one page's list, which GetHouse then indexes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace braneLia
{
	public class InfiniteLevel
	{
		private List<int> m_listCurPageLevel;
		private int m_intCurPage;
		
		public int GetHouse(int guan)
		{
			return __GetHouse(guan);
		}

		public void UnlockCustoms(int page)
		{
			__UnlockCustoms(page);
		}

		public void SwitchCustoms(int page)
		{
			__SwitchCustoms(page);
		}

		public void Init()
		{
			__Init();
		}

		private int __GetHouse(int guan)
		{
			if (guan <= 36)
			{
				return guan;
			}
			else if (m_listCurPageLevel != null && m_listCurPageLevel.Count >= 0)
			{
				// For example, level 40 gives 40 % 6 = 4, the fifth stored house.
				var myguan = guan % 6;
				return m_listCurPageLevel[myguan];
			}
			else
			{
				return 1;
			}
		}

		private void __UnlockCustoms(int page)
		{
			if (page >= 6)
			{
				string listStr = "";
				for (int i = 0; i < 6; i++)
				{
					// The int overload of Random.Range excludes its maximum, so each value is
					// between 1 and 35.
					listStr += Mathf.Floor(UnityEngine.Random.Range(1, 36));
					if (i < 5)
					{
						listStr += ",";
					}
				}
				Debug.Log("无限关卡数:" + listStr);
				PlayerPrefs.SetString("InfiniteLevel" + page, listStr);
			}
		}
		
		private void __SwitchCustoms(int page)
		{
			m_intCurPage = page;
			var mystr = PlayerPrefs.GetString("InfiniteLevel" + page);
			if (!string.IsNullOrEmpty(mystr))
			{
				var strSp = mystr.Split(',');
				m_listCurPageLevel = new List<int>();
				foreach (var str in strSp)
				{
					int h = 1;
					// An entry that does not parse is stored as 0, because TryParse overwrites h.
					int.TryParse(str, out h);
					m_listCurPageLevel.Add(h);
				}
			}
		}

		private void __Init()
		{
			
		}
	}
}
