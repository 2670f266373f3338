/*
 * Paints a ground-clearing effect into render textures at a touch position and moves a brush model
 * to follow it. ReadyClearGround stores the materials and textures, then __Init creates three
 * 512x512 render textures, binds them to the ground material, loads the brush model and starts a
 * CheckClearProgress on the target. Each ClearGround call paints one stroke into the layers chosen
 * by the manager's current handle type. SetCom must run before ReadyClearGround, because __Init
 * reads Com.m_tex2 and passes Com to the progress checker. ClearGroundComplete or RemoveAtAll ends
 * the session.
 */
namespace braneLia
{
	using System;
	using UnityEngine;

	public class ClearGroundHandle
	{
		
		/// <summary>
		/// Set by ReadyClearGround and cleared by RemoveAtAll; ClearGround paints only while it is
		/// true.
		/// </summary>
		private bool m_ready;
		private Material m_matBursh;
		private Material m_matMiddle;
		private Material m_matGround;
		private Texture m_texOriginal;
		private Texture m_texMiddle;
		private Texture m_texTarget;
		private MainMono Com;

		private Transform m_tranTarget;
		/// <summary>
		/// These are the paintable layers. The first two start as copies of the original texture
		/// and the third starts as a copy of Com.m_tex2.
		/// </summary>
		private RenderTexture m_renderTex;
		private RenderTexture m_renderTex2;
		private RenderTexture m_renderTex3;
		private int m_texWidth;
		private int m_texHeight;
		private CheckClearProgress m_ccp;
		private GameObject m_goBurshObj;

		private GameObject m_EFTools;

		public void ReadyClearGround(Transform target, Material _matBursh, Material _matMiddle, Material _matGround, Texture _orig, Texture _mid,
			Texture _target)
		{
			__ReadyClearGround(target,_matBursh, _matMiddle, _matGround, _orig, _mid, _target);
		}

		public void ClearGround()
		{
			__ClearGround();
		}

		public void RemoveAtAll()
		{
			__RemoveAtAll();
		}

		public void SetCom(MainMono com)
		{
			this.Com = com;
		}
			
		public void SetTargetTex(Texture tex, bool restartProgress)
		{
			__SetTargetTex(tex, restartProgress);
		}

		public void ClearGroundComplete()
		{
			__ClearGroundComplete();
		}

		void __ReadyClearGround(Transform target,Material _matBursh, Material _matMiddle, Material _matGround, Texture _orig, Texture _mid,
			Texture _target)
		{
			m_ready = true;
			m_tranTarget = target;
			m_matBursh = _matBursh;
			m_matMiddle = _matMiddle;
			m_matGround = _matGround;
			m_texOriginal = _orig;
			m_texMiddle = _mid;
			m_texTarget = _target;
			__Init();
		}

		void __RemoveAtAll()
		{
			m_ready = false;
			m_matBursh = null;
			m_matGround = null;
			m_matMiddle = null;
			m_texOriginal = null;
			m_texMiddle = null;
			m_texTarget = null;
			// Clearing m_renderTex lets the next ReadyClearGround rebuild the layers and the brush
			// in __Init.
			m_renderTex = null;
			m_renderTex2 = null;
			if (m_ccp != null)
			{
				m_ccp.RemoveAtAll();
			}
			m_ccp = null;
			MainManager.Instance.DestroyObj(m_goBurshObj);
			m_goBurshObj = null;
			MainManager.Instance.UnregisterEFSwitch(__EFSwitch);
		}

		void __Init()
		{
			// This block runs only while m_renderTex is null. A second ReadyClearGround without
			// RemoveAtAll keeps the existing layers, brush and progress checker.
			if (m_renderTex == null)
			{
				m_texWidth = 512;
				m_texHeight = 512;
				m_renderTex = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
				m_renderTex2 = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
				m_renderTex3 = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
				MainManager.Instance.SaveTexture(m_renderTex);
				MainManager.Instance.SaveTexture(m_renderTex2);
				MainManager.Instance.SaveTexture(m_renderTex3);

				Graphics.Blit(m_texOriginal, m_renderTex);
				Graphics.Blit(m_texOriginal, m_renderTex2);
				Graphics.Blit(Com.m_tex2, m_renderTex3);
				#region 材质
				if (m_matGround != null)
				{
					m_matGround.SetTexture("_MainTex", m_renderTex);
					m_matGround.SetTexture("_MainTex2", m_renderTex2);
					// Until __SetTargetTex rebinds _MainTex3, the ground shows Com.m_tex2 itself
					// rather than the painted m_renderTex3.
					m_matGround.SetTexture("_MainTex3", Com.m_tex2);
					m_matGround.SetTexture("_TargetTex", m_texTarget);
				}
				if (m_matMiddle != null)
				{
					m_matMiddle.SetTexture("_AATex", m_texMiddle);
				}
				if (m_matBursh != null)
				{
					m_matBursh.SetColor("_Color", Color.black);
				}
				#endregion

				#region 模型
				m_goBurshObj = MainManager.Instance.ResourcesLoad("Tools/dibanshua", Vector3.zero, new Quaternion(),
					m_tranTarget);
				if (m_goBurshObj != null)
				{
					m_goBurshObj.transform.localPosition = Vector3.zero;
					m_EFTools = m_goBurshObj.transform.Find("sb_LOOP").gameObject;
				}
				#endregion

				MainManager.Instance.RegisterEFSwitch(__EFSwitch);
				__InitProgress(m_renderTex);	
			}
		}

