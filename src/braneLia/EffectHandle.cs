/*
 * Spawns effect prefabs from Resources under "Effect/" and destroys each one five seconds later
 * through the manager's DelayCall. Init must run before ShowEffect, because it creates the list
 * that tracks spawned objects.
 */
namespace braneLia
{
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class EffectHandle
	{
		MainMono Com;
		List<GameObject> m_listObj;

		public void ShowEffect(string name,Vector3 pos,Vector3 rota, Transform parent = null)
		{
			__ShowEffect(name, pos, rota, parent);
		}

		public void SetCom(MainMono com)
		{
			this.Com = com;
		}

		public void Init()
		{
			__Init();
		}

		public void RemoveAtAll()
		{
			__RemoveAtAll();
		}

		void __ShowEffect(string name, Vector3 pos, Vector3 rota, Transform parent)
		{
			GameObject gaObj = GameObject.Instantiate(Resources.Load("Effect/" + name), pos, Quaternion.Euler(rota), parent) as GameObject;
			// Position and rotation are set again as local values, so pos and rota are relative to
			// the parent.
			gaObj.transform.SetParent(parent);
			gaObj.transform.localPosition = pos;
			gaObj.transform.localRotation = Quaternion.Euler(rota);
			m_listObj.Add(gaObj);

			MainManager.Instance.DelayCall(5f, () => { RemoveMySelf(gaObj); });
		}

		void RemoveMySelf(GameObject obj)
		{
			UnityEngine.Object.Destroy(obj);
			obj = null;
		}

		void __Init()
		{
			m_listObj = new List<GameObject>();
		}

		void __RemoveAtAll()
		{
			// Destroys every tracked object still alive, then starts a new empty list.
			if (m_listObj != null && m_listObj.Count > 0)
			{
				for (int i = 0; i < m_listObj.Count; i++)
				{
					if (m_listObj[i] != null)
					{
						RemoveMySelf(m_listObj[i]);
					}
				}
			}
			m_listObj = new List<GameObject>();
		}
		
	}
}
