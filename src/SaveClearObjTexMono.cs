/*
 * Plain Inspector data: two textures, an index and two materials, with no behavior.
 */
using UnityEngine;

public class SaveClearObjTexMono : MonoBehaviour
{
	public Texture m_texOriginal;

	public Texture m_texTarget;

	public int m_intIndex;

	public Material m_matOriginal;

	public Material m_matBrush;
}