		void __EFSwitch(bool bo)
		{
			if (m_EFTools != null)
			{
				m_EFTools.SetActive(bo);	
			}
			
			if (bo)
			{
				MainManager.Instance.PlayAudio(AudioType.ClearFlower);
			}
			else
			{
				MainManager.Instance.StopAudio(AudioType.ClearFlower);
			}

			#region toc
			// Each time the effect turns on in ClearGround mode, the brush model turns another 10
			// degrees about the Y axis.
			if (bo && MainManager.Instance.GetCurHandleType() == HandleType.ClearGround)
			{
				var myPos = m_goBurshObj.transform.rotation.eulerAngles;
				myPos.y -= 10f;
				m_goBurshObj.transform.rotation = Quaternion.Euler(myPos);
			}
			#endregion
		}
		void __ClearGround()
		{
			if (m_ready)
			{
				Vector2 touchPos = MainManager.Instance.GetClearGroundPos();
				// Clamping keeps the UV inside the texture, so (1.2, -0.1) becomes (1, 0).
				touchPos = new Vector2(Mathf.Clamp(touchPos.x,0f,1f),Mathf.Clamp(touchPos.y, 0f, 1f));
				m_matMiddle.SetVector("_UV", touchPos);
				m_matBursh.SetVector("_UV", touchPos);
				var type = MainManager.Instance.GetCurHandleType();
				// The first mode paints two layers in place; the second mode paints only the third
				// texture.
				// Each layer is drawn into a temporary texture and copied back.
				RenderTexture _temp = RenderTexture.GetTemporary(m_texWidth, m_texHeight, 24);
				if (type == HandleType.ClearGround)
				{
					// ClearGround mode paints the middle material into the first layer and the
					// black brush into the second layer. ClearGround2 mode paints only the third
					// layer.
					Graphics.Blit(m_renderTex, _temp, m_matMiddle);
					Graphics.Blit(_temp, m_renderTex);
					Graphics.Blit(m_renderTex2, _temp, m_matBursh);
					Graphics.Blit(_temp, m_renderTex2);
				}
				else if (type == HandleType.ClearGround2)
				{
					Graphics.Blit(m_renderTex3, _temp, m_matBursh);
					Graphics.Blit(_temp, m_renderTex3);
				}
				RenderTexture.ReleaseTemporary(_temp);
				
				#region modelclear
				// The brush's local position maps V to X and U to Z across a 15-unit span, and the
				// 0.05 to 0.95 clamp keeps the brush inside it. For example, UV (0.5, 0.5) gives
				// (0, 0, 0), and UV (0, 0), clamped to (0.05, 0.05), gives (6.75, 0, -6.75).
				var shuabePos = new Vector2(Mathf.Clamp(touchPos.x, 0.05f, 0.95f), Mathf.Clamp(touchPos.y, 0.05f, 0.95f));
				m_goBurshObj.transform.localPosition = new Vector3(-shuabePos.y * 15 + 7.5f, 0, shuabePos.x * 15 - 7.5f);
				#endregion
			}
			else
			{
				Debug.Log("ClearGroundHandle __ClearGround is unready");	
			}
		}

		void __InitProgress(RenderTexture tex)
		{
			// Any CheckClearProgress already on the target is shut down and destroyed first, so
			// only one checker measures the given texture.
			m_ccp = m_tranTarget.gameObject.GetComponent<CheckClearProgress>();
			if (m_ccp != null)
			{
				m_ccp.RemoveAtAll();
				UnityEngine.Object.Destroy(m_ccp);
			}
			m_ccp = m_tranTarget.gameObject.AddComponent<CheckClearProgress>();
			m_ccp.BeginCheck(tex, 0f, 2000);
			m_ccp.SetCom(Com);
		}

		void __SetTargetTex(Texture tex, bool restartProgress)
		{
			m_texTarget = tex;
			// After this the brush paints the given texture in white instead of black, and the
			// ground shows the painted third layer.
			m_matBursh.SetTexture("_AATex", tex);
			m_matBursh.SetColor("_Color", Color.white);
			m_matGround.SetTexture("_MainTex3", m_renderTex3);
			if (restartProgress)
			{
				// With restartProgress, progress is measured on the third layer and the brush
				// model is replaced by a different prefab.
				__InitProgress(m_renderTex3);
				MainManager.Instance.DestroyObj(m_goBurshObj);
				m_goBurshObj = MainManager.Instance.ResourcesLoad("Tools/damoji", Vector3.zero, new Quaternion(),
					m_tranTarget);
				m_goBurshObj.transform.localPosition = Vector3.zero;
				m_EFTools = m_goBurshObj.transform.Find("sb_LOOP").gameObject;
			}
		}

		void __ClearGroundComplete()
		{
			MainManager.Instance.ShowEffect("xx-dimian", new Vector3(0,0.5f,0), Vector3.zero, m_tranTarget);
			// The target is tagged before the session state is torn down.
			m_tranTarget.tag = "Finish";
			__RemoveAtAll();
		}
		

	}
}
