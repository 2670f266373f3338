/*
 * Plain Inspector data: two wall flags and two textures, with no behavior.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SaveWallTex : MonoBehaviour
{
	public bool IsBreakWall;

	public bool HasWindow;

	public Texture m_texOriginal;

	public Texture m_texDong;
}
