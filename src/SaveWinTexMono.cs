/*
 * Plain Inspector data holding three textures, with no behavior of its own.
 */
using UnityEngine;

public class SaveWinTexMono : MonoBehaviour
{
	public Texture m_texOriginal;

	public Texture m_texPaoPao;

	public Texture m_texTarget;
}
