using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;

// Token: 0x020000B5 RID: 181
public class SaveWallTex : MonoBehaviour
{
	// Token: 0x0400060B RID: 1547
	public bool IsBreakWall;

	// Token: 0x0400060C RID: 1548
	public bool HasWindow;

	// Token: 0x0400060D RID: 1549
	public Texture m_texOriginal;

	// Token: 0x0400060E RID: 1550
	public Texture m_texDong;
}
