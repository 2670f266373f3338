/*
 * Starts a game level by resetting the UI progress counters, instantiating the house prefab for
 * the given index and handing it to the main manager. After that it switches from the main panel
 * to the game-select panel and starts the game music. RemoveAtAll destroys the house so that
 * another EnterGame can run.
 */
using UnityEngine;

namespace braneLia
{
	 public class LevelControl
	{
		
		private Transform m_tranCurHouse;
		private int m_curLevel;
		private int m_houseIndex;
		public LevelControl()
		{
			
		}

		public void EnterGame(int guan, int index)
		{
			__EnterGame(guan, index);
		}

		public void RemoveAtAll()
		{
			__RemoveAtAll();
		}
		public int GetCurLevel()
		{
			return __GetCurLevel();
		}
	

		public int GetCurHouseIndex()
		{
			return __GetCurHouseIndex();
		}

		void __EnterGame(int guan, int index)
		{
			// A second EnterGame is ignored until RemoveAtAll clears the current house.
			if (m_tranCurHouse == null)
			{
				m_curLevel = guan;
				m_houseIndex = index;
				UIManager.Instance.GameProgress = 0f;
				UIManager.Instance.TileSeeVedio = 0;
				// The stored and in-memory experience both restart at zero for each new game.
				PlayerPrefs.SetInt("GameExp", 0);
				UIManager.Instance.FurnitureAddition = 0;
				UIManager.Instance.GameExp = 0;
				m_tranCurHouse = __CreateHouse(index);
				MainManager.Instance.InitGame(m_tranCurHouse);
				MainManager.Instance.CountHouseData();
				UIManager.Instance.HidePanel<PanelMain>();
				UIManager.Instance.ShowPanel<PanelGameSelect>();
				MainManager.Instance.CountGamePoint();
				MainManager.Instance.PlayAudio(AudioType.Music_game);
			}
			else
			{
				Debug.Log("LevelControl __EnterGame has m_tranCurHouse");
			}
		}

		Transform __CreateHouse(int index)
		{
			// The prefab path is "House/House" followed by the index, and the house is placed at
			// the origin turned 135 degrees about the Y axis.
			GameObject myGo = GameObject.Instantiate(Resources.Load("House/House" + index), Vector3.zero, Quaternion.Euler(new Vector3(0, 135, 0))) as GameObject;
			return myGo.transform;
		}

		void __RemoveAtAll()
		{
			if (m_tranCurHouse)
			{
				GameObject.Destroy(m_tranCurHouse.gameObject);
				m_tranCurHouse = null;
			}
		}

		int __GetCurLevel()
		{
			return m_curLevel;
		}

		int __GetCurHouseIndex()
		{
			return m_houseIndex;
		}
	}
}
