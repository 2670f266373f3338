/*
 * Plain Inspector data holding three textures, with no behavior of its own.
 */
using UnityEngine;

public class SaveGroundTexMono : MonoBehaviour
{
	public Texture m_texOriginal;

	public Texture m_texMiddle;

	public Texture m_texTarget;
}
