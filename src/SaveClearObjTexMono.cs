using UnityEngine;

/// <summary>
/// Plain data component with no behaviour; every public field is serialized by Unity.
/// </summary>
public class SaveClearObjTexMono : MonoBehaviour
{
	public Texture m_texOriginal;

	// Token: 0x04002DB8 RID: 11704
	public Texture m_texTarget;

	// Token: 0x04002DB9 RID: 11705
	public int m_intIndex;

	// Token: 0x04002DBA RID: 11706
	public Material m_matOriginal;

	// Token: 0x04002DBB RID: 11707
	public Material m_matBrush;
}
