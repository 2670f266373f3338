/*
 * Runs callbacks after a delay in seconds. DelayCall appends an entry, and __Update, registered
 * with the manager on construction, subtracts the frame time from every entry. When an entry
 * reaches zero, __Update fires its callback and removes the entry.
 */
namespace braneLia
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;


	public class DelayHandle
	{
		private List<strDelay> m_list;
		private List<int> m_listDelete;

		public DelayHandle()
		{
			__Init();
		}

		public void RemoveAtAll()
		{
			__RemoveAtAll();
		}

		public void DelayCall(float time, Action callback)
		{
			__DelayCall(time, callback);
		}

		void __Init()
		{
			m_list = new List<strDelay>();
			MainManager.Instance.RegisterUpdate(__Update);
		}

		void __Update()
		{
			for (int k = 0; k < m_list.Count; k++)
			{
				if (m_list[k] != null)
				{
					m_list[k].delayTime -= Time.deltaTime;
					// An entry is removed only after its callback has run.
					if (m_list[k].delayTime <= 0f && m_list[k].callback != null)
					{
						m_list[k].callback();
						m_list[k] = null;
						if (m_listDelete == null)
						{
							m_listDelete = new List<int>();
						}
						m_listDelete.Add(k);
					}
				}
			}
			if (m_listDelete != null)
			{
				// Indexes are removed from the highest down, so each earlier index still points at
				// the right entry.
				for (int i = m_listDelete.Count-1; i >= 0 ; i--)
				{
					m_list.RemoveAt(m_listDelete[i]);
					if (i == 0)
					{
						m_listDelete = null;
					}
				}
			}
		}
		
		void __RemoveAtAll()
		{
			Debug.Log(333333);
			m_list = new List<strDelay>();
			m_listDelete = new List<int>();
		}

		void __DelayCall(float time,Action callback)
		{
			if (m_list == null)
			{
				m_list = new List<strDelay>();
			}
			strDelay obj = new strDelay();
			obj.delayTime = time;
			obj.callback = callback;
			m_list.Add(obj);
		}

	}

	public class strDelay
	{
		public float delayTime;
		public Action callback;
	}
}
